/*
 * Keeps the sound and music button icons in step with the settings. Start subscribes to the
 * "EfxChanged" notification and calls the handler once so the icons are right before any
 * notification arrives.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class CEfxPanel : MonoBehaviour {
	public Sprite soundOff;
	public Sprite soundOn;
	public Sprite musicOff;
	public Sprite musicOn;

	// Use this for initialization
	void Start () {
		NotificationCenter.DefaultCenter.AddObserver(this,"EfxChanged");
		EfxChanged();
		


	}
	void EfxChanged(){

		// The "bg" variables hold the music button and the "normal" ones hold the sound button.
		Transform bgSound=transform.FindChild("MusicButton");
		Transform normalSound=transform.FindChild("SoundButton");
		
		Button bgButton=bgSound.GetComponent<Button>();
		Button normalButton=normalSound.GetComponent<Button>();
		
		if(PersistentSingleton<CLogicController>.Instance.settingsData.soundOn){
			normalButton.image.sprite=soundOn;
		}else{
			normalButton.image.sprite=soundOff;
		}
		if(PersistentSingleton<CLogicController>.Instance.settingsData.musicOn){
			bgButton.image.sprite=musicOn;
		}else{
			bgButton.image.sprite=musicOff;
		}
	}


	// Update is called once per frame
	void Update () {
	
	}
}
