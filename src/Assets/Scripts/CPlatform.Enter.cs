/*
 * Handles the hero touching a platform, where three flags are checked in order. A bouncing
 * platform either launches the game from "begin" or pushes the cube upward. Meat can end the run.
 * A switch carries the cube along a tween to moveTarget.
 */
using UnityEngine;
using DG.Tweening;

public partial class CPlatform {

    /// <summary>
    /// Remembers the controller for which the how-to-play guide was last shown, so it appears once
    /// per controller while hint times remain.
    /// </summary>
    static CGameController hintShownIn;

    void OnEnter2D(Collider2D coll) {
        if (coll.tag != "Hero") {
            return;
        }
        cubeInOn = true;
        CGameController gc = CGameController.Instance();
        CCube cube = gc.cube;
        if (isBouncingPlatform) {
            if (gc.state == "begin") {
                gc.GameStartBoostCube();
            } else {
                float force = bouncingForce;
                if (CSpecialSkills.getCurrentSkillType() == CSpecialSkills.SkillType.ROPE_HIGHER) {
                    // The rope-higher skill adds 30%; for example, a force of 1000 becomes 1300.
                    force *= 1.3f;
                }
                Rigidbody2D rb = cube.GetComponent<Rigidbody2D>();
                // Zeroing vertical speed first makes the bounce height independent of how fast the
                // cube was falling.
                rb.velocity = new Vector2(rb.velocity.x, 0);
                rb.AddForce(new Vector2(0, force));
                ROHelper.PlayClipAtPoint(PersistentSingleton<CLogicController>.Instance.uiController.GetComponent<CAudioManager>().spring, transform.position);
            }
        } else if (isMeat) {
            if (gc.meatWontHurt || PersistentSingleton<CLogicController>.Instance.DEBUG_GODLIKE) {
                return;
            }
            // A random miss spares the helmet, and a helmet absorbs one hit; only without both
            // does the cube burn and the game end.
            if (gc.ShouldRandomAnti()) {
                gc.createBlockEffect(cube.transform.position, "MISS!");
            } else if (cube.helmetProtectionNum > 0) {
                gc.createBlockEffect(cube.transform.position, "BLOCK!");
                cube.HitOnce();
            } else {
                cube.HitOnce();
                cube.canControl = false;
                cube.Burn();
                cube.gameObject.layer = 12;
                cube.RandomBounce();
                gc.GameOver();
            }
        } else if (isSwitch) {
            // Parenting makes the cube ride along with the moving platform.
            cube.transform.parent = transform;
            if (swingTweener == null) {
                // Created only on the first landing, so later landings don't restart the move.
                // Duration is distance over speed; for example, 6 units at 2 per second take 3
                // seconds.
                swingTweener = transform.DOMove(moveTarget.position, Vector3.Distance(transform.position, moveTarget.position) / moveSpeedPerSecond);
                DOTween.Sequence().AppendInterval(moveDelay).Append(swingTweener);
            }
            if (PersistentSingleton<CLogicController>.Instance.showGameHintTimes > 0 && hintShownIn != gc) {
                hintShownIn = gc;
                gc.uic.ShowGuideHowToPlay(transform.position);
            }
        }
    }
}
