/*
 * Loads the cgame scene in the background and counts a percentage up frame by frame, then shows
 * 100% and activates the scene once the count passes 80.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

public class CPreloadScript : MonoBehaviour {

    public Text text;


    // Use this for initialization
    void Start()
    {
        StartCoroutine(LoadScene());
    }

    IEnumerator LoadScene()
    {

        int displayProgress = 0;
        int toProgress = 0;
        AsyncOperation asyncLoad = Application.LoadLevelAsync("cgame");
        // While activation is held back, progress stops short of 1, so the loop ends at 80 rather
        // than 100.
        asyncLoad.allowSceneActivation = false;
        while (displayProgress < 80)
        {
            toProgress = (int)(asyncLoad.progress * 100);
            // Climbs one percent per frame to one past the reported value; progress 0.45 shows 1%
            // through 46%.
            while (displayProgress <= toProgress)
            {
                displayProgress++;
                text.text = "LOADING..." + displayProgress.ToString() + "%";
                yield return new WaitForEndOfFrame();
            }
            yield return null;
        }

        text.text = "LOADING...100%";
        yield return new WaitForEndOfFrame();
        asyncLoad.allowSceneActivation = true;    
    }

    // Update is called once per frame
    void Update()
    {

    }
}
