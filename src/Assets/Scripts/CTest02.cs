using UnityEngine;

public class CTest02 : MonoBehaviour {

	// Use this for initialization
	void Start () {

		tk2dSprite sprite = GetComponent <tk2dSprite>();
		// Switches to the coin_7 sprite of its collection when the scene starts.
		sprite.spriteId = sprite.GetSpriteIdByName("coin_7");
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
