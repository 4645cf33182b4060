/*
 * Moves the game between play states by writing the string field state. Entering fly mode resets
 * fly-map creation and plays the rocket sound. Entering a hacker hole spawns that level below the
 * view and carries the cube into it with a tween sequence. Training shows one prompt per call,
 * then switches to "begin".
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public partial class CGameController {
	/// <summary>
	/// MoveToNextTrain shows these in order; the fourth call, with trainingIndex at 3, hides
	/// training and starts the game.
	/// </summary>
	static readonly string[] trainSteps = {"TAP TO JUMP", "TAP AGAIN IN THE AIR TO JUMP TWICE", "TILT TO MOVE LEFT AND RIGHT"};

	public void UpdateCheeseCount () {
		// currentCheeseCount indexes the sprite array directly, so it must stay within its bounds.
		uic.cheeseProgress.GetComponent<Image> ().sprite = uic.cheeseProgressSprites [currentCheeseCount];
		uic.bidJumpButton.gameObject.SetActive (currentCheeseCount >= 3 && state == "game");
	}

	public void EnterFlyMode (bool inSkill) {
		isFlyModeInSkill = inSkill;
		state = "fly";
		currentCreatingFlyMapIndex = 0;
		flyLastPlatform = null;
		AudioSource rocketSound = cube.GetComponent<AudioSource> ();
		rocketSound.volume = 1;
		rocketSound.Play ();
	}

	public void EnterHacker (Transform hole) {
		previousHackerPosition = hole.position;
		state = "hacker";
		isDeadInHacker = false;
		CleanCurrentDangers ();
		Bounds bs = ROHelper.ViewPortInCamWorldBounds (null);
		// Spawned 30 units below the bottom edge of the camera view.
		hackerMode = Instantiate (hackerModePrefab, new Vector3 (0, bs.min.y - 30, 0), Quaternion.identity).GetComponent<CHackerModeControl> ();
		hackerMode.ShuffleLevel ();
		cam.GetComponent<CCamFollow> ().hasLowestPoint = false;
		Rigidbody2D rb = cube.GetComponent<Rigidbody2D> ();
		// The cube stays kinematic and without control until the last callback, so physics and
		// input can't move it while the tweens carry it into the hole and on to the level's start
		// point.
		rb.isKinematic = true;
		rb.velocity = Vector2.zero;
		cube.canControl = false;
		Sequence seq = DOTween.Sequence ();
		seq.Append (cube.transform.DOMove (hole.position, 0.4f));
		seq.Append (cube.transform.DOScale (0f, 0.3f));
		seq.AppendCallback (() => {
			cube.transform.position = hackerMode.startPoint.position;
			Vector3 camPos = cam.transform.position;
			camPos.y = cube.transform.position.y;
			cam.transform.position = camPos;
		});
		seq.Append (cube.transform.DOScale (0.6f, 0.3f));
		seq.AppendCallback (() => {
			rb.isKinematic = false;
			cube.canControl = true;
		});
		cube.transform.DORotate (new Vector3 (0, 0, 3 * 360), 2f, RotateMode.FastBeyond360);
	}

	public void MoveToNextTrain () {
		if (trainingIndex < trainSteps.Length) {
			trainingTransform.trainText.text = trainSteps [trainingIndex++];
			state = "train_wait_action";
		} else {
			trainingTransform.gameObject.SetActive (false);
			startLine.gameObject.SetActive (true);
			uic.ShowGameOtherUIs ();
			state = "begin";
		}
	}
}
