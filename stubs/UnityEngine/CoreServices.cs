// Plain stand-in for the Unity engine's services (Time, Screen, Input, Application, SceneManager, Resources, PlayerPrefs, Debug, Android bridge), written for this project.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
namespace UnityEngine {
	public static class Time {
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float time => (float)World.now;
		public static float unscaledTime => (float)World.unscaledNow;
		public static int frameCount => World.frame;
		public static float timeScale = 1, fixedDeltaTime = 0.02f;
	}
	public static class Screen {
		public static int width { get; internal set; } = 640;
		public static int height { get; internal set; } = 1136;
	}
	public static class Input {
		internal static HashSet<KeyCode> held = new HashSet<KeyCode>();
		public static Vector3 acceleration { get; internal set; }
		public static bool compensateSensors = true;
		public static bool GetKey(KeyCode key) => held.Contains(key);
	}
	public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276 }
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }
	public enum SystemLanguage { Chinese = 6, English = 10, French = 14, German = 15, Japanese = 22, Korean = 23, Spanish = 34, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }
	public static class Application {
		/// <summary>
		/// This always reports Android, and isEditor is always false, whereas Unity reports the
		/// platform actually running.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static bool isEditor => false;
		public static SystemLanguage systemLanguage { get; internal set; } = SystemLanguage.English;
		public static int targetFrameRate = -1;
		public static void OpenURL(string url) => EngineHost.OpenedUrl = url;
		public static void Quit() => EngineHost.QuitRequested = true;
		public static void LoadLevel(int index) => World.RequestLoad(index);
		public static void LoadLevel(string name) => World.RequestLoad(World.Index(name));
		public static AsyncOperation LoadLevelAsync(string name) => World.LoadAsync(World.Index(name));
	}
	public static class Debug {
		public static void Log(object message) => Console.Error.WriteLine(message);
		public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
		public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
	}
	public class TextAsset : Object {
		public TextAsset(string text) { this.text = text; }
		public string text { get; }
	}
	public static class Resources {
		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
		public static Object Load(string path, Type systemTypeInstance) {
			if (!World.assets.TryGetValue(path, out var a)) {
				var dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
				var f = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").Where(x => !x.EndsWith(".meta")).OrderBy(x => x.Length).FirstOrDefault() : null;
				// A path not in World.assets is read from disk only as a TextAsset, so asking for
				// any other type gives null. Unity also loads sprites, prefabs, audio and other
				// asset types.
				if (f != null) a = new TextAsset(File.ReadAllText(f)) { name = Path.GetFileName(path) };
			}
			return systemTypeInstance.IsInstanceOfType(a) ? a : null;
		}
		public static void UnloadUnusedAssets() {}
	}
	public static class PlayerPrefs {
		internal static string file;
		static Dictionary<string, object> prefs = new Dictionary<string, object>();
		internal static void Open(string path) {
			file = path; prefs = new Dictionary<string, object>();
			var json = path != null && File.Exists(path) ? File.ReadAllText(path) : "";
			if (json.Trim() != "") foreach (var p in JsonDocument.Parse(json).RootElement.EnumerateObject())
				prefs[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.TryGetInt32(out int i) ? i : (object)p.Value.GetSingle();
		}
		public static void Save() { if (file != null) File.WriteAllText(file, JsonSerializer.Serialize(prefs)); }
		public static bool HasKey(string key) => prefs.ContainsKey(key);
		public static void DeleteKey(string key) => prefs.Remove(key);
		public static void DeleteAll() => prefs.Clear();
		public static void SetInt(string key, int value) => prefs[key] = value;
		public static void SetFloat(string key, float value) => prefs[key] = value;
		public static void SetString(string key, string value) => prefs[key] = value;
		public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0) => prefs.TryGetValue(key, out var v) ? v is float f ? f : v is int i ? i : defaultValue : defaultValue;
		public static string GetString(string key, string defaultValue = "") => prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
	}
	public class AndroidJavaObject : IDisposable {
		public AndroidJavaObject(string className, params object[] args) {}
		/// <summary>
		/// No Java is called. Typed calls give a new empty AndroidJavaObject when that type is
		/// asked for and default otherwise, and void calls do nothing; Unity forwards them to the
		/// Android Java runtime.
		/// </summary>
		static T Answer<T>() => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject("") : default;
		public T Call<T>(string methodName, params object[] args) => Answer<T>();
		public void Call(string methodName, params object[] args) {}
		public T CallStatic<T>(string methodName, params object[] args) => Answer<T>();
		public T GetStatic<T>(string fieldName) => Answer<T>();
		public void Dispose() {}
	}
	public class AndroidJavaClass : AndroidJavaObject { public AndroidJavaClass(string className) : base(className) {} }
}
namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		public static void LoadScene(string sceneName) => World.RequestLoad(World.Index(sceneName));
		public static void LoadScene(int sceneBuildIndex) => World.RequestLoad(sceneBuildIndex);
	}
}
