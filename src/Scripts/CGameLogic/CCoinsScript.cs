/*
 * Shows the player's coin count on a Unity UI Text or a tk2dTextMesh and animates it when a
 * CoinsChanged notification arrives. Each change punches the scale. A Text jumps to the new total
 * once the punch ends, while a text mesh counts up toward it through the coinChanges coroutine.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class CCoinsScript : MonoBehaviour 
{
    Text uiText;

    tk2dTextMesh textMesh;

	// Use this for initialization
	void Start () 
    {
        NotificationCenter.DefaultCenter.AddObserver(this, "CoinsChanged");

        if (GetComponent<Text>())
        {
            uiText = GetComponent<Text>();
            uiText.text = "" + CLogicController.Instance.playerData.coins;
        }

        if (GetComponent<tk2dTextMesh>())
        {
            textMesh = GetComponent<tk2dTextMesh>();
            textMesh.text = "" + CLogicController.Instance.playerData.coins;
        }
	}

    IEnumerator coinChanges()
    { 
        // Counting starts from the number currently shown, so the mesh text must hold a plain
        // integer.
        int curr = int.Parse(textMesh.text);
        while (curr != CLogicController.Instance.playerData.coins)
        {
            int dis = CLogicController.Instance.playerData.coins - curr;

            // A lower total is shown at once, with no counting.
            if (dis < 0)
            {
                curr = CLogicController.Instance.playerData.coins;
                textMesh.text = "" + CLogicController.Instance.playerData.coins;
            }
            else
            {
                // Each step is a third of the gap but at least 10, capped at the total. From 100
                // to 190 the text shows 130, 150, 163, 173, 183, 190, one step every 0.1 seconds.
                int step = Mathf.Max(dis/3, 10);

                curr += step;

                curr = Mathf.Min(curr, CLogicController.Instance.playerData.coins);

                textMesh.text = curr + "";

                yield return new WaitForSeconds(0.1f);
            }
        }
    }

	
	// Update is called once per frame
	void Update () 
    {
	}

    void CoinsChanged()
    {
        // Resetting the scale keeps repeated punches from compounding.
        transform.localScale = new Vector3(1f, 1f, 1f);

        if (uiText != null)
        {
            transform.DOPunchScale(new Vector3(0.3f, 0.3f, 0f), 0.3f, 3, 0.4f).
                OnComplete(() =>
                    {
                        uiText.text = "" + CLogicController.Instance.playerData.coins;
                    }
                );
            
        }

        if (textMesh != null)
        {
            transform.DOPunchScale(new Vector3(0.3f, 0.3f, 0f), 0.3f, 3, 0.4f).
                OnComplete(() =>
                    {
                        // Stopping running coroutines first ensures only one count-up runs at a
                        // time.
                        StopAllCoroutines();
                        StartCoroutine(coinChanges());
                    }
                );
        }
    }
}
