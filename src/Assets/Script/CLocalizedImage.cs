/*
 * Swaps the sprite on this object's Image or SpriteRenderer when the Lean localization language
 * changes. Chinese gets localizedImageChinese, and any other language gets back the sprite that
 * was there before the first swap.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using SA.Analytics.Google;

using Heyzap;
using Lean;

public class CLocalizedImage : Lean.LeanLocalizedBehaviour {
	public Sprite localizedImageChinese;
	Sprite originalImage;

	// Use this for initialization
	void Start () {
	
	}
	
	
	public override void UpdateTranslation (LeanTranslation translation)
	{
		if (LeanLocalization.Instance != null)
		{
			if (LeanLocalization.Instance.CurrentLanguage == "Chinese")
			{
				if(this.GetComponent<Image>()  != null)
				{
					// The original is cached only once, so repeated switches to Chinese do not
					// overwrite it with the Chinese sprite. When both components exist, the
					// Image's sprite is the one kept.
					if (originalImage == null) originalImage = this.GetComponent<Image>().sprite;
					this.GetComponent<Image>().sprite = localizedImageChinese;
				}
				
				if(this.GetComponent<SpriteRenderer>()  != null)
				{
					if (originalImage == null) originalImage = this.GetComponent<SpriteRenderer>().sprite;
					this.GetComponent<SpriteRenderer>().sprite = localizedImageChinese;
				}
			}
			else if (originalImage != null)
			{
				// Reached only after a Chinese swap has cached the original; before that, other
				// languages leave the sprite as it is.
				if(this.GetComponent<Image>()  != null) this.GetComponent<Image>().sprite = originalImage;
				if(this.GetComponent<SpriteRenderer>()  != null) this.GetComponent<SpriteRenderer>().sprite = originalImage;
			}
			
		}
	}
	// Update is called once per frame
	void Update () {
	
	}
}
