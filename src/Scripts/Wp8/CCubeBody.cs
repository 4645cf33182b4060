using UnityEngine;

public class CCubeBody : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		Transform cube  = transform.parent;
		Rigidbody2D rigidBody = cube.GetComponent<Rigidbody2D>();
		// Spins with the parent's speed, five degrees per unit per frame. It snaps upright only
		// when completely still.
		if (rigidBody.velocity.magnitude > 0){
			float speed = rigidBody.velocity.magnitude*5;
			transform.Rotate(Vector3.forward,speed);
		}else{
			transform.rotation = Quaternion.identity;
		}	
	}

}
