// The start's scene builders: what Unity's "preload" and "cgame" scenes and the game's prefabs would hold, blank (no art).
using System;
using System.Collections.Generic;
using Lean;
using ROUtils;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

namespace PenguinRun.Example {
	// An effect's own end (Unity: a particle system or an animation event that removes it).
	public class Life : MonoBehaviour {
		public float seconds = 1;
		void Update() { if ((seconds -= Time.deltaTime) <= 0) Destroy(gameObject); }
	}

	// A button's inspector wiring: serialized, so Instantiate keeps it (target is remapped to the copy's component).
	public class OnClickSends : MonoBehaviour {
		public Component target; public string method;
		void Awake() { GetComponent<Button>().onClick.AddListener(() => target.SendMessage(method)); }
	}

	/// <summary>
	/// Prefabs and scenes are stored in static dictionaries. Register must run before any scene
	/// loads, because the scene builders read P.
	/// </summary>
	public static class Scenes {
		/// <summary>
		/// The cube's canJumpMask is 1 &lt;&lt; 8 = 256, which selects only JumpLayer.
		/// </summary>
		public const int JumpLayer = 8, WallLayer = 10;
		public static readonly string[] EasyLevels = { "lv6", "lv7", "lv9", "lv10", "n1", "n2", "n3", "n4", "n5" };
		/// <summary>
		/// Each level name maps to layout i % 5: "lv4m" (index 0) gets plain, "lv5m" gets meat and
		/// "lv8" gets fork.
		/// </summary>
		public static readonly string[] Levels = ("lv4m lv5m lv8 lv11 lv12 lv13 lv14 lv15 lv16 lv17 lv18m lv19 lv20 lv21-4 lv22-3 lv23-4 lv24-4 lv25-4 lv26-3 lv27-4 lv28-4 lv29-4 lv30-4 "
			+ "lv31-4 lv32-4 lv33-4 lv34-4 lv35-4 lv36-4 lv37-4 lv38-4m lv39-4m lv40-4m lv41-4mf nm1 nm2 nm3 nm4 nm5 nh1 nh2 nh3 nh4 nh5").Split(' ');
		/// <summary>
		/// Each sprite name is created once, so every caller of Sp gets the same Sprite object for
		/// a name.
		/// </summary>
		static Dictionary<string, Sprite> sprites;
		/// <summary>
		/// These are prefabs by name. UI prefabs store their RectTransform, and a later Pf with the
		/// same name replaces the earlier entry.
		/// </summary>
		static Dictionary<string, Transform> P;

		public static void Start(string prefsPath) {
			EngineHost.Reset(prefsPath);
			Contacts.Clear();
			Register();
			EngineHost.LoadScene("preload");
		}

		/// <summary>
		/// Fresh dictionaries on each call keep one run from reusing another run's sprites or
		/// prefabs.
		/// </summary>
		public static void Register() {
			sprites = new Dictionary<string, Sprite>();
			P = new Dictionary<string, Transform>();
			EngineHost.RegisterScene("preload", Preload);
			EngineHost.RegisterScene("cgame", Game);
			Prefabs();
		}

		// ---- helpers
		public static Sprite Sp(string name) {
			Sprite s;
			if (!sprites.TryGetValue(name, out s)) sprites[name] = s = new Sprite(name);
			return s;
		}
		static Sprite[] Sps(params string[] names) { return Array.ConvertAll(names, Sp); }

		/// <summary>
		/// The parent is set without keeping the world position, so x and y become local offsets. z
		/// is always 0.
		/// </summary>
		static GameObject Go(string name, Transform parent, float x = 0, float y = 0, bool rect = false) {
			var g = new GameObject(name);
			if (parent) g.transform.SetParent(parent, false);
			if (rect) g.AddComponent<RectTransform>();
			g.transform.localPosition = new Vector3(x, y, 0);
			return g;
		}
		static Transform Pf(string name) { return P[name] = EngineHost.MakePrefab(name).transform; }
		/// <summary>
		/// The RectTransform replaces the plain Transform in P, so scene code linking these prefabs
		/// gets the UI component.
		/// </summary>
		static GameObject UIPf(string name) { var g = Pf(name).gameObject; P[name] = g.AddComponent<RectTransform>(); return g; }
		static SpriteRenderer Spr(GameObject g, string sprite) { var r = g.AddComponent<SpriteRenderer>(); r.sprite = Sp(sprite); return r; }
		/// <summary>
		/// The collider offset is vertical only: oy shifts the box's centre up from the object.
		/// </summary>
		static BoxCollider2D Box(GameObject g, float w, float h, bool trigger, float oy = 0) {
			var b = g.AddComponent<BoxCollider2D>();
			b.size = new Vector2(w, h); b.offset = new Vector2(0, oy); b.isTrigger = trigger;
			return b;
		}
		static T UI<T>(string name, Transform parent, float x = 0, float y = 0) where T : Component { return Go(name, parent, x, y, true).AddComponent<T>(); }
		static Text Txt(string name, Transform parent, string text, float x = 0, float y = 0) { var t = UI<Text>(name, parent, x, y); t.text = text; return t; }
		/// <summary>
		/// Panels built inactive stay hidden until game code shows them.
		/// </summary>
		static Transform Panel(string name, Transform parent, bool active = true) {
			var t = Go(name, parent, 0, 0, true).transform;
			t.gameObject.SetActive(active);
			return t;
		}
		// A button whose click calls target's method, as the inspector wires it (kept when a prefab is copied).
		static Button Btn(string name, Transform parent, Component target = null, string method = null, string label = null) {
			var b = UI<Image>(name, parent).gameObject.AddComponent<Button>();
			if (target) { var w = b.gameObject.AddComponent<OnClickSends>(); w.target = target; w.method = method; }
			if (label != null) Txt("Text", b.transform, label);
			return b;
		}
		/// <summary>
		/// Each effect prefab removes itself after life seconds through Life. The particle system
		/// is optional.
		/// </summary>
		static Transform Effect(string name, float life = 1, bool particles = true) {
			var t = Pf(name);
			if (particles) t.gameObject.AddComponent<ParticleSystem>();
			t.gameObject.AddComponent<Life>().seconds = life;
			return t;
		}
		/// <summary>
		/// The empty Text sits under its own Canvas child, and Program prints that text when it
		/// announces a word.
		/// </summary>
		static Transform Word(string name) {
			var t = Pf(name);
			var c = Go("Canvas", t); c.AddComponent<RectTransform>(); c.AddComponent<Canvas>();
			Txt("Text", c.transform, "");
			return t;
		}
		/// <summary>
		/// With a parent, the item is a plain child placed at x and y. Without one, it is a
		/// registered prefab. Either way it gets a square trigger of the given size, 0.5 by
		/// default.
		/// </summary>
		static Transform Item<T>(string name, string sprite, Transform parent = null, float x = 0, float y = 0, float size = 0.5f) where T : Component {
			var g = parent ? Go(name, parent, x, y) : Pf(name).gameObject;
			Spr(g, sprite); Box(g, size, size, true); g.AddComponent<T>();
			return g.transform;
		}
		/// <summary>
		/// A platform is a 0.3-high solid box on JumpLayer, carrying a PlatformEffector2D and a
		/// CPlatform.
		/// </summary>
		static CPlatform Plat(Transform level, string name, float x, float y, float w, string sprite = "platform") {
			var g = Go(name, level, x, y);
			g.layer = JumpLayer;
			Spr(g, sprite); Box(g, w, 0.3f, false);
			g.AddComponent<PlatformEffector2D>();
			return g.AddComponent<CPlatform>();
		}

		// ---- the cube (scene and revive prefab)
		static CCube Cube(GameObject g) {
			g.tag = "Hero";
			g.transform.localScale = new Vector3(0.6f, 0.6f, 1);
			var body = Go("Body", g.transform);
			body.AddComponent<SkeletonAnimation>(); body.AddComponent<MeshRenderer>();
			var shadow = Go("Shadow", g.transform, 0, -0.3f); Spr(shadow, "shadow");
			// The rocket fire, the helmet and the smoke start inactive.
			var fly = Go("Fly", g.transform, 0, -0.8f); Spr(fly, "rocket_fire"); fly.SetActive(false);
			var helmet = Go("Helmet", g.transform, 0, 0.5f); Spr(helmet, "helmet"); helmet.SetActive(false);
			var hit = Go("HitParticle", g.transform).AddComponent<ParticleSystem>();
			var smoke = Go("Smoke", g.transform).AddComponent<ParticleSystem>(); smoke.gameObject.SetActive(false);
			g.AddComponent<Rigidbody2D>().gravityScale = 1;
			Box(g, 1, 1, false);
			g.AddComponent<AudioSource>().clip = new AudioClip("rocket");
			var c = g.AddComponent<CCube>();
			c.myBody = body.transform; c.cubeShadow = shadow.transform; c.flyTransform = fly.transform; c.helmet = helmet.transform;
			c.hitParticle = hit; c.smokeParticle = smoke;
			c.brokenHelmetPrefab = P["BrokenHelmet"]; c.skillFlyModeEffectPrefab = P["SkillFlyEffect"];
			c.canJumpMask = 1 << JumpLayer;
			return c;
		}

		// ---- prefabs and Resources
		static void Prefabs() {
			foreach (var n in ("bg01 bg02 bg03 over lighting hitmouse hitroach eat_cheese Ch6_eatGold CH1_firstjump CH1_twojump CH2_firstjump CH2_twojump").Split(' '))
				EngineHost.RegisterAsset(n, new AudioClip(n));
			for (int i = 3; i <= 22; i++) foreach (var s in i < 16 ? new[] { "_firstjump", "_twojump" } : new[] { "_jump" })
				EngineHost.RegisterAsset("Ch" + i + s, new AudioClip("Ch" + i + s));

			// Each of these effects lasts the default 1 second, with a particle system.
			foreach (var n in "JumpEffect LandEffect SecondJumpEffect HugeJump CoinEat CubeDeadEffect BuyCoinEffect UnlockEffect".Split(' ')) Effect(n);
			var bh = Effect("BrokenHelmet", 1, false); Spr(bh.gameObject, "helmet_broken"); bh.gameObject.AddComponent<Rigidbody2D>();
			Spr(Pf("SkillFlyEffect").gameObject, "skill_fly");
			Spr(Pf("UpEffectCover").gameObject, "up_cover");
			Spr(Pf("Bounder").gameObject, "bounder");
			// BigJumpEffect lives 99 seconds, unlike the 1-second effects.
			var big = Effect("BigJumpEffect", 99); big.gameObject.AddComponent<MeshRenderer>();
			// BlockWord disappears after Life's default of 1 second. CoinScale has no Life.
			var bw = Word("BlockWord").gameObject; bw.AddComponent<CBlockWordEffect>(); bw.AddComponent<Life>();
			Word("CoinScale").gameObject.AddComponent<CCoinsScaleWord>();
			UIPf("CheeseFly").AddComponent<Image>().sprite = Sp("cheese");
			Item<CCoinItem>("Coin", "coin");
			Item<CCheeseItem>("CheesePoint", "cheese");
			Item<CHelmetPickup>("Helmet", "helmet", null, 0, 0, 0.8f);
			Item<CFlyHole>("Rocket", "rocket", null, 0, 0, 0.8f);
			// The prefab's black hole has isIn set to true.
			Item<CBlackHoleScript>("BlackHole", "blackhole", null, 0, 0, 0.8f).GetComponent<CBlackHoleScript>().isIn = true;
			// The stone alert starts fully transparent, with alpha 0.
			Spr(Pf("StoneAlert").gameObject, "stone_alert").color = new Color(1, 1, 1, 0);
			// Pass 0 makes Stone0 and Mouse (mouseType 0), and pass 1 makes Stone1 and Roach
			// (mouseType 1). Each enemy's sprite is named after its object.
			for (int i = 0; i < 2; i++) {
				var s = Pf("Stone" + i).gameObject;
				Spr(s, "stone" + i); Box(s, 0.6f, 0.6f, false); s.AddComponent<CStoneScript>();
				var m = Pf(i == 0 ? "Mouse" : "Roach").gameObject;
				Spr(m, m.name); Box(m, 0.6f, 0.4f, false);
				m.AddComponent<Animator>(); m.AddComponent<Rigidbody2D>(); m.AddComponent<CEnemyMouse>().mouseType = i;
			}
			var wp = Pf("Waterpoll").gameObject;
			// The column sits at 2.5 and the top at 5. The 5-high box with offset 2.5 spans local
			// y 0 to 5.
			Spr(Go("Column", wp.transform, 0, 2.5f), "water_column"); Spr(Go("Top", wp.transform, 0, 5), "water_top");
			wp.AddComponent<CSpriteGroup>(); Box(wp, 1, 5, false, 2.5f); wp.AddComponent<CDeadFollow>();
			var dl = Pf("DeadLight").gameObject; Spr(dl, "dead_light"); dl.AddComponent<CDeadLight>().waterPrefab = wp.transform;
			var hw = Pf("HoseWater").gameObject; Spr(hw, "hose_water"); Box(hw, 0.5f, 0.3f, false); hw.AddComponent<CHoseSplash>();

			// background: 5 metre marks 11.45/5 apart
			var last = Pf("LastTime"); Spr(last.gameObject, "last_time"); Go("left", last); Go("right", last);
			Spr(Pf("Best").gameObject, "best_line");
			// Background runs after LastTime and Best are registered because it reads them from P.
			Background(Pf("Background"));

			// levels: every lv/... name the game loads, on a few shared blank layouts
			var kinds = new Transform[5];
			// Layouts 0 to 4 are plain, meat, fork, hose and switch.
			for (int k = 0; k < 5; k++) kinds[k] = Level(k);
			foreach (var n in EasyLevels) EngineHost.RegisterAsset("lv/" + n, kinds[0].gameObject);
			for (int i = 0; i < Levels.Length; i++) EngineHost.RegisterAsset("lv/" + Levels[i], kinds[i % 5].gameObject);
			// The trigger spans local y 0 to 10. Coins sit at y 1, 3, 5, 7 and 9, with the cheese
			// at (1.2, 6).
			var fly = Pf("flying"); Box(fly.gameObject, 5.6f, 10, true, 5);
			for (int i = 0; i < 5; i++) Item<CCoinItem>("Coin", "coin", fly, 0, 1 + 2 * i);
			Item<CCheeseItem>("Cheese", "cheese", fly, 1.2f, 6);
			EngineHost.RegisterAsset("lv/flying", fly.gameObject);

			// hacker mode: the cube falls from startPoint down the level to the exit hole while the wave comes down
			var hk = Pf("HackerMode");
			var hc = hk.gameObject.AddComponent<CHackerModeControl>();
			hc.startPoint = Go("StartPoint", hk, 0, 0).transform;
			hc.level = Go("Level", hk).transform;
			// The hacker platforms sit at y -2, -5, -8, -11 and -14. The exit hole is below them
			// at -18.
			for (int i = 0; i < 5; i++) Plat(hc.level, "Platform", 0, -2 - 3 * i, 1.2f, "code_platform");
			var exit = Go("ExitHole", hk, 0, -18); Spr(exit, "blackhole"); Box(exit, 5.6f, 1, true); exit.AddComponent<CBlackHoleScript>();
			// These walls are centred at y -8 with height 40, so they span y -28 to 12.
			Walls(hk, -8, 40);
			var wave = Go("DeadWave", hk, 0, 8); Spr(wave, "code_wave"); Box(wave, 8, 4, false, 2); wave.AddComponent<CHackerWave>();
			hc.deadWave = wave.transform;
			hc.codeText = Txt("CodeText", hk, "10110 GOTO EXIT");

			var tut = Pf("StartTut");
			// The StartTut root is itself the bouncing rope.
			StartRope(tut);
			Txt("Hint", tut, "JUMP ON THE ROPE", 0, 1);
			EngineHost.RegisterAsset("cube/StartTut", tut.gameObject);
			var manga = UIPf("Manga").transform; manga.gameObject.AddComponent<Image>().sprite = Sp("manga");
			Go("SA01", manga).AddComponent<SkeletonAnimation>();
			var sa2 = Go("SA02", manga); sa2.AddComponent<SkeletonAnimation>(); sa2.SetActive(false);
			EngineHost.RegisterAsset("cube/Manga", manga.gameObject);
			foreach (var n in new[] { "guidePage", "guideSwitchPage" }) {
				var g = UIPf(n).transform; g.gameObject.AddComponent<Image>().sprite = Sp(n);
				if (n == "guideSwitchPage") Txt("hint", g, "THE SWITCH MOVES YOU");
				else Txt("Text", g, "TAP TO JUMP, TAP AGAIN TO JUMP TWICE, TILT TO STEER");
				// The guide pages' close buttons have no wiring.
				Btn("CloseButton", g);
				EngineHost.RegisterAsset("cube/" + n, g.gameObject);
			}
			var ma = Pf("meatAlert"); Spr(ma.gameObject, "meat_alert1");
			var mac = ma.gameObject.AddComponent<CMeatAlert>(); mac.alert1 = Sp("meat_alert1"); mac.alert2 = Sp("meat_alert2");
			EngineHost.RegisterAsset("cube/meatAlert", ma.gameObject);

			// gift page
			var rp = UIPf("RewardPage").transform; rp.gameObject.AddComponent<CanvasRenderer>(); rp.gameObject.AddComponent<Image>();
			Txt("RewardText", rp, "GIFT!"); UI<Image>("OkButton", rp); Txt("CoinsText", rp, "");
			var gc = UIPf("GiftCoins").transform; gc.gameObject.AddComponent<CanvasRenderer>();
			Txt("coincountnumber", gc, "");
			var gp = UIPf("GiftPage").transform;
			var page = gp.gameObject.AddComponent<CGiftPage>();
			page.gift = Btn("Gift", gp, page, "GiftTapped").transform;
			page.closeButton = Btn("CloseButton", gp, page, "CloseButtonTapped").transform;
			page.getCoinsText = Txt("GetCoinsText", gp, "", 0, 200).transform;
			page.RewardPagePrefab = rp; page.coinsPrefab = gc;

			// The Cube prefab is built last because Cube() needs BrokenHelmet and SkillFlyEffect
			// in P.
			Cube(Pf("Cube").gameObject);
		}

		/// <summary>
		/// The rope is a 3-wide solid bar on JumpLayer, with a CPlatform marked as bouncing.
		/// </summary>
		static void StartRope(Transform rope) {
			var g = rope.gameObject;
			g.layer = JumpLayer;
			Spr(g, "rope"); Box(g, 3, 0.2f, false);
			g.AddComponent<PlatformEffector2D>();
			g.AddComponent<CPlatform>().isBouncingPlatform = true;
		}

		// side walls: bodies do not pass them (Contacts)
		static void Walls(Transform t, float y, float h) {
			foreach (var x in new[] { -3.05f, 3.05f }) {
				var w = Go(x < 0 ? "LeftWall" : "RightWall", t, x, y);
				w.layer = WallLayer; Spr(w, "bg_wall"); Box(w, 0.5f, h, false);
			}
		}

		/// <summary>
		/// The five marks sit 11.45 / 5 = 2.29 apart: y 0, 2.29, 4.58, 6.87 and 9.16. The walls,
		/// centred at 5.725 with height 11.45, span y 0 to 11.45.
		/// </summary>
		static void Background(Transform t) {
			for (int i = 0; i < 5; i++) Txt("Mark" + i, t, "", -2.4f, i * 11.45f / 5);
			Spr(Go("Picture", t, 0, 5.7f), "bg");
			Walls(t, 5.725f, 11.45f);
			var b = t.gameObject.AddComponent<CBackgrounder>();
			b.lastTimePrefab = P["LastTime"]; b.bestPrefab = P["Best"]; b.bgType = "";
		}

		// 0 plain, 1 meat, 2 fork, 3 hose, 4 switch; 8 high; the two wide "Floor" platforms cover x = 0, their items (CheckAndCreateItem) sit beside it
		static Transform Level(int kind) {
			var r = Pf("level-" + new[] { "plain", "meat", "fork", "hose", "switch" }[kind]);
			Box(r.gameObject, 5.6f, 8, true, 4);
			var f = Plat(r, "Floor", -0.8f, 1, 2.4f); f.tag = "Floor";
			// The floor coins sit at x -0.7, 0 and 0.7, 0.7 above the platform.
			for (int i = -1; i <= 1; i++) Item<CCoinItem>("Coin" + (i + 1), "coin", f.transform, 0.7f * i, 0.7f);
			var a = Plat(r, "Right", 1.6f, 3.2f, 1.8f);
			var m = Plat(r, "Middle", 0.8f, 5.5f, 2.4f); m.tag = "Floor";
			Item<CCoinItem>("Coin", "coin", m.transform, 0.9f, 0.7f);
			var l = Plat(r, "Left", -1.6f, 7, 1.8f);
			Item<CCoinItem>("Coin", "coin", l.transform, 0, 0.7f);
			// In the meat layout, Right becomes Meat and gets no cheese. Every other layout puts
			// cheese on Right, the switch layout included.
			if (kind == 1) { a.isMeat = true; a.GetComponent<SpriteRenderer>().sprite = Sp("meat"); a.name = "Meat"; }
			else Item<CCheeseItem>("Cheese", "cheese", a.transform, 0, 0.7f);
			if (kind == 2) {
				var fk = Go("Fork", r, 1.6f, 4.6f); Spr(fk, "fork"); Box(fk, 0.4f, 0.8f, false);
				fk.AddComponent<CFork>().bone = Go("Bone", fk.transform).transform;
			}
			if (kind == 3) {
				var h = Go("Hose", r, -2.6f, 7.3f); Spr(h, "hose");
				h.AddComponent<CHose>().hoseWaterPrefab = P["HoseWater"];
			}
			if (kind == 4) {
				a.isSwitch = true; a.name = "Switch"; a.GetComponent<SpriteRenderer>().sprite = Sp("switch");
				// In the switch layout, Right becomes Switch, and its move target is set at (-1.2,
				// 3.2).
				a.moveTarget = Go("SwitchTarget", r, -1.2f, 3.2f).transform;
			}
			return r;
		}

		// ---- scenes
		static void Preload() {
			var cam = Go("Main Camera", null);
			cam.tag = "MainCamera"; cam.AddComponent<Camera>();
			var canvas = Go("Canvas", null, 0, 0, true); canvas.AddComponent<Canvas>();
			canvas.AddComponent<CPreloadScript>().text = Txt("Text", canvas.transform, "LOADING...0%");
		}

		static void Game() {
			// localization
			var ll = new GameObject("LeanLocalization").AddComponent<LeanLocalization>();
			ll.Languages.AddRange(new[] { "English", "Chinese" });
			// Each line reads name|English|Chinese. An empty or missing English uses the name, so
			// "Double coins||…" shows "Double coins". A line with only the name gets an English
			// entry alone.
			foreach (var line in Phrases.Replace("\r", "").Split('\n')) {
				var p = line.Split('|');
				ll.Phrases.Add(new LeanTranslation(p[0], "English", p.Length > 1 && p[1] != "" ? p[1] : p[0]));
				if (p.Length > 2) ll.Phrases.Add(new LeanTranslation(p[0], "Chinese", p[2]));
			}

			new GameObject("Logic").AddComponent<CLogicController>();

			// the game world
			var game = Go("Game", null);
			// The music AudioSource goes on "Game", the parent of the camera that carries
			// CGameController.
			var music = game.AddComponent<AudioSource>();
			var camGo = Go("MainCamera", game.transform);
			camGo.tag = "MainCamera";
			var cam = camGo.AddComponent<Camera>(); cam.orthographicSize = 5;
			var gc = camGo.AddComponent<CGameController>();
			var follow = camGo.AddComponent<CCamFollow>(); follow.lowestFollowPointY = 0; follow.velocity = Vector3.zero; follow.damp = 0.2f;
			// The timer calls GenerateStone by name.
			var timer = camGo.AddComponent<ROCallTimer>(); timer.methodName = "GenerateStone";
			camGo.AddComponent<BlurOptimized>();
			gc.skillFire = Go("SkillFire", camGo.transform).AddComponent<ParticleSystem>();

			var so = Go("SceneObjects", game.transform);
			Go("Levels", so.transform);
			var bgs = Go("Background", so.transform);
			var bg0 = Go("Background0", bgs.transform, 0, 2); Background(bg0.transform);
			// The ground top sits just under the cube, which starts at y -3.5.
			var ground = Plat(so.transform, "Ground", 0, -3.95f, 5.6f, "ground");
			// The start walls are centred at y -9 with height 22, so they span y -20 to 2.
			Walls(Go("StartWalls", so.transform, 0, -9).transform, 0, 22);
			var rope = Go("StartLine", so.transform, -0.77f, 3.2f); StartRope(rope.transform);
			var water = Go("Water", so.transform, 0, -14);
			// The water's top is at y -14. With offset -5, its 10-high box spans y -24 to -14.
			Spr(water, "water"); Box(water, 8, 10, false, -5);
			var dead = water.AddComponent<CDeadFollow>();
			var train = Go("Training", so.transform);
			var tr = train.AddComponent<CTrainIntroScript>();
			tr.trainText = Txt("TrainText", train.transform, "");
			tr.jumpPar = Go("JumpPar", train.transform).AddComponent<ParticleSystem>();
			// The training object starts inactive.
			train.SetActive(false);
			var cube = Cube(Go("Cube", so.transform, 0, -3.5f));

			follow.target = cube.transform;
			gc.cube = cube; gc.cam = cam; gc.deadFollow = dead; gc.trainingTransform = tr; gc.startLine = rope.transform; gc.musicSource = music;
			gc.cubePrefab = P["Cube"].gameObject;
			gc.deadLightPrefab = P["DeadLight"]; gc.backgroundPrefab = P["Background"];
			gc.hugeJumpParPrefab = P["HugeJump"]; gc.jumpEffectPrefab = P["JumpEffect"]; gc.landEffectPrefab = P["LandEffect"];
			gc.secondJumpEffectPrefab = P["SecondJumpEffect"]; gc.stonePrefabs = new[] { P["Stone0"], P["Stone1"] };
			gc.stoneAlertPrefab = P["StoneAlert"]; gc.waterpollPrefab = P["Waterpoll"]; gc.coinEatPrefab = P["CoinEat"];
			gc.hackerModePrefab = P["HackerMode"]; gc.coinPrefab = P["Coin"]; gc.cheesePointPrefab = P["CheesePoint"];
			gc.bounderTransformPrefab = P["Bounder"]; gc.blackholePrefab = P["BlackHole"]; gc.helmetPrefab = P["Helmet"];
			gc.rocketPrefab = P["Rocket"]; gc.cubeDeadEffectPrefab = P["CubeDeadEffect"]; gc.cheesePrefab = P["CheeseFly"];
			gc.blockWordPrefab = P["BlockWord"]; gc.coinScalePrefab = P["CoinScale"]; gc.upEffectCoverPrefab = P["UpEffectCover"];
			gc.bigJumpEffectPar = new[] { P["BigJumpEffect"] }; gc.mousePrefabs = new[] { P["Mouse"], P["Roach"] };
			gc.originalSprites.AddRange(Sps("platform", "bg", "ground"));
			// Each colour's list is found by reflection as "<colour>Sprites" and filled in the
			// same order as originalSprites: "platform_blue", "bg_blue", "ground_blue".
			foreach (var s in new[] { "blue", "green", "grey", "purple" })
				((List<Sprite>)typeof(CGameController).GetField(s + "Sprites").GetValue(gc)).AddRange(Sps("platform_" + s, "bg_" + s, "ground_" + s));

			// the UI
			var uiGo = Go("UI", null, 0, 0, true);
			((RectTransform)uiGo.transform).sizeDelta = new Vector2(640, 1136);
			uiGo.AddComponent<Canvas>(); uiGo.AddComponent<GraphicRaycaster>(); uiGo.AddComponent<CanvasScaler>();
			var ui = uiGo.AddComponent<CUIController>();
			var am = uiGo.AddComponent<CAudioManager>();
			// Every AudioClip field on CAudioManager gets a clip named after that field.
			foreach (var f in typeof(CAudioManager).GetFields()) if (f.FieldType == typeof(AudioClip)) f.SetValue(am, new AudioClip(f.Name));
			var u = uiGo.transform;
			// An orthographic size of 568 is half of the 1136-unit canvas height.
			var uiCam = Go("Camera", u).AddComponent<Camera>(); uiCam.orthographicSize = 568;
			ui.cam = uiCam;
			gc.uic = ui;
			// Casting the controller to Component lets it serve as the click target of Btn.
			var mc = (Component)gc;

			var gameUI = Panel("GameUI", u);
			var pnl = Panel("Panel", gameUI); pnl.gameObject.AddComponent<CanvasGroup>();
			ui.gameUIs = gameUI;
			ui.gameScoreTextTransform = Txt("Score", pnl, "0", 0, 500).transform;
			Coins(Txt("CoinsNum", pnl, "0", 250, 500).gameObject);
			Btn("PauseButton", pnl, ui, "PauseMenuButtonTapped");
			Btn("JumpButton", pnl, mc, "JumpCube");
			Btn("LeftButton", pnl, mc, "LeftSpeedButtonDown");
			Btn("RightButton", pnl, mc, "RightSpeedButtonDown");
			var cp = UI<Image>("CheeseProgress", u, -250, 450);
			cp.sprite = Sp("cheese0");
			Go("CheesePos", cp.transform, 40, 0, true);
			ui.cheeseProgress = cp.transform;
			ui.cheeseProgressSprites = Sps("cheese0", "cheese1", "cheese2", "cheese3", "cheese4", "cheese5");
			// The big-jump button starts hidden.
			ui.bidJumpButton = Btn("BigJumpButton", u, mc, "BigJumpTapped").transform;
			ui.bidJumpButton.gameObject.SetActive(false);

			// start page
			var sp = Panel("StartPage", u);
			ui.startPage = sp;
			var title = UI<Image>("Image", sp, 0, 300); title.sprite = Sp("title");
			title.gameObject.AddComponent<CLocalizedImage>().localizedImageChinese = Sp("title_cn");
			GiftButtons(sp);
			Btn("Information", sp, ui, "InfoWindowTapped");
			Btn("Settings", sp, ui, "SettingsMenuButtonTapped");
			Coins(Txt("CoinsNum", sp, "0", 250, 500).gameObject);
			var sq = Btn("ButtonSquareWhite", sp, ui, "StartGameButtonTapped", "PLAY");
			((RectTransform)sq.transform).anchoredPosition = new Vector2(-100, -200);
			Btn("ShopButton", sp, ui, "ShopButtonTapped");
			ui.homeLikeButton = Btn("HomeLikeButton", sp, ui, "PopRate").transform;

			// game over
			var go = Panel("GameOverMenu", u, false);
			ui.gameOverMenu = go;
			var gom = go.gameObject.AddComponent<CGameOverMenu>();
			var bas = Panel("Base", go);
			gom.scoreText = UI<tk2dTextMesh>("Score", bas, 0, 200);
			gom.bestText = Txt("Best", bas, "", 0, 100);
			gom.coinText = Txt("Coins", bas, "", 0, 0);
			gom.gameoverLabel = UI<Image>("Label", bas, 0, 300);
			gom.gameoverLabel.sprite = Sp("gameover");
			gom.newRecImages = Sps("new_record1", "new_record2"); gom.cn_newRecImages = Sps("new_record1_cn", "new_record2_cn");
			Btn("ReplayButton", bas, ui, "GameOverContinueTapped");
			Btn("HomeButton", bas, ui, "GameOverHomeTapped");
			Btn("ShareButton", bas, ui, "GameOverShareButtonTapped");
			Btn("RankButton", bas, ui, "ShowRank");
			var shopB = Btn("ShopButton", bas, ui, "GameOverShopButtonTapped");
			ui.newIcon = Go("NewIcon", shopB.transform, 0, 0, true).transform;
			GiftButtons(go);

			// revive
			var rm = Panel("RelifeMenu", u, false);
			ui.replayMenu = rm;
			UI<Image>("CountDown", rm, 0, 200);
			// The countdown sprites are named "1", "2" and "3".
			ui.countDownNumbers = Sps("1", "2", "3");
			Btn("BuyContinueButton", rm, ui, "RelifeMenuTappedBuyAndGo", "100");
			Btn("VideoContinueButton", rm, ui, "RelifeMenuTappedVideoAndGo", "VIDEO");
			Txt("Dialog", rm, "CONTINUE?");
			Txt("DialogVideo", rm, "CONTINUE? WATCH A VIDEO OR PAY COINS");
			Btn("SkipButton", rm, ui, "RelifeSkip", "SKIP");

			var pm = Panel("PauseMenu", u, false);
			ui.pauseMenu = pm;
			Txt("Title", pm, "PAUSED", 0, 200);
			Btn("ContinueButton", pm, ui, "PauseMenuContinueButtonTapped", "CONTINUE");
			Btn("HomeButton", pm, ui, "GameOverHomeTapped", "HOME");

			var sm = Panel("SettingsMenu", u, false);
			ui.settingsMenu = sm;
			var efx = sm.gameObject.AddComponent<CEfxPanel>();
			efx.soundOn = Sp("sound_on"); efx.soundOff = Sp("sound_off"); efx.musicOn = Sp("music_on"); efx.musicOff = Sp("music_off");
			Btn("MusicButton", sm, ui, "SettingsMusicButtonTapped");
			Btn("SoundButton", sm, ui, "SettingsSoundButtonTapped");
			Btn("HowToPlayButton", sm, ui, "HowToPlayButtonTapped");
			Btn("ShareButton", sm, ui, "GameSettingShareButtonTapped");
			Btn("RankButton", sm, ui, "ShowRank");
			Btn("RateButton", sm, ui, "PopRate");
			Btn("CloseButton", sm, ui, "SettingsMenuCloseButtonTapped");

			var au = Panel("AboutUs", u, false);
			ui.aboutusTransform = au;
			Txt("Text", au, "PENGUIN RUN");
			Btn("FBButton", au, ui, "FBButtonTapped");
			ui.weiboButton = Btn("WeiboButton", au, ui, "WBButtonTapped").transform;
			Btn("TWButton", au, ui, "TWButtonTapped");
			Btn("CloseButton", au, ui, "AboutUsClose");

			Shop(u, ui);

			var nc = Panel("NewCharMenu", u, false);
			ui.newCharMenu = nc;
			UI<Image>("chart", nc);
			Txt("skill", nc, "");
			Btn("BuyButton", nc, ui, "NewCharacterMenuTappedMore", "");
			Btn("CloseButton", nc, ui, "NewCharacterMenuTappedClose");

			ui.giftPagePrefab = P["GiftPage"];
			ui.imageShakeSprites = Sps("up1", "up2");
			ui.passSceneSprites = Sps("pass1", "pass2");

			// the transition between runs: a canvas of its own
			var tc = Go("TransitionCanvas", null, 0, 0, true); tc.AddComponent<Canvas>();
			var tm = Panel("TransitionMenu", tc.transform);
			tm.gameObject.AddComponent<Canvas>();
			ui.transitionMenuImage = tm.gameObject.AddComponent<Image>();
			ui.transitionMenu = tm;
			tm.gameObject.SetActive(false);
		}

		static void Coins(GameObject g) { g.AddComponent<CCoinsScript>(); }

		/// <summary>
		/// This builds the gift buttons on both the start page and the game-over menu. Only
		/// GiftButton is wired, and the two countdown variants start hidden.
		/// </summary>
		static void GiftButtons(Transform parent) {
			var l = Panel("GiftButtonLayer", parent);
			var s = l.gameObject.AddComponent<CGiftButtonScript>();
			s.giftButton = Btn("GiftButton", l, s, "GiftButtonTapped", "GIFT");
			s.giftButtonCountDown = Btn("GiftCountDown", l);
			s.countDownText = Txt("Time", s.giftButtonCountDown.transform, "");
			s.giftButtonCountDownWithAd = Btn("GiftCountDownWithAd", l);
			Txt("freecointext", s.giftButtonCountDownWithAd.transform, "");
			s.countDownTextAd = Txt("Time", s.giftButtonCountDownWithAd.transform, "");
			s.getitnowButton = Btn("GetItNowButton", s.giftButtonCountDownWithAd.transform);
			s.giftButtonCountDown.gameObject.SetActive(false);
			s.giftButtonCountDownWithAd.gameObject.SetActive(false);
		}

		static void Shop(Transform u, CUIController ui) {
			var sh = Panel("ShopPage", u, false);
			// The shop's own Canvas and GraphicRaycaster make it the nearest canvas for its
			// buttons.
			sh.gameObject.AddComponent<Canvas>(); sh.gameObject.AddComponent<GraphicRaycaster>();
			var shop = sh.gameObject.AddComponent<CShopPage>();
			ui.shopPage = sh; ui.shopPageScript = shop;
			var cn = UI<tk2dTextMesh>("CoinsNum", sh, 250, 500);
			cn.gameObject.AddComponent<MeshRenderer>(); Coins(cn.gameObject);
			var mp = Panel("MainPanel", sh);
			shop.mainPanel = mp;
			var sr = UI<ScrollRect>("ScrollRect", mp);
			sr.content = (RectTransform)Panel("Content", sr.transform);
			// There is one Char entry per charNames item, placed 200 apart in x. Each picture sits
			// two levels under Content.
			for (int i = 0; i < CShopPage.charNames.Length; i++) {
				var ch = Go("Char" + i, sr.content, 200 * i, 0, true);
				UI<Image>("Image", ch.transform).sprite = Sp("char" + i);
				shop.charSprites.Add(Sp("char" + i));
			}
			shop.scrollRect = sr;
			Go("unlock_char_pos", mp, 0, 100, true);
			shop.name = Txt("Name", mp, "", 0, -200);
			shop.confirmBuyButton = Btn("BuyButton", mp, shop, "BuyButtonTapped");
			shop.buyButtonText = Txt("Text", shop.confirmBuyButton.transform, "");
			shop.buyButtonIconImage = UI<Image>("Icon", shop.confirmBuyButton.transform, -40, 0);
			shop.goLeft = Btn("LeftButton", mp); shop.goRight = Btn("RightButton", mp);
			var na = Btn("NoAdsButton", mp, shop, "NoAdsButtonTapped");
			shop.noadsTransform = na.transform; shop.noadsText = Txt("Text", na.transform, "NO ADS");
			shop.restoreTransform = Btn("RestoreButton", mp, shop, "RestoreButtonTapped", "RESTORE").transform;
			shop.noadsDoneTransform = Txt("NoAdsDone", mp, "NO ADS: DONE").transform;
			shop.coins1000Text = Txt("Text", Btn("Coins1000Button", mp, shop, "Coins1000ButtonTapped").transform, "1000 COINS");
			shop.coins2500Text = Txt("Text", Btn("Coins2500Button", mp, shop, "Coins2500ButtonTapped").transform, "2500 COINS");
			shop.coins5000Text = Txt("Text", Btn("Coins5000Button", mp, shop, "Coins5000ButtonTapped").transform, "5000 COINS");
			Btn("BackButton", sh, ui, "ShopBackButtonTapped");
			shop.buyCoinEffectPrefab = P["BuyCoinEffect"]; shop.unlockPrefab = P["UnlockEffect"];
		}

		// name|English (empty: the name)|Chinese
		const string Phrases = @"QUIT|Quit Penguin Run?|退出企鹅快跑？
COINS_NOT_ENOUGH|Not enough coins!|金币不足！
BUY_FAILED|Purchase failed.|购买失败。
BEST|BEST|最高
SKILL|SKILL|技能
FREE|FREE|免费
SELECT|SELECT|选择
SELECTED|SELECTED|已选择
COINS|COINS|金币
GET|GET|领取
NO_VIDEO|No video right now, try later.|暂时没有视频，请稍后再试。
SHARE_SCORE|I ran {0}m in Penguin Run!|我在企鹅快跑里跑了{0}米！
SHARE_APP|Run with me in Penguin Run!|一起来玩企鹅快跑！
LINK_IOS|https://example.com/penguinrun|https://example.com/penguinrun
LEADERBOARD_ERROR|Can't open the leaderboard.|无法打开排行榜。
NO ADS|NO ADS|去广告
$0.99|$0.99|$0.99
BUY_1000_WORD|You got 1000 coins!|获得1000金币！
BUY_2500_WORD|You got 2500 coins!|获得2500金币！
BUY_5000_WORD|You got 5000 coins!|获得5000金币！
NOADS_UNLOCK_WORD|Ads removed!|已去除广告！
Purchase success. Character unlocked!||购买成功，角色已解锁！
Double coins||双倍金币
Triple coins||三倍金币
Slower water flood||水涨得更慢
Greater chance to see jetpack||更容易遇到火箭
Greater chance to see helmet||更容易遇到头盔
Get a helmet in every start||每局开始都有头盔
Greater chance to see blackhole||更容易遇到黑洞
HARD MODE! Chance to get 5x coins||困难模式！有机会获得5倍金币
Revive for free in the first death!||第一次死亡免费复活！
Revive cheaper||复活更便宜
ANTI VENOM||防毒液
ANTI BOOMS & FORKS||防炸弹和叉子
x10 Coins get in blackhole||黑洞里金币x10
ANTI FORKS||防叉子
Chance to avoid dangers||有机会躲开危险
Jump higher on ropes||绳子上跳得更高
Game gets a bit easier||游戏简单一点
Slower water flood in blackholes||黑洞里水涨得更慢
Jump higher on the starting rope||起点绳子上跳得更高
Jetpack comes with a extra helmet!||火箭附带一个头盔！
Get more cheese!||获得更多奶酪！
Mouse and cockroach won't hurt it.||老鼠和蟑螂伤不到它。
Reviving with 3 pieces of cheese!||复活时带3块奶酪！";
	}
}
