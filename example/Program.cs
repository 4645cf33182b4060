// The start: hosts Penguin Run in a console. Commands on standard input, one a line; after each, what it changed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Lean;
using UnityEngine;
using UnityEngine.UI;

namespace PenguinRun.Example {
	public static class Program {
		static readonly CultureInfo CI = CultureInfo.InvariantCulture;
		static Dictionary<string, string> shown = new Dictionary<string, string>(), events = new Dictionary<string, string>();
		static string[] open = new string[0];
		static int errors;
		static readonly Type[] Touchable = { typeof(CPlatform), typeof(CCoinItem), typeof(CCheeseItem), typeof(CHelmetPickup), typeof(CFlyHole), typeof(CBlackHoleScript),
			typeof(CFork), typeof(CHoseSplash), typeof(CEnemyMouse), typeof(CStoneScript), typeof(CDeadFollow), typeof(CHackerWave), typeof(CDeadLight) };
		static readonly Type[] Dangers = { typeof(CDeadLight), typeof(CStoneScript), typeof(CEnemyMouse), typeof(CHoseSplash), typeof(CBlockWordEffect), typeof(CCoinsScaleWord) };
		static HashSet<Component> seen = new HashSet<Component>();

		/// <summary>
		/// Startup builds the preload scene, then seeds Random with 1 so the same input gives the
		/// same run. The first Events and Values calls print the starting scene, state and menus
		/// and take the snapshot that later commands are compared with.
		/// </summary>
		public static void Main() {
			Scenes.Start("penguinrun.prefs.json");
			UnityEngine.Random.InitState(1);
			Console.WriteLine("Penguin Run. Commands: frames N | send PATH METHOD [ARG] (METHOD click: the Button's onClick) | touch PATH | untouch PATH"
				+ " | tilt X | key NAME | pause on|off | lang Chinese|English | seed N | show | tree [PATH]");
			Events("");
			shown = Values();
			string line;
			// The loop ends when the game asks to quit or standard input runs out.
			while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null) {
				line = line.Trim();
				// Blank lines and lines starting with '#' are skipped without being echoed.
				if (line.Length == 0 || line[0] == '#') continue;
				Console.WriteLine("> " + line);
				try {
					Do(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
					Events("  ");
					foreach (var g in EngineHost.Errors.Skip(errors).Select(e => e.Split('\n')).GroupBy(l => l[0].Trim() + (l.Length > 1 ? " " + l[1].Trim() : "")))
						Console.WriteLine("! " + System.Text.RegularExpressions.Regex.Replace(g.Key, @" in .*[/\\]([^/\\]+):line (\d+)", " ($1:$2)") + (g.Count() > 1 ? " (" + g.Count() + " times)" : ""));
					errors = EngineHost.Errors.Count;
					var now = Values();
					// Keys that are new or have changed are printed with their value, and keys
					// that have disappeared are printed as "-".
					foreach (var kv in now) if (!shown.TryGetValue(kv.Key, out var v) || v != kv.Value) Console.WriteLine("  " + kv.Key + ": " + kv.Value);
					foreach (var k in shown.Keys) if (!now.ContainsKey(k)) Console.WriteLine("  " + k + ": -");
					shown = now;
				} catch (Exception e) { Console.WriteLine("! " + (Environment.GetEnvironmentVariable("PR_TRACE") != null ? e.ToString() : (e.InnerException ?? e).GetType().Name + ": " + (e.InnerException ?? e).Message)); }
			}
			if (EngineHost.QuitRequested) Console.WriteLine("the game quit (Application.Quit)");
			PlayerPrefs.Save();
		}

		/// <summary>
		/// a[0] is the command. arg is "" when the command has no argument.
		/// </summary>
		static void Do(string[] a) {
			string arg = a.Length > 1 ? a[1] : "";
			switch (a[0]) {
			case "frames":
				int n = int.Parse(arg);
				// Each frame runs one Contacts.Frame and then Events with an "@i" prefix, so
				// changes are tagged with their frame number. If N is zero or negative, nothing
				// runs.
				for (int i = 1; i <= n && !EngineHost.QuitRequested; i++) { Contacts.Frame(); Events("  @" + i + " "); }
				break;
			case "send":
				var t = Find(arg);
				// "click" calls the Button's onClick directly, but only after CantTap finds that a
				// tap could reach it. Any other method name goes through SendMessage.
				if (a[2] == "click") {
					string why = CantTap(t);
					if (why != null) throw new InvalidOperationException(arg + " can't be clicked: " + why);
					t.GetComponent<Button>().onClick.Invoke();
				}
				else t.gameObject.SendMessage(a[2], a.Length > 3 ? Arg(string.Join(" ", a.Skip(3))) : null);
				break;
			// touch and untouch act on the contact between the cube and the found object. Cube()
			// throws when there is no game controller.
			case "touch": EngineHost.Contact(Cube().gameObject, Find(arg).gameObject); break;
			case "untouch": EngineHost.EndContact(Cube().gameObject, Find(arg).gameObject); break;
			case "tilt": EngineHost.SetTilt(float.Parse(arg, CI)); break;
			case "key":
				var k = Enum.Parse<KeyCode>(arg, true);
				// The key is held for exactly one frame, then released.
				EngineHost.SetKey(k, true); Contacts.Frame(); EngineHost.SetKey(k, false);
				break;
			case "pause": EngineHost.Pause(arg == "on"); break;
			case "lang":
				EngineHost.SetSystemLanguage(Enum.Parse<SystemLanguage>(arg, true));
				Console.WriteLine("  system language " + arg + " (the game reads it when it starts and after each scene load)");
				break;
			case "seed": UnityEngine.Random.InitState(int.Parse(arg)); break;
			case "show": Show(); break;
			// Without a path, tree starts at the scene roots.
			case "tree": Tree(a.Length > 1 ? Find(arg) : null, "  "); break;
			default: throw new ArgumentException("unknown command " + a[0]);
			}
		}

		/// <summary>
		/// The parse order is int, then float, then bool, then the string itself. "3" gives int 3,
		/// "3.5" and "1e3" give floats, "true" gives a bool and "abc" stays a string.
		/// </summary>
		static object Arg(string s) {
			int i; float f; bool b;
			if (int.TryParse(s, NumberStyles.Integer, CI, out i)) return i;
			if (float.TryParse(s, NumberStyles.Float, CI, out f)) return f;
			if (bool.TryParse(s, out b)) return b;
			return s;
		}

		static CGameController Game() { return CGameController.Instance(); }
		/// <summary>
		/// This throws only when there is no CGameController. A controller whose cube is null still
		/// returns null.
		/// </summary>
		static CCube Cube() { var g = Game(); if (!g) throw new InvalidOperationException("no cube in this scene"); return g.cube; }
		static string F(float f) { return f.ToString("0.0", CI); }
		/// <summary>
		/// Only x and y are printed, each to one decimal: (1.25, -3) prints as "(1.3, -3.0)".
		/// </summary>
		static string V(Vector3 v) { return "(" + F(v.x) + ", " + F(v.y) + ")"; }

		// ---- objects by path: "a/b/c" from any object named a (an active one first); "name~2" is the third sibling of that name; "(Clone)" may be left out
		static IEnumerable<Transform> Kids(Transform t) {
			// A null transform yields the scene roots, which is how All(null) walks every object
			// in the scene.
			if (t) for (int i = 0; i < t.childCount; i++) yield return t.GetChild(i);
			else foreach (var g in EngineHost.SceneRoots()) yield return g.transform;
		}
		/// <summary>
		/// The walk is depth-first and puts each parent before its children. t itself is not
		/// included.
		/// </summary>
		static IEnumerable<Transform> All(Transform t) { foreach (var k in Kids(t)) { yield return k; foreach (var d in All(k)) yield return d; } }
		static string Bare(string n) { return n.EndsWith("(Clone)") ? n.Substring(0, n.Length - 7) : n; }
		/// <summary>
		/// "Coin~2" matches only the third child of t's parent whose name is exactly t's own, so
		/// "Coin" and "Coin(Clone)" siblings are counted apart. Without "~", any position matches.
		/// </summary>
		static bool Is(Transform t, string seg) {
			int at = seg.IndexOf('~'), k = at < 0 ? 0 : int.Parse(seg.Substring(at + 1));
			string n = at < 0 ? seg : seg.Substring(0, at);
			if (t.name != n && Bare(t.name) != n) return false;
			return at < 0 || Kids(t.parent).Where(s => s.name == t.name).ToList().IndexOf(t) == k;
		}
		/// <summary>
		/// This matches segment i at t, then tries the active children before the inactive ones and
		/// returns the first complete match.
		/// </summary>
		static Transform Down(Transform t, string[] p, int i) {
			if (!Is(t, p[i])) return null;
			if (i == p.Length - 1) return t;
			foreach (var k in Kids(t).OrderBy(k => !k.gameObject.activeInHierarchy)) { var r = Down(k, p, i + 1); if (r) return r; }
			return null;
		}
		// A tap reaches a shown, interactable button on a canvas that has a GraphicRaycaster (the nearest canvas above it, as Unity's event system
		// looks); null when it does, else why not.
		public static string CantTap(Transform t) {
			if (!t.gameObject.activeInHierarchy) return "not shown";
			if (!t.GetComponent<Button>().interactable) return "not interactable";
			for (var p = t; p; p = p.parent) if (p.GetComponent<Canvas>()) return p.GetComponent<GraphicRaycaster>() ? null : "its canvas " + p.name + " has no GraphicRaycaster";
			return "on no canvas";
		}

		/// <summary>
		/// Every object in the scene is tried as the start of the path. Among all matches the first
		/// active one wins, otherwise the first one found. A path with no match throws.
		/// </summary>
		public static Transform Find(string path) {
			var p = path.Trim('/').Split('/');
			var found = All(null).Select(t => Down(t, p, 0)).Where(t => t).ToList();
			var r = found.FirstOrDefault(t => t.gameObject.activeInHierarchy) ?? found.FirstOrDefault();
			if (!r) throw new ArgumentException("nothing at " + path);
			return r;
		}
		/// <summary>
		/// The "~k" suffix uses the same count of same-named siblings that Is uses, and it is left
		/// out when k is 0.
		/// </summary>
		public static string Path(Transform t) {
			int k = Kids(t.parent).Where(s => s.name == t.name).ToList().IndexOf(t);
			string n = t.name + (k > 0 ? "~" + k : "");
			return t.parent ? Path(t.parent) + "/" + n : n;
		}

		// ---- what the player sees
		static Transform UIRoot() { var g = GameObject.Find("UI"); return g ? g.transform : null; }
		/// <summary>
		/// In preload only the Canvas is listed. In cgame the list is the active children of UI,
		/// minus its camera, BlackLayer and CheeseFly copies, plus the active children of
		/// TransitionCanvas.
		/// </summary>
		static IEnumerable<Transform> Menus() {
			var ui = UIRoot();
			if (!ui) { var c = GameObject.Find("Canvas"); if (c) yield return c.transform; yield break; }
			foreach (var m in Kids(ui)) if (m.gameObject.activeSelf && m.name != "Camera" && m.name != "BlackLayer" && !m.name.StartsWith("CheeseFly")) yield return m;
			foreach (var r in EngineHost.SceneRoots()) if (r.name == "TransitionCanvas") foreach (var m in Kids(r.transform)) if (m.gameObject.activeSelf) yield return m;
		}
		/// <summary>
		/// This collects the active texts in quotes, plus "name=sprite" for a few named images.
		/// Images two levels under "Content" are skipped, which leaves out the shop's character
		/// pictures.
		/// </summary>
		static string Texts(Transform m) {
			var l = new List<string>();
			foreach (var t in All(m).Prepend(m)) {
				if (!t.gameObject.activeInHierarchy) continue;
				var tx = t.GetComponent<Text>(); var tm = t.GetComponent<tk2dTextMesh>(); var im = t.GetComponent<Image>();
				if (tx && !string.IsNullOrEmpty(tx.text)) l.Add("\"" + tx.text + "\"");
				if (tm && !string.IsNullOrEmpty(tm.text)) l.Add("\"" + tm.text + "\"");
				if (im && im.sprite && "CountDown chart Label Image MusicButton SoundButton CheeseProgress".Split(' ').Contains(t.name) && !(t.parent && t.parent.parent && t.parent.parent.name == "Content")) l.Add(t.name + "=" + im.sprite.name);
			}
			return string.Join(" ", l);
		}
		static string Buttons(Transform m) {
			// Each button path is made relative by removing the menu's own path and the slash
			// after it.
			return string.Join(" ", All(m).Where(t => t.gameObject.activeInHierarchy && t.GetComponent<Button>()).Select(t => Path(t).Substring(Path(m).Length + 1)));
		}

		// Scene, state and open menus: printed as they change, frame by frame.
		static void Events(string at) {
			var g = Game();
			// The scene is told apart by whether the "UI" object exists, and it only exists in
			// cgame.
			var ev = new Dictionary<string, string> { { "scene", UIRoot() ? "cgame" : "preload" }, { "state", g ? g.state : "-" } };
			foreach (var kv in ev) if (!events.TryGetValue(kv.Key, out var v) || v != kv.Value) Console.WriteLine(at + kv.Key + ": " + kv.Value);
			events = ev;
			var now = Menus().Select(m => m.name).ToArray();
			foreach (var m in now.Except(open)) Console.WriteLine(at + "+ " + m);
			foreach (var m in open.Except(now)) Console.WriteLine(at + "- " + m);
			open = now;
			var ds = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Where(m => Dangers.Any(t => t.IsInstanceOfType(m))).ToList();
			// Each danger is announced once. If it has a Text child it is printed as a "word" with
			// that text, otherwise by its path.
			foreach (var d in ds) if (seen.Add(d)) {
				var w = d.GetComponentInChildren<Text>();
				Console.WriteLine(at + (w ? "word " + w.text : "danger " + Path(d.transform)) + " " + V(d.transform.position));
			}
			// Dangers that are no longer found are dropped from seen.
			seen.IntersectWith(ds);
		}

		// The rest: printed when a command has changed them.
		static Dictionary<string, string> Values() {
			var d = new Dictionary<string, string>();
			var g = Game();
			var logic = CLogicController.Instance;
			// Game values appear only when both the game controller and the logic controller
			// exist. Menu texts, time scale and the optional entries are always checked.
			if (g && logic) {
				var p = logic.playerData;
				d["score"] = g.gameScore + "";
				d["coins"] = p.coins + "";
				d["best"] = p.bestScore + "";
				d["cheese"] = g.currentCheeseCount + "";
				d["character"] = CShopPage.charNames[p.selectedChar] + " (" + CSpecialSkills.getCurrentSkillType() + ")" + (g.cube ? ", skin " + g.cube.myBody.GetComponent<SkeletonAnimation>().skeleton.SkinName : "");
				d["style"] = g.toReplaceState == "" ? "plain" : g.toReplaceState;
				var c = g.cube;
				// The cube entry adds " hidden" when the cube is inactive and " helmet" while its
				// helmet protection is above zero.
				d["cube"] = c ? V(c.transform.position) + (c.gameObject.activeInHierarchy ? "" : " hidden") + (c.helmetProtectionNum > 0 ? " helmet" : "") : "-";
				d["water"] = F(g.deadFollow.transform.position.y);
				// The music AudioSource sits on the game controller's parent object.
				var src = g.transform.parent.GetComponent<AudioSource>();
				d["music"] = (src.clip ? src.clip.name : "-") + (src.isPlaying ? " playing" : "") + " volume " + F(src.volume) + ", sound " + F(AudioListener.volume);
				d["language"] = LeanLocalization.Instance ? LeanLocalization.Instance.CurrentLanguage : "-";
			}
			d["time scale"] = F(Time.timeScale);
			// A menu's texts are stored under its name, so two menus with the same name share one
			// entry.
			foreach (var m in Menus()) d[m.name] = Texts(m);
			if (EngineHost.OpenedUrl != null) d["opened url"] = EngineHost.OpenedUrl;
			if (UM_ShareUtility.Shared.Count > 0) d["shared"] = UM_ShareUtility.Shared.Last();
			if (UniRate.Instance.Calls.Contains("OpenRatePage")) d["rate page"] = "opened";
			if (Heyzap.HZInterstitialAd.ShownCount > 0) d["full-screen ads"] = Heyzap.HZInterstitialAd.ShownCount + "";
			var gs = SA_Singleton<UM_GameServiceManager>.instance;
			if (gs.ConnectionSate == UM_ConnectionState.CONNECTED) d["leaderboard"] = "signed in" + string.Concat(gs.Scores.Select(kv => ", " + kv.Key + " " + kv.Value));
			return d;
		}

		static void Tree(Transform t, string ind) {
			foreach (var k in Kids(t)) {
				Console.WriteLine(ind + k.name + (k.gameObject.activeSelf ? "" : " (inactive)") + " " + V(k.position));
				Tree(k, ind + "  ");
			}
		}

		static void Show() {
			// This reads what Events stored last, and Main calls Events before any command runs.
			Console.WriteLine("  scene: " + events["scene"] + ", state: " + events["state"]);
			foreach (var kv in Values()) Console.WriteLine("  " + kv.Key + ": " + kv.Value);
			foreach (var m in Menus()) { var b = Buttons(m); if (b != "") Console.WriteLine("  buttons in " + Path(m) + ": " + b); }
			var g = Game();
			if (!g || !g.cube) return;
			var cube = g.cube.transform.position;
			Bounds view = ROHelper.ViewPortInCamWorldBounds(null);
			// An object carrying several of these types is listed once. Water followers are always
			// kept; anything else must be within the view plus 2 units. At most 16 are listed,
			// nearest in height to the cube first.
			var near = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Where(c => Touchable.Any(t => t.IsInstanceOfType(c))).Select(c => c.transform).Distinct()
				.Where(t => t.GetComponent<CDeadFollow>() || Mathf.Abs(t.position.x - view.center.x) < view.extents.x + 2 && Mathf.Abs(t.position.y - view.center.y) < view.extents.y + 2)
				.OrderBy(t => Mathf.Abs(t.position.y - cube.y)).Take(16);
			Console.WriteLine("  near the cube (touch PATH):");
			foreach (var t in near) Console.WriteLine("    " + Path(t) + " " + V(t.position));
		}
	}
}
