/*
 * Collects a coin when the hero touches it: it plays a sound, reports the coin to CGameController,
 * spawns an eat effect and destroys itself.
 */
using UnityEngine;

public class CCoinItem : MonoBehaviour 
{
    /// <summary>
    /// Guards against a second trigger in the same frame, since Destroy takes effect only after the
    /// current frame ends.
    /// </summary>
    private bool eated;

	// Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
	}

    void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.tag == "Hero" && eated == false)
        {
            if (CLogicController.Instance.playerData.selectedChar == 5)
            {
                ROHelper.PlayClipAtPoint(Resources.Load("Ch6_eatGold") as AudioClip, transform.position, 1f);
            }
            else
            {
                ROHelper.PlayClipAtPoint(CLogicController.Instance.uiController.GetComponent<CAudioManager>().coin, transform.position, 1f);
            }

            eated = true;

            CGameController.Instance().EatCoin(transform.position);

            Vector3 pos = transform.position;
            // The effect is placed 0.4 units below the coin.
            pos.y -= 0.4f;

            CGameController.Instance().createCoinEatEffect(pos);

            Destroy(gameObject);
        }
    }
}
