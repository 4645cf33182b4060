/*
 * Swaps this object for a prefab chosen by a state string: on Start, if autoReplace is on, the
 * game controller's toReplaceState is looked up in replaces.
 */
using UnityEngine;
using System.Collections.Generic;

public class CReplaceWithObject : MonoBehaviour {
    [System.Serializable]
    public class ReplaceTransform {
        public string state;
        public Transform tff;
    }

    public List<ReplaceTransform> replaces = new List<ReplaceTransform>();
    public bool autoReplace = true;
	// Use this for initialization
	void Start () {
        if (autoReplace) {
            DoTheReplace(CGameController.Instance().toReplaceState);
        }
    }

    public void DoTheReplace(string replaceState) {
        int index = ContainsState(replaceState);
        if (index != -1) { 
            Transform replacement = replaces[index].tff;
        
            // The new object takes this position and parent with identity rotation; with no match
            // nothing happens and this object stays.
            Transform newPlatform = Instantiate(replacement, transform.position, Quaternion.identity) as Transform;
            newPlatform.parent = transform.parent;
            Destroy(gameObject);
        }
    }

    int ContainsState(string state) {

        // Linear search; with duplicate states the first entry wins, and -1 means no match.
        for(int i = 0; i < replaces.Count; i ++) {
            ReplaceTransform rt = replaces[i];
            if (rt.state == state) {
                return i;
            }
        }
        return -1;
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
