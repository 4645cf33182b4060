/*
 * Runs one play session of a vertical jumping game. Each frame it turns tilt or button input into
 * a horizontal speed for the cube, keeps the level platforms and background tiles topped up to
 * four while destroying those far below the camera, and spawns hazards (dead lights, mice, stones,
 * water jets) on timers. The string field state drives most branches; its values include begin,
 * start_boost, game, willfly, fly, hacker, train, train_wait_action and over. Score notifications
 * raise difficulty and swap sprite palettes. Death opens delayed menus and an optional relife that
 * rebuilds the cube. Cheese powers a big jump into fly mode.
 */
using UnityEngine;
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
using UnityEngine.UI;
using System.Collections.Generic;

using UnityStandardAssets.ImageEffects;
using ROUtils;

public partial class CGameController : MonoBehaviour {
	public GameObject cubePrefab;
	public Camera cam;
	public CDeadFollow deadFollow;
	public Transform deadLightPrefab;
	public Transform backgroundPrefab;

	public CTrainIntroScript trainingTransform;
	public Transform startLine;

	[HideInInspector]
	public CCube cube;

	public CUIController uic;

	public Transform hugeJumpParPrefab;
	public Transform jumpEffectPrefab;
	public Transform landEffectPrefab;
	public Transform secondJumpEffectPrefab;
	public Transform[] stonePrefabs;
	public Transform stoneAlertPrefab;
	public Transform waterpollPrefab;
	public Transform coinEatPrefab;
	public Transform hackerModePrefab;
	public CHackerModeControl hackerMode;

	public Transform coinPrefab;
	public Transform cheesePointPrefab;
	public Transform bounderTransformPrefab;
	public Transform blackholePrefab;
	public Transform helmetPrefab;
	public Transform rocketPrefab;
	public Transform cubeDeadEffectPrefab;
	public AudioSource musicSource;

	/// <summary>
	/// Counts fly-level prefabs built so far. generateLevelPlatform draws from flyLvFiles only
	/// while this is below shouldCreateFlyMapNum.
	/// </summary>
	private int currentCreatingFlyMapIndex = 0;
	/// <summary>
	/// The first ordinary platform generated during fly state. Update ends fly mode once the cube
	/// rises above the centre of its collider.
	/// </summary>
	public Transform flyLastPlatform = null;
	private int shouldCreateFlyMapNum = 6;

	public string state = "begin";
	/// <summary>
	/// Recomputed every frame by UpdateBackgrounds as the camera's bottom edge minus one tile
	/// height (11.45) minus a 15-unit buffer.
	/// </summary>
	public float removeBelowY = -20f;
	Transform levelPlatforms;
	Transform backgroundTransform;
	/// <summary>
	/// Set by the accelerometer or the speed buttons. Update hands it to the cube before reading
	/// new input, so the cube moves with the previous frame's value.
	/// </summary>
	float tiltingSpeedX = 0;

	[NonSerialized]
	public float v_cubeJumpSpeed = 12f;
	[NonSerialized]
	public float v_startLineSpeed = 36f;

	/// <summary>
	/// Largest horizontal speed magnitude. Full tilt or a held button gives plus or minus this
	/// value.
	/// </summary>
	float speedTar = 5;
	/// <summary>
	/// While this still refers to a live item, CheckAndCreateItem places nothing. Unity's null
	/// comparison turns it null again once the item's object is destroyed.
	/// </summary>
	private Transform lastItem;

	/// <summary>
	/// Position BackFromHacker teleports the cube back to when it leaves the hacker area.
	/// </summary>
	private Vector3 previousHackerPosition;

	/// <summary>
	/// Height of the most recent cleanup cut, from platforms or backgrounds. CheckDead ends the
	/// game when the cube falls below it. It starts at -100, so no death happens before the first
	/// removal.
	/// </summary>
	float lastRemovedY = -100f;
	/// <summary>
	/// Seconds of hazard grace. While it is above zero, CreateStone, CreateMouse and
	/// CreateWaterpollAtX spawn nothing. Update counts it down.
	/// </summary>
	public float noDangersCounter = 0;

	/// <summary>
	/// Kept in 0..5 by EatCheese. BigJumpTapped needs at least 3.
	/// </summary>
	public int currentCheeseCount = 0;

	public Transform cheesePrefab;

	/// <summary>
	/// Scores at which an item may be placed. Past the last entry (130), every tenth point
	/// qualifies, as worked in CheckAndCreateItem.
	/// </summary>
	List<int> scoresToCreateItem = new List<int> () {10, 40, 60, 80, 130};
	/// <summary>
	/// Chance that a qualifying score actually places an item, unless a skill forces placement.
	/// </summary>
	float chanceToCreateItem = 0.8f;
	float deadLightTimer = 0;
	float deadLightTargetTime = 8f;
	/// <summary>
	/// The first mouse comes 8 s after the score passes 50. Each later gap is redrawn with
	/// Random.Range(mouseTimerMin, mouseTimerMax), and Start may change both bounds for the EASIER
	/// skill.
	/// </summary>
	float mouseTimer = 0f;
	float mouseTargetTime = 8f;
	float mouseTimerMax = 10f;
	float mouseTimerMin = 20f;
	/// <summary>
	/// Lookup table for palette swaps: a sprite found at index i here is replaced by index i of the
	/// blue, green, grey or purple list.
	/// </summary>
	public List<Sprite> originalSprites = new List<Sprite>();
	public List<Sprite> blueSprites = new List<Sprite>();
	public List<Sprite> greenSprites = new List<Sprite>();
	public List<Sprite> greySprites = new List<Sprite>();
	public List<Sprite> purpleSprites = new List<Sprite>();
	[HideInInspector]
	public string toReplaceState = string.Empty;
	/// <summary>
	/// Pool that RandomState draws from. Start narrows it according to the player's best score.
	/// </summary>
	List<string> allStyleStates = new List<string>(new string[]{"", "blue", "grey", "purple"});
	public string lastBackgroundState = string.Empty;
	private int trainingIndex = 0;

	/// <summary>
	/// True when fly mode came from the big jump. Only then does Update remove the jump effect and
	/// fade the cover on leaving fly mode.
	/// </summary>
	public bool isFlyModeInSkill = false;
	/// <summary>
	/// Indexed by the selected character's position in CCube.showingSequence, clamped to the last
	/// entry.
	/// </summary>
	public Transform[] bigJumpEffectPar;

	/// <summary>
	/// Deaths so far this session. ShowDeadMenus reads it before incrementing it to decide whether
	/// a relife is offered.
	/// </summary>
	public int deadTimes = 0;

	[NonSerialized]
	List<string> lvFiles = new List<string>(new string[]{
		"lv5m",
		"lv6","lv7","lv8","lv9","lv10",
		"lv12","lv13","lv14","lv15","lv16","lv17",
		"lv18m","lv19","lv20","lv4m",
		"lv11"
	});

	[NonSerialized]
	List<string> lvFilesEasy = new List<string>(new string[]{
		"lv6","lv7","lv9","lv10",
		"n1","n2","n3","n4","n5"
	});

	[NonSerialized]
	List<string> midLvFiles = new List<string>(new string[]{
		"lv5m",
		"lv6","lv7","lv8","lv9","lv10",
		"lv12","lv13","lv14","lv15","lv16","lv17",
		"lv18m","lv19","lv20","lv4m",
		"lv11",
		"lv21-4","lv22-3","lv23-4","lv24-4","lv25-4",
		"lv26-3","lv27-4","lv28-4","lv29-4","lv30-4",
		"nm1","nm2","nm3","nm4","nm5"
	});

	[NonSerialized]
	List<string> hardLvFiles = new List<string>(new string[]{
		"lv5m",
		"lv6","lv7","lv8","lv9","lv10",
		"lv12","lv13","lv14","lv15","lv16","lv17",
		"lv18m","lv19","lv20","lv4m",
		"lv11",
		"lv21-4","lv22-3","lv23-4","lv24-4","lv25-4",
		"lv26-3","lv27-4","lv28-4","lv29-4","lv30-4",
		"lv31-4","lv32-4","lv33-4","lv34-4","lv35-4",
		"lv36-4","lv37-4","lv38-4m","lv39-4m","lv40-4m",
		"lv41-4mf",
		"nh1","nh2","nh3","nh4","nh5"
	});

	/// <summary>
	/// Levels used while in fly state, until the fly quota is reached.
	/// </summary>
	List<string> flyLvFiles = new List<string>(new string[]{
		"flying"
	});

	/// <summary>
	/// Platforms IESkillStart builds at once: 1 when the jump starts with 3 or 4 cheese, 3 when it
	/// starts with 5.
	/// </summary>
	private int skillCreateMapCount = 1;

	/// <summary>
	/// Finds the controller on the object tagged MainCamera on every call, so this component must
	/// sit on that object. Returns null when no such object exists.
	/// </summary>
	public static CGameController Instance () {
		GameObject camObj = GameObject.FindGameObjectWithTag ("MainCamera");
		if (camObj == null) {
			return null;
		}
		CGameController cc = camObj.GetComponent<CGameController> ();
		return cc;
	}

	// Use this for initialization
	void Start () {
		// The EASIER skill changes the bounds of the random interval between mice.
		if (CSpecialSkills.getCurrentSkillType() == CSpecialSkills.SkillType.EASIER) {
			mouseTimerMax = 40f;
			mouseTimerMin = 20f;
		}

		// The skill fire particles start with no emission.
		skillFire.emissionRate = 0;


		// The stone timer stays off until GameScoreChanged sees a score of 30 or more.
		stoneTimerScript = GetComponent<ROCallTimer> ();
		stoneTimerScript.enabled = false;

		// With CHEAPER_RELIFE a relife costs 70 coins instead of the default 100.
		if (CSpecialSkills.getCurrentSkillType() == CSpecialSkills.SkillType.CHEAPER_RELIFE) {
			coinsToRelife = 70;
		}
		deadTimes = 0;

		// Limits the background palettes by best score. For example, a best score of 120 gives "",
		// blue and grey. At 400 or above no branch runs and the four-entry default list stays.
		if (PersistentSingleton<CLogicController>.Instance.playerData.bestScore < 50) {
			allStyleStates = new List<string>(new string[]{"", "blue"});
		} else if (PersistentSingleton<CLogicController>.Instance.playerData.bestScore < 100) {
			allStyleStates = new List<string>(new string[]{ "", "grey"});
		} else if (PersistentSingleton<CLogicController>.Instance.playerData.bestScore < 150) {
			allStyleStates = new List<string>(new string[]{ "", "blue", "grey"});
		} else if (PersistentSingleton<CLogicController>.Instance.playerData.bestScore < 200) {
			allStyleStates = new List<string>(new string[]{ "", "blue", "purple"});
		} else if (PersistentSingleton<CLogicController>.Instance.playerData.bestScore < 250) {
			allStyleStates = new List<string>(new string[]{"", "grey","purple"});
		} else if (PersistentSingleton<CLogicController>.Instance.playerData.bestScore < 400) {
			allStyleStates = new List<string>(new string[]{ "", "blue", "grey","purple"});
		}

		// Disables sensor compensation so the raw accelerometer x is read in Update. The frame
		// rate is capped at 60.
		Input.compensateSensors = false;
		Application.targetFrameRate = 60;
		Camera.main.orthographicSize = CalculateCamOrthoSize ();
		// Update uses both containers every frame, so these scene paths must exist before the
		// first Update.
		levelPlatforms = GameObject.Find("SceneObjects/Levels").transform;
		backgroundTransform = GameObject.Find("SceneObjects/Background").transform;

		startLine.gameObject.SetActive(true);
		startLine.transform.DOPunchPosition(new Vector3(0, 5, 0), 0.5f, 3, 0.2f);

		blurOptimized = GetComponent<BlurOptimized> ();

		// Registers this object for GameScoreChanged notifications, which are handled by the
		// method of that name below.
		NotificationCenter.DefaultCenter.AddObserver (this, "GameScoreChanged");

		// Counts the remaining game hints down, stopping at zero.
		if (PersistentSingleton<CLogicController>.Instance.showGameHintTimes > 0) {
			PersistentSingleton<CLogicController>.Instance.showGameHintTimes--;
		}

		Instance ().UpdateMusicAndSound ();
	}

	/// <summary>
	/// Music ignores the listener volume, so the two settings act independently: music plays at 0.3
	/// or 0, while all other audio goes through AudioListener.volume at 1 or 0. EfxChanged is
	/// posted afterwards.
	/// </summary>
	public void UpdateMusicAndSound () {
		musicSource.ignoreListenerVolume = true;
		if (PersistentSingleton<CLogicController>.Instance.settingsData.musicOn) {
			musicSource.volume = 0.3f;
		} else {
			musicSource.volume = 0;
		}
		if (PersistentSingleton<CLogicController>.Instance.settingsData.soundOn) {
			AudioListener.volume = 1f;
		} else {
			AudioListener.volume = 0;
		}
		NotificationCenter.DefaultCenter.PostNotification (this, "EfxChanged");
	}

	public Transform redForkPrefab;
	public Transform blueForkPrefab;
	public Transform greenForkPrefab;
	public Transform greyForkPrefab;
	public Transform purpleForkPrefab;

	public Transform gameHint;

	/// <summary>
	/// Loads the tutorial prefab from Resources, destroys the start line and stores the tutorial in
	/// startLine, so later code that shows or hides startLine acts on the tutorial.
	/// </summary>
	public void SetupTut () {
		GameObject tut = (GameObject)GameObject.Instantiate(Resources.Load("cube/StartTut", typeof(GameObject)));
		tut.transform.SetParent(GameObject.Find("Game/SceneObjects").transform);
		tut.transform.position = new Vector3(-0.77f, 3.2f, 0);
		GameObject.Destroy (startLine.gameObject);
		startLine = tut.transform;
	}

	public Transform blockWordPrefab;
	public Transform coinScalePrefab;

	public Transform upEffectCoverPrefab;
	public Transform currentUpEffectCover;

	bool hasShownStartImage = false;
	bool shouldAddBounder = false;

	public ParticleSystem skillFire;

	public Transform[] mousePrefabs;

	private ROCallTimer stoneTimerScript;

	public BlurOptimized blurOptimized;

	/// <summary>
	/// Fixes the visible width at 2 × 2.8325 = 5.665 world units whatever the aspect ratio. A
	/// 1080×1920 screen gives 2.8325 / 1080 × 1920 ≈ 5.036.
	/// </summary>
	public float CalculateCamOrthoSize () {
		return 2.8325f / Screen.width * Screen.height;
	}

	CC_Vintage vintage;
	public void ChangeFilter() {
	}

	/// <summary>
	/// Enters the train state: hides the other game UI and the start line, shows the training
	/// object with empty text, then moves to the first training step.
	/// </summary>
	void StartTraining () {
		uic.HideGameOtherUIs ();
		state = "train";
		startLine.gameObject.SetActive (false);
		trainingTransform.gameObject.SetActive (true);
		trainingTransform.trainText.text = string.Empty;
		MoveToNextTrain ();
	}
	public int coinsToRelife = 100;
	List<CEnemyMouse> mouses = new List<CEnemyMouse>();
	// Update is called once per frame
	void Update () {
		cube.ChangeSpeedX (tiltingSpeedX);

		bool useAccelerometer = true;
		if (useAccelerometer) {
			// Tilt of 0.4 or more on x gives full speed: x is divided by 0.4 and clamped to [-1,
			// 1]. A tilt of 0.2 gives 0.5 × 5 = 2.5. Since this runs every frame, it overwrites
			// any value the speed buttons set.
			Vector3 dir = Vector3.zero;
			dir.x = Input.acceleration.x;
			if (dir.sqrMagnitude > 1)
				dir.Normalize();
			dir.x = dir.x / 0.4f;
			if (dir.x < -1) {
				dir.x = (-1);
			}
			if (dir.x > 1) {
				dir.x = 1;
			}
			tiltingSpeedX =	dir.x *  speedTar;
	
		}

		// Platform and background cleanup run before CheckDead, so death is tested against this
		// frame's cut.
		UpdateLevels ();
		UpdateBackgrounds ();

		CheckDead ();

		// Dead lights appear every deadLightTargetTime seconds, but only during normal play.
		if (state == "game") {
			deadLightTimer += Time.deltaTime;
			if (deadLightTimer >= deadLightTargetTime) {
				deadLightTimer = 0f;
				GenerateDeadLights ();
			}
			if (gameScore > 50) {
				mouseTimer += Time.deltaTime;
				if (mouseTimer >= mouseTargetTime) {
					mouseTimer = 0f;
					mouseTargetTime = UnityEngine.Random.Range (mouseTimerMin, mouseTimerMax);
					GenerateMouse ();
				}
			}
		}

		// Ends fly mode when the cube passes the centre of the last fly platform's collider.
		if (state == "fly" && flyLastPlatform != null) {
			Bounds bounds = flyLastPlatform.GetComponent<BoxCollider2D>().bounds;
			if (cube.transform.position.y > bounds.center.y) {
				// For a skill jump: stops the cube's fly mode, fades the cover, stops every
				// particle system in the jump effect and destroys it after 1 s, so particles
				// already emitted can finish.
				if (isFlyModeInSkill) {
					cube.DismissFlyMode();

					if (currentUpEffectCover != null) {
						currentUpEffectCover.GetComponent<SpriteRenderer> ().DOFade (0f, 0.3f);
					}
					Transform bigJumpEffect = cube.transform.FindChild ("BigJumpEffect");
					if (bigJumpEffect) {
						List<ParticleSystem> pars = new List<ParticleSystem> (bigJumpEffect.GetComponentsInChildren<ParticleSystem> ());
						if (bigJumpEffect.GetComponent<ParticleSystem> ()) {
							pars.Add (bigJumpEffect.GetComponent<ParticleSystem> ());
						}
						foreach(ParticleSystem par in pars){
							par.emissionRate = 0;
						}
						GameObject.Destroy (bigJumpEffect.gameObject, 1f);
					}
				}
				// Back to game with a 0.3 s hazard grace and an upward launch of 23. Clearing
				// flyLastPlatform keeps this block from running again.
				UpdateCheeseCount ();
				noDangersCounter = 0.3f;
				state = "game";
				Vector2 vel = cube.GetComponent<Rigidbody2D>().velocity;
				vel.y = 0;
				cube.GetComponent<Rigidbody2D>().velocity = vel;


				flyLastPlatform = null;
				Rigidbody2D crb = cube.GetComponent<Rigidbody2D>();
				crb.velocity = new Vector2(0, 23);
				StartCoroutine(FadeRoketSound());
			}
		}
		// The big jump button is shown only in game state; any other state hides it.
		if (state != "game" && PersistentSingleton<CLogicController>.Instance.uiController != null && PersistentSingleton<CLogicController>.Instance.uiController.bidJumpButton.gameObject.activeSelf) {
			uic.bidJumpButton.gameObject.SetActive (false);
		}
		
		if (noDangersCounter > 0) {
			noDangersCounter -= Time.deltaTime;
		}
	}

	/// <summary>
	/// Lowers the cube's sound by 0.2 every 0.1 s, so a volume of 1 reaches 0 after five steps
	/// (about 0.5 s). The Max clamp guarantees the loop ends.
	/// </summary>
	public IEnumerator FadeRoketSound () {
		while (cube.GetComponent<AudioSource> ().volume > 0) {
			float nowVol = cube.GetComponent<AudioSource>().volume;
			nowVol -= 0.2f;
			nowVol = Mathf.Max (0, nowVol);
			cube.GetComponent<AudioSource>().volume = nowVol;

			yield return new WaitForSeconds (0.1f);
		}
	}

	/// <summary>
	/// Maps the world position to the game camera's viewport, then to world space of the UI camera,
	/// so the cheese icon appears over the eaten spot. It pops in over 0.3 s and flies 0.3 s to
	/// CheesePos. The count only changes in the final callback, about 0.6 s later.
	/// </summary>
	public void EatCheese (Vector3 pos) {
		Transform cheese = Instantiate (cheesePrefab);
		cheese.localScale = Vector3.zero;
		cheese.parent = uic.transform;

		Vector3 uiPos = cam.WorldToViewportPoint (pos);
		uiPos = uic.cam.ViewportToWorldPoint(uiPos);
		cheese.position = uiPos;

		Sequence seq = DOTween.Sequence ();
		seq.Append (cheese.DOScale (Vector3.one, 0.3f).SetEase (Ease.OutBack));
		seq.Append (cheese.DOMove (uic.cheeseProgress.FindChild ("CheesePos").position, 0.3f));
		seq.AppendCallback (()=>{
			currentCheeseCount++;
			// MORE_CHEESE adds a second cheese. From 4, that gives 6, which the clamp below
			// reduces to 5.
			if (CSpecialSkills.getCurrentSkillType() == CSpecialSkills.SkillType.MORE_CHEESE) {
				currentCheeseCount += 1;
				createCoinScaleEffect(pos, "x2");
			}
			if (currentCheeseCount > 5) {
				currentCheeseCount = 5;
			}
			if (currentCheeseCount < 0) {
				currentCheeseCount = 0;
			}
			UpdateCheeseCount();
			Destroy(cheese.gameObject);
		});
	}

	/// <summary>
	/// Needs at least 3 cheese. Chooses the effect by the character's index, sets state to willfly,
	/// and starts fly mode 2.9 s later through IESkillStart. The cheese empties at once.
	/// </summary>
	public void BigJumpTapped() {
		if (currentCheeseCount >= 3) {

			int showingCubeIndex = CCube.showingSequence.IndexOf(PersistentSingleton<CLogicController>.Instance.playerData.selectedChar);
			int trueParIndex = Mathf.Min(showingCubeIndex, bigJumpEffectPar.Length - 1);
			Transform bigJump = Instantiate(bigJumpEffectPar[trueParIndex]);
			bigJump.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingLayerName = "VisibleParticles";
			bigJump.parent = cube.transform;
			bigJump.localPosition = Vector3.zero;
			bigJump.name = "BigJumpEffect";

			ROHelper.PlayClipAtPoint((Resources.Load("lighting") as AudioClip), transform.position);

			Instance().state = "willfly";
			isFlyModeInSkill = true;
			if (currentCheeseCount < 5) {
				skillCreateMapCount = 1;
			} else {
				skillCreateMapCount = 3;
			}
			StartCoroutine(IESkillStart());
			currentCheeseCount = 0;
			UpdateCheeseCount();
			// SetUpdate(true) runs the shrink tween on unscaled time, so it finishes even while
			// the time scale is zero. The scale is then reset to 1 for the next time the button
			// appears.
			uic.bidJumpButton.DOScale(0f, 0.2f).SetEase(Ease.InBack).OnComplete(()=>{
				uic.bidJumpButton.gameObject.SetActive(false);
				uic.bidJumpButton.transform.localScale = new Vector3(1f, 1f, 1f);
			}).SetUpdate(true);
		}
	}

	/// <summary>
	/// Only proceeds if the skill flag is still set after the 2.9 s wait. It builds all skill
	/// platforms in one go and puts the up-effect cover on the only platform, or on the last of
	/// three.
	/// </summary>
	IEnumerator IESkillStart () {
		yield return new WaitForSeconds (2.9f);
		if (isFlyModeInSkill) {
			cube.ToFlyMode ();
			for (int i = 0; i < skillCreateMapCount; i++) {
				Transform platform = generateLevelPlatform ();
				if (skillCreateMapCount == 1) {
					if (i == 0) {
						currentUpEffectCover = Instantiate (upEffectCoverPrefab);
						currentUpEffectCover.parent = platform;
						currentUpEffectCover.localPosition = new Vector3 (0, 0, 0f);
						currentUpEffectCover.localScale = new Vector3 (1f, 1f, 1f);
					}
				} else {
					if (i == skillCreateMapCount - 1) {
						currentUpEffectCover = Instantiate (upEffectCoverPrefab);
						currentUpEffectCover.parent = platform;
						currentUpEffectCover.localPosition = new Vector3 (0, 0, 0f);
						currentUpEffectCover.localScale = new Vector3 (1f, 1f, 1f);
					}
				}
			}
		}

	}
	/// <summary>
	/// The first matching skill wins. Under HARDER_LEVEL_AT_START a failed 30% roll falls through
	/// to the plain +1, because no later branch matches that skill. COINSX5_IN_BLACKHOLE pays 10
	/// only while the state is hacker.
	/// </summary>
	public void EatCoin (Vector3 pos) {
		if (CSpecialSkills.getCurrentSkillType () == CSpecialSkills.SkillType.HARDER_LEVEL_AT_START && UnityEngine.Random.Range (0f, 1f) < 0.3f) {
			PersistentSingleton<CLogicController>.Instance.playerData.coins += 5;
			createCoinScaleEffect(pos, "x5");
		} else if (CSpecialSkills.getCurrentSkillType () == CSpecialSkills.SkillType.COINSX5_IN_BLACKHOLE && state == "hacker") {
			PersistentSingleton<CLogicController>.Instance.playerData.coins += 10;
			createCoinScaleEffect(pos, "x10");
		} else if (CSpecialSkills.getCurrentSkillType () == CSpecialSkills.SkillType.TRIPLE_COINS) {
			PersistentSingleton<CLogicController>.Instance.playerData.coins += 3;
			createCoinScaleEffect(pos, "x3");
		} else if (CSpecialSkills.getCurrentSkillType () == CSpecialSkills.SkillType.DOUBLE_COINS) {
			PersistentSingleton<CLogicController>.Instance.playerData.coins += 2;
			createCoinScaleEffect(pos, "x2");
		} else {
			PersistentSingleton<CLogicController>.Instance.playerData.coins += 1;
		}

		NotificationCenter.DefaultCenter.PostNotification (this, "CoinsChanged");
	}

	/// <summary>
	/// Every state except over accepts input.
	/// </summary>
	bool CanInteract () {
		return state != "over";
	}

	/// <summary>
	/// Jumps only when the cube allows it. While the tutorial waits for a jump, any tap also
	/// advances the training and plays its jump particles at the cube.
	/// </summary>
	public void JumpCube () {
		if (!CanInteract ()) {
			return;
		}
		if (cube.CanJump ()) {
			cube.Jump ();
		}

		if (state == "train_wait_action") {
			MoveToNextTrain ();
			trainingTransform.jumpPar.transform.position = cube.transform.position;
			trainingTransform.jumpPar.Play ();
		}
	}

	public void SpeedButtonTapped (bool isLeft, bool release) {
	}

	/// <summary>
	/// The button handlers set full speed in one direction. Each release zeroes the speed only if
	/// it still points its own way, so letting go of one button does not cancel the other held
	/// button.
	/// </summary>
	public void LeftSpeedButtonDown() {
		if (!CanInteract ()) {
			return;
		}
		tiltingSpeedX = -speedTar;
		print ("LeftSpeedButtonDown");
	}
	public void RightSpeedButtonDown() {
		if (!CanInteract ()) {
			return;
		}
		tiltingSpeedX = speedTar;
	}
	public void LefttSpeedButtonUp() {
		if (!CanInteract ()) {
			return;
		}
		if (tiltingSpeedX < 0) {
			tiltingSpeedX = 0;
		}
		print ("LeftSpeedButtonUp");
	}
	public void RightSpeedButtonUp() {
		if (!CanInteract ()) {
			return;
		}
		if (tiltingSpeedX > 0) {
			tiltingSpeedX = 0;
		}
	}

	/// <summary>
	/// Looks up the selected character's shop price to scale the launch. For example, a 600-coin
	/// character gets 36 × 1.33 = 47.88, and HEAD_START multiplies that by 1.7 to 81.4. Prices not
	/// listed keep the base 36.
	/// </summary>
	public void GameStartBoostCube () {
		Rigidbody2D crb = cube.GetComponent<Rigidbody2D>();
		int selectedChar = PersistentSingleton<CLogicController>.Instance.playerData.selectedChar;
		int coins = CShopPage.showingCharCoins[CCube.showingSequence.IndexOf(selectedChar)];
		float speed = v_startLineSpeed;
		if (coins == 300) {
			speed = v_startLineSpeed * 1.2f;
		} else if (coins == 400) {
			speed = v_startLineSpeed * 1.26f;
		} else if (coins == 600) {
			speed = v_startLineSpeed * 1.33f;
		} else if (coins == 1000) {
			speed = v_startLineSpeed * 1.33f;
		} else if (coins == 1500) {
			speed = v_startLineSpeed * 1.6f;
		} else if (coins == 2000) {
			speed = v_startLineSpeed * 1.67f;
		} else if (coins == 3000) {
			speed = v_startLineSpeed * 1.67f;
		} else if (coins == -1) {
			speed = v_startLineSpeed * 1.6f;
		}

		if (CSpecialSkills.getCurrentSkillType () == CSpecialSkills.SkillType.HEAD_START) {
			crb.velocity = new Vector2(crb.velocity.x, speed * 1.7f);
		} else {
			crb.velocity = new Vector2(crb.velocity.x, speed);
		}

		// Only the first boost moves begin to start_boost; later boosts leave the state alone.
		if (state == "begin") {
			state = "start_boost";
		}

		// The "up" image and spring sound play only on the first boost of the session.
		if (!hasShownStartImage) {
			hasShownStartImage = true;
			Sequence seq = DOTween.Sequence ();
			seq.AppendInterval (0.1f);
			seq.AppendCallback (()=>{
				uic.ShowAndShakeImageForDuration("up", 0.5f);
			});
			ROHelper.PlayClipAtPoint(PersistentSingleton<CLogicController>.Instance.uiController.GetComponent<CAudioManager>().spring, transform.position);
		}
		// Meat platforms do no harm for 0.7 s after every boost, reset by MeatWontHurtRestore.
		meatWontHurt = true;
		StartCoroutine(MeatWontHurtRestore());
	}

	public bool meatWontHurt = false;

	public IEnumerator MeatWontHurtRestore () {
		yield return new WaitForSeconds (0.7f);
		meatWontHurt = false;
	}

	/// <summary>
	/// Starts the dead follower chasing and switches to normal play.
	/// </summary>
	public void GameStart () {
        deadFollow.isFollowing = true;
        state = "game";
	}

	/// <summary>
	/// Falling below the last cleanup cut ends the game, except inside the hacker area.
	/// </summary>
	void CheckDead() {
		if (cube.transform.position.y < lastRemovedY && state != "hacker") {
			tiltingSpeedX = 0;
			GameOver ();

		}
	}

	[HideInInspector]
	public int gameScore = 0;
	/// <summary>
	/// Counts background tiles added by UpdateBackgrounds.
	/// </summary>
	[HideInInspector]
	public int currentIndexOfBackground = 0;

	/// <summary>
	/// The state guard makes repeated calls harmless. Control and camera follow stop at once, the
	/// death effect appears after 0.3 s and the menu after 0.6 s.
	/// </summary>
	public void GameOver () {
		if (state != "over") {
			Camera.main.DOShakePosition (0.2f, 1f, 4, 30);
			cam.GetComponent<CCamFollow>().enabled = false;
			state = "over";
			cube.canControl = false;

			StartCoroutine(ShowDeadMenus());
			StartCoroutine(ShowDeadAndMakeCubeDisappear());
		}

	}

	IEnumerator ShowDeadAndMakeCubeDisappear () {
		yield return new WaitForSeconds(0.3f);
		Instantiate(cubeDeadEffectPrefab, cube.transform.position, Quaternion.identity);
		cube.gameObject.SetActive(false);
	}

	IEnumerator ShowDeadMenus () {
		yield return new WaitForSeconds (0.6f);

		// Because && binds tighter than ||, a relife is offered on a first death with video ads or
		// enough coins, or on any of the first three deaths with enough coins. For example, a
		// second death with 80 coins against a cost of 100 shows the game-over menu.
		if (CSpecialSkills.getCurrentSkillType() == CSpecialSkills.SkillType.FREE_RELIFE_ONCE && Instance().deadTimes == 0) {
			PersistentSingleton<CLogicController>.Instance.uiController.ShowRelifeMenu();
		} else if (deadTimes == 0 && (PersistentSingleton<CLogicController>.Instance.HasVideoAds() || coinsToRelife <= PersistentSingleton<CLogicController>.Instance.playerData.coins) || deadTimes < 3 && coinsToRelife <= PersistentSingleton<CLogicController>.Instance.playerData.coins) {
			PersistentSingleton<CLogicController>.Instance.uiController.ShowRelifeMenu();
		} else {
			PersistentSingleton<CLogicController>.Instance.uiController.ShowGameOverMenu();
		}
		deadTimes++;

	}

	public bool isDeadInHacker = false;
	/// <summary>
	/// Gives 0.8 s of hazard grace. A death in the hacker area raises the dead wave 5 units before
	/// restoring control. Otherwise the dead follower is first pushed 5 units below the view if it
	/// sits higher. Hazards and the cheese display are cleared immediately, before the delayed
	/// relife.
	/// </summary>
	public void PrepareToRelifeCube () {
		UnBlurTheCamera ();

		noDangersCounter = 0.8f;
		Bounds bounds = ROHelper.ViewPortInCamWorldBounds (Camera.main);
		if (isDeadInHacker) {
			state = "hacker";
			hackerMode.deadWave.DOMoveY(5f, 0.6f).SetRelative().OnComplete(()=>{
				cam.GetComponent<CCamFollow>().enabled = true;
				cam.GetComponent<CCamFollow>().hasLowestPoint = false;
				cube.canControl = true;
				cube.GetComponent<Rigidbody2D>().isKinematic = false;
				CubeRelife();
			});
		} else if (deadFollow.transform.position.y > bounds.min.y - 5) {
			deadFollow.transform.DOMoveY(bounds.min.y - 5, 0.6f).OnComplete(()=>{
				CubeRelife();
			});
		} else {
			CubeRelife();
		}
		if (CSpecialSkills.getCurrentSkillType () == CSpecialSkills.SkillType.REVIVE_WITH_CHEESE) {
			currentCheeseCount = 3;
		}
		CleanCurrentDangers ();
		UpdateCheeseCount ();
	}

	/// <summary>
	/// Replaces the cube with a fresh instance at the view centre, retargets the camera and
	/// destroys the old cube. The new cube grows from 0 to 0.6. Outside the hacker area it is
	/// launched upward at 36 × 0.6 = 21.6 and play resumes.
	/// </summary>
	public void CubeRelife () {
		ROHelper.PlayClipAtPoint(PersistentSingleton<CLogicController>.Instance.uiController.GetComponent<CAudioManager>().relife , transform.position);

		deadFollow.enabled = true;
		cam.GetComponent<CCamFollow>().enabled = true;
		GameObject oldCube = cube.gameObject;
		GameObject cubeObject = Instantiate (cubePrefab, ROHelper.ViewPortToWorldPosInCam (0.5f, 0.5f), Quaternion.identity) as GameObject;
		cube =  cubeObject.GetComponent<CCube>();
		cubeObject.transform.parent = transform.parent;
		cam.GetComponent<CCamFollow>().target = cubeObject.transform;
		Destroy (oldCube);
		cubeObject.transform.localScale = Vector2.zero;

		cubeObject.transform.DOScale (0.6f, 0.3f).SetEase (Ease.OutBack);
		if (state != "hacker") {
			Rigidbody2D crb = cube.GetComponent<Rigidbody2D>();
			crb.velocity = new Vector2(crb.velocity.x, v_startLineSpeed * 0.6f);
			state = "game";
		} else {
			state = "hacker";
		}


		if (CSpecialSkills.getCurrentSkillType () == CSpecialSkills.SkillType.REVIVE_WITH_CHEESE) {
			currentCheeseCount = 3;
		}
		UpdateCheeseCount ();

	}

	/// <summary>
	/// Reloads scene 0 after one second.
	/// </summary>
	IEnumerator ReplayScene () {
		yield return new WaitForSeconds(1f);
		Application.LoadLevel(0);
	}

	/// <summary>
	/// Adds at most one tile per frame until there are four, stacking each 11.45 above the last
	/// child, which must exist. A last tile at y = 0 puts the new one at 11.45. A pending bounder
	/// from a palette change is attached once, to the next tile.
	/// </summary>
	void UpdateBackgrounds () {
		int childCount = backgroundTransform.childCount;
		float shouldHaveHeight = 11.45f;
		if (childCount < 4) {
			float lowestY = backgroundTransform.GetChild(backgroundTransform.childCount - 1).position.y;
			Transform t = Instantiate (backgroundPrefab, Vector3.zero, Quaternion.identity) as Transform;
			replaceTheChildHasSprite (t);
			t.parent = backgroundTransform;
			t.localScale = new Vector3(1f, 1f, 1f);
			t.position = new Vector3(0, lowestY + shouldHaveHeight, 0);
			Vector3 localPos = t.localPosition;
			localPos.x = 0;
			t.localPosition = localPos;
			currentIndexOfBackground++;
			if (shouldAddBounder) {
				Vector3 pos = t.position;
				pos.x = 4.5f;
				Transform bounder = Instantiate(bounderTransformPrefab, pos, Quaternion.identity) as Transform;
				bounder.parent = t;
				shouldAddBounder = false;
			}
		}

		// Tiles whose pivot lies below the cut are destroyed. With the camera bottom at 100, the
		// cut is 100 − 11.45 − 15 = 73.55. Whichever of this and CleanBelow removes something last
		// in a frame sets lastRemovedY.
		List<Transform> toRemove = new List<Transform>();
		float cleanBufferBound = 15f;
		removeBelowY = Camera.main.ViewportToWorldPoint (new Vector3 (0, 0f, 0f)).y - shouldHaveHeight - cleanBufferBound;
		for (int i = 0; i < backgroundTransform.childCount; i++) {
			Transform child = backgroundTransform.GetChild(i);
			if (child.position.y < removeBelowY) {
				toRemove.Add(child);
			}
		}
		for (int i = 0; i < toRemove.Count; i++) {
			Transform oneLevel = toRemove[i];
			Destroy(oneLevel.gameObject);
			lastRemovedY = removeBelowY;
		}
	}

	/// <summary>
	/// Reads the top of the current highest platform before generating, because the new platform is
	/// parented in and would otherwise be read as the last child. It is then placed against that
	/// height by its collider and centred on x.
	/// </summary>
	private void UpdateLevels() {
		int childCount = levelPlatforms.childCount;
		if (childCount < 4) {
			float highest_Y = GetHighestY ();
			Transform t = generateLevelPlatform();
			replaceTheChildHasSprite (t);
			Collider2D boundBox = t.GetComponent<BoxCollider2D>();
		
			ROHelper.Set2DWorldPositionByCollider2DWithAnchor(boundBox, new Vector2(0, highest_Y), new Vector2(0, 0));
			Vector3 localPos = t.localPosition;
			localPos.x = 0;
			t.localPosition = localPos;
		}//end create platform

		CleanBelow ();

	}

	/// <summary>
	/// Cuts 8 units below the camera bottom. A platform with a collider goes only once the top of
	/// its collider is below the cut; one without a collider goes by its pivot.
	/// </summary>
	private void CleanBelow() {
		List<Transform> toRemove = new List<Transform>();
		float cleanBufferBound = 8f;
		Vector3 bottomLeftVP = Camera.main.ViewportToWorldPoint (new Vector3 (0, 0f, 0f));

		float removeBelowY = bottomLeftVP.y - cleanBufferBound;
		for (int i = 0; i < levelPlatforms.childCount; i++) {
			Transform child = levelPlatforms.GetChild(i);
			BoxCollider2D col = child.GetComponent<BoxCollider2D>();
			if (col) {
				if (col.bounds.max.y < removeBelowY) {
					toRemove.Add(child);
				}
			}
			if (!col) {
				if (child.position.y < removeBelowY) {
					toRemove.Add(child);
				}
			}
		}
		for (int i = 0; i < toRemove.Count; i++) {
			Transform oneLevel = toRemove[i];
			Destroy(oneLevel.gameObject);
			lastRemovedY = removeBelowY;
		}
	}

	/// <summary>
	/// Chooses x at least 2 units inside each side of the view, at the view's vertical centre, then
	/// shifts left by half the 2-unit width. A view 5.665 wide gives a centre between min + 2 and
	/// min + 3.665.
	/// </summary>
	void GenerateDeadLights () {
		float w = 2;
		Bounds bounds = ROHelper.ViewPortInCamWorldBounds (cam);
		Vector2 worldPos = new Vector2(bounds.min.x + 2 + UnityEngine.Random.Range(0, bounds.size.x - 4), bounds.center.y);
		Vector2 leftPos = worldPos;
		leftPos.x -= w / 2f;
		Transform newLight = Instantiate(deadLightPrefab, leftPos, Quaternion.identity) as Transform;
		CDeadLight cdl = newLight.GetComponent<CDeadLight>();
		cdl.StartLight();
	}
	/// <summary>
	/// Random side and height anywhere in the view. A 0.9 s warning comes before the stone.
	/// </summary>
	void GenerateStone () {
		//produce stone
		bool isLeft = UnityEngine.Random.Range(0, 2) == 1;
		Bounds viewBounds = ROHelper.ViewPortInCamWorldBounds(UnityEngine.Camera.main);
		float h = UnityEngine.Random.Range(viewBounds.min.y, viewBounds.max.y);
		createStoneAlert(h, isLeft, 0.9f);
	}

	/// <summary>
	/// Mice come from 2 units below the view centre up to its top edge, after a 0.9 s warning.
	/// </summary>
	void GenerateMouse () {
		//produce mouse
		bool isLeft = UnityEngine.Random.Range(0, 2) == 1;
		Bounds viewBounds = ROHelper.ViewPortInCamWorldBounds(UnityEngine.Camera.main);
		float h = UnityEngine.Random.Range(viewBounds.center.y - 2f, viewBounds.max.y);
		createMouseAlert(h, isLeft, 0.9f);
	}

	/// <summary>
	/// The grace check runs when the warning ends, not when it starts. The stone starts at x =
	/// 9999, off-screen, until its script sends it across.
	/// </summary>
	void CreateStone (float h, bool isLeft) {
		if (noDangersCounter > 0) {
			return;
		}
		Vector3 stonePos = new Vector3(9999, h, 0);
		var transformWithStone = Instantiate(stonePrefabs[UnityEngine.Random.Range(0, stonePrefabs.Length)], stonePos, Quaternion.identity) as Transform;
		CStoneScript css = transformWithStone.GetComponent<CStoneScript>();
		if (isLeft) {
			css.GoFromLeftToRight();
		} else {
			css.GoFromRightToLeft();
		}
		currentDangers.Add(css.transform);
	}

	/// <summary>
	/// The mouse spawns at x = ±2.1 and slides to between ±1.6 and ±1.8 in 0.2 s. Its collider
	/// stays off until it arrives. The prefab index is stored as its type.
	/// </summary>
	void CreateMouse (float h, bool isLeft) {
		if (noDangersCounter > 0) {
			return;
		}
		Vector3 mousePos = new Vector3(9999, h, 0);
		Bounds bounds = ROHelper.ViewPortInCamWorldBounds(null);
		float cubeRelativeY = cube.transform.position.y + UnityEngine.Random.Range(-bounds.extents.y * 0.6f, bounds.extents.y * 0.6f);
		float targetX = 0f;
		if (isLeft) {
			mousePos.x = -2.1f;
			targetX = UnityEngine.Random.Range(-1.8f, -1.6f);
		} else {
			mousePos.x = 2.1f;
			targetX = UnityEngine.Random.Range(1.6f, 1.8f);
		}
		int index = UnityEngine.Random.Range(0, mousePrefabs.Length);
		var newTrans = Instantiate(mousePrefabs[index], mousePos, Quaternion.identity) as Transform;
		newTrans.GetComponent<BoxCollider2D>().enabled = false;
		newTrans.DOMoveX(targetX, 0.2f).OnComplete(()=>{
			newTrans.GetComponent<BoxCollider2D>().enabled = true;
		});
		CEnemyMouse mouse = newTrans.GetComponent<CEnemyMouse>();
		currentDangers.Add(mouse.transform);
		mouse.mouseType = index;
	}

	/// <summary>
	/// In fly state the first six maps come from the fly list. After that, the score tier picks the
	/// list. By default a score of 75 uses midLvFiles. EASIER stays easy below 50, and
	/// HARDER_LEVEL_AT_START uses the mid list below 10 and the hard list from then on.
	/// </summary>
	Transform generateLevelPlatform() {
		if (state == "fly" && currentCreatingFlyMapIndex < shouldCreateFlyMapNum) {
			string lvId = "lv/" + flyLvFiles[UnityEngine.Random.Range(0, flyLvFiles.Count)];
			
			GameObject nextLevel =
				Instantiate(Resources.Load(lvId) as GameObject, Vector3.zero,
				            Quaternion.identity) as GameObject;
			nextLevel.SetActive(true);
			nextLevel.transform.parent = levelPlatforms;
			nextLevel.transform.localScale = new Vector3(1f, 1f, 1f);
			currentCreatingFlyMapIndex++;
			return nextLevel.transform;
		}
		List<string> currentLvFiles = lvFiles;
		if (CSpecialSkills.getCurrentSkillType () == CSpecialSkills.SkillType.HARDER_LEVEL_AT_START) {
			if (gameScore < 10) {
				currentLvFiles = midLvFiles;
			} else if (gameScore < 50) {
				currentLvFiles = hardLvFiles;
			} else if (gameScore < 100) {
				currentLvFiles = hardLvFiles;
			} else {
				currentLvFiles = hardLvFiles;
			}
		} else if (CSpecialSkills.getCurrentSkillType () == CSpecialSkills.SkillType.EASIER) {
			if (gameScore < 10) {
				currentLvFiles = lvFilesEasy;
			} else if (gameScore < 50) {
				currentLvFiles = lvFilesEasy;
			} else if (gameScore < 100) {
				currentLvFiles = lvFiles;
			} else if (gameScore < 160) {
				currentLvFiles = midLvFiles;
			} else {
				currentLvFiles = hardLvFiles;
			}
		} else {
			if (gameScore < 10) {
				currentLvFiles = lvFilesEasy;
			} else if (gameScore < 50) {
				currentLvFiles = lvFiles;
			} else if (gameScore < 100) {
				currentLvFiles = midLvFiles;
			} else {
				currentLvFiles = hardLvFiles;
			}
		}
		string levelFileId = "lv/" + currentLvFiles[UnityEngine.Random.Range(0, currentLvFiles.Count)];
		GameObject nextLevel2 =
			Instantiate(Resources.Load(levelFileId) as GameObject, Vector3.zero,
			            Quaternion.identity) as GameObject;
		nextLevel2.SetActive(true);
		nextLevel2.transform.parent = levelPlatforms;
		nextLevel2.transform.localScale = new Vector3(1f, 1f, 1f);

		// The first ordinary platform built in fly state becomes the fly exit and gets a bounder
		// at world x = 4.5.
		if (state == "fly" && flyLastPlatform == null) {
			flyLastPlatform = nextLevel2.transform;
			Vector3 pos = nextLevel2.transform.position;
			pos.x = 4.5f;
			Transform bounder = Instantiate(bounderTransformPrefab, pos, Quaternion.identity) as Transform;
			bounder.parent = nextLevel2.transform;
		}
		return nextLevel2.transform;
	}

	/// <summary>
	/// The warning sits at x = −2.15 on the left, mirrored, or 1.85 on the right. Three yoyo loops
	/// of dur/3 (0.3 s each for 0.9) fade it in, out and in again, then spawn the mouse and remove
	/// the warning.
	/// </summary>
	Transform createMouseAlert (float h, bool isLeft, float dur) {
		Transform tf = Instantiate(stoneAlertPrefab, new Vector3(9999, 0, 0f), Quaternion.identity) as Transform;
		Vector3 pos = tf.position;
		pos.x = isLeft ? -2.95f : 2.65f;
		pos.x += isLeft ? 0.8f : -0.8f;
		
		pos.y = h;
		if (isLeft) {
			Vector3 localScale = tf.localScale;
			localScale.x = -1f;
			tf.localScale = localScale;
		}
		tf.position = pos;
		SpriteRenderer sr = tf.GetComponent<SpriteRenderer>();
		sr.DOFade (1f, dur / 3).SetLoops (3, LoopType.Yoyo).OnComplete (()=>{
			CreateMouse(h, isLeft);
			Destroy(tf.gameObject);
		});

		return tf;
	}

	/// <summary>
	/// Same warning placement and timing as createMouseAlert, but a stone is spawned at the end.
	/// </summary>
	Transform createStoneAlert (float h, bool isLeft, float dur) {
		Transform tf = Instantiate(stoneAlertPrefab, new Vector3(9999, 0, 0f), Quaternion.identity) as Transform;
		Vector3 pos = tf.position;
		pos.x = isLeft ? -2.95f : 2.65f;
		pos.x += isLeft ? 0.8f : -0.8f;

		pos.y = h;
		if (isLeft) {
			Vector3 localScale = tf.localScale;
			localScale.x = -1f;
			tf.localScale = localScale;
		}
		tf.position = pos;
		SpriteRenderer sr = tf.GetComponent<SpriteRenderer>();
		sr.DOFade (1f, dur / 3).SetLoops (3, LoopType.Yoyo).OnComplete (()=>{
			CreateStone(h, isLeft);
			Destroy(tf.gameObject);
		});

		return tf;
	}

	/// <summary>
	/// With no platforms, the first is placed 6 below the cube. Otherwise the top of the last
	/// child's BoxCollider2D is used, which assumes children are kept in stacking order.
	/// </summary>
	float GetHighestY () {
		if (levelPlatforms.childCount == 0) {
			return cube.transform.position.y - 6;
		}
		Transform lastTransform = levelPlatforms.GetChild (levelPlatforms.childCount - 1);
		BoxCollider2D col = lastTransform.GetComponent<BoxCollider2D>();
		return col.bounds.max.y;
	}

	public void BlurTheCamera () {
	}

	public void UnBlurTheCamera () {
	}
	
	/// <summary>
	/// Skipped in the hacker area, in flight and during grace. The jet rises from 1 below the view
	/// by the full view height in 0.5 s and is destroyed 0.7 s after it starts. Its alpha fades to
	/// 0 between 0.4 s and 0.6 s.
	/// </summary>
	public void CreateWaterpollAtX (float posx) {
		if (state == "hacker" || state == "fly" || noDangersCounter > 0) {
			return;
		}
		Bounds viewBounds = ROHelper.ViewPortInCamWorldBounds (null);
		Vector3 fromPos = new Vector3 (posx, viewBounds.min.y - 1, 1);
		Vector3 endPos = fromPos;
		endPos.y += viewBounds.extents.y * 2;
		Transform waterPoll = Instantiate(waterpollPrefab, fromPos, Quaternion.identity) as Transform;
		CSpriteGroup sg = waterPoll.GetComponent<CSpriteGroup>();
		Sequence seq = DOTween.Sequence ();
		seq.AppendInterval (0.4f);
		seq.Append (DOTween.To (() => {return sg.alpha;},
		                        (float x) => {sg.alpha = x;},
		                        0f, 0.2f
		                    ));
		ROHelper.PlayClipAtPoint(PersistentSingleton<CLogicController>.Instance.uiController.GetComponent<CAudioManager>().waterOut, transform.position);
		Sequence seq2 = DOTween.Sequence ();
		seq2.Append (waterPoll.DOMove (endPos, 0.5f).SetEase (Ease.OutBack));
		seq2.AppendInterval (0.2f);
		seq2.AppendCallback (()=>{
			Destroy(waterPoll.gameObject);
		});
		currentDangers.Add (waterPoll);
	}

	/// <summary>
	/// The huge jump effect is offset 0.3 to the right of the given point.
	/// </summary>
	public Transform generateHugeJumpParAt (Vector3 pos) {
		Transform hugeJumpEffect =
			Instantiate (hugeJumpParPrefab, pos + new Vector3 (0.3f, 0f, 0f), Quaternion.identity) as Transform;
		return hugeJumpEffect;
	}

	public Transform generateJumpEffectAt (Vector3 pos) {
		Transform jumpEffect =
			Instantiate (jumpEffectPrefab, pos, Quaternion.identity) as Transform;
		return jumpEffect;
	}

	public Transform generateLandEffectAt (Vector3 pos) {
		Transform landEffect =
			Instantiate (landEffectPrefab, pos, Quaternion.identity) as Transform;
		return landEffect;
	}

	public Transform generateSecondJumpEffectAt (Vector3 pos) {
		Transform secondJumpEffect = Instantiate (
			                       secondJumpEffectPrefab,
			                       pos,
			                       Quaternion.identity) as Transform;
		return secondJumpEffect;
	}

	/// <summary>
	/// The prefab must have a Canvas/Text child, which receives the word.
	/// </summary>
	public Transform createBlockEffect (Vector3 pos, string word) {
		Transform blockWord =
			Instantiate (blockWordPrefab, pos, Quaternion.identity) as Transform;
		Text text = blockWord.FindChild ("Canvas/Text").GetComponent<Text> ();
		text.text = word;
		return blockWord;
	}
	
	
	public Transform createCoinScaleEffect (Vector3 pos, string word) {
		Transform coinScaleWord =
			Instantiate (coinScalePrefab, pos, Quaternion.identity) as Transform;
		Text text = coinScaleWord.FindChild ("Canvas/Text").GetComponent<Text> ();
		text.text = word;
		return coinScaleWord;
	}

	public Transform createCoinEatEffect (Vector3 pos) {
		Transform coinEatEffect =
			Instantiate (coinEatPrefab, pos, Quaternion.identity) as Transform;
		return coinEatEffect;
	}


	/// <summary>
	/// Returns true 20% of the time, and only with the RANDOM_ANTI skill.
	/// </summary>
	public bool ShouldRandomAnti () {
		if (CSpecialSkills.getCurrentSkillType () == CSpecialSkills.SkillType.RANDOM_ANTI) {
			float randomNum = UnityEngine.Random.Range (0f, 1f);
			if (randomNum < 0.2f) {
				return true;
			}
				return false;
		}
		return false;
	}

	/// <summary>
	/// Stones start at 30. Each palette step requires the previous one, so at most one step happens
	/// per call: a jump from 30 to 160 turns blue now, green on the next call and grey on the one
	/// after. Each step shortens the hazard intervals and queues a background bounder.
	/// </summary>
	public void GameScoreChanged () {
		if (gameScore >= 30 && !stoneTimerScript.enabled) {
			stoneTimerScript.enabled = true;
		}
		if (gameScore > 40 && toReplaceState == string.Empty) {
			toReplaceState = "blue";
			deadFollow.speedY = 1f;
			deadLightTargetTime = 4.5f;
			stoneTimerScript.targetTimeMin = 12f;
			stoneTimerScript.targetTimeMax = 17f;
			shouldAddBounder = true;
		} else if (gameScore > 100 && toReplaceState == "blue") {
			toReplaceState = "green";
			deadLightTargetTime = 4f;
			shouldAddBounder = true;
			stoneTimerScript.targetTimeMin = 8f;
			stoneTimerScript.targetTimeMax = 13f;
		} else if (gameScore > 150 && toReplaceState == "green") {
			toReplaceState = "grey";
			deadLightTargetTime = 3.5f;
			shouldAddBounder = true;
			stoneTimerScript.targetTimeMin = 5f;
			stoneTimerScript.targetTimeMax = 8f;
		} else if (gameScore > 220 && toReplaceState == "grey") {
			toReplaceState = "purple";
			shouldAddBounder = true;
			deadLightTargetTime = 3f;
		}
		CheckAndCreateItem ();
	}

	string RandomState () {
		return allStyleStates[UnityEngine.Random.Range (0, allStyleStates.Count)];
	}

	/// <summary>
	/// Score 40 is listed, so it qualifies. Past 130, (130 − 150) % 10 = 0 qualifies, while 145
	/// gives −5 and does not.
	/// </summary>
	public void CheckAndCreateItem () {
		if (lastItem != null) {
			return;
		}
		bool should = true;
		int lastItemScore = scoresToCreateItem[scoresToCreateItem.Count - 1] ;
		if (gameScore > lastItemScore) {
			if ((lastItemScore - gameScore) % 10 != 0) {
				should = false;
			}
		} else {
			should = scoresToCreateItem.Contains (gameScore);
		}
		if (should) {
			// By default the roll gives a blackhole below 0.3, a rocket below 0.6, and otherwise a
			// helmet. MORE_BLACKHOLES always gives a blackhole. MORE_HELMET and MORE_ROCKETS
			// favour their item 80%. Any of these skills also skips the chance gate.
			float itemRoll = UnityEngine.Random.Range (0f, 1f);
			Transform current = null;
			float blackholeRate = 0.3f;
			float rocketRate = 0.3f;
			bool withoutRandom = false;
			if (CSpecialSkills.getCurrentSkillType () == CSpecialSkills.SkillType.MORE_BLACKHOLES) {
				blackholeRate = 1;
				rocketRate = 0;
				withoutRandom = true;
			}else if (CSpecialSkills.getCurrentSkillType () == CSpecialSkills.SkillType.MORE_HELMET) {
				blackholeRate = 0.1f;
				rocketRate = 0.1f;
				withoutRandom = true;
			} else if (CSpecialSkills.getCurrentSkillType () == CSpecialSkills.SkillType.MORE_ROCKETS) {
				blackholeRate = 0.1f;
				rocketRate = 0.8f;
				withoutRandom = true;
			}
			if (itemRoll < blackholeRate) {
				current = blackholePrefab;
			} else if (itemRoll < blackholeRate + rocketRate) {
				current = rocketPrefab;
			}else {
				current = helmetPrefab;
			}
			if (UnityEngine.Random.Range (0f, 1f) < chanceToCreateItem || withoutRandom) {
                // Picks a random platform above the view's top edge that has a BoxCollider2D, no
                // PathFollow, a half-width over 1, and is neither meat nor bouncing. The item goes
                // 0.84 above its collider centre, parented to it so cleanup removes both. If none
                // qualifies, nothing is placed.
                List<CPlatform> platforms = new List<CPlatform>(levelPlatforms.GetComponentsInChildren<CPlatform>());
				platforms = ROHelper.Shuffle(platforms);
				CPlatform toCreatePlatform = null;
				Bounds bounds = ROHelper.ViewPortInCamWorldBounds (null);
				for (int i = 0; i < platforms.Count; i++) {
					CPlatform level = platforms[i];
					if (level.transform.position.y > bounds.max.y && level.GetComponent<BoxCollider2D> () != null && level.GetComponent<PathFollow>() == null) {
						BoxCollider2D bc2d = level.GetComponent<BoxCollider2D> ();
						if (bc2d.bounds.extents.x > 1 && level.isMeat == false && level.isBouncingPlatform == false) {
							toCreatePlatform = level;
							break;
						}
					}
				}
                if (toCreatePlatform != null) {
					BoxCollider2D bc2d = toCreatePlatform.GetComponent<BoxCollider2D> ();
					Vector3 newPos = bc2d.bounds.center;
					newPos.y += 0.84f;
					Transform newTransform = Instantiate(current, newPos, Quaternion.identity) as Transform;
                    newTransform.parent = toCreatePlatform.transform;
					lastItem = newTransform;
                }
			}
		}
	}

	/// <summary>
	/// Walks every descendant recursively. Each sprite found in originalSprites is swapped for the
	/// same index of the current palette, when that list is long enough. With an empty
	/// toReplaceState the list is empty, so no sprite changes. Helpers get StartReplace and are
	/// then disabled.
	/// </summary>
	public void replaceTheChildHasSprite (Transform sp){
		List<Sprite> spriteList = new List<Sprite> ();
		if (toReplaceState == "blue") {
			spriteList = blueSprites;
		} else if (toReplaceState == "green") {
			spriteList = greenSprites;
		} else if (toReplaceState == "grey") {
			spriteList = greySprites;
		} else if (toReplaceState == "purple") {
			spriteList = purpleSprites;
		}
		
		if (sp.GetComponent<CBackgrounder>()) {
			sp.GetComponent<CBackgrounder>().bgType = toReplaceState;
		}
		for (int i = 0; i < sp.childCount; i++) {
			Transform item = sp.GetChild (i);
			if (item.GetComponent<SpriteRenderer> () != null) {
				SpriteRenderer sr = item.GetComponent<SpriteRenderer> ();
				if (item.GetComponent<ROSpriteHelper>() != null) {
					item.GetComponent<ROSpriteHelper>().StartReplace();
				}
				if (Instance().originalSprites.Contains (sr.sprite)) {
					int index = originalSprites.IndexOf (sr.sprite);
					if (spriteList.Count > index) {
						sr.sprite = spriteList [index];
					}
				}
				if (item.GetComponent<ROSpriteHelper>() != null) {
					item.GetComponent<ROSpriteHelper>().enabled = false;
				}
			}
			if (item.childCount > 0) {
				replaceTheChildHasSprite(item);
			}
		}
	}

	public void AddToDangers(Transform danger) {
		currentDangers.Add (danger);
	}
	/// <summary>
	/// Drops entries whose objects are already destroyed, then stops tweens on each remaining
	/// transform before destroying it.
	/// </summary>
	public void CleanCurrentDangers () {
		currentDangers.RemoveAll (item => item == null);
		for (int i = 0; i < currentDangers.Count; i++) {
			Transform tf = currentDangers[i];
			if (tf == null) {
				continue;
			}
			tf.DOKill();
			Destroy(tf.gameObject);
		}
	}

	/// <summary>
	/// Hazards registered by the spawners and AddToDangers; a relife destroys them all.
	/// </summary>
	List<Transform> currentDangers = new List<Transform> ();
	/// <summary>
	/// Freezes the cube and drops the dead follower 8 below the view, slowing it for 2 s. The cube
	/// shrinks 0.3 s and is pulled into the hole for 0.4 s. It then teleports to the saved
	/// position, the camera is placed 4 above it, play resumes and the hacker area is destroyed.
	/// Finally the cube regrows and control returns.
	/// </summary>
	public void BackFromHacker (Transform hole) {
		CCamFollow cf = UnityEngine.Camera.main.GetComponent<CCamFollow> ();
		Sequence seq = DOTween.Sequence ();
		cube.GetComponent<Rigidbody2D>().isKinematic = true;
		cube.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		cube.canControl = false;
		Bounds bs = ROHelper.ViewPortInCamWorldBounds (null);
		Vector3 deadPos = deadFollow.transform.position;
		deadPos.y = bs.min.y - 8;
		deadFollow.transform.position = deadPos;
		deadFollow.slowDownTimer = 2f;
		seq.Append (cube.transform.DOScale (0f, 0.3f));
		seq.Append (cube.transform.DOMove (hole.position, 0.4f));
		seq.AppendCallback (()=>{
			cube.transform.position = previousHackerPosition;
			Vector3 camPos = UnityEngine.Camera.main.transform.position;
			camPos.y = cube.transform.position.y + 4;
			UnityEngine.Camera.main.transform.position = camPos;
			
			CGameController.Instance ().state = "game";
			UpdateCheeseCount ();
			Destroy (hackerMode.gameObject);
			hackerMode = null;
			cube.GetComponent<Rigidbody2D>().rotation = 0;
			cube.transform.rotation = Quaternion.identity;
		});
		seq.Append (cube.transform.DOScale (0.6f, 0.3f));

		seq.AppendCallback (()=>{
			cf.hasLowestPoint = true;
			cube.GetComponent<Rigidbody2D>().isKinematic = false;
			cube.canControl = true;
		});

		// A separate 2 s tween spins the cube three full turns alongside the sequence.
		cube.transform.DORotate (new Vector3 (0, 0, 3 * 360), 2f, RotateMode.FastBeyond360);
	}
}
