using System;
using System.IO;
using GameDataEditor;
using PenguinRun.Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PenguinRun.Tests {
	// Plays the game as `dotnet run --project example` does: the example's scenes, its contacts, its paths.
	// Each test gets a fresh world, its own PlayerPrefs file and seed; a script exception fails the test.
	public abstract class Play : IDisposable {
		/// <summary>
		/// One file per instance; xUnit makes a new instance for each test, so no test reads
		/// another's prefs.
		/// </summary>
		protected string prefs = Path.Combine(Path.GetTempPath(), "pr-" + Guid.NewGuid() + ".json");

		// Opens the game (preload, then the start page of "cgame"); again with the same prefs is a restart.
		protected void Launch(int seed = 1) {
			Scenes.Start(prefs);
			// Seeded after Scenes.Start and before any frame, so the draws those frames make
			// repeat each run.
			UnityEngine.Random.InitState(seed);
			Frames(100);
		}
		// Quits (PlayerPrefs saved) and opens the game again.
		protected void Restart() { PlayerPrefs.Save(); Launch(); }
		// From the start page to "game": PLAY, the transition, a jump onto the start rope, the boost, the floor.
		protected void StartRun() {
			Data.showManga = true;
			Click("UI/StartPage/ButtonSquareWhite");
			Frames(100);
			Send("Game/MainCamera", "JumpCube");
			Frames(330);
			Assert.Equal("game", Game.state);
		}
		// StartRun with a character selected (its boost may land later), calling eachFrame after every frame of the climb.
		protected void StartRunAs(int character, Action eachFrame = null) {
			Data.selectedChar = character;
			Data.showManga = true;
			Click("UI/StartPage/ButtonSquareWhite");
			Frames(100);
			Send("Game/MainCamera", "JumpCube");
			// At most 700 frames, stopping once the state is "game"; eachFrame also runs after
			// that last frame.
			for (int i = 0; i < 700 && Game.state != "game"; i++) { Frames(1); eachFrame?.Invoke(); }
			Assert.Equal("game", Game.state);
		}
		protected void Die() { Touch("Water"); Frames(60); }
		// A returning player's launch (the manga seen, so the start page shows all its buttons) in a system language.
		protected void LaunchAgain(SystemLanguage language = SystemLanguage.English) {
			Launch(); Data.showManga = true; PlayerPrefs.Save();
			// Language and seed are set after Scenes.Start and before any frame, so scripts
			// running in those frames see both.
			Scenes.Start(prefs); EngineHost.SetSystemLanguage(language); UnityEngine.Random.InitState(1); Frames(100);
		}

		protected static void Frames(int n) { Contacts.Frames(n); }
		protected static Transform Find(string path) { return Program.Find(path); }
		/// <summary>
		/// An active object under an inactive parent counts as not shown.
		/// </summary>
		protected static bool Shown(string path) { return Find(path).gameObject.activeInHierarchy; }
		protected static string Text(string path) { return Find(path).GetComponent<Text>().text; }
		// A player's tap: only on a shown, interactable button whose canvas takes taps.
		protected static void Click(string path) {
			var t = Find(path);
			string why = Program.CantTap(t);
			Assert.True(why == null, path + " can't be tapped: " + why);
			// Invoke skips Unity's input, so CantTap above is what keeps a hidden or blocked
			// button untapped; one frame lets the handlers act.
			t.GetComponent<Button>().onClick.Invoke(); Frames(1);
		}
		protected static void Send(string path, string method, object arg = null) { Find(path).gameObject.SendMessage(method, arg); }
		/// <summary>
		/// The cube is the first side; the host messages both.
		/// </summary>
		protected static void Touch(string path) { EngineHost.Contact(Game.cube.gameObject, Find(path).gameObject); }
		protected static string Confirm { get { return Text("UI/ConfirmWindow/Message"); } }

		protected static CGameController Game { get { return CGameController.Instance(); } }
		protected static CLogicController Logic { get { return CLogicController.Instance; } }
		protected static GDEPlayerDataData Data { get { return Logic.playerData; } }

		public void Dispose() {
			// Errors the host logged anywhere in the test fail it here, after the test body.
			Assert.Empty(EngineHost.Errors);
			File.Delete(prefs);
		}
	}
}
