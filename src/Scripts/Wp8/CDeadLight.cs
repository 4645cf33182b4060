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

	void ew(){
		CGameController.Instance().CreateWaterpollAtX(transform.position.x);
	}
	
	void ex(){
		Destroy(gameObject);
	}
	
}
