/*
 * Keeps one T across scene loads: the first instance to wake survives loads, later copies destroy
 * their object, and Instance finds one when none is set.
 */
using UnityEngine;

public class PersistentSingleton<T> : MonoBehaviour where T : MonoBehaviour {
	static T instance;

	public static T Instance {
		get {
			if (instance == null) {
				instance = FindObjectOfType<T>();
			}
			return instance;
		}
	}

	protected virtual void Awake () {
		if (instance == null || instance == this) {
			instance = this as T;
			DontDestroyOnLoad(gameObject);
		} else {
			Destroy(gameObject);
		}
	}
}
