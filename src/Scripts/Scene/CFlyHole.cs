/*
 * A trigger that, the first time an object tagged "Hero" enters while the game state is "game",
 * switches the game into fly mode. With the jetpack-with-helmet skill it also grants one helmet
 * protection and plays the helmet sound, then destroys itself.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class CFlyHole : MonoBehaviour {
	private bool hasEntered=false;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter2D(Collider2D coll){

		// After the first hero contact, every later trigger is ignored.
		if(hasEntered || coll.tag!="Hero")
			return;

		if(CGameController.Instance().state=="game"){

			CGameController.Instance().EnterFlyMode(false);

			if(CSpecialSkills.getCurrentSkillType() == CSpecialSkills.SkillType.GET_JETPACK_WITH_HELMET){
				CGameController.Instance().cube.helmetProtectionNum = 1;
				ROHelper.PlayClipAtPoint(PersistentSingleton<CLogicController>.Instance.uiController.GetComponent<CAudioManager>().getHelmet,transform.position,1);
			}

			Destroy(gameObject);
		}

		// This is also set when the state is not "game", so the hole will not act afterwards.
		hasEntered=true;
	}

	IEnumerator DelayDisappear(){
		yield return new WaitForSeconds(1.8f);
		gameObject.SetActive(false);
	}

}
