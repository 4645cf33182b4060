/*
 * Checks the numeric rules behind play, with one Play subclass for each area: coin multipliers,
 * revive prices and limits, shop and store, item placement and rates, difficulty styles, level
 * choice, gifts, new character offers and saved settings. Most tests start a run with StartRunAs
 * to pick a character whose skill changes the rule. They then push the game into the case under
 * test by setting player data, posting GameScoreChanged with a chosen score, or touching objects
 * by path. Where a rule is random, outcomes are counted over many tries and checked within a
 * tolerance rather than exactly.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Heyzap;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace PenguinRun.Tests {
	// The rules the game's play rests on, one class a group, played through the example's scenes.

	public class CoinMultiplierRules : Play {
		// EatCoin: one coin touched in a run adds 1 or 3 by the character's skill (2: GameTests.TheSelectedCharactersSkinAndSkillRuleTheRun); the word above it says so.
		[Theory]
		[InlineData(0, 1, null)]   // Cube: no skill
		[InlineData(12, 3, "x3")]  // Spider: TRIPLE_COINS
		public void ACoinAddsBySkill(int character, int added, string word) {
			Launch();
			StartRunAs(character);
			int before = Data.coins;
			Touch("Left/Coin");
			Frames(1);
			Assert.Equal(before + added, Data.coins);
			// With no skill there is no CoinScale(Clone), so the null-conditional gives null and
			// matches the null word.
			Assert.Equal(word, GameObject.Find("CoinScale(Clone)")?.GetComponentInChildren<Text>().text);
			// After 30 frames the HUD must show the new total.
			Frames(30);
			Assert.Equal(Data.coins + "", Text("UI/GameUI/Panel/CoinsNum"));
		}

		[Fact]
		public void HardModeCoinsAreSometimesFiveAndBlackHoleCoinsTenOnlyInTheHackerLevel() {
			Launch();
			StartRunAs(13); // Jack: HARDER_LEVEL_AT_START, a coin gives 5 with a chance of 0.3, else 1
			var adds = new List<int>();
			// Eight coin touches, with the coin objects repeated. Each gain must be 1 or 5, and
			// both values must occur at least once.
			foreach (var c in new[] { "Coin0", "Coin1", "Coin2", "Coin0", "Coin1", "Coin2", "Middle/Coin", "Middle/Coin" }) {
				int before = Data.coins;
				Touch(c); Frames(1);
				adds.Add(Data.coins - before);
				// Whenever a touch gave 5, the word above it must read "x5".
				if (adds.Last() == 5) Assert.Equal("x5", Text("CoinScale/Canvas/Text"));
			}
			Assert.All(adds, a => Assert.Contains(a, new[] { 1, 5 }));
			Assert.Contains(1, adds); Assert.Contains(5, adds);

			// The character is switched mid-run. Outside the hacker level the Captain's coin still
			// gives only 1.
			Data.selectedChar = 3; // Captain: COINSX5_IN_BLACKHOLE, 10 a coin in the hacker level only
			int was = Data.coins;
			Touch("Left/Coin"); Frames(1);
			Assert.Equal(was + 1, Data.coins);
			// The black hole is placed on the cube and its contact is sent by hand, then 70 frames
			// let the hacker level open.
			var hole = Object.Instantiate(Game.blackholePrefab, Game.cube.transform.position, Quaternion.identity);
			EngineHost.Contact(Game.cube.gameObject, hole.gameObject);
			Frames(70);
			Assert.Equal("hacker", Game.state);
			was = Data.coins;
			Touch("HackerMode/Coin"); Frames(1);
			Assert.Equal(was + 10, Data.coins);
			Assert.Equal("x10", Text("CoinScale/Canvas/Text"));
		}
	}

	public class ReviveRules : Play {
		const string Relife = "UI/RelifeMenu", Over = "UI/GameOverMenu", Buy = "UI/RelifeMenu/BuyContinueButton";
		// the ad stand-in has no video ready: its one ad shown without a listener
		static void NoVideo() { HZIncentivizedAd.setDisplayListener(null); HZIncentivizedAd.show(); }
		/// <summary>
		/// Taps Buy and checks that exactly price coins were taken. Pays(0) checks that a free
		/// revive takes nothing.
		/// </summary>
		static void Pays(int price) { int was = Data.coins; Click(Buy); Assert.Equal(was - price, Data.coins); }
		/// <summary>
		/// 40 frames beyond Die's 60, no revive menu may be open and the game over menu must be
		/// shown.
		/// </summary>
		void DiesToGameOver() { Die(); Frames(40); Assert.False(Shown(Relife)); Assert.True(Shown(Over)); }
		/// <summary>
		/// 60 frames after a revive the run must be back in game with an active cube and no revive
		/// menu.
		/// </summary>
		void Revived() { Frames(60); Assert.Equal("game", Game.state); Assert.True(Game.cube.gameObject.activeInHierarchy); Assert.False(Shown(Relife)); }

		[Fact]
		public void FirstDeathOffersTheVideoWithoutCoinsLaterDeathsNeedTheCoins() {
			Launch();
			StartRun();
			// With 0 coins, Buy must refuse, while the video button, shown on this first death,
			// revives for free.
			Data.coins = 0;
			Die();
			Assert.True(Shown(Relife));
			Assert.True(Shown("UI/RelifeMenu/VideoContinueButton"));
			Assert.Equal("100", Text(Buy + "/Text"));
			Click(Buy);
			Assert.Equal("Not enough coins!", Confirm);
			Click("UI/ConfirmWindow/OkButton");
			Click("UI/RelifeMenu/VideoContinueButton");
			Revived();
			// The second death, still without coins and with the video used, must skip the revive
			// menu entirely.
			DiesToGameOver();
		}

		[Fact]
		public void NoVideoAndNoCoinsIsGameOver() {
			Launch();
			StartRun();
			// 99 coins is one short of the price, and there is no video, so the death must go
			// straight to game over.
			Data.coins = 99;
			NoVideo();
			DiesToGameOver();
		}

		[Fact]
		public void EachRevivePaysAHundredAtMostThreeTimes() {
			Launch();
			StartRun();
			Data.coins = 1000;
			for (int death = 0; death < 3; death++) {
				Die();
				Assert.True(Shown(Relife));
				// The video button appears only on the first death, and the price stays 100 each
				// time. After three paid revives a fourth death is game over even with 700 coins
				// left.
				Assert.Equal(death == 0, Shown("UI/RelifeMenu/VideoContinueButton"));
				Assert.Equal("100", Text(Buy + "/Text"));
				Pays(100);
				Revived();
			}
			DiesToGameOver();
		}

		// A tap on Buy or Skip while the menu slides away after the count (the offer is over) takes no coins and lets the game over menu come.
		[Theory]
		[InlineData("BuyContinueButton")]
		[InlineData("SkipButton")]
		public void ATapAfterTheCountLetsTheGameOverMenuCome(string button) {
			Launch();
			StartRun();
			Data.coins = 150;
			Die();
			Frames(30);
			// After 30 frames the menu has settled, so its height is taken as the resting y.
			float rest = Find(Relife).position.y;
			// Waits, for at most 400 frames, until the menu first drops below that rest, that is,
			// until it slides away after the count.
			for (int i = 0; i < 400 && Find(Relife).position.y >= rest; i++) Frames(1);
			// Click still requires the button to be tappable while the menu slides.
			Click(Relife + "/" + button);
			Frames(120);
			// The 150 coins must be untouched, and the game over menu must still come.
			Assert.Equal(150, Data.coins);
			Assert.True(Shown(Over));
		}

		[Fact]
		public void CheaperReviveCostsSeventy() {
			Launch();
			StartRunAs(17); // Chook: CHEAPER_RELIFE
			// 75 coins covers the 70-coin revive and leaves 5. NoVideo takes the video out of the
			// way.
			Data.coins = 75;
			NoVideo();
			Die();
			Assert.True(Shown(Relife));
			Assert.Equal("70", Text(Buy + "/Text"));
			Pays(70);
			Revived();
		}

		[Fact]
		public void FreeReviveOnceIsFreeOnTheFirstDeathOnly() {
			Launch();
			StartRunAs(10); // Blueman: FREE_RELIFE_ONCE
			Data.coins = 0;
			NoVideo();
			Die();
			Assert.True(Shown(Relife));
			// Blueman's first revive reads FREE and costs nothing even at 0 coins. The second is
			// back to the normal 100.
			Assert.Equal("FREE", Text(Buy + "/Text"));
			Pays(0);
			Revived();
			Data.coins = 100;
			Die();
			Assert.Equal("100", Text(Buy + "/Text"));
			Pays(100);
			Revived();
		}
	}

	public class ShopRules : Play {
		const string Name = "UI/ShopPage/MainPanel/Name", Button = "UI/ShopPage/MainPanel/BuyButton";
		/// <summary>
		/// Scrolls the shop to index i.
		/// </summary>
		static void Show(int i) { Send("UI/ShopPage", "REC_ScrollRectChangeToIndex", i); }
		static void Sees(string name, string button) { Assert.Equal(name, Text(Name)); Assert.Equal(button, Text(Button + "/Text")); }

		[Fact]
		public void PricesLocksSelectionAndBuyingAreSaved() {
			LaunchAgain();
			Data.coins = 250;
			Click("UI/StartPage/ShopButton");
			// The selected character's button must not be tappable.
			Show(0); Sees("Cube", "SELECTED");
			Assert.False(Find(Button).GetComponent<Button>().interactable);
			Show(1); Sees("Soap: ????", "200");
			// Shop index 18 is the store character Alien. StoreRules checks the same character as
			// 9 in charUnlocked, so shop index and character number differ.
			Show(18); Sees("Alien: ANTI BOOMS & FORKS", "$0.99"); // paid in the store: skill shown
			Show(1);
			Click(Button);
			Sees("Soap: ANTI FORKS", "SELECTED");
			Assert.Equal(50, Data.coins);
			// Once Soap is selected, Cube's button reads SELECT again.
			Show(0); Sees("Cube", "SELECT");
			Show(2); Sees("Panda: ????", "200");
			// Panda costs 200 and only 50 are left. The refusal must leave both coins and the
			// panel unchanged.
			Click(Button);
			Assert.Equal("Not enough coins!", Confirm);
			Click("UI/ConfirmWindow/OkButton");
			Assert.Equal(50, Data.coins);
			Sees("Panda: ????", "200");
			// After Restart the purchase and its 50 coins must remain. Reselecting the owned Cube
			// costs nothing and sets selectedChar back to 0.
			Restart();
			Assert.Equal(50, Data.coins);
			Click("UI/StartPage/ShopButton");
			Show(1); Sees("Soap: ANTI FORKS", "SELECTED");
			Show(0);
			Click(Button);
			Sees("Cube", "SELECTED");
			Assert.Equal(0, Data.selectedChar);
		}
	}

	public class StoreRules : Play {
		const string Panel = "UI/ShopPage/MainPanel/";

		[Fact]
		public void TheUnpaidStoreAnswersBuyFailedAndChangesNothing() {
			LaunchAgain();
			Click("UI/StartPage/ShopButton");
			Send("UI/ShopPage", "REC_ScrollRectChangeToIndex", 18); // Alien, $0.99
			// Each of the four store buttons must answer with the failure message and leave no
			// loading window behind.
			foreach (var b in new[] { "Coins1000Button", "Coins2500Button", "NoAdsButton", "BuyButton" }) {
				Click(Panel + b);
				Assert.Equal("Purchase failed.", Confirm);
				Assert.Null(GameObject.Find("LoadingWindow"));
				Click("UI/ConfirmWindow/OkButton");
			}
			// LaunchAgain plays no run, so the coins must still be 0 after all four failures.
			Assert.Equal(0, Data.coins);
			Assert.False(Data.noadsUnlocked);
			Assert.DoesNotContain(9, Data.charUnlocked);
			Assert.Equal("$0.99", Text(Panel + "BuyButton/Text"));
		}

		[Fact]
		public void RestoreIsSilentAndUnlocksWhatWasPaid() {
			try {
				LaunchAgain();
				Click("UI/StartPage/ShopButton");
				// A restore with nothing paid must stay silent, opening neither a confirm nor a
				// loading window.
				Send("UI/ShopPage", "RestoreButtonTapped");
				Frames(1);
				Assert.Null(GameObject.Find("ConfirmWindow"));
				Assert.Null(GameObject.Find("LoadingWindow"));
				// Once noads is marked paid, a restore must show NoAdsDone in place of the button.
				UM_InAppPurchaseManager.MarkPaidForTest("noads");
				Send("UI/ShopPage", "RestoreButtonTapped");
				Frames(1);
				Assert.True(Shown(Panel + "NoAdsDone"));
				Assert.False(Shown(Panel + "NoAdsButton"));
				SA_Singleton<UM_InAppPurchaseManager>.ResetInstance(); // one product a restore: see the report
				UM_InAppPurchaseManager.MarkPaidForTest("Alien");
				Send("UI/ShopPage", "RestoreButtonTapped");
				Frames(1);
				Assert.Null(GameObject.Find("ConfirmWindow"));
				// The restored Alien must be shown as owned and selected without any confirm
				// window. Restart then checks that noads and character 9 were saved.
				Assert.Equal("Alien: ANTI BOOMS & FORKS", Text(Panel + "Name"));
				Assert.Equal("SELECTED", Text(Panel + "BuyButton/Text"));
				Restart();
				Assert.True(Data.noadsUnlocked);
				Assert.Contains(9, Data.charUnlocked);
			} finally { SA_Singleton<UM_InAppPurchaseManager>.ResetInstance(); }
		}
	}

	public class ItemRules : Play {
		/// <summary>
		/// Black holes, rockets (CFlyHole) and helmets are the items counted.
		/// </summary>
		static List<MonoBehaviour> Items() { return Object.FindObjectsOfType<MonoBehaviour>().Where(m => m is CBlackHoleScript || m is CFlyHole || m is CHelmetPickup).ToList(); }
		/// <summary>
		/// Sets the score and posts the notification the game reacts to, so items are placed
		/// without the cube having to climb.
		/// </summary>
		static void Score(int s) { Game.gameScore = s; NotificationCenter.DefaultCenter.PostNotification(null, "GameScoreChanged"); }
		// the game places one item at a time: the test takes each away to see the next
		static void Clear() { foreach (var i in Items()) Object.Destroy(i.gameObject); Frames(1); }

		[Fact]
		public void AnItemAtTheScoresTenFortySixtyEightyAHundredThirtyThenEveryTenOneAtATime() {
			Launch();
			var at = new List<int>();
			// During the climb the callback records and clears any item as soon as it appears.
			StartRunAs(21, () => { if (Items().Count > 0) { at.Add(Game.gameScore); Clear(); } }); // Cubebird: MORE_BLACKHOLES, an item each time
			// Starts one above the score the climb reached, so scores the climb already posted are
			// not posted again.
			for (int s = Game.gameScore + 1; s <= 170; s++) {
				Score(s);
				if (Items().Count > 0) { at.Add(s); Clear(); }
			}
			Assert.Equal(new[] { 10, 40, 60, 80, 130, 140, 150, 160, 170 }, at);
			// Two more item scores without clearing must still leave a single item.
			Score(180); Score(190);
			Assert.Single(Items());
		}

		// Out of 100 items at a score of 200: black hole, rocket, helmet, none (chance 0.8 without a skill that forces one).
		[Theory]
		[InlineData(0, 24, 24, 32, 20)]  // Cube: 0.3 / 0.3 / 0.4
		[InlineData(21, 100, 0, 0, 0)]   // Cubebird: MORE_BLACKHOLES
		[InlineData(18, 10, 80, 10, 0)]  // Pea: MORE_ROCKETS
		[InlineData(14, 10, 10, 80, 0)]  // Syako: MORE_HELMET
		public void TheSkillSetsTheItemRates(int character, int blackholes, int rockets, int helmets, int none) {
			Launch();
			StartRunAs(character);
			// Clears any item left from the climb, so counting starts from none.
			Clear();
			var n = new int[4];
			for (int i = 0; i < 100; i++) {
				Score(200);
				var it = Items();
				// Tallies black hole, rocket, helmet or none into n[0..3].
				n[it.Count == 0 ? 3 : it[0] is CBlackHoleScript ? 0 : it[0] is CFlyHole ? 1 : 2]++;
				Clear();
			}
			var expected = new[] { blackholes, rockets, helmets, none };
			// For Cube, 80 of 100 tries give an item: 80 × 0.3 = 24 black holes, 24 rockets, 80 ×
			// 0.4 = 32 helmets, and 20 none. Each count may miss by 12.
			for (int k = 0; k < 4; k++) Assert.InRange(n[k], expected[k] - 12, expected[k] + 12);
		}
	}

	public class StyleRules : Play {
		static void Score(int s) { Game.gameScore = s; NotificationCenter.DefaultCenter.PostNotification(null, "GameScoreChanged"); }

		[Fact]
		public void StyleStonesWaterAndDeadLightsHardenWithTheScore() {
			Launch();
			// On every frame of the climb, the stone timer must be enabled exactly when the score
			// is at least 30.
			StartRunAs(0, () => Assert.Equal(Game.gameScore >= 30, Game.GetComponent<ROUtils.ROCallTimer>().enabled));
			Game.deadFollow.slowDownTimer = Game.noDangersCounter = 1000; // hold the water and the dangers while the lights are counted
			var seen = new HashSet<CDeadLight>();
			int frame = 0, last = -1;
			// Each step gives a score, the style it switches to, the stone timer's range and the
			// frames between dead lights, for example 269 to 272 frames apart at blue.
			var steps = new (int score, string style, float stoneMin, float stoneMax, int lightFrames)[] {
				(40, "", 15, 20, 480), (41, "blue", 12, 17, 270), (101, "green", 8, 13, 240), (151, "grey", 5, 8, 210), (221, "purple", 5, 8, 180) };
			foreach (var st in steps) {
				// Posts one below the step and then the step itself, so each threshold is crossed
				// by a single point.
				Score(st.score - 1); Score(st.score);
				var timer = Game.GetComponent<ROUtils.ROCallTimer>();
				Assert.Equal(st.style, Game.toReplaceState);
				Assert.Equal(st.stoneMin, timer.targetTimeMin); Assert.Equal(st.stoneMax, timer.targetTimeMax);
				// Reaching blue must also set the water's rising speed to 1.
				if (st.style == "blue") Assert.Equal(1f, Game.deadFollow.speedY);
				for (int lights = 0; lights < 1; frame++) { // the frames from the last dead light to the next, the first one excepted
					Frames(1);
					// A frame counts only when a dead light not seen before appears.
					if (!Object.FindObjectsOfType<CDeadLight>().Any(seen.Add)) continue;
					// last carries over from the previous step, so the first gap of a step spans
					// the style change.
					if (last >= 0) Assert.InRange(frame - last, st.lightFrames - 1, st.lightFrames + 2);
					last = frame; lights++;
				}
			}
		}
	}

	public class LevelRules : Play {
		// generateLevelPlatform: the easy list (the example builds all of it plain) below a score set by the skill, then lists with meat, forks, hoses, switches.
		[Theory]
		[InlineData(0, 10)]  // Cube
		[InlineData(5, 50)]  // Bibi: EASIER
		[InlineData(13, 0)]  // Jack: HARDER_LEVEL_AT_START
		public void EasyLevelsOnlyBelowTheSkillsScore(int character, int easyBelow) {
			Launch();
			var made = new List<(int score, string name)>();
			var seen = new HashSet<Transform>();
			StartRunAs(character, () => {
				// Records each new level piece once, together with the score when it was first
				// seen.
				var lv = Find("Game/SceneObjects/Levels");
				for (int i = 0; i < lv.childCount; i++) if (seen.Add(lv.GetChild(i))) made.Add((Game.gameScore, lv.GetChild(i).name));
			});
			// For Jack, easyBelow is 0, so this check holds with no levels, and the next one needs
			// a non-plain level below score 10.
			Assert.All(made.Where(m => m.score < easyBelow), m => Assert.Equal("level-plain(Clone)", m.name));
			Assert.Contains(made, m => m.score >= easyBelow && m.score < easyBelow + 10 && m.name != "level-plain(Clone)");
		}
	}

	public class GiftRules : Play {
		const string Layer = "UI/StartPage/GiftButtonLayer/";
		static GameObject Page() { return GameObject.Find("GiftPage(Clone)"); } // the open one (Find("UI/GiftPage") takes the first, closed or not)
		/// <summary>
		/// Invokes the gift's onClick directly, so no tap check applies. It waits 240 frames and
		/// returns the coins gained.
		/// </summary>
		static int Gift() { int was = Data.coins; Page().transform.Find("Gift").GetComponent<Button>().onClick.Invoke(); Frames(240); return Data.coins - was; }

		[Fact]
		public void TheButtonCountsDownThenTheGiftGivesAHundredBySkill() {
			LaunchAgain();
			// A fresh countdown reads 5:00, or 4:5x if a second has passed.
			Assert.Matches(@"^(5:00|4:5\d)$", Text(Layer + "GiftCountDownWithAd/Time"));
			// A gift due in 65 seconds must read 1:05 or 1:04, and the button stays hidden.
			Data.nextGiftTime = ROHelper.MyTime() + 65;
			Frames(60);
			Assert.Matches(@"^1:0[45]$", Text(Layer + "GiftCountDownWithAd/Time"));
			Assert.False(Shown(Layer + "GiftButton"));
			// A gift pays 100, doubled or tripled by the selected character's skill.
			foreach (var (character, coins) in new[] { (0, 100), (15, 200), (12, 300) }) { // Cube, Caty: DOUBLE_COINS, Spider: TRIPLE_COINS
				Data.selectedChar = character;
				// One second overdue makes the button appear in place of the countdown.
				Data.nextGiftTime = ROHelper.MyTime() - 1;
				Frames(60);
				Assert.True(Shown(Layer + "GiftButton"));
				Assert.False(Shown(Layer + "GiftCountDownWithAd"));
				Click(Layer + "GiftButton");
				Assert.NotNull(Page());
				Assert.False(Shown(Layer + "GiftButton"));
				// Claiming restarts the countdown at 5:00 or 4:59, and the gift page closes once
				// paid.
				Assert.Matches(@"^(5:00|4:59)$", Text(Layer + "GiftCountDownWithAd/Time"));
				Assert.Equal(coins, Gift());
				Assert.Null(Page());
			}
		}

		// CGiftButtonScript.Start: on every 4th request a video gift of 40 + 10..19 coins below 500, ... 140..159 below 3500.
		[Theory]
		[InlineData(0, 50, 59)]
		[InlineData(3000, 140, 159)]
		public void TheVideoGiftGivesTheOfferedCoins(int coins, int min, int max) {
			// Restart rebuilds the start page with the chosen coins, so the video offer is
			// computed from them.
			Launch(); Data.showManga = true; Data.coins = coins; Restart();
			var offer = Regex.Match(Text(Layer + "GiftCountDownWithAd/freecointext"), @"^GET (\d+) COINS!$");
			Assert.True(offer.Success);
			int offered = int.Parse(offer.Groups[1].Value);
			Assert.InRange(offered, min, max);
			Click(Layer + "GiftCountDownWithAd/GetItNowButton");
			Assert.Equal(offered, Gift());
			// After the video gift, the plain countdown must show in place of the one with the ad.
			Assert.True(Shown(Layer + "GiftCountDown"));
			Assert.False(Shown(Layer + "GiftCountDownWithAd"));
		}
	}

	public class NewCharacterRules : Play {
		/// <summary>
		/// Skips the revive and allows 120 frames for the game over menu.
		/// </summary>
		void Over() { Die(); Click("UI/RelifeMenu/SkipButton"); Frames(120); }
		/// <summary>
		/// Checks the offer's skill, its 200 price, its picture and the shop's new icon, then
		/// closes the offer.
		/// </summary>
		void Offered(string skill, int character) {
			Assert.True(Shown("UI/NewCharMenu"));
			Assert.Equal("SKILL:" + skill, Text("UI/NewCharMenu/skill"));
			Assert.Equal("200", Text("UI/NewCharMenu/BuyButton/Text"));
			Assert.Equal("char" + character, Find("UI/NewCharMenu/chart").GetComponent<Image>().sprite.name);
			Assert.True(Shown("UI/GameOverMenu/Base/ShopButton/NewIcon"));
			Click("UI/NewCharMenu/CloseButton");
			Frames(30);
			Assert.False(Shown("UI/NewCharMenu"));
		}
		void Replay() { Click("UI/GameOverMenu/Base/ReplayButton"); Frames(100); Send("Game/MainCamera", "JumpCube"); Frames(330); }

		[Fact]
		public void EachAffordableCharacterIsOfferedOnce() {
			Launch();
			// 250 coins affords a 200-coin character. The first game over offers Soap and the
			// second offers character 19.
			Data.coins = 250;
			StartRun();
			Over();
			Offered("ANTI FORKS", 1);
			Replay();
			Over();
			Offered("Jump higher on the starting rope", 19);
			Replay();
			Over();
			// The coins must stay between 250 and 299: nothing was bought, and the three runs
			// earned fewer than 50.
			Assert.InRange(Data.coins, 250, 299);
			Assert.False(Shown("UI/NewCharMenu"));
			Assert.False(Shown("UI/GameOverMenu/Base/ShopButton/NewIcon"));
			Click("UI/GameOverMenu/Base/ShopButton");
			Send("UI/ShopPage", "REC_ScrollRectChangeToIndex", 1);
			Assert.Equal("Soap: ANTI FORKS", Text("UI/ShopPage/MainPanel/Name")); // offered: the skill is no secret
			Restart();
			// Both offers must be saved, in the order they were shown.
			Assert.Equal(new[] { 1, 19 }, Data.charHasShownInGameover);
		}
	}

	public class SavedSettingsRules : Play {
		static string Icon(string b) { return Find("UI/SettingsMenu/" + b).GetComponent<Image>().sprite.name; }

		[Fact]
		public void MusicSoundCoinsBestAndCharactersSurviveARestart() {
			Launch();
			StartRun();
			Die();
			Click("UI/RelifeMenu/SkipButton");
			Frames(60);
			// At game over the run's nonzero score must already be the best score.
			int best = Game.gameScore;
			Assert.NotEqual(0, best);
			Assert.Equal(best, Data.bestScore);
			Click("UI/GameOverMenu/Base/HomeButton");
			Frames(120);
			Click("UI/StartPage/Settings");
			Click("UI/SettingsMenu/MusicButton");
			Click("UI/SettingsMenu/SoundButton");
			Assert.Equal(("music_off", "sound_off"), (Icon("MusicButton"), Icon("SoundButton")));
			Click("UI/SettingsMenu/CloseButton");
			Data.coins = 300;
			Click("UI/StartPage/ShopButton");
			Send("UI/ShopPage", "REC_ScrollRectChangeToIndex", 1);
			// 300 coins buys Soap at 200, leaving the 100 checked on the start page after Restart.
			Click("UI/ShopPage/MainPanel/BuyButton");
			Restart();
			// Both music and sound must come back off after Restart, in the volumes and in the
			// icons.
			Assert.Equal((0f, 0f), (Game.musicSource.volume, AudioListener.volume));
			Click("UI/StartPage/Settings");
			Assert.Equal(("music_off", "sound_off"), (Icon("MusicButton"), Icon("SoundButton")));
			Assert.Equal("100", Text("UI/StartPage/CoinsNum"));
			Assert.Equal(best, Data.bestScore);
			Assert.Equal(1, Data.selectedChar);
			Assert.Contains(1, Data.charUnlocked);
		}
	}
}
