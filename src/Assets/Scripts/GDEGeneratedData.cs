// GameDataEditor's generated classes for this game's data (Resources/gde_data.txt): each property saves on set.
using UnityEngine;
using System.Collections.Generic;

namespace GameDataEditor {
	/// <summary>
	/// Item keys; LoadFromDict's dataKey becomes the prefix of every saved field name.
	/// </summary>
	public class GDEItemKeys {
		public static string PlayerData_PlayerData = "PlayerData";
		public static string Settings_GameSettings = "GameSettings";
	}

	/// <summary>
	/// Each helper takes a field's value from the item's dictionary as the default, then returns
	/// the saved value stored under key + "_" + field, so key must be set first.
	/// </summary>
	public abstract class GDEItemData : IGDEData {
		protected string key;

		protected int Int (Dictionary<string, object> dict, string field) {
			int v;
			dict.TryGetInt(field, out v);
			// For key "PlayerData" and field "coins" the saved name is "PlayerData_coins".
			return GDEDataManager.GetInt(key + "_" + field, v);
		}

		protected bool Bool (Dictionary<string, object> dict, string field) {
			bool v;
			dict.TryGetBool(field, out v);
			return GDEDataManager.GetBool(key + "_" + field, v);
		}

		protected Vector2 Vec2 (Dictionary<string, object> dict, string field) {
			Vector2 v;
			dict.TryGetVector2(field, out v);
			return GDEDataManager.GetVector2(key + "_" + field, v);
		}

		protected List<int> IntList (Dictionary<string, object> dict, string field) {
			List<int> v;
			dict.TryGetIntList(field, out v);
			// A list missing from the dictionary becomes an empty list, so the default passed on
			// is never null.
			return GDEDataManager.GetIntList(key + "_" + field, v ?? new List<int>());
		}
	}

	public class GDEPlayerDataData : GDEItemData {
		/// <summary>
		/// Backing fields are filled by LoadFromDict without saving; only the property setters
		/// save.
		/// </summary>
		int _coins, _bestScore, _selectedChar, _nextGiftTime, _lastScore;
		bool _noadsUnlocked, _showManga;
		Vector2 _lastOffset;

		/// <summary>
		/// Each setter stores the value, then saves it under the same name the helpers read, so the
		/// value is returned by the next LoadFromDict.
		/// </summary>
		public int coins { get { return _coins; } set { GDEDataManager.SetInt(key + "_coins", _coins = value); } }
		public int bestScore { get { return _bestScore; } set { GDEDataManager.SetInt(key + "_bestScore", _bestScore = value); } }
		public int selectedChar { get { return _selectedChar; } set { GDEDataManager.SetInt(key + "_selectedChar", _selectedChar = value); } }
		public int nextGiftTime { get { return _nextGiftTime; } set { GDEDataManager.SetInt(key + "_nextGiftTime", _nextGiftTime = value); } }
		public int lastScore { get { return _lastScore; } set { GDEDataManager.SetInt(key + "_lastScore", _lastScore = value); } }
		public bool noadsUnlocked { get { return _noadsUnlocked; } set { GDEDataManager.SetBool(key + "_noadsUnlocked", _noadsUnlocked = value); } }
		public bool showManga { get { return _showManga; } set { GDEDataManager.SetBool(key + "_showManga", _showManga = value); } }
		public Vector2 lastOffset { get { return _lastOffset; } set { GDEDataManager.SetVector2(key + "_lastOffset", _lastOffset = value); } }
		/// <summary>
		/// Changes to these lists are not saved by themselves; after editing one, call its Set_
		/// method to write the whole list.
		/// </summary>
		public List<int> charUnlocked { get; private set; }
		public List<int> charHasShownInGameover { get; private set; }

		public void Set_charUnlocked () {
			GDEDataManager.SetIntList(key + "_charUnlocked", charUnlocked);
		}

		public void Set_charHasShownInGameover () {
			GDEDataManager.SetIntList(key + "_charHasShownInGameover", charHasShownInGameover);
		}

		public override void LoadFromDict (string dataKey, Dictionary<string, object> dict) {
			// Set before the helpers run, since they build every saved name from it.
			key = dataKey;
			_coins = Int(dict, "coins");
			_bestScore = Int(dict, "bestScore");
			_selectedChar = Int(dict, "selectedChar");
			_nextGiftTime = Int(dict, "nextGiftTime");
			_lastScore = Int(dict, "lastScore");
			_noadsUnlocked = Bool(dict, "noadsUnlocked");
			_showManga = Bool(dict, "showManga");
			_lastOffset = Vec2(dict, "lastOffset");
			charUnlocked = IntList(dict, "charUnlocked");
			charHasShownInGameover = IntList(dict, "charHasShownInGameover");
		}
	}

	public class GDESettingsData : GDEItemData {
		bool _musicOn, _soundOn, _shouldSeeTut, _shouldSeeSwitchTut;
		int _meatAlertTimes;

		public bool musicOn { get { return _musicOn; } set { GDEDataManager.SetBool(key + "_musicOn", _musicOn = value); } }
		public bool soundOn { get { return _soundOn; } set { GDEDataManager.SetBool(key + "_soundOn", _soundOn = value); } }
		public bool shouldSeeTut { get { return _shouldSeeTut; } set { GDEDataManager.SetBool(key + "_shouldSeeTut", _shouldSeeTut = value); } }
		public bool shouldSeeSwitchTut { get { return _shouldSeeSwitchTut; } set { GDEDataManager.SetBool(key + "_shouldSeeSwitchTut", _shouldSeeSwitchTut = value); } }
		public int meatAlertTimes { get { return _meatAlertTimes; } set { GDEDataManager.SetInt(key + "_meatAlertTimes", _meatAlertTimes = value); } }

		/// <summary>
		/// Same scheme as the player data: key first, then each field from the saved value or the
		/// dictionary default.
		/// </summary>
		public override void LoadFromDict (string dataKey, Dictionary<string, object> dict) {
			key = dataKey;
			_musicOn = Bool(dict, "musicOn");
			_soundOn = Bool(dict, "soundOn");
			_shouldSeeTut = Bool(dict, "shouldSeeTut");
			_shouldSeeSwitchTut = Bool(dict, "shouldSeeSwitchTut");
			_meatAlertTimes = Int(dict, "meatAlertTimes");
		}
	}
}
