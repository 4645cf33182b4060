/*
 * Moves a hose splash sideways and settles what happens when it hits the hero. Update moves it 8
 * units per second in the direction given by the sign of its x scale. It destroys the splash once
 * it is more than one unit past either side of the camera view. A hero hit is checked in order:
 * random miss, anti-venom skill, helmet, then game over.
 */
using UnityEngine;

public class CHoseSplash : MonoBehaviour {
	float currentTime;

	bool shouldHurt;
	
	float speedPerSec = 8;
	
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// For the first 0.05 seconds after spawning the splash cannot hurt, so a hero touch then
		// has no effect.
		if (!shouldHurt) {
			currentTime += Time.deltaTime;
			if(currentTime > 0.05f){
				shouldHurt = true;
			}
		}
		
		Vector3 pos = this.transform.position;
		if(this.transform.localScale.x > 0){
			pos.x += Time.deltaTime * speedPerSec;
		}else{
			pos.x -= Time.deltaTime * speedPerSec;
		}
		this.transform.position = pos;
		
		Bounds viewport = ROHelper.ViewPortInCamWorldBounds(null);
		
		if(this.transform.position.x > viewport.max.x + 1.0f || this.transform.position.x < viewport.min.x - 1.0f){
			Destroy(this.gameObject);
		}
	}
	
	void OnCollisionEnter2D(Collision2D other){
		if (other.collider.tag == "Hero" && shouldHurt) {
			GameObject camObj = GameObject.FindGameObjectWithTag("MainCamera");
			CGameController g = camObj.GetComponent<CGameController>();	
			
			if(CGameController.Instance().ShouldRandomAnti()){
				CGameController.Instance().createBlockEffect(CGameController.Instance().cube.transform.position, "MISS!");
				Destroy(this.gameObject);
				return;
			}
			
			if(CSpecialSkills.getCurrentSkillType() == CSpecialSkills.SkillType.ANTI_VENOM){
				CGameController.Instance().createBlockEffect(CGameController.Instance().cube.transform.position, "BLOCK!");
				Destroy(this.gameObject);
				return;		
			}		
			
			// With a helmet the hit is blocked and the run goes on; HitOnce is called in both
			// branches.
			if(g.cube.helmetProtectionNum > 0){
				CGameController.Instance().createBlockEffect(CGameController.Instance().cube.transform.position, "BLOCK!");
				g.cube.HitOnce();
				g.cube.ChangeColor(0f,1.0f,0f, 0.8f, true);
			}else{
				g.cube.HitOnce();
				g.cube.ChangeColor(0f,1.0f,0f, 0.8f, false);
				g.GameOver ();
			}
			
			
			
			// Every hurting hit removes the splash, whatever the outcome.
			Destroy(this.gameObject);
		}
	}
}
