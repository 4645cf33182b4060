/*
 * Moves a rising hazard that ends the game when the Hero touches it in "game" state. While
 * isFollowing, it climbs at speedY per second, it never sits below removeBelowY, and GoDown pushes
 * it down for about a second. When the score stalls, it is pulled up to 5 units below the view so
 * it stays close. A non-negative slowDownTimer pauses all of this.
 */
using UnityEngine;
using System.Collections;

public class CDeadFollow : MonoBehaviour {

	public float speedY = 0.6f;
	public bool isFollowing = false;

	private float baseY = 0.0f;

	public float slowDownTimer = 0.0f;

	int lastScore = 0;

	float timer = 0.0f;
	float targetDuration = 0.5f;
	
	// Use this for initialization
	void Start () {
		NotificationCenter.DefaultCenter.AddObserver(this,"BackgroundTypeChanged");

		if (CSpecialSkills.getCurrentSkillType()  == CSpecialSkills.SkillType.SLOW_WATER){
			speedY = 0.3f;
		}
	}
	
	// Update is called once per frame
	void Update () {
		// slowDownTimer starts at 0, so the first frame also returns early.
		if (slowDownTimer >= 0.0f){
			slowDownTimer -= Time.deltaTime;
			return;
		}

		if (CGameController.Instance().state == "game" && !isGoingDown){
			int score = CGameController.Instance().gameScore;
			// lastScore is refreshed every frame, so this difference is the gain since the
			// previous frame. Gaining 0 or 1 keeps the timer running, and after each 0.5 s of
			// that, a hazard lower than the target is raised to it.
			if (score - lastScore < 2){
				timer += Time.deltaTime;
				if (timer >= targetDuration){
					timer = 0.0f;
					Bounds viewBounds = ROHelper.ViewPortInCamWorldBounds(Camera.main);
					float y = viewBounds.min.y - 5;
					if (y > transform.position.y){
						ROHelper.SetTransformPositionY(transform,y);
					}
				}
			}else{
				timer = 0.0f;
			}
			lastScore = score;
		}else{
			timer = 0.0f;
		}
		
		var bounds = GetComponent<BoxCollider2D>().bounds;
		// Raises the object by the gap so its top edge sits at removeBelowY.
		if (bounds.max.y < CGameController.Instance().removeBelowY){
			float dis = CGameController.Instance().removeBelowY - bounds.max.y;
			
			Vector3 temPos = transform.position;
			temPos.y += dis;
			transform.position = temPos;
		}
		
		if (isFollowing && CGameController.Instance().state != "over")
		{
			
			#region old_code
			
			Vector3 temPos = transform.position;
			if (slowDownTimer <= 0.0f){
				temPos.y += speedY * Time.deltaTime;
			}
			transform.position = temPos;
			#endregion
		}
	}

	float goDownTimer = 1.0f;
	public void GoDown(){
		goDownTimer = 1.0f;
		StartCoroutine(MoveWaveDown());
	}

	bool isGoingDown = false;
	/// <summary>
	/// Moves speedY × 4 per frame, not per second: 2.4 units a frame at speedY 0.6. While this
	/// runs, isGoingDown blocks the catch-up snap in Update.
	/// </summary>
	IEnumerator MoveWaveDown(){
		isGoingDown = true;
		while (goDownTimer > 0.0f){
			goDownTimer -= Time.deltaTime;
			
			Vector3 v = transform.position;
			v.y -= speedY*4;
			transform.position = v;
			yield return null;
		}
		isGoingDown = false;
	}
	
	void OnCollisionEnter2D(Collision2D other){
		if (other.collider.tag == "Hero" && CGameController.Instance().state == "game"){
			GameObject cameraObj = GameObject.FindGameObjectWithTag("MainCamera");
			CGameController mainControl = cameraObj.GetComponent<CGameController>();
			// Hides the cube by zeroing its scale, and disabling this script afterwards keeps the
			// game-over path from running again.
			mainControl.cube.transform.localScale = Vector2.zero;
			ROHelper.PlayClipAtPoint(PersistentSingleton<CLogicController>.Instance.uiController.GetComponent<CAudioManager>().fallWater,transform.position,1);
			mainControl.GameOver();
			enabled = false;
		}
	}
}
