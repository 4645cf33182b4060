/*
 * Collects a cheese pickup when a Hero-tagged collider touches it. It plays a sound that depends
 * on the selected character, reports the position as both a coin and a cheese, then destroys
 * itself.
 */
using UnityEngine;

public class CCheeseItem : MonoBehaviour {
	bool eated = false;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnTriggerEnter2D(Collider2D coll){
		if (coll.tag == "Hero" && !this.eated) {
			if (PersistentSingleton<CLogicController>.Instance.playerData.selectedChar == 5){
				ROHelper.PlayClipAtPoint(Resources.Load("eat_cheese") as AudioClip, transform.position, 1f);
			}else{
				ROHelper.PlayClipAtPoint(PersistentSingleton<CLogicController>.Instance.uiController.GetComponent<CAudioManager>().coin, transform.position, 1f);
			}

			// Set before Destroy, which takes effect only at the end of the frame, so a second
			// trigger in the same frame cannot collect the pickup twice.
			this.eated = true;
			CGameController.Instance ().EatCoin(this.transform.position);
			Vector3 pos = this.transform.position;
			CGameController.Instance ().EatCheese (pos);
			Destroy (this.gameObject);
		}
	}
}
