/*
 * Loads saved player and settings data, starts the purchase, ad and analytics services, and
 * reloads the game scene on request through one singleton controller. Awake reads the data first.
 * Start binds the scene's game and UI controllers through ReloadObjects. RestartLevelAndGotoHome
 * runs LoadGame, which slides a transition panel in, reloads the scene, waits for OnLevelWasLoaded
 * to raise levelWasLoaded, then rebinds the controllers and slides the panel out.
 * AttemptToShowFullAd spaces interstitial ads with a call counter, and the gap between ads widens
 * after several have shown.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using DG.Tweening;

public enum AppState {
	Start,
	Game,
	Nextcoin,
	Over}

public class CLogicController : PersistentSingleton<CLogicController> {

    public CUIController uiController;
    public CGameController gameController;
    /// <summary>
    /// Set by OnLevelWasLoaded and polled each frame by LoadGame, which clears it after handling so
    /// the next reload waits again.
    /// </summary>
    private bool levelWasLoaded = false;

    public GameDataEditor.GDEPlayerDataData playerData;
    public GameDataEditor.GDESettingsData settingsData;

    /// <summary>
    /// Call counter for AttemptToShowFullAd; an ad shows when it is a multiple of
    /// adShowTimesInterval.
    /// </summary>
    public int attemptShowAdTimes = 0;
    public int giftTimeSecond = 300;		//300秒
    public int showGameHintTimes = 1;

    public int adShowTimesInterval = 4;

    public bool DEBUG_GODLIKE;
    
    public bool isInGame;

    public bool usingVungle;

    public int forceCoinsToGet;
    public int requestToShowCoinsRewardByAd;

    /// <summary>
    /// adStateCounter counts interstitials shown; showingFullAdState goes from 0 to 1 once, at the
    /// fifth ad, when the interval is widened.
    /// </summary>
    public int showingFullAdState;
    public int adStateCounter;

    private void Awake()
    {
        base.Awake();
        SetupDatas();
        // With the default interval of 4 the counter starts at 2, so the first ad comes on the
        // second call (3, then 4) instead of the fourth.
        attemptShowAdTimes = adShowTimesInterval - 2;
    }

    private void SetupDatas()
    {
        GameDataEditor.GDEDataManager.Init("gde_data");

        // Gets the data from the dictionary, and puts it into the class.
        GameDataEditor.DictionaryExtensions.TryGetCustom(GameDataEditor.GDEDataManager.DataDictionary, GameDataEditor.GDEItemKeys.PlayerData_PlayerData, out playerData);
        GameDataEditor.DictionaryExtensions.TryGetCustom(GameDataEditor.GDEDataManager.DataDictionary, GameDataEditor.GDEItemKeys.Settings_GameSettings, out settingsData);

        // Added only when missing, so the unlocked list never gets a duplicate BROWN entry.
        if (!playerData.charUnlocked.Contains((int)PlayerType.BROWN)) {
            playerData.charUnlocked.Add((int)PlayerType.BROWN);
            playerData.Set_charUnlocked();
        }

        int currentTime = ROHelper.MyTime();

		// Zero means no gift has been scheduled yet; if MyTime returns 1000, the first gift is due
		// at 1300 with the default 300.
		if(playerData.nextGiftTime == 0) {			//刚开始的时候，即用户刚知道游戏的时候，然后第一次开礼包
			playerData.nextGiftTime = currentTime + giftTimeSecond;
		}

        // The first-run tutorial flag is used up here and turned into three in-game hints instead
        // of the default one.
        if (PersistentSingleton<CLogicController>.Instance.settingsData.shouldSeeTut) {
            PersistentSingleton<CLogicController>.Instance.settingsData.shouldSeeTut = false;
            showGameHintTimes = 3;
        }
    }

    private void UpdateLanguage(){
        SystemLanguage lan = Application.systemLanguage;
        // Only a Chinese system language selects Chinese; every other language falls back to
        // English.
        if (lan == SystemLanguage.Chinese){
            Lean.LeanLocalization.Instance.SetLanguage("Chinese");
        }else{
            Lean.LeanLocalization.Instance.SetLanguage("English");
        }
    }

    private void VerifyNoads()
    {
    }

    public bool IsPlayServicesAvailable(){
        const string GooglePlayServices = "com.google.android.gms.common.GoogleApiAvailability";

        AndroidJavaClass api = new AndroidJavaClass(GooglePlayServices);
        AndroidJavaObject instance = api.CallStatic<AndroidJavaObject>("getInstance");
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

        int resultCode = instance.Call<int>("isGooglePlayServicesAvailable",jo);
        // A result code of 0 is the success value of Google's API; any other code counts as
        // unavailable.
        if (resultCode == 0){
            return true;
        }else{
            return false;
        }
    }

    // Use this for initialization
    void Start () {
        SA_Singleton<UM_InAppPurchaseManager>.instance.Init();

        string HEYZAP_PUBLISHER_ID = "YOUR_HEYZAP_PUBLISHER_ID_IOS"; // iOS 
        string UMENG_ID = "YOUR_UMENG_APP_KEY_IOS"; //IOS
        string channelId = "App Store";

        HEYZAP_PUBLISHER_ID = "YOUR_HEYZAP_PUBLISHER_ID_ANDROID"; // AD
        UMENG_ID = "YOUR_UMENG_APP_KEY_ANDROID";  //AD
        channelId = "Google Play";

        Heyzap.HeyzapAds.start(HEYZAP_PUBLISHER_ID, Heyzap.HeyzapAds.FLAG_NO_OPTIONS);


        // Rewarded videos are prefetched only when Vungle is not in use; interstitials are always
        // prefetched.
        if (!usingVungle) {
            Heyzap.HZIncentivizedAd.fetch();
        }
        Heyzap.HZInterstitialAd.fetch();

        Umeng.Analytics.StartWithAppKeyAndChannelId(UMENG_ID, channelId);

        ReloadObjects();
        UpdateLanguage();
    }

    IEnumerator SignInGameService() {

        // Waits one second, then connects only when not already connected and Play Services report
        // available.
        yield return new WaitForSeconds(1);
        if (SA_Singleton<UM_GameServiceManager>.instance.ConnectionSate != UM_ConnectionState.CONNECTED && PersistentSingleton<CLogicController>.Instance.IsPlayServicesAvailable()) {
            SA_Singleton<UM_GameServiceManager>.instance.Connect();        // Do google stuff
        }
    }

    IEnumerator showStartAd() {

        yield return new WaitForSeconds(1.5f);
        if (Heyzap.HZInterstitialAd.IsAvailable()) {
            Heyzap.HZInterstitialAd.Show();
        }
    }

    public bool HasVideoAds() {
        return Heyzap.HZIncentivizedAd.isAvailable();
    }

    public int GetCoinsWithMultiplier(int coins) {
        CSpecialSkills.SkillType skill = CSpecialSkills.getCurrentSkillType();
        // Example: 10 coins give 30 with TRIPLE_COINS, 20 with DOUBLE_COINS and 10 with any other
        // skill.
        return coins * (skill == CSpecialSkills.SkillType.TRIPLE_COINS ? 3 : skill == CSpecialSkills.SkillType.DOUBLE_COINS ? 2 : 1);
    }

    // Update is called once per frame
    void Update () {
        // isExiting stops a held Escape key from opening a new quit dialog every frame; it is
        // cleared only when the player declines.
        if (Application.platform == RuntimePlatform.Android && Input.GetKey(KeyCode.Escape) && !isExiting) {
            isExiting = true;
            ROWindowsHelper.getInstance().PopConfirmWindow(string.Empty, Lean.LeanLocalization.GetTranslationText("QUIT"), true, (res) => {
                if (res) {
                    Application.Quit();
                } else {
                    isExiting = false;
                }
            });
        }
	}

	public void RestartLevelAndGotoHome(bool goHome) {
		StartCoroutine(LoadGame(goHome));		//true gotostartpage	false goto game
	}

    private bool isExiting;
	
	IEnumerator LoadGame(bool goHome) {
		Debug.Log("Loading Level");
		// Random.Range with int bounds excludes the upper bound, so this picks sprite 0 or 1.
		int randImage = Random.Range(0, 2);
		uiController.transitionMenuImage.overrideSprite = uiController.passSceneSprites[randImage];
		if(gameController != null) {
			gameController.state = "over";
		}
		// Restores normal time so the tweens are not stalled if the game was paused.
		Time.timeScale = 1.0f;
		Transform transitionMenu = uiController.transitionMenu;
		uiController.transitionMenu.gameObject.SetActive(true);
		// The panel's root is kept across the scene load so it covers the switch and can be slid
		// out afterwards.
		DontDestroyOnLoad(uiController.transitionMenu.parent.gameObject);
		
		Canvas c = uiController.transitionMenu.GetComponent<Canvas>();
		c.overrideSorting = true;
		c.sortingOrder = 99;
		
		uiController.transitionMenu.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 0, 0);
		
		// From() slides the panel in from x 1000 to its current position; the scene loads only
		// after it covers the screen.
		yield return uiController.transitionMenu.DOMoveX(1000, 0.7f).From().WaitForCompletion();
		
		SceneManager.LoadScene("cgame");

        // Polls once per frame until OnLevelWasLoaded reports the new scene.
        while (true) {
            if (levelWasLoaded == true) {

                Resources.UnloadUnusedAssets();
                levelWasLoaded = false;
                Debug.Log("level was Loaded");
                // Rebinds to the new scene's controllers; the local transitionMenu still points at
                // the carried-over panel, because uiController now refers to the new UI.
                ReloadObjects();

                if(CGameController.Instance() != null) {
                    CGameController.Instance().UpdateMusicAndSound();
                }

                // True shows the start page; false hides it, runs the switch tutorial once and
                // starts the bg01 music.
                if (goHome) {
                    gameController.transform.parent.gameObject.SetActive(true);
                    uiController.startPage.gameObject.SetActive(true);
                } else {
                    gameController.transform.parent.gameObject.SetActive(true);
                    uiController.startPage.gameObject.SetActive(false);
                    if (PersistentSingleton<CLogicController>.Instance.settingsData.shouldSeeSwitchTut) {
                        gameController.SetupTut();
                        PersistentSingleton<CLogicController>.Instance.settingsData.shouldSeeSwitchTut = false;
                    }


                    gameController.transform.parent.GetComponent<AudioSource>().clip = Resources.Load("bg01") as AudioClip;
                    gameController.transform.parent.GetComponent<AudioSource>().Play();
                }

                UpdateLanguage();
                yield return transitionMenu.DOMoveX(-1000, 0.7f).WaitForCompletion();
                // Needed because the DontDestroyOnLoad root would otherwise outlive every later
                // load.
                Destroy(transitionMenu.parent.gameObject);
                break;
            }
            yield return 1; 
        }


	}


	private void OnLevelWasLoaded(int level)
	{
		levelWasLoaded = true;
	}

    private void ReloadObjects()
    {
        // gameController is replaced only when the camera is found, but the UI object is expected
        // in every scene.
        GameObject mainCameraObject = GameObject.Find("Game/MainCamera");
        GameObject uiObject = GameObject.Find("UI");

        if(mainCameraObject != null) {
            gameController = mainCameraObject.GetComponent<CGameController>();
			gameController.uic = uiObject.GetComponent<CUIController>();
		}
		
		uiController = uiObject.GetComponent<CUIController>();
	}

    public void AttemptToShowFullAd() {
        attemptShowAdTimes++;
        // The counter advances even for no-ads players, but only players without no-ads see the
        // ad; the next interstitial is fetched right after one is shown.
        if (attemptShowAdTimes % adShowTimesInterval == 0 && playerData.noadsUnlocked == false) {
            Heyzap.HZInterstitialAd.show();
            Heyzap.HZInterstitialAd.fetch();

            adStateCounter++;
            // After the fifth ad the counter restarts and the interval becomes 8; the state check
            // keeps this from running twice.
            if (adStateCounter == 5 && showingFullAdState == 0) {
                showingFullAdState = 1;
                attemptShowAdTimes = 0;
                adShowTimesInterval = 8;
            }
        }
    }

}
