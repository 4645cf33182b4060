// Stands in for the GameDataEditor (GDE) runtime: a plain stand-in written for this project; JSON data from Resources, saved values in PlayerPrefs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace GameDataEditor {
	public abstract class IGDEData { public abstract void LoadFromDict(string dataKey, Dictionary<string, object> dict); }

	public static class GDEDataManager {
		static readonly CultureInfo CI = CultureInfo.InvariantCulture;
		public static Dictionary<string, object> DataDictionary;

		public static bool Init(string dataFilePath) {
			TextAsset asset = Resources.Load(dataFilePath) as TextAsset;
			if (asset == null) return false;
			using (JsonDocument doc = JsonDocument.Parse(asset.text)) DataDictionary = (Dictionary<string, object>)Value(doc.RootElement);
			return true;
		}

		static object Value(JsonElement e) {
			long l;
			switch (e.ValueKind) {
			case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => Value(p.Value));
			case JsonValueKind.Array: return e.EnumerateArray().Select(Value).ToList();
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.Number: return e.TryGetInt64(out l) ? l : (object)e.GetDouble();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
			}
		}

		public static int GetInt(string key, int defVal) { return PlayerPrefs.GetInt(key, defVal); }
		public static void SetInt(string key, int val) { PlayerPrefs.SetInt(key, val); }
		public static bool GetBool(string key, bool defVal) { return PlayerPrefs.GetInt(key, defVal ? 1 : 0) != 0; }
		public static void SetBool(string key, bool val) { PlayerPrefs.SetInt(key, val ? 1 : 0); }

		public static Vector2 GetVector2(string key, Vector2 defVal) {
			if (!PlayerPrefs.HasKey(key)) return defVal;
			string[] p = PlayerPrefs.GetString(key).Split(',');
			return new Vector2(float.Parse(p[0], CI), float.Parse(p[1], CI));
		}
		public static void SetVector2(string key, Vector2 val) { PlayerPrefs.SetString(key, val.x.ToString("R", CI) + "," + val.y.ToString("R", CI)); }

		public static List<int> GetIntList(string key, List<int> defVal) {
			if (!PlayerPrefs.HasKey(key)) return defVal;
			return PlayerPrefs.GetString(key).Split(',', StringSplitOptions.RemoveEmptyEntries).Select(s => int.Parse(s, CI)).ToList();
		}
		public static void SetIntList(string key, List<int> val) { PlayerPrefs.SetString(key, string.Join(",", val)); }
	}

	public static class DictionaryExtensions {
		static bool Get<T>(Dictionary<string, object> dict, string key, Func<object, T> convert, out T value) {
			object o;
			bool found = dict.TryGetValue(key, out o);
			value = found ? convert(o) : default(T);
			return found;
		}

		public static bool TryGetCustom<T>(this Dictionary<string, object> dict, string key, out T data) where T : IGDEData, new() {
			data = new T();
			object o;
			if (!dict.TryGetValue(key, out o)) return false;
			data.LoadFromDict(key, (Dictionary<string, object>)o);
			return true;
		}
		public static bool TryGetInt(this Dictionary<string, object> dict, string key, out int value) { return Get(dict, key, o => Convert.ToInt32(o, CultureInfo.InvariantCulture), out value); }
		public static bool TryGetBool(this Dictionary<string, object> dict, string key, out bool value) { return Get(dict, key, o => Convert.ToBoolean(o, CultureInfo.InvariantCulture), out value); }
		public static bool TryGetVector2(this Dictionary<string, object> dict, string key, out Vector2 value) {
			return Get(dict, key, o => {
				Dictionary<string, object> v = (Dictionary<string, object>)o;
				return new Vector2(Convert.ToSingle(v["x"], CultureInfo.InvariantCulture), Convert.ToSingle(v["y"], CultureInfo.InvariantCulture));
			}, out value);
		}
		public static bool TryGetIntList(this Dictionary<string, object> dict, string key, out List<int> value) {
			return Get(dict, key, o => ((List<object>)o).Select(x => Convert.ToInt32(x, CultureInfo.InvariantCulture)).ToList(), out value);
		}
	}
}
