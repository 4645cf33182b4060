using UnityEngine;

public class CTest_01 : MonoBehaviour {
	public GameObject go;
	GameObject goinst;
	// Use this for initialization
	void Start () {
		Resources.UnloadUnusedAssets();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void Load (){

		if (go == null){
			Resources.UnloadUnusedAssets();
			return;
		}

		// The first call spawns one copy of go; later calls load scene index 1 instead.
		if (goinst == null) {

			goinst = Instantiate (go, transform.position, Quaternion.identity) as GameObject;

		} else {

			Application.LoadLevel (1);
			
		}

	}
}
