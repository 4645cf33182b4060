/*
 * Repeatedly sends methodName to its own object, each time after a fresh random delay between
 * targetTimeMin and targetTimeMax seconds.
 */
using UnityEngine;

namespace ROUtils {
	public class ROCallTimer : MonoBehaviour {
		public float targetTimeMin = 15f;
		public float targetTimeMax = 20f;
		public string methodName;
		float timer = -1;

		void Update () {
			if (timer < 0) {
				timer = Random.Range(targetTimeMin, targetTimeMax);
			}
			timer -= Time.deltaTime;
			if (timer < 0) {
				SendMessage(methodName);
			}
		}
	}
}
