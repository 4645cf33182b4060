/*
 * Plays the gift-opening sequence on the gift page. GiftTapped disables the gift button and starts
 * GetGift, a coroutine that builds a reward page from a prefab as a child of this page. It slides
 * the page's text and OK button in with DOTween, credits coins to the player and floats a
 * short-lived coin label. After about three more seconds it calls CloseButtonTapped, which
 * destroys the reward page if one was made and dismisses this menu through ROWindowsHelper.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using SA.Analytics.Google;

using Heyzap;

public class CGiftPage : MonoBehaviour
{
	public Transform gift;
	public Transform closeButton;
	public Transform getCoinsText;
	public Transform RewardPagePrefab;
	public Transform coinsPrefab;

	/// <summary>
	/// Set only by GetGift and null until the gift is opened, which CloseButtonTapped checks.
	/// </summary>
	Transform rewardPage;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void GiftTapped ()
	{
		// Turning the button off keeps a second tap from starting another GetGift run and
		// crediting coins twice.
		gift.GetComponent<Button>().enabled = false;
		ROHelper.PlayClipAtPoint (CLogicController.Instance.uiController.GetComponent<CAudioManager> ().getGift, this.transform.position, 1);
		StartCoroutine (GetGift ());
	}
	
	IEnumerator GetGift ()
	{

		// Blinks the close button's image off for 0.3 seconds before the reward appears.
		Image image = closeButton.GetComponentInChildren<Image> ();
		image.enabled = false;
		yield return new WaitForSeconds (0.3f);
		image.enabled = true;
		
		
		rewardPage = (Transform)Instantiate (RewardPagePrefab, new Vector2 (0, -10), Quaternion.identity);
		rewardPage.GetComponent<CanvasRenderer>().SetAlpha(1);
		
		rewardPage.GetComponent<Image>().DOFade (1, 0.8f);
		rewardPage.SetParent (this.transform);
		// SetParent keeps the world scale by default, which changes localScale under a scaled
		// parent; this resets it to 1.
		rewardPage.localScale = Vector3.one;
		
		Transform rewardText = rewardPage.FindChild ("RewardText");
		Transform okButton = rewardPage.FindChild ("OkButton");
		Vector3 tstart = getCoinsText.position;
		// The reward text starts 900 units left of getCoinsText and eases into place with an
		// overshoot.
		tstart.x -= 900;
		yield return new WaitForSeconds (0.6f);
		rewardText.position = tstart;
		rewardText.DOMove (getCoinsText.position, 1.2f).SetEase (Ease.OutBack);
		
		
		yield return new WaitForSeconds (0.5f);
		okButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(-540, 195);
		okButton.DOMove (closeButton.position, 0.8f).SetEase (Ease.OutBack);
		// Coins are credited once per opening, from giftRewardCoins with the multiplier applied.
		CLogicController.Instance.playerData.coins += CLogicController.Instance.GetCoinsWithMultiplier(CLogicController.Instance.uiController.giftRewardCoins);

		Transform coinsText = rewardPage.FindChild ("CoinsText");
		
		yield return new WaitForSeconds (0.2f);

	
			Transform coins = (Transform)Instantiate (coinsPrefab, new Vector2 (0, 0), Quaternion.identity);
			// The floating label shows baceDiamond with the multiplier applied. It rises 120 units
			// over 0.6 seconds while fading and is destroyed after 1.2 seconds.
			coins.FindChild ("coincountnumber").GetComponent<Text> ().text = "+ " + CLogicController.Instance.GetCoinsWithMultiplier(CLogicController.Instance.uiController.baceDiamond);
			
			int moveDis = 120;
			
			coins.position = coinsText.position + new Vector3 (0, moveDis, 0);
			coins.DOMove (coinsText.position + new Vector3 (0, 120 + moveDis, 0), 0.6f);
			coins.GetComponent<CanvasRenderer>().SetAlpha(1);
			coins.GetComponent<CanvasRenderer>().FadeRawGraphicAlpha(0, 0.8f);
			Destroy (coins.gameObject, 1.2f);

		yield return new WaitForSeconds (2.0f);
		Image image1 = okButton.GetComponentInChildren<Image> ();
		image1.enabled = false;
		yield return new WaitForSeconds (0.3f);
		image1.enabled = true;
		// Ends the sequence the same way as tapping close.
		CloseButtonTapped ();
	}

	public void CloseButtonTapped ()
	{
		if (rewardPage != null) {
			Destroy (rewardPage.gameObject);
		}
		ROWindowsHelper.getInstance ().DismissMenuAndLayBlackLayerNoAnimation (this.transform, false);
	}
}
