using UnityEngine;
using System.Collections;

public class CDeadFollow : MonoBehaviour {

	public float speedY = 0.6f;
	public bool isFollowing = false;

	private float baseY = 0.0f;

	public float slowDownTimer = 0.0f;

	int lastScore = 0;

	float timer = 0.0f;
	float tarDur = 0.5f;
	
	// Use this for initialization
	void Start () {
		NotificationCenter.DefaultCenter.AddObserver(this,"BackgroundTypeChanged");

		if (CSpecialSkills.getCurrentSkillType()  == CSpecialSkills.SkillType.SLOW_WATER){
			speedY = 0.3f;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (slowDownTimer >= 0.0f){
			slowDownTimer -= Time.deltaTime;
			return;
		}

		if (CGameController.Instance().state == "game" && !isGoingDown){
			CCube cube = CGameController.Instance().cube;
			int name = CGameController.Instance().gameScore;
			if (name - lastScore < 2){
				timer += Time.deltaTime;
				if (timer >= tarDur){
					timer = 0.0f;
					Bounds eBounds = ROHelper.ViewPortInCamWorldBounds(Camera.main);
					float y = eBounds.min.y - 5;
					if (y > transform.position.y){
						ROHelper.SetTransformPositionY(transform,y);
					}
				}
			}else{
				timer = 0.0f;
			}
			lastScore = name;
		}else{
			timer = 0.0f;
		}
		
		var eBounds2 = GetComponent<BoxCollider2D>().bounds;
		if (eBounds2.max.y < CGameController.Instance().removeBelowY){
			float dis = CGameController.Instance().removeBelowY - eBounds2.max.y;
			
			Vector3 temPos = transform.position;
			temPos.y += dis;
			transform.position = temPos;
		}
		
		if (isFollowing && CGameController.Instance().state != "over")
		{
			Vector3 mNewPosition = CGameController.Instance().cube.transform.position;
			mNewPosition.x = transform.position.x;
			mNewPosition.z = transform.position.z;
			
			#region old_code
			Vector3 dirNewPosition = new Vector3(0,speedY,0);
			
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
			mainControl.cube.transform.localScale = Vector2.zero;
			ROHelper.PlayClipAtPoint(PersistentSingleton<CLogicController>.Instance.uiController.GetComponent<CAudioManager>().fallWater,transform.position,1);
			mainControl.GameOver();
			enabled = false;
		}
	}
}
