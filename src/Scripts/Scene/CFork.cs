/*
 * A fork hazard that is animated into a stab and ends the run if it touches the hero unprotected.
 * Stab builds one DOTween sequence, and OnCollisionEnter2D resolves the first hero hit. The hit
 * counts unless debug godlike mode is on, and a miss, block or game over follows.
 */
using UnityEngine;
using DG.Tweening;

public class CFork : MonoBehaviour {
	
	public Transform bone;
	public bool hitted=false;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}


	public void Stab(Vector2 from,Vector2 to){
	
		transform.position=from;
		Sequence stabSeq= DOTween.Sequence();
		stabSeq.AppendInterval(0.1f);

		// The InBack ease makes the fork pull back slightly before it lunges.
		stabSeq.Append(transform.DOMove(to,0.7f).SetEase(Ease.InBack));

		//Punch Bone Rotation
		stabSeq.Append(
			bone.DOPunchRotation(new Vector3(0,0,-10),0.1f,10,1.0f)
			.SetLoops(2,LoopType.Yoyo)
			);

		stabSeq.AppendCallback(()=>{
			ROHelper.PlayClipAtPoint(PersistentSingleton<CLogicController>.Instance.uiController.GetComponent<CAudioManager>().forkFall,transform.position,1);

		});

		stabSeq.AppendInterval(0.1f);

		//Make the collider vanish.
		stabSeq.AppendCallback(()=>{
			GetComponent<PolygonCollider2D>().enabled=false;
		});


	}

	void OnCollisionEnter2D(Collision2D other){



		// Only hitted guards against a second resolution. It is set on every path below.
		if(other.collider.gameObject.tag=="Hero" && PersistentSingleton<CLogicController>.Instance.DEBUG_GODLIKE!=true && !hitted){
			CCube cube=other.collider.gameObject.GetComponent<CCube>();

			// These effects are placed at the controller's cube, not the colliding object.
			if(CGameController.Instance().ShouldRandomAnti() || CGameController.Instance().meatWontHurt){

				hitted=true;
				CGameController.Instance().createBlockEffect(CGameController.Instance().cube.transform.position,"MISS!");
				enabled=false;
				return;
			}
			
			if(CSpecialSkills.getCurrentSkillType() == CSpecialSkills.SkillType.ANTI_FORK){
				
				hitted=true;
				CGameController.Instance().createBlockEffect(CGameController.Instance().cube.transform.position,"MISS!");
				enabled=false;
				return;
			}

			// A helmet turns the hit into a block. HitOnce is still called, presumably using up
			// the protection.
			if(cube.helmetProtectionNum > 0){

				CGameController.Instance().createBlockEffect(CGameController.Instance().cube.transform.position,"BLOCK!");

				cube.HitOnce();
			
			}else{
				cube.HitOnce();
				cube.canControl=false;
				cube.Burn();
				cube.gameObject.layer=12;
				cube.RandomBounce();
				CGameController.Instance().GameOver();
			}

			hitted=true;
			enabled=false;
		}
	}
}
