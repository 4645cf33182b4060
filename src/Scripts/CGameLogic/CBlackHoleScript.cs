/*
 * Reacts to the hero touching a black hole. An entering hole moves the game into the hacker state
 * and then removes itself, and the other kind returns the game from that state. Nothing happens
 * while the game state is willfly or fly.
 */
using UnityEngine;
using System.Collections;

public class CBlackHoleScript : MonoBehaviour 
{
    public bool isIn;

	// Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
	}

    /// <summary>
    /// This flag is set on the first qualifying contact even when the state checks skip the
    /// transition, so each hole reacts at most once.
    /// </summary>
    private bool hasEntered;

    IEnumerator DelayDisappear()
    {
        yield return new WaitForSeconds(1f);
        Destroy(gameObject);
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        if (!hasEntered && coll.tag == "Hero" && CGameController.Instance().state != "willfly" && CGameController.Instance().state != "fly")
        {
            ROHelper.PlayClipAtPoint(CLogicController.Instance.uiController.GetComponent<CAudioManager>().blackhole, transform.position, 1f);

            if (isIn)
            {
                if (CGameController.Instance().state != "over" && CGameController.Instance().state != "hacker")
                {
                    CGameController.Instance().EnterHacker(transform);

                    // The hole is removed one second after the game enters the hacker state.
                    StartCoroutine(DelayDisappear());
	            }
            }
            else
            {
                if (CGameController.Instance().state != "over" && CGameController.Instance().state == "hacker")
                {
                    CGameController.Instance().BackFromHacker(transform);
                }
            }

            hasEntered = true;
        }

        // While flying, any contact turns off the box collider so the hole stops reacting.
        if (CGameController.Instance().state == "fly")
        {
            GetComponent<BoxCollider2D>().enabled = false;
        }
    }
}
