/*
 * Drives a hopping enemy that moves toward one side and turns around at wall sprites. On a timer,
 * Update applies a jump force while onFloor is set, and landing on a platform-effector object sets
 * it again. Type 1 gives small, frequent shoves and never clears onFloor. Touching the hero either
 * misses, is blocked by the helmet, or ends the game.
 */
using UnityEngine;

public class CEnemyMouse : MonoBehaviour {
	public int mouseType;

	float  targetJumpTime = 0.8f;
	float currentTime = 0.0f;
	bool toLeft = true;
	bool onFloor = true;
	Vector3 scale;
	/// <summary>
	/// Hit cooldown in seconds, lowered every frame, and a hero contact counts only once it drops
	/// below zero.
	/// </summary>
	float cantHitCounting = 0.3f;
	// Use this for initialization
	void Start () {
		this.scale = this.transform.localScale;
		// Spawned left of the parent's origin, so it starts heading right with the sprite
		// mirrored.
		if (this.transform.localPosition.x < 0) {
			toLeft = false;
			this.transform.localScale = new Vector3(-this.scale.x, this.scale.y, this.scale.z);
		}
	}
	
	// Update is called once per frame
	void Update () {
		this.cantHitCounting -= Time.deltaTime;
		if (this.onFloor) {
			this.currentTime += Time.deltaTime;
			if (this.currentTime >= this.targetJumpTime && this.onFloor){
				this.currentTime = 0;
				Vector2 force = new Vector2(200, 540);
				if (this.mouseType == 1){
					force = new Vector2(40, 5);
					this.targetJumpTime = 0.05f;
				}else{
					// Clearing onFloor stops the jump timer until a platform collision sets it
					// again.
					this.onFloor = false;
					this.GetComponent<Animator>().SetBool("jumping", true);
				}

				if (this.toLeft){
					force.x = -force.x;
				}
				GetComponent<Rigidbody2D> ().AddForce (
					force
				);
			}
		}

	}

	void OnCollisionEnter2D(Collision2D collision){
		print ("collide");
		// A wall at negative local x sends the mouse right, otherwise left, and the scale flip
		// mirrors the sprite to match.
		if(collision.gameObject.GetComponent<SpriteRenderer>() && collision.gameObject.GetComponent<SpriteRenderer>().sprite.name.Contains("_wall")){
			if (collision.gameObject.transform.localPosition.x < 0) {
				toLeft = false;
				this.transform.localScale = new Vector3(-this.scale.x, this.scale.y, this.scale.z);
			}
			else{
				toLeft = true;
				this.transform.localScale = new Vector3(this.scale.x, this.scale.y, this.scale.z);
			}
		}
		if (collision.gameObject.GetComponent<PlatformEffector2D>()) {
			this.onFloor = true;
			this.GetComponent<Animator>().SetBool("jumping", false);
		}else if (collision.gameObject.GetComponent<CDeadFollow>()) {
			Destroy (this.gameObject);
		}else if (collision.gameObject.tag == "Hero" && !PersistentSingleton<CLogicController>.Instance.DEBUG_GODLIKE && this.cantHitCounting < 0f){
			GameObject go = GameObject.FindGameObjectWithTag ("MainCamera");
			CGameController gameController = go.GetComponent<CGameController> ();

			if(gameController.state == "game"){
				if (this.mouseType == 0){
					ROHelper.PlayClipAtPoint(Resources.Load("hitmouse") as AudioClip, this.transform.position, 1f);
				}else{
					ROHelper.PlayClipAtPoint(Resources.Load("hitroach") as AudioClip, this.transform.position, 1f);
				}



				// A random dodge disables this enemy's box collider and shows MISS without
				// touching the hero.
				if (CGameController.Instance().ShouldRandomAnti()){
					this.GetComponent<BoxCollider2D>().enabled = false;
					this.cantHitCounting = 0.8f;
					CGameController.Instance().createBlockEffect(CGameController.Instance().cube.transform.position, "MISS!");
					return;
				}

				if ( CSpecialSkills.getCurrentSkillType() == CSpecialSkills.SkillType.ANTI_ANIMALS){
					CGameController.Instance().createBlockEffect(CGameController.Instance().cube.transform.position, "MISS!");
				}else if (gameController.cube.helmetProtectionNum > 0){
					CGameController.Instance().createBlockEffect(CGameController.Instance().cube.transform.position, "BLOCK!");
					gameController.cube.HitOnce();
					gameController.cube.WaterColor(true);
				}else{
					gameController.cube.HitOnce();
					gameController.cube.WaterColor(false);
					gameController.GameOver();
				}

				// Reached for MISS, BLOCK and game over alike, so no repeat hit comes within 0.8
				// seconds.
				this.cantHitCounting = 0.8f;
			}
		}
	}
}
