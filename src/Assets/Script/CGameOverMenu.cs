/*
 * Fills in and lays out the game-over panel. Start scales and positions the Base and
 * GiftButtonLayer children for the screen. UpdateInfos is called from outside and writes the
 * score, best and coin texts from the game and player singletons. When the run beats the stored
 * best, it saves the new best and submits it to the "best" leaderboard if the game service is
 * connected. It then starts the flashing new-record label.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using SA.Analytics.Google;

using Heyzap;

public class CGameOverMenu : MonoBehaviour
{
	public tk2dTextMesh scoreText;
	public Text bestText;
	public Text coinText;

	public Image gameoverLabel;

	public Sprite[] newRecImages;

	public Sprite[] cn_newRecImages;

	// Use this for initialization
	void Start ()
	{
		// Both children are looked up by name, so a missing child gives null and the calls below
		// throw.
		Transform baseTransform = this.transform.FindChild ("Base");
		ROHelper.ScaleByScreenRatio (baseTransform);

		Transform giftButtonLayer = this.transform.FindChild ("GiftButtonLayer");
		ROHelper.ScaleByScreenRatio (giftButtonLayer);

		ROHelper.PlaceByScreenRatio (baseTransform.GetComponent<RectTransform> ());
		ROHelper.PlaceByScreenRatio (giftButtonLayer.GetComponent<RectTransform> ());
	}


	IEnumerator AnimateNewRecord ()
	{
		// Runs until stopped. It moves the label, then alternates two sprites every 0.5 seconds,
		// so newRecImages needs at least two entries.
		gameoverLabel.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (6, 907);

		while (true) {
			gameoverLabel.sprite = newRecImages [0];
			yield return new WaitForSeconds (0.5f);
			gameoverLabel.sprite = newRecImages [1];
							
			yield return new WaitForSeconds (0.5f);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void UpdateInfos ()
	{
		scoreText.text = string.Empty + CGameController.Instance ().gameScore + "M";
		// Only a strictly greater score counts, so a tie keeps the normal label. Because bestScore
		// is updated here, a second call for the same run does not start the animation again.
		if (CLogicController.Instance.playerData.bestScore < CGameController.Instance ().gameScore) {
			CLogicController.Instance.playerData.bestScore = CGameController.Instance ().gameScore;
			if (SA_Singleton<UM_GameServiceManager>.instance.ConnectionSate == UM_ConnectionState.CONNECTED) {

				SA_Singleton<UM_GameServiceManager>.instance.SubmitScore ("best", CGameController.Instance ().gameScore);
			}
			StartCoroutine (AnimateNewRecord ());

		}

		bestText.text = Lean.LeanLocalization.GetTranslationText("BEST") + "  " + CLogicController.Instance.playerData.bestScore;
		coinText.text = string.Empty + CLogicController.Instance.playerData.coins;


	}
}
