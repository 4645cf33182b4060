/*
 * Makes an on-screen hose fire a water splash every intervalToShoot seconds during normal play.
 * Each splash is registered with the game controller as a danger.
 */
using UnityEngine;

public class CHose : MonoBehaviour
{
	public Transform hoseWaterPrefab;
	float timer;

	public float intervalToShoot = 2f;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		Rect viewport = ROHelper.ViewPortInCamWorldRect (null);
		
		if (CGameController.Instance ().state == "game" && viewport.Contains (this.transform.position) && !CLogicController.Instance.DEBUG_GODLIKE) {
			// The timer runs only while all three conditions hold, so off-screen or non-game time
			// does not count toward the next shot.
			timer += Time.deltaTime;
			if (timer >= intervalToShoot) {
				timer = 0;
				Vector3 pos = this.transform.position;
				ROHelper.PlayClipAtPoint (CLogicController.Instance.uiController.GetComponent<CAudioManager> ().hoseSplash, this.transform.position, 1f);
				Transform hoseWater = (Transform)Instantiate (hoseWaterPrefab, pos, Quaternion.identity);
				Vector3 localscale = hoseWater.localScale;
				// The splash takes the hose's x scale sign as its direction. With a scale of -1 it
				// is placed 0.221 units left of the hose and moves left.
				localscale.x = this.transform.localScale.x;
				hoseWater.localScale = localscale;
				pos.x += localscale.x*0.221f;
				pos.y += 0.013f;
				hoseWater.position = pos;

				CGameController.Instance ().AddToDangers (hoseWater);


			}
		}

	}

	void Shoot ()
	{

	

	}
}
