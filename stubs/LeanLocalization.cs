// Stands in for Lean Localization: a plain stand-in written for this project; phrases are set on the component by the host.
using System.Collections.Generic;
using UnityEngine;

namespace Lean {
	public class LeanLocalization : MonoBehaviour {
		static LeanLocalization instance;
		public static LeanLocalization Instance { get { return instance != null ? instance : (instance = FindObjectOfType<LeanLocalization>()); } }
		static string currentLanguage;
		public List<string> Languages = new List<string>();
		public List<LeanTranslation> Phrases = new List<LeanTranslation>();
		public string CurrentLanguage {
			get { return currentLanguage ?? (Languages.Count > 0 ? Languages[0] : null); }
			set { currentLanguage = value; }
		}
		void OnEnable() { instance = this; }
		public void SetLanguage(string language) {
			CurrentLanguage = language;
			foreach (LeanLocalizedBehaviour b in FindObjectsOfType<LeanLocalizedBehaviour>()) b.UpdateLocalization();
		}
		public static LeanTranslation GetTranslation(string phraseName) {
			LeanLocalization l = Instance;
			return l == null ? null : l.Phrases.Find(t => t.Name == phraseName && t.Language == l.CurrentLanguage);
		}
		public static string GetTranslationText(string phraseName) {
			LeanTranslation t = GetTranslation(phraseName);
			return t == null ? null : t.Text;
		}
	}

	public abstract class LeanLocalizedBehaviour : MonoBehaviour {
		public string PhraseName;
		protected virtual void OnEnable() { UpdateLocalization(); }
		public void UpdateLocalization() { UpdateTranslation(LeanLocalization.GetTranslation(PhraseName)); }
		public abstract void UpdateTranslation(LeanTranslation translation);
	}

	public class LeanTranslation {
		public string Name, Language, Text;
		public LeanTranslation(string name, string language, string text) { Name = name; Language = language; Text = text; }
	}
}
