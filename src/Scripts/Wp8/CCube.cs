/*
 * Drives the player cube. ChangeSpeedX stores a horizontal speed that FixedUpdate writes into the
 * rigidbody while canControl is true, and CanJump followed by Jump allows up to two jumps between
 * ground contacts, using the same five-ray downward probe as OnFloor. Update spins the body while
 * airborne, keeps the shadow under it, and zooms and pans the main camera relative to the size and
 * position captured in Start. It also holds an upward velocity while the game controller's state
 * is "fly" and shows the helmet while helmetProtectionNum is positive. The remaining public
 * methods apply visual effects: the fly-mode effect and sorting layers, skeleton tints, burn smoke
 * and helmet breakage.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using Spine;

public class CCube : MonoBehaviour{

	/// <summary>
	/// When false, FixedUpdate stops overriding horizontal velocity, CanJump returns false, the
	/// camera pans back to its start x and landings no longer change the filter.
	/// </summary>
	public bool canControl  = true;
	/// <summary>
	/// Baseline for the zoom and pan in Update, captured once in Start.
	/// </summary>
	private float camOriginalSize;
	private Vector3 camOriginalPos;

	private float bodyOriginalScale;

	Rigidbody2D rigidBody;
	/// <summary>
	/// Horizontal speed after the dead zone in ChangeSpeedX, applied every physics step.
	/// </summary>
	float _speedX;

	/// <summary>
	/// Layers the ground rays in OnFloor and CanJump can hit.
	/// </summary>
	public LayerMask canJumpMask;

	public float jumpSpeed = 10.0f;
	public float rotateSpeed = 30.0f;

	/// <summary>
	/// Jumps since the probe last found ground; CanJump resets it and Jump increments it, and
	/// jumping is allowed while it is below 2.
	/// </summary>
	public int currentJumpTime;
	/// <summary>
	/// Zoom-out easing in Update is skipped while Time.timeScale is at or below 0.21 (0.3 × 0.7),
	/// so the camera size is left as it is during deep slow motion.
	/// </summary>
	private float targetTimeScale = 0.3f;

	public ParticleSystem hitParticle;
	public ParticleSystem smokeParticle;
	public Transform myBody;


	BoxCollider2D collider2d;


	public Transform cubeShadow;

	public Transform flyTransform;

	public Transform helmet;

	/// <summary>
	/// Hits the helmet absorbs; HitOnce breaks it when this reaches 0, and Update shows it only
	/// while positive.
	/// </summary>
	public int helmetProtectionNum = 0;
	public Transform brokenHelmetPrefab;

	public Transform skillFlyModeEffectPrefab;
	public Transform currentSkillFlyModeEffect;

	void Start(){
		rigidBody = GetComponent<Rigidbody2D>();
		collider2d = GetComponent<BoxCollider2D>();
		bodyOriginalScale = myBody.localScale.x;

		SkeletonAnimation sk = myBody.GetComponent<SkeletonAnimation>();
		// Skins are one-based and zero-padded to two digits: selectedChar 4 gives "05" and skin
		// "character05", and selectedChar 12 gives "character13".
		int selectedCharIndex = PersistentSingleton<CLogicController>.Instance.playerData.selectedChar + 1;
		string selectedSkin = "" + selectedCharIndex;
		if (selectedCharIndex < 10){
			selectedSkin = "0" + selectedCharIndex;
		}
		sk.skeleton.SetSkin("character"+selectedSkin);

		// Later zoom and pan lerp toward these captured values.
		camOriginalSize = CGameController.Instance().CalculateCamOrthoSize();
		camOriginalPos = Camera.main.transform.position;

		UpdateCubeOffsets();

		// HELMET_START grants one hit of protection from the start.
		if (CSpecialSkills.getCurrentSkillType() == CSpecialSkills.SkillType.HELMET_START){
			helmetProtectionNum = 1;
		}
	}

	/// <summary>
	/// Set when a landing is on a PathFollow platform, so contacts while riding it skip the landing
	/// effect; Update clears it once vertical speed exceeds 0.2.
	/// </summary>
	bool onMovePlat = false;

	/// <summary>
	/// Shifts the skeleton body by a per-character offset and hides the eye slot for characters 3,
	/// 5 and 9; unlisted characters keep a zero offset and their eye. The offset is added to
	/// flyTransform's current world position rather than assigned, so each call moves it again.
	/// </summary>
	private void UpdateCubeOffsets(){
		int selectedChar = PersistentSingleton<CLogicController>.Instance.playerData.selectedChar;
		bool hasEye = true;
		Vector2 bOff = new Vector2(0,0);
		switch (selectedChar) {
		case 3:
			hasEye = false;
			bOff = new Vector2(0.016f, -0.031f);
			break;
		case 4:
			bOff = new Vector2(0, -0.073f);
			break;
		case 5:
			hasEye = false;
			bOff = new Vector2(0.016f, -0.006f);
			break;
		case 6:
			bOff = new Vector2(0.005f, -0.063f);
			break;
		case 7:
			bOff = new Vector2(0.005f, -0.063f);
			break;
		case 8:
			bOff = new Vector2(0.005f, -0.063f);
			break;
		case 9:
			bOff = new Vector2(0.005f, -0.021f);
			hasEye = false;
			break;
		case 10:
			bOff = new Vector2(0.005f, -0.157f);
			break;
		case 11:
			bOff = new Vector2(0.011f, -0.031f);
			break;
		case 12:
			bOff = new Vector2(0.011f, -0.052f);
			break;
		case 13:
			bOff = new Vector2(0.011f, -0.052f);
			break;
		case 14:
			bOff = new Vector2(0.011f, -0.083f);
			break;
		case 15:
			bOff = new Vector2(0.011f, -0.057f);
			break;
		case 16:
			bOff = new Vector2(0.011f, -0.047f);
			break;
		case 17:
			bOff = new Vector2(0.001f, 0.126f);
			break;
		case 18:
			bOff = new Vector2(0.001f, -0.021f);
			break;
		case 19:
			bOff = new Vector2(0.001f, 0.047f);
			break;
		case 20:
			bOff = new Vector2(0.017f, -0.042f);
			break;
		case 21:
			bOff = new Vector2(0.043f, 0.0f);
			break;
		default:
			break;
		}

		// Hides the eye by setting the slot alpha to 0, not by removing the slot.
		if (hasEye == false){
			SkeletonAnimation sk = myBody.GetComponent<SkeletonAnimation>();
			Skeleton s = sk.skeleton;
			Slot eyeSlot = s.FindSlot("character_eye");
			eyeSlot.a = 0;
		}

		Vector3 flyPos = flyTransform.position;
		flyPos.x += bOff.x;
		flyPos.y += bOff.y;

		flyTransform.position = flyPos;
		myBody.localPosition = bOff;
	}

	void Update(){

		// Rotation per frame is speed × 5 degrees and is not scaled by deltaTime, so a speed of 4
		// spins 20 degrees a frame.
		if (!OnFloor()){
			float speed = rigidBody.velocity.magnitude*5;
			myBody.Rotate(Vector3.forward,speed);
		}else{
			myBody.rotation = Quaternion.identity;
		}

		// The shadow sits 0.2 units below the body and copies its rotation.
		Vector3 shadowPos = myBody.position;
		shadowPos.y -= 0.2f;
		cubeShadow.rotation = myBody.rotation;
		cubeShadow.position = shadowPos;

		if (Mathf.Abs(rigidBody.velocity.y) > 0.2f && onMovePlat){
			onMovePlat = false;
		}

		// Rising faster than 3 while controllable zooms out toward 1.1 × the original size;
		// otherwise the size eases back unless time is slowed below the threshold.
		if(rigidBody.velocity.y > 3.0f && canControl){
			Camera.main.orthographicSize =  Mathf.Lerp(Camera.main.orthographicSize,camOriginalSize * 1.1f,Time.deltaTime * 8);
		}else if (Time.timeScale > targetTimeScale*0.7f){
			Camera.main.orthographicSize =  Mathf.Lerp(Camera.main.orthographicSize,camOriginalSize,Time.deltaTime * 8);
		}

		// The camera keeps its current y and leads against horizontal motion: a vx of 5 puts the
		// target 0.5 units left of the original x.
		Vector3 targetCamPos = camOriginalPos;
		targetCamPos.y = Camera.main.transform.position.y;
		targetCamPos.x -= rigidBody.velocity.x * 0.1f;
		if (canControl == false){
			targetCamPos.x = camOriginalPos.x;
		}
		Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position,targetCamPos,Time.deltaTime * 8);

		// In fly state the vertical speed is forced to 15 every frame and all rotation is cleared;
		// horizontal speed is left alone.
		if (CGameController.Instance().state == "fly"){
			float targetFlySpeed = 15;
			Vector2 flySpeed = rigidBody.velocity;
			flySpeed.y = targetFlySpeed;
			rigidBody.velocity = flySpeed;
			rigidBody.rotation = 0;
			myBody.rotation = Quaternion.identity;
			
			// The flyTransform visual stays hidden while isFlyModeInSkill is set.
			if (flyTransform.gameObject.activeSelf == false && !CGameController.Instance().isFlyModeInSkill){
				flyTransform.gameObject.SetActive(true);
			}
		}else{
			if (flyTransform.gameObject.activeSelf == true){
				flyTransform.gameObject.SetActive(false);
			}
		}

		if (helmetProtectionNum > 0){
			helmet.gameObject.SetActive(true);
		}else{
			helmet.gameObject.SetActive(false);
		}
	}


	/// <summary>
	/// Keeps a single effect instance: any previous one is destroyed first, and the new one is
	/// parented 1.64 units below the cube and faded in from transparent over 0.3 s. The body and
	/// helmet move to the Foreground layer with orders 205 and 210, which keeps the helmet drawn
	/// above the body.
	/// </summary>
	public void ShowSkillFlyMode(){
		if (currentSkillFlyModeEffect != null){
			Destroy(currentSkillFlyModeEffect.gameObject);
			currentSkillFlyModeEffect = null;
		}
		Transform effect = Instantiate(skillFlyModeEffectPrefab);
		effect.parent = transform;
		effect.localPosition = new Vector3(0,-1.64f,0);
		effect.localScale = new Vector3(0.9f,1.0f,1.0f);
		currentSkillFlyModeEffect = effect;
		currentSkillFlyModeEffect.GetComponent<SpriteRenderer>().color = new Color(1.0f,1.0f,1.0f,0.0f);
		currentSkillFlyModeEffect.GetComponent<SpriteRenderer>().DOFade(1,0.3f);
		
		myBody.GetComponent<Renderer>().sortingOrder = 205;
		myBody.GetComponent<Renderer>().sortingLayerName = "Foreground";

		helmet.GetComponent<SpriteRenderer>().sortingOrder = 210;
		helmet.GetComponent<Renderer>().sortingLayerName = "Foreground";
	}

	/// <summary>
	/// The effect is shown before the controller enters fly mode.
	/// </summary>
	public void ToFlyMode(){
		ShowSkillFlyMode();
		CGameController.Instance().EnterFlyMode(true);
	}

	/// <summary>
	/// Destruction is delayed 0.3 s to match the fade-out; sorting goes back to the Default layer
	/// with orders 6 and 9.
	/// </summary>
	public void DismissFlyMode(){
		if (currentSkillFlyModeEffect != null){
			currentSkillFlyModeEffect.GetComponent<SpriteRenderer>().DOFade(0,0.3f);
			Destroy(currentSkillFlyModeEffect.gameObject,0.3f);
		}

		myBody.GetComponent<Renderer>().sortingOrder = 6;
		myBody.GetComponent<Renderer>().sortingLayerName = "Default";
		
		helmet.GetComponent<SpriteRenderer>().sortingOrder = 9;
		helmet.GetComponent<Renderer>().sortingLayerName = "Default";
	}

	/// <summary>
	/// A landing needs the other object's origin below the cube's, a ground hit from OnFloor, and
	/// the cube not already riding a moving platform.
	/// </summary>
	void OnCollisionEnter2D(Collision2D coll){

		if (coll.transform.position.y < transform.position.y && OnFloor() && !onMovePlat){

			if (coll.collider.GetComponent<PathFollow>() != null){
				onMovePlat = true;
			}

			// The land effect plays even when the cube is not controllable, but the filter changes
			// only when it is.
			if (canControl){
				CGameController.Instance().ChangeFilter();
			}
			CGameController.Instance().generateLandEffectAt(transform.position);
		}

		// In "start_boost", touching any collider tagged Floor starts the game.
		if(CGameController.Instance().state == "start_boost" && coll.collider.tag == "Floor"){
			CGameController.Instance().GameStart();
		}

	}

	/// <summary>
	/// Replaces only x each physics step, so gravity and jump velocity on y are kept; this also
	/// restores horizontal motion after Jump zeroes it.
	/// </summary>
	void FixedUpdate(){
		if (canControl){
			Vector2 rigidBodyVelocity = rigidBody.velocity;
			rigidBody.velocity = new Vector2(_speedX, rigidBodyVelocity.y);
		}
	}

	/// <summary>
	/// Casts 5 rays 0.2 units down from evenly spaced points along the collider's bottom edge. For
	/// a width of 1 the spacing is 0.25, so the points sit at min.x + 0, 0.25, 0.5, 0.75 and 1.0.
	/// Returns true on the first hit.
	/// </summary>
	public bool OnFloor(){
		int rayNum = 5;
		var bounds = collider2d.bounds;
		float rayDis = (bounds.extents.x*2) / (rayNum-1);

		float rayLength = 0.2f;
		Transform ground = null;
		for (int i = 0; i < rayNum; i++)
		{
			Vector2 tempPoint = bounds.min;
			tempPoint.x += i*rayDis;
			RaycastHit2D hit =Physics2D.Raycast(tempPoint, -Vector2.up, rayLength, canJumpMask.value);

			if (hit.collider != null){
				ground = hit.transform;
				break;
			}
		}
		
		if (ground){
			return true;
		}
		return false;
	}

	/// <summary>
	/// A ground hit resets currentJumpTime, so this must run before Jump for the count to restart
	/// after landing; this allows one jump from the ground and one in the air.
	/// </summary>
	public bool CanJump(){
		if(canControl == false){
			return false;
		}
		
		int rayNum = 5;
		var bounds = collider2d.bounds;
		float rayDis = (bounds.extents.x*2) / (rayNum-1);

		float rayLength = 0.2f;
		Transform ground = null;
		for (int i = 0; i < rayNum; i++)
		{
			Vector2 tempPoint = bounds.min;
			tempPoint.x += i*rayDis;
			RaycastHit2D hit =Physics2D.Raycast(tempPoint, -Vector2.up, rayLength,canJumpMask.value);
			
			if (hit.collider != null){
				ground = hit.transform;
				break;
			}
		}
		
		if (ground){
			currentJumpTime = 0;
		}
		if (currentJumpTime < 2){
			return true;
		}
		return false;
	}

	/// <summary>
	/// Jump uses a character's position in this list to pick its sounds; for example, selectedChar
	/// 19 sits at position 2 and plays "Ch3_firstjump".
	/// </summary>
	public static List<int> showingSequence = new List<int>(){0,1,19,2,4,3,8,6,20,14,11,13,10,15,18,5,7,21,9,17,12,16};

	/// <summary>
	/// In fly state nothing happens and the jump count is not increased.
	/// </summary>
	public void Jump(){
		if (CGameController.Instance().state == "fly"){
			return;
		}

		// IndexOf gives -1 for a character missing from the list; both that and position 0 fall
		// through to the CH1 clips.
		int selectedId = showingSequence.IndexOf(PersistentSingleton<CLogicController>.Instance.playerData.selectedChar);

		// The first jump plays a first-jump clip and the jump effect; positions 15 to 21 use the
		// same clip for both jumps.
		if(currentJumpTime == 0){
			if (selectedId == 1){
				ROHelper.PlayClipAtPoint(Resources.Load("CH2_firstjump") as AudioClip,transform.position,1);
			}else if (selectedId == 2){
				ROHelper.PlayClipAtPoint(Resources.Load("Ch3_firstjump") as AudioClip,transform.position,1);
			}else if (selectedId == 3){
				ROHelper.PlayClipAtPoint(Resources.Load("Ch4_firstjump") as AudioClip,transform.position,1);
			}else if (selectedId == 4){
				ROHelper.PlayClipAtPoint(Resources.Load("Ch5_firstjump") as AudioClip,transform.position,1);
			}else if (selectedId == 5){
				ROHelper.PlayClipAtPoint(Resources.Load("Ch6_firstjump") as AudioClip,transform.position,1);
			}else if (selectedId == 6){
				ROHelper.PlayClipAtPoint(Resources.Load("Ch7_firstjump") as AudioClip,transform.position,1);
			}else if (selectedId == 7){
				ROHelper.PlayClipAtPoint(Resources.Load("Ch8_firstjump") as AudioClip,transform.position,1);
			}else if (selectedId == 8){
				ROHelper.PlayClipAtPoint(Resources.Load("Ch9_firstjump") as AudioClip,transform.position,1);
			}else if (selectedId == 9){
				ROHelper.PlayClipAtPoint(Resources.Load("Ch10_firstjump") as AudioClip,transform.position,1);
			}else if (selectedId == 10){
				ROHelper.PlayClipAtPoint(Resources.Load("Ch11_firstjump") as AudioClip,transform.position,1);
			}else if (selectedId == 11){
				ROHelper.PlayClipAtPoint(Resources.Load("Ch12_firstjump") as AudioClip,transform.position,1);
			}else if (selectedId == 12){
				ROHelper.PlayClipAtPoint(Resources.Load("Ch13_firstjump") as AudioClip,transform.position,1);
			}else if (selectedId == 13){
				ROHelper.PlayClipAtPoint(Resources.Load("Ch14_firstjump") as AudioClip,transform.position,1);
			}else if (selectedId == 14){
				ROHelper.PlayClipAtPoint(Resources.Load("Ch15_firstjump") as AudioClip,transform.position,1);
			}else if (selectedId == 15){
				ROHelper.PlayClipAtPoint(Resources.Load("Ch16_jump") as AudioClip,transform.position,1);
			}else if (selectedId == 16){
				ROHelper.PlayClipAtPoint(Resources.Load("Ch17_jump") as AudioClip,transform.position,1);
			}else if (selectedId == 17){
				ROHelper.PlayClipAtPoint(Resources.Load("Ch18_jump") as AudioClip,transform.position,1);
			}else if (selectedId == 18){
				ROHelper.PlayClipAtPoint(Resources.Load("Ch19_jump") as AudioClip,transform.position,1);
			}else if (selectedId == 19){
				ROHelper.PlayClipAtPoint(Resources.Load("Ch20_jump") as AudioClip,transform.position,1);
			}else if (selectedId == 20){
				ROHelper.PlayClipAtPoint(Resources.Load("Ch21_jump") as AudioClip,transform.position,1);
			}else if (selectedId == 21){
				ROHelper.PlayClipAtPoint(Resources.Load("Ch22_jump") as AudioClip,transform.position,1);
			}else{
				ROHelper.PlayClipAtPoint(Resources.Load("CH1_firstjump") as AudioClip,transform.position,1);
			}
			CGameController.Instance().generateJumpEffectAt(transform.position);
		}else if(currentJumpTime == 1){
			if (selectedId == 1){
				ROHelper.PlayClipAtPoint(Resources.Load("CH2_twojump") as AudioClip,transform.position,1);
			}else if (selectedId == 2){
				ROHelper.PlayClipAtPoint(Resources.Load("Ch3_twojump") as AudioClip,transform.position,1);
			}else if (selectedId == 3){
				ROHelper.PlayClipAtPoint(Resources.Load("Ch4_twojump") as AudioClip,transform.position,1);
			}else if (selectedId == 4){
				ROHelper.PlayClipAtPoint(Resources.Load("Ch5_twojump") as AudioClip,transform.position,1);
			}else if (selectedId == 5){
				ROHelper.PlayClipAtPoint(Resources.Load("Ch6_twojump") as AudioClip,transform.position,1);
			}else if (selectedId == 6){
				ROHelper.PlayClipAtPoint(Resources.Load("Ch7_twojump") as AudioClip,transform.position,1);
			}else if (selectedId == 7){
				ROHelper.PlayClipAtPoint(Resources.Load("Ch8_twojump") as AudioClip,transform.position,1);
			}else if (selectedId == 8){
				ROHelper.PlayClipAtPoint(Resources.Load("Ch9_twojump") as AudioClip,transform.position,1);
			}else if (selectedId == 9){
				ROHelper.PlayClipAtPoint(Resources.Load("Ch10_twojump") as AudioClip,transform.position,1);
			}else if (selectedId == 10){
				ROHelper.PlayClipAtPoint(Resources.Load("Ch11_twojump") as AudioClip,transform.position,1);
			}else if (selectedId == 11){
				ROHelper.PlayClipAtPoint(Resources.Load("Ch12_twojump") as AudioClip,transform.position,1);
			}else if (selectedId == 12){
				ROHelper.PlayClipAtPoint(Resources.Load("Ch13_twojump") as AudioClip,transform.position,1);
			}else if (selectedId == 13){
				ROHelper.PlayClipAtPoint(Resources.Load("Ch14_twojump") as AudioClip,transform.position,1);
			}else if (selectedId == 14){
				ROHelper.PlayClipAtPoint(Resources.Load("Ch15_twojump") as AudioClip,transform.position,1);
			}else if (selectedId == 15){
				ROHelper.PlayClipAtPoint(Resources.Load("Ch16_jump") as AudioClip,transform.position,1);
			}else if (selectedId == 16){
				ROHelper.PlayClipAtPoint(Resources.Load("Ch17_jump") as AudioClip,transform.position,1);
			}else if (selectedId == 17){
				ROHelper.PlayClipAtPoint(Resources.Load("Ch18_jump") as AudioClip,transform.position,1);
			}else if (selectedId == 18){
				ROHelper.PlayClipAtPoint(Resources.Load("Ch19_jump") as AudioClip,transform.position,1);
			}else if (selectedId == 19){
				ROHelper.PlayClipAtPoint(Resources.Load("Ch20_jump") as AudioClip,transform.position,1);
			}else if (selectedId == 20){
				ROHelper.PlayClipAtPoint(Resources.Load("Ch21_jump") as AudioClip,transform.position,1);
			}else if (selectedId == 21){
				ROHelper.PlayClipAtPoint(Resources.Load("Ch22_jump") as AudioClip,transform.position,1);
			}else{
				ROHelper.PlayClipAtPoint(Resources.Load("CH1_twojump") as AudioClip,transform.position,1);
			}
			Vector3 effectPos = transform.position;
			effectPos.y -= 0.3f;
			CGameController.Instance().generateSecondJumpEffectAt(effectPos);
		}
		
		
		currentJumpTime++;
		
		// Rotation is zeroed and horizontal velocity is set to 0; the next FixedUpdate puts
		// _speedX back while the cube is controllable.
		rigidBody.MoveRotation(0);
		
		rigidBody.velocity = new Vector2(0.0f, CGameController.Instance().v_cubeJumpSpeed);
	}
	/// <summary>
	/// Dead zone: values with magnitude 0.2 or less become 0, so 0.15 stops the cube while -0.5
	/// passes through.
	/// </summary>
	public void ChangeSpeedX(float speedX){
		_speedX = Mathf.Abs(speedX) > 0.2f ? speedX : 0;
	}

	/// <summary>
	/// Random.Range with int bounds returns 0 or 1, which is mapped to -1 or 1; the force of 1000
	/// and the torque of 5 share that sign.
	/// </summary>
	public void RandomBounce(){
		int index = Random.Range(0,2);
		if (index == 0){
			index = -1;
		}else{
			index = 1;
		}

		Vector2 force = new Vector2(1000*index,0);
		rigidBody.AddForce(force);
		rigidBody.AddTorque(5*index);
	}

	/// <summary>
	/// The tint applies at once; with restore, each channel tweens back to 1 over 0.5 s.
	/// </summary>
	public void ChangeColor(float r, float g, float b, float a,bool restore){
		SkeletonAnimation sk = myBody.GetComponent<SkeletonAnimation>();
		sk.skeleton.r = r;
		sk.skeleton.g = g;
		sk.skeleton.b = b;
		sk.skeleton.a = a;

		if (restore){
			DOTween.To(()=> sk.skeleton.r, x=> sk.skeleton.r = x, 1,0.5f);
			DOTween.To(()=> sk.skeleton.g, x=> sk.skeleton.g = x, 1,0.5f);
			DOTween.To(()=> sk.skeleton.b, x=> sk.skeleton.b = x, 1,0.5f);
			DOTween.To(()=> sk.skeleton.a, x=> sk.skeleton.a = x, 1,0.5f);
		}
	}
	/// <summary>
	/// Same as ChangeColor but with a fixed dark, translucent tint: channels 0.1 and alpha 0.8.
	/// </summary>
	public void WaterColor(bool restore){
		SkeletonAnimation sk = myBody.GetComponent<SkeletonAnimation>();
		sk.skeleton.r = 0.1f;
		sk.skeleton.g = 0.1f;
		sk.skeleton.b = 0.1f;
		sk.skeleton.a = 0.8f;
		
		if (restore){
			DOTween.To(()=> sk.skeleton.r, x=> sk.skeleton.r = x, 1,0.5f);
			DOTween.To(()=> sk.skeleton.g, x=> sk.skeleton.g = x, 1,0.5f);
			DOTween.To(()=> sk.skeleton.b, x=> sk.skeleton.b = x, 1,0.5f);
			DOTween.To(()=> sk.skeleton.a, x=> sk.skeleton.a = x, 1,0.5f);
		}
	}

	/// <summary>
	/// Darkens without tweening back or touching alpha, and turns on the smoke.
	/// </summary>
	public void Burn(){
		SkeletonAnimation sk = myBody.GetComponent<SkeletonAnimation>();
		sk.skeleton.r = 0.1f;
		sk.skeleton.g = 0.1f;
		sk.skeleton.b = 0.1f;
		smokeParticle.gameObject.SetActive(true);
	}

	/// <summary>
	/// Only the call that brings the count to exactly 0 breaks the helmet; further calls take it
	/// below 0 with no effect here.
	/// </summary>
	public void HitOnce(){
		helmetProtectionNum--;
		if (helmetProtectionNum == 0){
			CGameController.Instance().noDangersCounter = 0.2f;
			ROHelper.PlayClipAtPoint(PersistentSingleton<CLogicController>.Instance.uiController.GetComponent<CAudioManager>().lostHelmet,transform.position,1);
			// The broken fragment is thrown to a random side with force 1000 and torque 20.
			Transform helmetFrag = Instantiate(brokenHelmetPrefab,transform.position,Quaternion.identity) as Transform;
			Rigidbody2D helmetBody = helmetFrag.GetComponent<Rigidbody2D>();
			int index = Random.Range(0,2);
			if (index == 0){
				index = -1;
			}else{
				index = 1;
			}
			
			Vector2 force = new Vector2(1000*index,0);
			helmetBody.AddForce(force);
			helmetBody.AddTorque(20*index);
		}
	}

}
