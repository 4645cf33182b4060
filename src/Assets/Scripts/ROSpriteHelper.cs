/*
 * Cycles its SpriteRenderer through frames, one step every frameTime seconds, wrapping to the
 * first; StartReplace shows frame 0 again.
 */
using UnityEngine;

public class ROSpriteHelper : MonoBehaviour {
	public Sprite[] frames;
	public float frameTime = 0.1f;
	float timer;
	int index;

	void Update () {
		timer += Time.deltaTime;
		if (timer >= frameTime) {
			timer = 0;
			index = (index + 1) % frames.Length;
			GetComponent<SpriteRenderer>().sprite = frames[index];
		}
	}

	public void StartReplace () {
		index = 0;
		GetComponent<SpriteRenderer>().sprite = frames[0];
	}
}
