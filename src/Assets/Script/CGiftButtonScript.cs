/*
 * Drives the timed free-gift button on the game-over screen. A once-per-second coroutine calls
 * UpdateButtons, which compares the saved nextGiftTime with ROHelper.MyTime. It then shows either
 * the ready gift button or a countdown button, and the countdown button offers a rewarded video
 * while hasSeeAds is false. Start decides whether the video offer appears and how many coins it
 * promises. Tapping the offer shows a Heyzap incentivized ad whose listener calls
 * GiftButtonGetByAdTapped, which restarts the gift timer and hands coinsToReward to the logic
 * controller before opening the gift page.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using SA.Analytics.Google;

using Heyzap;

public class CGiftButtonScript : MonoBehaviour
{
	public Button giftButton;
	public Button giftButtonCountDown;
	public Button giftButtonCountDownWithAd;
	public Text countDownText;
	public Text countDownTextAd;
	public Button getitnowButton;

	/// <summary>
	/// When true, the video offer is hidden; it is set when no offer is due, when no ad is loaded,
	/// or after a video was watched.
	/// </summary>
	public bool hasSeeAds;

	/// <summary>
	/// Used only if Start does not pick a tiered amount.
	/// </summary>
	int coinsToReward = 100;

	// Use this for initialization
	void Start ()
	{

		getitnowButton.onClick.AddListener (() => {
			GiftButtonInstantGetTapped();
		});

		// The offer appears only when the ad request counter is a multiple of 4, such as 0, 4 or
		// 8; the counter grows with each ad shown.
		if (CLogicController.Instance.requestToShowCoinsRewardByAd % 4 != 0) {
			hasSeeAds = true;
		} else {


			if (HZIncentivizedAd.isAvailable ()) {
				// Integer Random.Range excludes its upper bound, so 10 to 19 is added. A player
				// with 300 coins is offered 50 to 59, one with 1000 coins gets 100 to 109, and
				// 3500 or more gives 180 to 199.
				if (CLogicController.Instance.playerData.coins < 500) {
					coinsToReward = 40 + UnityEngine.Random.Range (10, 20);
				} else if (CLogicController.Instance.playerData.coins < 800) {
					coinsToReward = 70 + UnityEngine.Random.Range (10, 20);
				} else if (CLogicController.Instance.playerData.coins < 1500) {
					coinsToReward = 90 + UnityEngine.Random.Range (10, 20);
				} else if (CLogicController.Instance.playerData.coins < 2500) {
					coinsToReward = 110 + UnityEngine.Random.Range (10, 20);
				} else if (CLogicController.Instance.playerData.coins < 3500) {
					coinsToReward = UnityEngine.Random.Range (140, 160);
				} else {
					coinsToReward = UnityEngine.Random.Range (180, 200);
				}


			} else {
				hasSeeAds = true;
			}



		}
		// Draws the buttons at once instead of waiting for the first coroutine tick.
		UpdateButtons ();
		StartCoroutine (GiftTimeUpdate ());
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	IEnumerator GiftTimeUpdate ()
	{
		while (true) {
			UpdateButtons ();
			yield return new WaitForSeconds (1);
		}
	}

	public void GiftButtonTapped ()
	{
		int currentTime = ROHelper.MyTime ();
		// Both gift paths set the next gift giftTimeSecond seconds after now, so UpdateButtons
		// switches to the countdown right away.
		CLogicController.Instance.playerData.nextGiftTime = currentTime + CLogicController.Instance.giftTimeSecond;
		CLogicController.Instance.uiController.ShowGiftPage ();
		UpdateButtons ();
	}

	public void GiftButtonGetByAdTapped ()
	{

		int currentTime = ROHelper.MyTime ();
		CLogicController.Instance.playerData.nextGiftTime = currentTime + CLogicController.Instance.giftTimeSecond;
		CLogicController.Instance.attemptShowAdTimes = 0;
		// forceCoinsToGet and the reset ad attempt count are read elsewhere through the logic
		// controller.
		CLogicController.Instance.forceCoinsToGet = coinsToReward;
		hasSeeAds = true;
		CLogicController.Instance.uiController.ShowGiftPage ();
		UpdateButtons ();
	}

	public void GiftButtonInstantGetTapped ()
	{
		if (HZIncentivizedAd.isAvailable ()) {

			// Only the two result states act; each fetches the next ad and grants the gift through
			// GiftButtonGetByAdTapped.
			HZIncentivizedAd.AdDisplayListener listener = delegate(string adState, string adTag) {
				if (adState.Equals ("show")) {
				}
				if (adState.Equals ("hide")) {
				}
				if (adState.Equals ("click")) {
				}
				if (adState.Equals ("failed")) {
				}
				if (adState.Equals ("available")) {
				}
				if (adState.Equals ("fetch_failed")) {
				}
				if (adState.Equals ("incentivized_result_complete")) {
					print ("incentivized_result_complete");
					HZIncentivizedAd.fetch ();
					GiftButtonGetByAdTapped();
					Umeng.Analytics.Event("success_video");
				}
				if (adState.Equals ("incentivized_result_incomplete")) {
					print ("incentivized_result_incomplete");
					HZIncentivizedAd.fetch ();
					GiftButtonGetByAdTapped();
					Umeng.Analytics.Event("success_video");
				}
				print ("ad state is " + adState);
			};

			HZIncentivizedAd.setDisplayListener(listener);
			HZIncentivizedAd.show();

			// Counted on every show, which moves the counter off the multiple of 4 that Start
			// checks.
			CLogicController.Instance.requestToShowCoinsRewardByAd ++;
			
		} else {

			// With no loaded video, a localized notice is shown and the counter is left as it is.
			ROWindowsHelper.getInstance ().PopConfirmWindow (string.Empty, Lean.LeanLocalization.GetTranslationText ("NO_VIDEO"), false, null);
		}
	}

	void UpdateButtons ()
	{
		int currentTime = ROHelper.MyTime ();
		// Equality falls to the countdown branch, which shows 0:00 for that second.
		if (CLogicController.Instance.playerData.nextGiftTime < currentTime) {
			if (!giftButton.gameObject.activeSelf) {
				giftButton.gameObject.SetActive (true);
			}

			if (giftButtonCountDown.gameObject.activeSelf) {
				giftButtonCountDown.gameObject.SetActive (false);
			}

			if (giftButtonCountDownWithAd.gameObject.activeSelf) {
				giftButtonCountDownWithAd.gameObject.SetActive (false);
			}

		} else {
			int distance = CLogicController.Instance.playerData.nextGiftTime - currentTime;
			// Splits the remaining seconds into minutes and zero-padded seconds: 125 gives 2 and
			// 5, shown as "2:05". Minutes are never padded, so 600 shows "10:00".
			int min = distance / 60;
			int second = distance % 60;
			string timeString;
			if (second < 10) {
				timeString = min + ":0" + second;
			} else {
				timeString = min + ":" + second;
			}

			if (giftButton.gameObject.activeSelf) {
				giftButton.gameObject.SetActive (false);
			}



			if (!hasSeeAds) {
				// The reward caption is written only when the button turns on, so it keeps the
				// amount chosen in Start.
				if (!giftButtonCountDownWithAd.gameObject.activeSelf) {
					giftButtonCountDownWithAd.gameObject.SetActive (true);
					string buttonText = Lean.LeanLocalization.GetTranslationText ("GET") + " " + coinsToReward + " " + Lean.LeanLocalization.GetTranslationText ("COINS") + "!";
					giftButtonCountDownWithAd.transform.FindChild ("freecointext").GetComponent<Text> ().text = buttonText;
				}

				giftButtonCountDownWithAd.gameObject.SetActive (true);

			} else {

				giftButtonCountDownWithAd.gameObject.SetActive (false);
				giftButtonCountDown.gameObject.SetActive (true);
			}

			// Both texts are updated, whichever countdown button is visible.
			countDownText.text = timeString;
			countDownTextAd.text = timeString;
		}
	}
}
