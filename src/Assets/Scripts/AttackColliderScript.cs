/*
 * Forwards 2D trigger entry and exit of Hero-tagged colliders upward as StartAttack or
 * CancelAttemptAttack messages that carry the hero object, without requiring any receiver.
 */
using UnityEngine;

public class AttackColliderScript : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	void OnTriggerEnter2D (Collider2D other)
	{
		if (other.tag == "Hero") {
			SendMessageUpwards ("StartAttack", other.gameObject, SendMessageOptions.DontRequireReceiver);
		}
	}

	void OnTriggerExit2D (Collider2D other)
	{
		if (other.tag == "Hero") {
			SendMessageUpwards ("CancelAttemptAttack", other.gameObject, SendMessageOptions.DontRequireReceiver);
		}
	}
}
