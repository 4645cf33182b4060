/*
 * Every 0.3 seconds, places this object 15 units to the left of the left edge of its parent's mesh
 * bounds.
 */
using UnityEngine;
using System.Collections;


public class CShopCoinPositionFixer : MonoBehaviour {
    float timer;
    
	// Use this for initialization
	void Start () {
        
    }

    void Update() {
        timer += Time.deltaTime;
        // Example: a parent bounds centre x of 100 with extent 20 gives a left edge of 80, so the
        // object goes to 65.
        if (timer > 0.3f) {
            timer = 0;
            MeshRenderer meshR = transform.parent.GetComponent<MeshRenderer>();
            Vector3 halfWidth = new Vector3(meshR.bounds.extents.x, 0, 0);
            Vector3 pos = meshR.bounds.center - halfWidth;
            pos.x -= 15;
            transform.position = pos;
        }
    }

    IEnumerator UpdatePos() {
        while (true) {
            MeshRenderer meshR = transform.parent.GetComponent<MeshRenderer>();
            Vector3 halfWidth = new Vector3(meshR.bounds.extents.x, 0, 0);
            Vector3 pos = meshR.bounds.center - halfWidth;
            pos.x -= 15;
            transform.position = pos;

            yield return new WaitForSeconds(0.3f);


        }
    }
}
