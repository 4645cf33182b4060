/*
 * Routes 2D contacts with this platform to OnEnter2D and detaches the hero's cube when it leaves.
 * useTrigger picks the entry path: collision enter when false, trigger stay when true. Collision
 * stay contacts pass through only while shouldActInCollisionStay is set.
 */
using UnityEngine;
using DG.Tweening;

public partial class CPlatform : MonoBehaviour {

    Tweener swingTweener;

    public bool isBouncingPlatform;
    public bool isSwitch;
    public bool isMeat;
    public float bouncingForce = 1500;
    public float moveDelay = 0.5f;
    public float moveSpeedPerSecond = 1;

    public bool useTrigger;

    public Transform moveTarget;
    
    [System.NonSerialized]
    public bool cubeInOn;

    /// <summary>
    /// Update counts this window down from actInCollisionStayTimerTime (0.2 s), then clears the
    /// flag and resets the timer for the next time.
    /// </summary>
    private bool shouldActInCollisionStay;
    private float actInCollisionStayTimer = 0.2f;
    private float actInCollisionStayTimerTime = 0.2f;

	// Use this for initialization
	void Start () {
        // Each meat platform spawned while meatAlertTimes is positive uses up one alert, so only
        // the first few meat platforms get one; it sits 0.8 units above the collider's centre.
        if(isMeat && PersistentSingleton<CLogicController>.Instance.settingsData.meatAlertTimes > 0) {
            PersistentSingleton<CLogicController>.Instance.settingsData.meatAlertTimes--;
            GameObject go = Instantiate(Resources.Load<GameObject>("cube/meatAlert"));
            go.transform.SetParent(transform);
            go.transform.localScale = new Vector3(1, 1, 1);
            Bounds b = GetComponent<BoxCollider2D>().bounds;
            Vector3 top = b.center;
            top.y += 0.8f;
            go.transform.position = top;
        }
    }
    
    void Update() {
        if (shouldActInCollisionStay) {
            actInCollisionStayTimer -= Time.deltaTime;
            if(actInCollisionStayTimer <= 0) {
                actInCollisionStayTimer = actInCollisionStayTimerTime;
                shouldActInCollisionStay = false;
            }
        }
    }

    void OnCollisionEnter2D(Collision2D coll) {
        if (!useTrigger) {
            OnEnter2D(coll.collider);
        }
    }

    void OnCollisionStay2D(Collision2D coll) {
        if (shouldActInCollisionStay) {
            OnEnter2D(coll.collider);
        }
    }


    void OnTriggerStay2D(Collider2D coll) {
        if (useTrigger) {
            OnEnter2D(coll);
        }
    }

    /// <summary>
    /// Both exit handlers run whatever useTrigger is; when the hero leaves, the cube goes back
    /// under the game controller's parent.
    /// </summary>
    void OnTriggerExit2D( Collider2D coll) {
        if (coll.gameObject.tag == "Hero") {
            cubeInOn = false;
            CGameController.Instance().cube.transform.parent = CGameController.Instance().transform.parent;
        }
    }

    void OnCollisionExit2D(Collision2D coll) {
        if (coll.collider.gameObject.tag== "Hero") {
            cubeInOn = false;
            CGameController.Instance().cube.transform.parent = CGameController.Instance().transform.parent;
        }
    }
}
