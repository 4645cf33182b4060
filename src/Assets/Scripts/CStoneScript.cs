/*
 * Sends a stone across the screen from one unit beyond one edge of the camera view to one unit
 * beyond the other over flyTime seconds, then destroys it. Hitting the hero during "game" gives a
 * miss, a helmet block or game over, and destroys the stone.
 */
using UnityEngine;
using DG.Tweening;

public class CStoneScript : MonoBehaviour {
	public float flyTime = 1.5f;

	public void GoFromLeftToRight () {
		Fly(true);
	}

	public void GoFromRightToLeft () {
		Fly(false);
	}

	void Fly (bool toRight) {
		Bounds b = ROHelper.ViewPortInCamWorldBounds(null);
		float from = toRight ? b.min.x - 1 : b.max.x + 1;
		float to = toRight ? b.max.x + 1 : b.min.x - 1;
		transform.position = new Vector3(from, transform.position.y, 0);
		transform.DOMoveX(to, flyTime).OnComplete(() => {
			Destroy(gameObject);
		});
	}

	void OnCollisionEnter2D (Collision2D other) {
		CGameController g = CGameController.Instance();
		if (other.collider.tag == "Hero" && g.state == "game") {
			// Unlike platform meat, the anti-booms skill also counts as a miss here.
			if (g.ShouldRandomAnti() || CSpecialSkills.getCurrentSkillType() == CSpecialSkills.SkillType.ANTI_BOOMS) {
				g.createBlockEffect(g.cube.transform.position, "MISS!");
			} else if (g.cube.helmetProtectionNum > 0) {
				g.createBlockEffect(g.cube.transform.position, "BLOCK!");
				g.cube.HitOnce();
			} else {
				g.cube.HitOnce();
				g.GameOver();
			}
			Destroy(gameObject);
		}
	}
}
