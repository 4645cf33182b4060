/*
 * Runs parts of the hacker-mode scene. Start types out codeText over ten seconds. ShuffleLevel
 * scatters the children of level across the camera view and drops a pickup above each one.
 */
using UnityEngine;
using DG.Tweening;

using UnityEngine.UI;

public class CHackerModeControl : MonoBehaviour
{
	public Camera hackerCam;
	public Transform startPoint;
	public Transform deadWave;
	public Transform level;
	public Text codeText;

	// Use this for initialization
	void Start ()
	{
		// With From(), DOText runs from an empty string to the text already set, so the text
		// appears letter by letter.
		codeText.DOText (string.Empty, 10).From ();


	}


	// Update is called once per frame
	void Update ()
	{

	}

	public void StartTheMode ()
	{

	}

	public void ShuffleLevel ()
	{
		Bounds b = ROHelper.ViewPortInCamWorldBounds (null);
		
		for (int i = 0; i < level.childCount; i++) {
			Transform t = level.GetChild (i);
			Vector3 pos = t.position;
			// Even children go to the left half and odd ones to the right, but half the time side
			// becomes 2 and the child may land anywhere across the view.
			int side = i % 2; // 2 is  mod
			if (Random.Range (0, 2) == 1) {
				side = 2;
			}
			
			if (side == 0) {
				// A one-unit margin keeps each child off the view edges and the center line.
				pos.x = Random.Range (b.min.x + 1, b.center.x - 1);
					
			} else if (side == 1) {
				pos.x = Random.Range (b.center.x + 1, b.max.x - 1);
			} else {
				pos.x = Random.Range (b.min.x + 1, b.max.x - 1);
			}
			t.position = pos;
			pos.y += 0.5f;
			// One in three children gets a cheese point and the rest get a coin, placed 0.5 units
			// above the child and parented to this object.
			if (Random.Range (0, 3) == 0) {
				Transform cheesePoint = (Transform)Instantiate (CGameController.Instance ().cheesePointPrefab, pos, Quaternion.identity);
				cheesePoint.parent = this.transform;
			} else {
				Transform coin = (Transform)Instantiate (CGameController.Instance ().coinPrefab, pos, Quaternion.identity);
				coin.parent = this.transform;
			}
		}
		
	}
}
