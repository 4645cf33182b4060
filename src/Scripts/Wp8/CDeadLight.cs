/*
 * Follows the cube's height each frame while keeping its own x. StartLight asks the controller for
 * a water pool at this x after 1.2 s, then destroys this object 0.3 s later.
 */
using UnityEngine;

public class CDeadLight : MonoBehaviour {

	string state;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 pos = transform.position;
		pos.y = CGameController.Instance().cube.transform.position.y;
		transform.position = pos;
	}
	
	
	public Transform waterPrefab;

	public void StartLight(){
		StartCoroutine(LightTimeline());
	}

	System.Collections.IEnumerator LightTimeline(){
		yield return new WaitForSeconds(1.2f);
		ew();
		yield return new WaitForSeconds(0.3f);
		ex();
	}

	void ew(){
		CGameController.Instance().CreateWaterpollAtX(transform.position.x);
	}
	
	void ex(){
		Destroy(gameObject);
	}
	
}
