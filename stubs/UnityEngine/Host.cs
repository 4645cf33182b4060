// Plain stand-in for the Unity engine: EngineHost, the host's controls (scenes, assets, prefabs, frames, contacts, input), written for this project.
using System;
using System.Collections.Generic;
using System.Linq;
namespace UnityEngine {
	public static class EngineHost {
		public static string OpenedUrl;
		public static bool QuitRequested;
		public static readonly List<string> Errors = new List<string>();
		public static void Reset(string playerPrefsPath) {
			World.Reset();
			Time.timeScale = 1; Time.fixedDeltaTime = 0.02f; Time.deltaTime = Time.unscaledDeltaTime = 0;
			Screen.width = 640; Screen.height = 1136;
			Input.acceleration = Vector3.zero; Input.held.Clear(); Input.compensateSensors = true;
			Application.systemLanguage = SystemLanguage.English; Application.targetFrameRate = -1;
			Physics2D.gravity = new Vector2(0, -9.81f);
			OpenedUrl = null; QuitRequested = false; Errors.Clear();
			PlayerPrefs.Open(playerPrefsPath);
			DG.Tweening.TweenManager.Clear();
		}
		public static void RegisterScene(string name, Action build) => World.scenes.Add((name, build));
		public static void RegisterAsset(string path, Object asset) => World.assets[path] = asset;
		public static GameObject MakePrefab(string name) { var g = new GameObject(name) { prefab = true }; World.roots.Remove(g); return g; }
		public static void LoadScene(string name) => World.Load(World.Index(name));
		public static void RunFrames(int count, float frameTime = 1f / 60f) { for (int i = 0; i < count; i++) World.Frame(frameTime); }
		public static void Contact(GameObject a, GameObject b) => Touch(a, b, "Enter");
		public static void EndContact(GameObject a, GameObject b) => Touch(a, b, "Exit");
		/// <summary>
		/// Unlike Unity, which sends contact messages only between colliders with a Rigidbody2D on
		/// one side, this sends them to both objects whenever it is called, even when either has no
		/// collider or rigidbody.
		/// </summary>
		static void Touch(GameObject a, GameObject b, string phase) {
			Collider2D ca = a.GetComponent<Collider2D>(), cb = b.GetComponent<Collider2D>();
			bool trigger = ca && ca.isTrigger || cb && cb.isTrigger;
			foreach (var (me, other, oc) in new[] { (a, b, cb), (b, a, ca) })
				me.SendMessage(trigger ? "OnTrigger" + phase + "2D" : "OnCollision" + phase + "2D",
					trigger ? oc : (object)new Collision2D { collider = oc, gameObject = other, transform = other.transform, rigidbody = other.GetComponent<Rigidbody2D>() }, SendMessageOptions.DontRequireReceiver);
		}
		public static void SetTilt(float x) => Input.acceleration = new Vector3(x, Input.acceleration.y, Input.acceleration.z);
		public static void SetKey(KeyCode key, bool held) { if (held) Input.held.Add(key); else Input.held.Remove(key); }
		public static void Pause(bool paused) => World.Each("OnApplicationPause", m => true, paused);
		public static void SetSystemLanguage(SystemLanguage language) => Application.systemLanguage = language;
		public static IEnumerable<GameObject> SceneRoots() => World.roots.Where(g => !g.dead).ToArray();
	}
}
