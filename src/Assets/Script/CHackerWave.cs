/*
 * Moves the hacker-mode wave and ends the run when the wave touches the hero. While the game state
 * is "hacker", Update moves the wave down each frame. A hero collision in that state flags
 * isDeadInHacker, freezes the hero's body, plays a sound and calls GameOver.
 */
using UnityEngine;

public class CHackerWave : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	
		if (CGameController.Instance ().state == "hacker") {
			Vector3 target = CGameController.Instance ().cube.transform.position;
			target.x = this.transform.position.x;
			target.z = this.transform.position.z;
			Vector3 currentpos = this.transform.position;

			if (CSpecialSkills.getCurrentSkillType () == CSpecialSkills.SkillType.SLOW_WATER_FLOOD_IN_BLACKHOLE) {
				// The speed is in units per second scaled by frame time: 0.75 under the slowing
				// skill and 2.35 otherwise.
				currentpos.y -= 0.75f * Time.deltaTime;
			} else {
				currentpos.y -= 2.35f * Time.deltaTime;
			}


			this.transform.position = currentpos;
		}
	}

	void OnCollisionEnter2D (Collision2D other)
	{
		if (other.collider.tag == "Hero" && CGameController.Instance ().state == "hacker") {
			GameObject camObj = GameObject.FindGameObjectWithTag ("MainCamera");
			CGameController g = camObj.GetComponent<CGameController> ();
			g.isDeadInHacker = true;
			// Making the body kinematic stops physics from moving the hero after death.
			g.cube.GetComponent<Rigidbody2D>().isKinematic = true;
			ROHelper.PlayClipAtPoint (CLogicController.Instance.uiController.GetComponent<CAudioManager> ().fallWater, this.transform.position, 1);
			g.GameOver ();
		}
	}
}
