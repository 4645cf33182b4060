/*
 * Gives the hero a helmet when it touches this pickup during play.
 */
using UnityEngine;

public class CHelmetPickup : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}



	void OnTriggerEnter2D (Collider2D coll)
	{
		if (coll.tag == "Hero") {

			// Outside the game, fly and hacker states, the pickup stays in place.
			if (CGameController.Instance ().state == "game" || CGameController.Instance ().state == "fly" || CGameController.Instance ().state == "hacker") {

				// Set to 1 rather than added, so extra helmets do not stack.
				CGameController.Instance ().cube.helmetProtectionNum = 1; 
				ROHelper.PlayClipAtPoint (CLogicController.Instance.uiController.GetComponent<CAudioManager> ().getHelmet, this.transform.position, 1);
				Destroy (this.gameObject);
			}



		}	
	}


}
