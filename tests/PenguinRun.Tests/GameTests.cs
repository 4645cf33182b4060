/*
 * Plays the game end to end through the Play base class. Each test opens a fresh world with Launch
 * or LaunchAgain, then drives it with simulated frames, button taps, sent messages and contacts
 * from EngineHost. It asserts on scene objects found by path, on the game controller's state
 * string and on the saved player data. Taps go through Click, which fails the test when a player
 * could not have tapped the button, so a hidden or locked button is an error rather than a no-op.
 * Tests that call Restart or LaunchAgain reopen the game on the same prefs file to check what was
 * saved.
 */
using System;
using System.Linq;
using PenguinRun.Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace PenguinRun.Tests {
	// One short test for each thing the game offers its player, played through the example's scenes.
	public class GameTests : Play {
		[Fact]
		public void LaunchCountsLoadingThenOpensTheGameScene() {
			Scenes.Start(prefs);
			EngineHost.RunFrames(30);
			int early = Percent();
			EngineHost.RunFrames(30);
			// The percentage after 30 frames must be at least 1 and strictly below the one after
			// 60, so the loading text has to advance: 25 then 50 passes, while 0 then 50 or 50
			// then 50 fails.
			Assert.InRange(early, 1, Percent() - 1);
			// By 100 frames in all, the preload must have handed over to the start page.
			Frames(40);
			Assert.True(Shown("UI/StartPage"));
		}
		/// <summary>
		/// Strips the "LOADING..." prefix and the trailing percent signs, so "LOADING...42%" gives
		/// 42. Any other text makes int.Parse throw, which fails the test.
		/// </summary>
		static int Percent() { return int.Parse(Text("Canvas/Text").Replace("LOADING...", "").TrimEnd('%')); }

		[Fact]
		public void FirstLaunchHidesTheMenusAndSetsTheGiftTimer_ARestartShowsTheSavedCoins() {
			Launch();
			// A first launch on an empty prefs file must hide these four start page controls.
			foreach (var b in new[] { "Information", "Settings", "CoinsNum", "ShopButton" }) Assert.False(Shown("UI/StartPage/" + b));
			Assert.InRange(Data.nextGiftTime - DateTimeOffset.UtcNow.ToUnixTimeSeconds(), 290, 300);
			// The title image starts at zero width and must reach full scale within 80 frames,
			// compared to 3 decimal places.
			Assert.Equal(0, Find("UI/StartPage/Image").localScale.x);
			Frames(80);
			Assert.Equal(1, Find("UI/StartPage/Image").localScale.x, 3);
			StartRun();
			// Coins earned in one run must survive Restart and show on the next start page, where
			// the shop button now appears.
			int coins = Data.coins;
			Restart();
			Assert.True(coins > 0 && Shown("UI/StartPage/ShopButton"));
			Assert.Equal(coins + "", Text("UI/StartPage/CoinsNum"));
		}

		[Fact]
		public void PlayShowsTheMangaThenAFreshRunWithMusicAndTheTutorialRope() {
			Launch();
			// Unlike StartRun, this leaves showManga unset, so the first PLAY has to pass through
			// the manga page.
			Click("UI/StartPage/ButtonSquareWhite");
			Assert.True(Shown("UI/Manga"));
			// 1000 frames let the manga run out and open the game on its tutorial start line in
			// the "begin" state.
			Frames(1000);
			Assert.False(Shown("UI/StartPage"));
			Assert.Equal("begin", Game.state);
			Assert.True(Game.musicSource.isPlaying);
			Assert.Equal("bg01", Game.musicSource.clip.name);
			Assert.Equal("StartTut(Clone)", Game.startLine.name);
		}

		[Fact]
		public void TheRopeBoostsTheFloorStartsTheGameTheCubeJumpsSteersAndScores() {
			Launch();
			Data.showManga = true;
			Click("UI/StartPage/ButtonSquareWhite");
			Frames(100);
			// The same jump StartRun sends. After 100 frames the state must be start_boost, and
			// 240 frames later it must be game.
			Send("Game/MainCamera", "JumpCube");
			Frames(100);
			Assert.Equal("start_boost", Game.state);
			Frames(240);
			Assert.Equal("game", Game.state);
			int score = Game.gameScore;
			float y = Game.cube.transform.position.y;
			// Click has already run one frame, so a tapped jump must show an upward speed above 10
			// right away.
			Click("UI/GameUI/Panel/JumpButton");
			Assert.True(Game.cube.GetComponent<Rigidbody2D>().velocity.y > 10);
			// Tilting right by 0.4 for 40 frames must carry the cube past x = 0.5, and the score
			// must keep growing from its nonzero value at the floor.
			EngineHost.SetTilt(0.4f);
			Frames(40);
			Assert.True(Game.cube.transform.position.x > 0.5f);
			Assert.True(Game.gameScore > score && score > 0);
			// Every level piece must sit above y = 0, and at least one must sit more than 5 above
			// the cube's height before the jump, so levels are built ahead of the climb.
			var levels = Find("Game/SceneObjects/Levels");
			var ys = Enumerable.Range(0, levels.childCount).Select(i => levels.GetChild(i).position.y).ToList();
			Assert.True(ys.Min() > 0 && ys.Max() > y + 5);
		}

		[Fact]
		public void ACoinAddsOne_ThreeCheeseGiveTheBigJumpThatFliesUp() {
			Launch();
			StartRun();
			int coins = Data.coins;
			// A coin must add exactly one, and 30 frames later the HUD must show the new total as
			// text.
			Touch("Left/Coin");
			Frames(30);
			Assert.Equal(coins + 1, Data.coins);
			Assert.Equal(coins + 1 + "", Text("UI/GameUI/Panel/CoinsNum"));
			// Three cheeses, 40 frames apart, must together bring up the big jump button.
			for (int i = 0; i < 3; i++) { Touch("Right/Cheese"); Frames(40); }
			Assert.True(Shown("UI/BigJumpButton"));
			Click("UI/BigJumpButton");
			// The big jump must still be flying after 180 frames and back to game 300 frames
			// later, with the score past 60.
			Frames(180);
			Assert.Equal("fly", Game.state);
			Frames(300);
			Assert.Equal("game", Game.state);
			Assert.True(Game.gameScore > 60);
		}

		[Fact]
		public void HelmetBlocksAHit_RocketFliesUp_BlackHoleLeadsToTheHackerLevelAndBack() {
			Launch();
			StartRun();
			// Put runs one frame, so the helmet is already picked up when its count is read.
			Put(Game.helmetPrefab);
			Assert.Equal(1, Game.cube.helmetProtectionNum);
			// The fork hit must be answered by a "BLOCK!" word and must use up the single
			// protection.
			Touch("Fork");
			Assert.Equal("BLOCK!", UnityEngine.Object.FindObjectOfType<CBlockWordEffect>().GetComponentInChildren<Text>().text);
			Assert.Equal(0, Game.cube.helmetProtectionNum);
			int score = Game.gameScore;
			Put(Game.rocketPrefab);
			// A rocket switches to fly within Put's single frame. After 400 frames the run is back
			// in game with more than 20 points gained.
			Assert.Equal("fly", Game.state);
			Frames(400);
			Assert.Equal("game", Game.state);
			Assert.True(Game.gameScore > score + 20);
			// A black hole must enter the hacker level at once. Touching its exit hole must, 70
			// frames later, return to game and clear hackerMode.
			Put(Game.blackholePrefab);
			Assert.Equal("hacker", Game.state);
			Frames(60);
			Touch("HackerMode/ExitHole");
			Frames(70);
			Assert.Equal("game", Game.state);
			Assert.Null(Game.hackerMode);
		}
		// An item where CheckAndCreateItem would put one, on the cube's way: the host's contacts deliver it.
		static void Put(Transform item) { UnityEngine.Object.Instantiate(item, Game.cube.transform.position, Quaternion.identity); Frames(1); }

		[Fact]
		public void ADeadLightsWaterColumnEndsTheRun() {
			Launch();
			StartRun();
			// Left alone for 600 frames, the run must end while the water column is still more
			// than 3 below the cube.
			Frames(600);
			Assert.Equal("over", Game.state);
			Assert.True(Game.deadFollow.transform.position.y < Game.cube.transform.position.y - 3);
			Frames(30);
			// 30 frames after game over, the cube must be inactive.
			Assert.False(Game.cube.gameObject.activeInHierarchy);
			float water = Game.deadFollow.transform.position.y;
			// GoDown must lower the water column from where it stood.
			Game.deadFollow.GoDown();
			Assert.True(Game.deadFollow.transform.position.y < water);
		}

		[Fact]
		public void TheReviveMenuCountsDownAndPaying100CoinsRevives() {
			Launch();
			StartRun();
			// 150 coins pays one 100-coin revive and leaves 50, which is checked after the tap.
			Data.coins = 150;
			var dead = Game.cube;
			Die();
			Assert.True(Shown("UI/RelifeMenu"));
			// The countdown is read from the sprite's name: "3" at once, "2" after 90 more frames.
			Assert.Equal("3", Find("UI/RelifeMenu/CountDown").GetComponent<Image>().sprite.name);
			Assert.Equal("100", Text("UI/RelifeMenu/BuyContinueButton/Text"));
			Frames(90);
			Assert.Equal("2", Find("UI/RelifeMenu/CountDown").GetComponent<Image>().sprite.name);
			Click("UI/RelifeMenu/BuyContinueButton");
			Assert.Equal(50, Data.coins);
			Frames(60);
			Assert.False(Shown("UI/RelifeMenu"));
			Assert.Equal("game", Game.state);
			// The revived cube must be a different object from the dead one, and active.
			Assert.True(Game.cube != dead && Game.cube.gameObject.activeInHierarchy);
		}

		[Fact]
		public void GameOverShowsScoreBestAndCoins_TheBestIsSaved() {
			Launch();
			StartRun();
			// Score and coins are taken before death, so the game over menu must show them
			// unchanged.
			int score = Game.gameScore, coins = Data.coins;
			Die();
			Click("UI/RelifeMenu/SkipButton");
			Frames(120);
			Assert.True(Shown("UI/GameOverMenu"));
			Assert.Equal(score + "M", Find("GameOverMenu/Base/Score").GetComponent<tk2dTextMesh>().text);
			// Two spaces separate BEST from the number.
			Assert.Equal("BEST  " + score, Text("GameOverMenu/Base/Best"));
			Assert.Equal(coins + "", Text("GameOverMenu/Base/Coins"));
			Restart();
			// The best score must come back from the saved prefs after Restart.
			Assert.Equal(score, Data.bestScore);
		}

		[Fact]
		public void ShopBuysWithCoinsOrSaysNotEnough_StorePurchasesFail() {
			// LaunchAgain plays no run, so the shop opens with 0 coins.
			LaunchAgain();
			Click("UI/StartPage/ShopButton");
			Send("UI/ShopPage", "REC_ScrollRectChangeToIndex", 1);
			// Index 1 is locked: its skill is hidden behind ???? and it costs 200.
			Assert.Equal("Soap: ????", Text("ShopPage/MainPanel/Name"));
			Assert.Equal("200", Text("ShopPage/MainPanel/BuyButton/Text"));
			Click("ShopPage/MainPanel/BuyButton");
			Assert.Equal("Not enough coins!", Confirm);
			Click("UI/ConfirmWindow/OkButton");
			// With 250 coins the purchase leaves 50, selects character 1, reveals its skill and
			// marks the button SELECTED.
			Data.coins = 250;
			Click("ShopPage/MainPanel/BuyButton");
			Assert.Equal(50, Data.coins);
			Assert.Equal(1, Data.selectedChar);
			Assert.Equal("SELECTED", Text("ShopPage/MainPanel/BuyButton/Text"));
			Assert.Equal("Soap: ANTI FORKS", Text("ShopPage/MainPanel/Name"));
			// The store is not paid, so a coin pack must answer with the failure message.
			Click("ShopPage/MainPanel/Coins1000Button");
			Assert.Equal("Purchase failed.", Confirm);
		}

		[Fact]
		public void TheGiftButtonOpensTheGiftPageThatAwardsCoins() {
			LaunchAgain();
			Assert.False(Shown("UI/StartPage/GiftButtonLayer/GiftButton"));
			// A gift time of one second after the Unix epoch is long past, so the gift button must
			// appear within 70 frames.
			Data.nextGiftTime = 1;
			Frames(70);
			Click("UI/StartPage/GiftButtonLayer/GiftButton");
			Assert.True(Shown("UI/GiftPage"));
			Click("UI/GiftPage/Gift");
			Frames(300);
			// Starting from 0 coins, the gift must have paid 100 after 300 frames and closed its
			// page.
			Assert.Equal(100, Data.coins);
			Assert.False(Shown("UI/GiftPage"));
		}

		[Fact]
		public void SoundAndMusicToggles_PauseAndContinue() {
			LaunchAgain();
			Click("UI/StartPage/Settings");
			Click("UI/SettingsMenu/SoundButton");
			Click("UI/SettingsMenu/MusicButton");
			// Sound off sets AudioListener.volume to 0, and each button's sprite name must show
			// its off state.
			Assert.Equal(0, AudioListener.volume);
			Assert.Equal("sound_off", Find("UI/SettingsMenu/SoundButton").GetComponent<Image>().sprite.name);
			Assert.Equal("music_off", Find("UI/SettingsMenu/MusicButton").GetComponent<Image>().sprite.name);
			Click("UI/SettingsMenu/CloseButton");
			StartRun();
			// The music setting must also carry into the run's music source.
			Assert.Equal(0, Game.musicSource.volume);
			Click("UI/GameUI/Panel/PauseButton");
			Assert.True(Shown("UI/PauseMenu"));
			// Pause must freeze time with timeScale 0, and Continue must restore it to 1.
			Assert.Equal(0, Time.timeScale);
			Click("UI/PauseMenu/ContinueButton");
			Assert.False(Shown("UI/PauseMenu"));
			Assert.Equal(1, Time.timeScale);
		}

		[Fact]
		public void AChineseSystemGetsChineseTextsImagesAndNames() {
			LaunchAgain(SystemLanguage.Chinese);
			// The title sprite is read by name: title_cn for a Chinese system.
			Assert.Equal("title_cn", Find("UI/StartPage/Image").GetComponent<Image>().sprite.name);
			Click("UI/StartPage/ShopButton");
			Send("UI/ShopPage", "REC_ScrollRectChangeToIndex", 0);
			Assert.Equal("方块先生", Text("ShopPage/MainPanel/Name"));
			// The selected Cube's button reads 已选择, and locked Soap keeps its ???? in Chinese.
			Assert.Equal("已选择", Text("ShopPage/MainPanel/BuyButton/Text"));
			Send("UI/ShopPage", "REC_ScrollRectChangeToIndex", 1);
			Assert.Equal("肥皂哥: ????", Text("ShopPage/MainPanel/Name"));
		}

		[Fact]
		public void EscapeAsksToQuit_CancelStays_OkQuits() {
			Launch();
			Escape();
			Assert.Equal("Quit Penguin Run?", Confirm);
			Click("UI/ConfirmWindow/CancelButton");
			// Cancel must remove the confirm window entirely, not just hide it, and must not
			// request a quit.
			Assert.Null(GameObject.Find("UI/ConfirmWindow"));
			Assert.False(EngineHost.QuitRequested);
			Escape();
			Click("UI/ConfirmWindow/OkButton");
			Assert.True(EngineHost.QuitRequested);
		}
		/// <summary>
		/// Holds Escape for exactly one frame, then releases it.
		/// </summary>
		static void Escape() { EngineHost.SetKey(KeyCode.Escape, true); Frames(1); EngineHost.SetKey(KeyCode.Escape, false); }

		[Fact]
		public void TheSelectedCharactersSkinAndSkillRuleTheRun() {
			Launch();
			StartRunAs(15);
			// Character index 15 wears skin character16, so skin names count from 1.
			Assert.Equal("character16", Game.cube.myBody.GetComponent<SkeletonAnimation>().skeleton.SkinName);
			int coins = Data.coins;
			Touch("Left/Coin");
			// No frame is run after the touch: the doubled coin and its "x2" word must both be
			// there at once.
			Assert.Equal(coins + 2, Data.coins);
			Assert.Equal("x2", UnityEngine.Object.FindObjectOfType<CCoinsScaleWord>().GetComponentInChildren<Text>().text);
		}
	}
}
