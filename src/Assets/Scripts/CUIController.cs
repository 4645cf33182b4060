/*
 * Drives the game's UI screens: start page, shop, pause and settings menus, the relife (continue)
 * countdown, the game-over menu, tutorials, the manga intro and the new-character offer. Button
 * handlers show or hide panels through ROWindowsHelper and animate them with DOTween. Game and
 * player state come from CGameController and the persistent CLogicController. The relife flow
 * starts in ShowRelifeMenu, which sets relifeState to "start" and keeps its countdown sequence in
 * relifeSeq. The buy, video and skip handlers check that state and kill the sequence before they
 * hand off to PrepareCountDownAndRelife or the game-over menu, and isTransitingScene stops scene
 * restarts from being requested twice.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;
using Vungle;
using System.Collections.Generic;
using System;
using Lean;
using Heyzap;

public partial class CUIController : MonoBehaviour
{
    public Transform shopPage;
    public Transform game;

    public Transform startPage;

    public Transform gameOverMenu;
    public Transform replayMenu;

    public Transform pauseMenu;

    public Transform transitionMenu;
    public Image transitionMenuImage;

    public Transform gameUIs;
    public Transform settingsMenu;

    public Transform charactersSelectingRect;
    public Transform gameScoreTextTransform;

    public Transform aboutusTransform;
    public Transform weiboButton;

    public CShopPage shopPageScript;

    /// <summary>
    /// Countdown digit sprites; the relife countdown shows index 2 first, then 1, then 0.
    /// </summary>
    public Sprite[] countDownNumbers;

    public Sprite[] imageShakeSprites;

    public Transform countDownPrefab;
    public Transform giftPagePrefab;

    public Transform coinsPanel;

    public Transform newCharMenu;

    public Transform newIcon;

    /// <summary>
    /// Index of the character last offered in the new-character menu; -1 until
    /// CheckAndShowNewCharacterMenu picks one.
    /// </summary>
    private int newCharToBuy = -1;

    public FontData chineseFont;

    public Image logo;

    public Transform mangaPagePrefab;

    public Sprite[] passSceneSprites;
    public Camera cam;

    public Transform cheeseProgress;
    public Sprite[] cheeseProgressSprites;

    public Transform bidJumpButton;
    public Transform skillStartPage;


    public Transform homeLikeButton;

    /// <summary>
    /// Set by the first restart request so repeated taps on continue, home or start do not call
    /// RestartLevelAndGotoHome again.
    /// </summary>
    private bool isTransitingScene = false;

    /// <summary>
    /// Becomes true only after the title scale-in finishes, so Start skips the animation if it runs
    /// again on this instance.
    /// </summary>
    private bool hasShownStartAnimation = false;
    // Use this for initialization
    void Start()
    {
        // The notification name matches the GameScoreChanged method below, which refreshes the
        // score label.
        NotificationCenter.DefaultCenter.AddObserver(this, "GameScoreChanged");
        if (startPage != null && hasShownStartAnimation == false)
        {
            if (startPage.gameObject.activeSelf)
            {
                StartCoroutine(StartAnimation());
            }
        }


        // Before the manga intro has been seen, the start page is stripped down to the start
        // button alone.
        if (!PersistentSingleton<CLogicController>.Instance.playerData.showManga)
        {
            if (startPage.gameObject.activeSelf)
            {
                startPage.transform.FindChild("GiftButtonLayer").gameObject.SetActive(false);
                Transform info = startPage.transform.FindChild("Information");
                Transform settings = startPage.transform.FindChild("Settings");
                Transform coinsNum = startPage.transform.FindChild("CoinsNum");
                Transform startGame = startPage.transform.FindChild("ButtonSquareWhite");
                Transform shopButton = startPage.transform.FindChild("ShopButton");


                info.gameObject.SetActive(false);
                settings.gameObject.SetActive(false);
                coinsNum.gameObject.SetActive(false);
                shopButton.gameObject.SetActive(false);
                homeLikeButton.gameObject.SetActive(false);

                // The start button moves 30 world units down, and its anchored x is then zeroed to
                // centre it horizontally.
                Vector3 pos = startGame.position;
                pos.y -= 30;
                startGame.position = pos;

                RectTransform rt = startGame.GetComponent<RectTransform>();
                Vector2 winPos = rt.anchoredPosition;
                winPos.x = 0;
                rt.anchoredPosition = winPos;
            }
        }

    }


    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Writes the current game score into the score label; "" + score turns the integer into text.
    /// </summary>
    void GameScoreChanged()
    {
        Text gameTextScore = gameScoreTextTransform.GetComponent<Text>();
        gameTextScore.text = "" + CGameController.Instance().gameScore;
    }

    IEnumerator StartAnimation()
    {
        // The title is collapsed to zero scale and, after a 0.6 s pause, grows back with an
        // overshooting ease. Its x scale is used for all three axes.
        var title = startPage.transform.FindChild("Image").GetComponent<Image>();
        var originalScale = title.transform.localScale.x;
        title.transform.localScale = new Vector3(0, 0, 0);
        yield return new WaitForSeconds(0.6f);
        yield return title.transform.DOScale(new Vector3(originalScale, originalScale, originalScale), 0.6f).SetEase(Ease.OutBack).WaitForCompletion();

        hasShownStartAnimation = true;
    }

    public void ShopButtonTapped()
    {
        shopPage.gameObject.SetActive(true);
        // Position is reset to zero first so the From() tween slides the page down from y =
        // Screen.height to y = 0 over 0.5 s.
        shopPage.position = Vector2.zero;
        shopPage.DOMoveY(Screen.height, 0.5f).From().SetEase(Ease.InCubic);
    }

    public void GameOverShopButtonTapped()
    {
        shopPage.gameObject.SetActive(true);
        shopPage.position = Vector2.zero;
        shopPage.DOMoveY(Screen.height, 0.5f).From().SetEase(Ease.InCubic);
        // Raises the shop canvas to order 16 and its coin text to 17 so the shop draws above the
        // game-over menu; ShopBackButtonTapped puts the text back to order 3.
        Canvas shopCanvas = shopPage.GetComponent<Canvas>();
        shopCanvas.sortingOrder = 16;


        tk2dTextMesh text = shopPage.FindChild("CoinsNum").GetComponent<tk2dTextMesh>();
        text.SortingOrder = 17;

    }

    public void GameOverShopBackButtonTapped()
    {
        // Slides the page up by one screen height and deactivates it only when the tween
        // completes, so it stays visible while it moves.
        shopPage.DOMoveY(Screen.height, 0.5f).SetEase(Ease.InCubic).OnComplete(() =>
        {
            shopPage.gameObject.SetActive(false);
        }
        );
    }

    public void ShopBackButtonTapped()
    {
        tk2dTextMesh text = shopPage.FindChild("CoinsNum").GetComponent<tk2dTextMesh>();
        text.SortingOrder = 3;
        shopPage.DOMoveY(Screen.height, 0.5f).SetEase(Ease.InCubic).OnComplete(() =>
        {
            shopPage.gameObject.SetActive(false);
        }
        );
    }

    /// <summary>
    /// Countdown sequence built by ShowRelifeMenu; killed when the player chooses buy, video or
    /// skip so its final callback does not open the game-over menu.
    /// </summary>
    Sequence relifeSeq;
    /// <summary>
    /// Set to "start" while the relife countdown runs and cleared when it ends; every relife
    /// handler ignores taps unless it equals "start".
    /// </summary>
    string relifeState = string.Empty;
    /// <summary>
    /// Pays for a continue with coins, or for free when the free-relife skill is active and
    /// deadTimes is 1. On success it stops the countdown, shrinks the digit, charges coinsToRelife
    /// unless free, posts CoinsChanged and calls PrepareCountDownAndRelife. Without enough coins it
    /// pops a localized notice; the countdown is already killed by then.
    /// </summary>
    public void RelifeMenuTappedBuyAndGo()
    {
        if (relifeState != "start")
        {
            return;
        }

        if (relifeSeq != null)
        {
            relifeSeq.Kill();
            relifeSeq = null;
        }

        Transform countdown = replayMenu.Find("CountDown");
        Image img = countdown.GetComponent<Image>();
        img.transform.DOScale(0, 0.2f).SetEase(Ease.InBack);


        bool free = false;
        if (CSpecialSkills.getCurrentSkillType() == CSpecialSkills.SkillType.FREE_RELIFE_ONCE && CGameController.Instance().deadTimes == 1)
        {
            free = true;
        }
		if (PersistentSingleton<CLogicController>.Instance.playerData.coins >= CGameController.Instance ().coinsToRelife || free)
        {
            if (free == false)
            {
                PersistentSingleton<CLogicController>.Instance.playerData.coins -= CGameController.Instance().coinsToRelife;
                NotificationCenter.DefaultCenter.PostNotification(this, "CoinsChanged");
                Umeng.GA.Buy("relife", 1, CGameController.Instance().coinsToRelife);
            }
            // relifeState is checked again here even though the method entry already required
            // "start".
            if (relifeState == "start")
            {
                PrepareCountDownAndRelife();
            }
        }
        else
        {
            ROWindowsHelper.getInstance().PopConfirmWindow(string.Empty, LeanLocalization.GetTranslationText("COINS_NOT_ENOUGH"), false);
        }
    }


    /// <summary>
    /// Offers a continue for watching a rewarded video. The countdown is stopped before any ad is
    /// shown. Both the complete and the incomplete result grant the relife and fetch the next ad.
    /// </summary>
    public void RelifeMenuTappedVideoAndGo()
    {
        if (relifeState != "start")
        {
            return;
        }

        if (relifeSeq != null)
        {
            relifeSeq.Kill();
            relifeSeq = null;
        }

        Transform countdown = replayMenu.Find("CountDown");
        Image img = countdown.GetComponent<Image>();
        img.transform.DOScale(0, 0.2f).SetEase(Ease.InBack);

        Umeng.Analytics.Event("will_see_video");

        // With the Vungle flag set the method returns here after stopping the countdown; the
        // relife then comes through VungleAdFinished, not through this method.
        if(PersistentSingleton<CLogicController>.Instance.usingVungle == true)
        {
            return;
        }

        if (HZIncentivizedAd.isAvailable())
        {
            HZIncentivizedAd.AdDisplayListener listener = delegate (string adState, string adTag)
            {
                if (adState.Equals("show")) { }
                if (adState.Equals("hide")) { }
                if (adState.Equals("click")) { }
                if (adState.Equals("failed")) { }
                if (adState.Equals("available")) { }
                if (adState.Equals("fetch_failed")) { }
                if (adState.Equals("incentivized_result_complete"))
                {
                    print("incentivized_result_complete");

                    PrepareCountDownAndRelife();
                    HZIncentivizedAd.fetch();

                    Umeng.Analytics.Event("success_video");
                }
                if (adState.Equals("incentivized_result_incomplete"))
                {
                    print("incentivized_result_incomplete");

                    PrepareCountDownAndRelife();
                    HZIncentivizedAd.fetch();

                    Umeng.Analytics.Event("success_video");
                }
                print("ad state is " + adState);
            };
            HZIncentivizedAd.setDisplayListener(listener);
            HZIncentivizedAd.show();

            // Resets the ad attempt counter after a rewarded video has been shown.
            PersistentSingleton<CLogicController>.Instance.attemptShowAdTimes = 0;
        }
        else
        {
            ROWindowsHelper.getInstance().PopConfirmWindow(string.Empty, LeanLocalization.GetTranslationText("NO_VIDEO"), false);
        }
    }


    /// <summary>
    /// Waits one second per pass for 30 passes, about 30 seconds of scaled time, and does nothing
    /// else.
    /// </summary>
    IEnumerator PrepareRelifeFallback()
    {
        float counter = 0;
        while (counter < 30)
        {
            counter++;
            yield return new WaitForSeconds(1.0f);
        }
    }

    /// <summary>
    /// Completion handler for the Vungle video path; it grants the relife the same way as the
    /// Heyzap listener.
    /// </summary>
    public void VungleAdFinished()
    {
        print("vungle finished");

        PrepareCountDownAndRelife();

        Umeng.Analytics.Event("success_video");
    }

    /// <summary>
    /// Opens the continue dialog and starts a countdown that runs on unscaled time because of
    /// SetUpdate(true), so it still advances if Time.timeScale is 0. Timeline: 0.4 s slide in, then
    /// three rounds of 1 s wait and 0.3 s punch for the digits 2, 1 and 0, then a 0.2 s slide out.
    /// That is about 4.5 s before the game-over menu appears if the player does nothing.
    /// </summary>
    public void ShowRelifeMenu()
    {
        CGameController.Instance().BlurTheCamera();
        ROWindowsHelper.getInstance().ShowMenuAndLayBlackLayerNoAnimation(replayMenu, 10);

        Text text = replayMenu.FindChild("BuyContinueButton/Text").GetComponent<Text>();
        text.text = CGameController.Instance().coinsToRelife + string.Empty;

        // The price label shows the localized FREE text when the free-relife skill is active and
        // the player has not died yet (deadTimes 0).
        if (CSpecialSkills.getCurrentSkillType() == CSpecialSkills.SkillType.FREE_RELIFE_ONCE && CGameController.Instance().deadTimes == 0)
        {
            text.text = LeanLocalization.GetTranslationText("FREE");
        }

        Transform videoButton = replayMenu.FindChild("VideoContinueButton");
        Transform buyButton = replayMenu.FindChild("BuyContinueButton");
        Transform dialog = replayMenu.FindChild("Dialog");
        Transform dialogVideo = replayMenu.FindChild("DialogVideo");
        // The video button is offered only on the first death when video ads are available. The
        // buy button then moves left to x = -121 to make room; otherwise it is centred at x = 0.
        if (CGameController.Instance().deadTimes == 0 && PersistentSingleton<CLogicController>.Instance.HasVideoAds() == true)
        {
            videoButton.gameObject.SetActive(true);
            buyButton.localPosition = new Vector3(-121, 75);
            dialog.gameObject.SetActive(false);
            dialogVideo.gameObject.SetActive(true);
        }
        else
        {
            videoButton.gameObject.SetActive(false);
            buyButton.localPosition = new Vector3(0, 75);
            dialog.gameObject.SetActive(false);
            dialogVideo.gameObject.SetActive(false);
        }


        Transform countdown = replayMenu.Find("CountDown");

        relifeState = "start";
        Image img = countdown.GetComponent<Image>();
        img.sprite = countDownNumbers[2];

        var seq = DOTween.Sequence().SetUpdate(true);
        // Resets the menu position and digit scale so the tweens start from the same state on
        // every death.
        replayMenu.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        img.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        seq.Append(replayMenu.GetComponent<RectTransform>().DOMoveY(Screen.height, 0.4f).From().SetEase(Ease.InCubic));
        seq.AppendInterval(1);
        seq.Append(countdown.DOPunchScale(new Vector3(1, 1, 0), 0.3f, 4, 0.5f));
        seq.AppendCallback(() =>
        {
            img.sprite = countDownNumbers[1];

        });
        seq.AppendInterval(1);
        seq.Append(countdown.DOPunchScale(new Vector3(1, 1, 0), 0.3f, 4, 0.5f));
        seq.AppendCallback(() =>
        {
            img.sprite = countDownNumbers[0];

        });
        seq.AppendInterval(1);
        seq.Append(countdown.DOPunchScale(new Vector3(1, 1, 0), 0.3f, 4, 0.5f));
        seq.AppendCallback(() =>
        {
            // Clearing the state before the slide-out means taps during the last 0.2 s are
            // ignored.
            relifeState = string.Empty;
        });
        seq.Append(replayMenu.DOMoveY(-Screen.height, 0.2f).SetRelative());
        seq.AppendCallback(() =>
        {
            relifeState = string.Empty;
            ROWindowsHelper.getInstance().DismissMenuAndLayBlackLayerNoAnimation(replayMenu, false);
            ShowGameOverMenu();
        });

        relifeSeq = seq;
    }

    /// <summary>
    /// Skips the countdown. It works only while relifeState is "start": it kills the sequence,
    /// slides the menu out and opens the game-over menu.
    /// </summary>
    public void RelifeSkip()
    {
        if (relifeSeq != null && relifeState == "start")
        {
            relifeSeq.Kill();
            relifeSeq = null;
        }
        if (relifeState == "start")
        {
            replayMenu.DOMoveY(-Screen.height, 0.2f).SetRelative().OnComplete(() =>
            {
                ROWindowsHelper.getInstance().DismissMenuAndLayBlackLayerNoAnimation(replayMenu, false);
                ShowGameOverMenu();
            });
        }
    }

    /// <summary>
    /// interactable changes immediately while the alpha fades over 0.3 s, so the panel stops taking
    /// input before it is fully hidden.
    /// </summary>
    public void HideGameOtherUIs()
    {
        CanvasGroup cg = gameUIs.Find("Panel").GetComponent<CanvasGroup>();
        cg.DOFade(0, 0.3f);
        cg.interactable = false;
    }

    public void ShowGameOtherUIs()
    {
        CanvasGroup cg = gameUIs.Find("Panel").GetComponent<CanvasGroup>();
        cg.DOFade(1, 0.3f);
        cg.interactable = true;
    }

    /// <summary>
    /// Continue and home differ only in the flag passed to RestartLevelAndGotoHome; the first tap
    /// sets isTransitingScene, so later taps do nothing while it stays set.
    /// </summary>
    public void GameOverContinueTapped()
    {
        if (isTransitingScene == false)
        {
            isTransitingScene = true;
            PersistentSingleton<CLogicController>.Instance.RestartLevelAndGotoHome(false);
        }
    }

    public void GameOverHomeTapped()
    {
        if (isTransitingScene == false)
        {
            isTransitingScene = true;
            PersistentSingleton<CLogicController>.Instance.RestartLevelAndGotoHome(true);
        }
    }

    public void AboutUsClose()
    {
        ROWindowsHelper.getInstance().DismissMenuAndLayBlackLayerNoAnimation(aboutusTransform, false);
    }

    /// <summary>
    /// Each of these three handlers opens a fixed external page in the system browser.
    /// </summary>
    public void FBButtonTapped()
    {
        Application.OpenURL("https://www.facebook.com/examplestudio");
    }

    public void WBButtonTapped()
    {
        Application.OpenURL("http://weibo.com/examplestudio");
    }

    public void TWButtonTapped()
    {
        Application.OpenURL("https://twitter.com/examplestudio");
    }

    public void InfoWindowTapped()
    {
        ROWindowsHelper.getInstance().ShowMenuAndLayBlackLayerNoAnimation(aboutusTransform, 10);

        // The weibo button is hidden when the system language is not Chinese; nothing here shows
        // it again.
        if (Application.systemLanguage != SystemLanguage.Chinese)
        {
            weiboButton.gameObject.SetActive(false);
        }
    }

    public void ShowGameOverMenu()
    {
        StartCoroutine(ShowMenuSeq());
    }

    /// <summary>
    /// Waits 0.55 s of scaled time, then loads the "over" clip into the parent's AudioSource
    /// without playing it, blurs the camera and shows the game-over menu at order 10. The menu
    /// slides down from one screen height above, with unscaled updates. After 0.3 s more it tries a
    /// full-screen ad and then checks for a new-character offer.
    /// </summary>
    IEnumerator ShowMenuSeq()
    {
        PersistentSingleton<CLogicController>.Instance.requestToShowCoinsRewardByAd++;
        yield return new WaitForSeconds(0.55f);


        AudioSource source = CGameController.Instance().transform.parent.GetComponent<AudioSource>();
        source.clip = Resources.Load("over") as AudioClip;
        Transform overMenuTransform = gameOverMenu;
        CGameController.Instance().BlurTheCamera();
        ROWindowsHelper.getInstance().ShowMenuAndLayBlackLayerNoAnimation(overMenuTransform, 10);
        CGameOverMenu overMenu = overMenuTransform.GetComponent<CGameOverMenu>();
        overMenu.UpdateInfos();
        Sequence seq = DOTween.Sequence().SetUpdate(true);
        seq.Append(overMenuTransform.DOMoveY(Screen.height, 0.4f).From().SetRelative().SetEase(Ease.InCubic));

        seq.AppendInterval(0.3f);
        seq.AppendCallback(() =>
        {

            PersistentSingleton<CLogicController>.Instance.AttemptToShowFullAd();

        });

        seq.AppendCallback(() =>
        {
            CheckAndShowNewCharacterMenu();
        });

        UpdateNewIcon();


        // lastOffset keeps the cube's x position and a random y of 0 or 1, since the integer
        // Random.Range excludes its upper bound.
        Vector2 offset = new Vector2(CGameController.Instance().cube.transform.position.x, UnityEngine.Random.Range(0, 2));

        PersistentSingleton<CLogicController>.Instance.playerData.lastOffset = offset;

        PersistentSingleton<CLogicController>.Instance.playerData.lastScore = CGameController.Instance().gameScore;

        // Scores above 50 log a positive event to the rating prompt.
        if (CGameController.Instance().gameScore > 50)
        {
            UniRate.Instance.LogEvent(true);
        }


    }

    /// <summary>
    /// Shows the "new" marker only when AvailableCharIndex returns a value above 0, so both 0 and
    /// -1 hide it.
    /// </summary>
    public void UpdateNewIcon()
    {
        int index = AvailableCharIndex();
        if (index > 0)
        {
            newIcon.gameObject.SetActive(true);
        }
        else
        {
            newIcon.gameObject.SetActive(false);

        }
    }

    public void GameOverShareButtonTapped()
    {
        string modelString = LeanLocalization.GetTranslationText("SHARE_SCORE") + " " + LeanLocalization.GetTranslationText("LINK_IOS");
        // string.Format inserts the score into the placeholders of the translated share text
        // joined with the store link text.
        modelString = string.Format(modelString, CGameController.Instance().gameScore);
        UM_ShareUtility.ShareMedia("SHARE", modelString);
    }

    public void GameSettingShareButtonTapped()
    {
        UM_ShareUtility.ShareMedia("SHARE", LeanLocalization.GetTranslationText("SHARE_APP") + " " + LeanLocalization.GetTranslationText("LINK_IOS"));
    }

    public void SettingsSoundButtonTapped()
    {
        // Each toggle flips its stored setting, then UpdateMusicAndSound applies the new values.
        PersistentSingleton<CLogicController>.Instance.settingsData.soundOn = !PersistentSingleton<CLogicController>.Instance.settingsData.soundOn;
        CGameController.Instance().UpdateMusicAndSound();

    }

    public void SettingsMusicButtonTapped()
    {
        PersistentSingleton<CLogicController>.Instance.settingsData.musicOn = !PersistentSingleton<CLogicController>.Instance.settingsData.musicOn;
        CGameController.Instance().UpdateMusicAndSound();
    }

    public void PauseMenuButtonTapped()
    {
        CGameController.Instance().BlurTheCamera();
        ROWindowsHelper.getInstance().ShowMenuAndLayBlackLayerNoAnimation(pauseMenu, 10);
        // Setting timeScale to 0 freezes scaled-time gameplay; PauseMenuContinueButtonTapped
        // restores it to 1.
        Time.timeScale = 0;
    }

    public void PauseMenuContinueButtonTapped()
    {
        CGameController.Instance().UnBlurTheCamera();
        ROWindowsHelper.getInstance().DismissMenuAndLayBlackLayerNoAnimation(pauseMenu, false);
        Time.timeScale = 1;
    }

    public void SettingsMenuButtonTapped()
    {
        ROWindowsHelper.getInstance().ShowMenuAndLayBlackLayerNoAnimation(settingsMenu, 10);
    }
    public void SettingsMenuCloseButtonTapped()
    {
        ROWindowsHelper.getInstance().DismissMenuAndLayBlackLayerNoAnimation(settingsMenu, false);
    }

    /// <summary>
    /// On the first start the manga intro plays and showManga is set at once; later starts go
    /// straight to RestartLevelAndGotoHome, guarded by isTransitingScene.
    /// </summary>
    public void StartGameButtonTapped()
    {
        if (!PersistentSingleton<CLogicController>.Instance.playerData.showManga)
        {
            StartCoroutine(ShowManga());

            PersistentSingleton<CLogicController>.Instance.playerData.showManga = true;
        }
        else
        {
            if (isTransitingScene == false)
            {
                isTransitingScene = true;
                PersistentSingleton<CLogicController>.Instance.RestartLevelAndGotoHome(false);
            }
        }


    }

    IEnumerator ShowManga()
    {

        // The instance is stretched over its parent by zeroing both offsets, then scaled to 1.04
        // and shown at order 20.
        GameObject go = Instantiate(Resources.Load("cube/Manga", typeof(GameObject))) as GameObject;
        go.SetActive(true);
        go.transform.SetParent(transform);
        go.transform.localPosition = Vector3.zero;
        RectTransform rectTransform = go.GetComponent<RectTransform>();

        rectTransform.offsetMax = Vector2.zero;
        rectTransform.offsetMin = Vector2.zero;
        go.transform.localScale = new Vector3(1.04f, 1.04f, 1);
        ROWindowsHelper.getInstance().ShowMenuAndLayBlackLayerNoAnimation(go.transform, 20);

        var goImg = go.GetComponent<Image>();
        goImg.DOFade(1, 0.4f);
        Transform sa01 = go.transform.FindChild("SA01");
        SkeletonAnimation sa01Skeleton = sa01.GetComponent<SkeletonAnimation>();
        Transform sa02 = go.transform.FindChild("SA02");
        SkeletonAnimation sa02Skeleton = sa02.GetComponent<SkeletonAnimation>();

        // The first skeleton plays for 39 / 6 = 6.5 s, then fades to alpha 0 over 0.4 s. The
        // second one is then shown for 61 / 7.5 ≈ 8.13 s and faded the same way, after which both
        // are destroyed and the level restarts.
        float wait = 39.0f / 6.0f;
        yield return new WaitForSeconds(wait);
        yield return DOTween.To(() => { return sa01Skeleton.skeleton.a; }, (x) => { sa01Skeleton.skeleton.a = x; }, 0, 0.4f).WaitForCompletion();

        sa02.gameObject.SetActive(true);

        wait = 61.0f / 7.5f;
        yield return new WaitForSeconds(wait);
        yield return DOTween.To(() => { return sa02Skeleton.skeleton.a; }, (x) => { sa02Skeleton.skeleton.a = x; }, 0, 0.4f).WaitForCompletion();

        Destroy(sa01.gameObject);
        Destroy(sa02.gameObject);


        PersistentSingleton<CLogicController>.Instance.RestartLevelAndGotoHome(false);

    }



    public void HowToPlayButtonTapped()
    {
        // Sizes the guide to the UI root's sizeDelta and puts its anchored position at half that
        // size. For example, 750×1334 gives (375, 667).
        GameObject guide = Instantiate(Resources.Load("cube/guidePage", typeof(GameObject))) as GameObject;
        guide.transform.SetParent(transform);

        Vector2 uicSize = CGameController.Instance().uic.GetComponent<RectTransform>().sizeDelta;
        guide.GetComponent<RectTransform>().sizeDelta = uicSize;
        guide.GetComponent<RectTransform>().anchoredPosition = new Vector3(uicSize.x / 2.0f, uicSize.y / 2.0f, 0);
        guide.transform.localScale = new Vector3(1, 1, 1);
        ROWindowsHelper.getInstance().ShowMenuAndLayBlackLayerNoAnimation(guide.transform, 20);
        Button closeButton = guide.transform.FindChild("CloseButton").GetComponent<Button>();
        // Clearing showManga and setting both tutorial flags makes the next start replay the manga
        // intro and the tutorials.
        PersistentSingleton<CLogicController>.Instance.playerData.showManga = false;

        PersistentSingleton<CLogicController>.Instance.settingsData.shouldSeeSwitchTut = true;
        PersistentSingleton<CLogicController>.Instance.settingsData.shouldSeeTut = true;

        closeButton.onClick.AddListener(delegate
        {
            ROHelper.PlayClipAtPoint(PersistentSingleton<CLogicController>.Instance.uiController.GetComponent<CAudioManager>().click, this.transform.position);
            ROWindowsHelper.getInstance().DismissMenuAndLayBlackLayerNoAnimation(guide.transform, false);
        });
    }

    /// <summary>
    /// Freezes time, then maps the world position to a screen point with the main camera, and that
    /// point into the guide's local space with the child UI camera, so the hint sits over the
    /// switch. Closing restores the saved timeScale; if play was at 0.5, it goes back to 0.5 and
    /// not to 1.
    /// </summary>
    public void ShowGuideHowToPlay(Vector3 switchPos)
    {
        Vector3 screenPos = Camera.main.WorldToScreenPoint(switchPos);

        float previousTimeScale = Time.timeScale;
        Time.timeScale = 0;
        GameObject guide = Instantiate(Resources.Load("cube/guideSwitchPage", typeof(GameObject))) as GameObject;
        guide.transform.SetParent(transform);
        guide.transform.localPosition = Vector3.zero;
        guide.transform.localScale = new Vector3(1, 1, 1);
        RectTransform rt = guide.GetComponent<RectTransform>();
        rt.offsetMax = Vector2.zero;
        rt.offsetMin = Vector2.zero;
        Vector2 pos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(guide.GetComponent<RectTransform>(), new Vector2(screenPos.x, screenPos.y), transform.FindChild("Camera").GetComponent<Camera>(), out pos);

        guide.transform.FindChild("hint").GetComponent<RectTransform>().anchoredPosition = pos;
        ROWindowsHelper.getInstance().ShowMenuAndLayBlackLayerNoAnimation(guide.transform, 2);
        Button closeButton = guide.transform.FindChild("CloseButton").GetComponent<Button>();

        closeButton.onClick.AddListener(delegate
        {
            ROHelper.PlayClipAtPoint(PersistentSingleton<CLogicController>.Instance.uiController.GetComponent<CAudioManager>().click, this.transform.position);
            ROWindowsHelper.getInstance().DismissMenuAndLayBlackLayerNoAnimation(guide.transform, false);
            Time.timeScale = previousTimeScale;
        });
    }

    /// <summary>
    /// When connected it shows the "best" leaderboard. When not connected but play services are
    /// available it only starts a connection. Otherwise it shows a localized error.
    /// </summary>
    public void ShowRank()
    {
        if (UM_GameServiceManager.instance.ConnectionSate == UM_ConnectionState.CONNECTED)
        {
            UM_GameServiceManager.instance.ShowLeaderBoardUI("best");
        }
        else if (UM_GameServiceManager.instance.ConnectionSate != UM_ConnectionState.CONNECTED && PersistentSingleton<CLogicController>.Instance.IsPlayServicesAvailable())
        {
            UM_GameServiceManager.instance.Connect();
        }
        else
        {
            ROWindowsHelper.getInstance().PopConfirmWindow(string.Empty, LeanLocalization.GetTranslationText("LEADERBOARD_ERROR"), false);
        }
    }

    public void ShowReplayMenu()
    {
        ROWindowsHelper.getInstance().ShowBlackLayer(transform, 10, true);
    }

    public void ShowGiftPage()
    {
        Transform giftPage = Instantiate(giftPagePrefab);
        giftPage.SetParent(transform);
        giftPage.localPosition = Vector3.zero;
        giftPage.localScale = new Vector3(1, 1, 1);

        // sizeDelta is first set from the screen size times the scaler factor; zeroing both
        // offsets afterwards makes the final size follow the anchors.
        var scaleFactor = GetComponent<CanvasScaler>().scaleFactor;
        giftPage.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width * scaleFactor, Screen.height * scaleFactor);

        RectTransform rectTransform = giftPage.GetComponent<RectTransform>();

        rectTransform.offsetMax = Vector2.zero;
        rectTransform.offsetMin = Vector2.zero;

        ROWindowsHelper.getInstance().ShowMenuAndLayBlackLayerNoAnimation(giftPage, 20);
    }

    public void ChangeCoinTest()
    {
        // Adds one coin and posts CoinsChanged with a null sender so coin displays refresh.
        PersistentSingleton<CLogicController>.Instance.playerData.coins += 1;
        NotificationCenter.DefaultCenter.PostNotification(null, "CoinsChanged");
    }

    public void PopRate()
    {
        UniRate.Instance.OpenRatePage();
    }

    public void ShowAndShakeImageForDuration(string imageType, float duration)
    {
        Sprite sprite = null;
        int chance = UnityEngine.Random.Range(0, 2);
        // Integer Random.Range(0, 2) yields 0 or 1, so only the first two sprites can be picked.
        sprite = imageShakeSprites[UnityEngine.Random.Range(0, 2)];

        transitionMenu.gameObject.SetActive(true);
        Image image = transitionMenu.GetComponentInChildren<Image>();
        image.sprite = sprite;
        // Shakes the image with strength 300, vibrato 850 and randomness 90 for the given
        // duration, then hides the transition menu.
        image.rectTransform.DOShakePosition(duration, 300.0f, 850, 90, false).OnComplete(() =>
        {
            transitionMenu.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Offers at most once the character picked by AvailableCharIndex. The index is recorded in
    /// charHasShownInGameover and Set_charHasShownInGameover is called before the menu opens, so
    /// the same character is not offered on a later game over. Index 0 and -1 never open the menu.
    /// </summary>
    public void CheckAndShowNewCharacterMenu()
    {
        int index = AvailableCharIndex();
        int[] charCoins = CShopPage.showingCharCoins;
        if (index > 0)
        {
            if (PersistentSingleton<CLogicController>.Instance.playerData.charHasShownInGameover.Contains(index))
            {
                return;
            }

            PersistentSingleton<CLogicController>.Instance.playerData.charHasShownInGameover.Add(index);
            PersistentSingleton<CLogicController>.Instance.playerData.Set_charHasShownInGameover();
            newCharToBuy = index;
            ROWindowsHelper.getInstance().ShowMenuAndLayBlackLayerNoAnimation(newCharMenu, 20);

            Image charImage = newCharMenu.FindChild("chart").GetComponent<Image>();
            charImage.sprite = shopPageScript.charSprites[index];

            newCharMenu.FindChild("skill").GetComponent<Text>().text = LeanLocalization.GetTranslationText("SKILL") + ":" + LeanLocalization.GetTranslationText(CSpecialSkills.DescriptionForSkillType(CShopPage.skillTypes[index]));

            Text charCoinText = newCharMenu.FindChild("BuyButton/Text").GetComponent<Text>();
            charCoinText.text = charCoins[index] + string.Empty;

            // The price shown is the one at the character's position in CShopPage.showingSequence;
            // it replaces the value written on the line above.
            charCoinText.text = charCoins[CShopPage.showingSequence.IndexOf(index)] + string.Empty;

            newCharMenu.localScale = Vector3.zero;
            newCharMenu.DOScale(1, 0.2f).SetEase(Ease.OutBack);
        }

    }

    /// <summary>
    /// Returns the first character index whose price is above zero, within the player's coins, not
    /// unlocked and not yet offered, or -1. Each i is mapped to its price through
    /// CCube.showingSequence, so every i must appear there; IndexOf gives -1 otherwise and the
    /// array access throws. Example: with 300 coins, the first i priced at 250 that is still locked
    /// and not yet offered is returned.
    /// </summary>
    public int AvailableCharIndex()
    {

        int value = -1;
        int[] charCoins = CShopPage.showingCharCoins;

        {
            for (int i = 0; i < charCoins.Length; i++)
            {
                int coin = charCoins[i];
                coin = charCoins[CCube.showingSequence.IndexOf(i)];
                if (coin > 0 && PersistentSingleton<CLogicController>.Instance.playerData.coins >= coin)
                {
                    if (!PersistentSingleton<CLogicController>.Instance.playerData.charUnlocked.Contains(i) &&
                    !PersistentSingleton<CLogicController>.Instance.playerData.charHasShownInGameover.Contains(i)
                        )
                    {
                        value = i;
                        break;
                    }
                }
            }

        }

        return value;
    }


    public void NewCharacterMenuTappedClose()
    {
        newCharMenu.DOScale(0, 0.4f).SetEase(Ease.InBack).OnComplete(() =>
        {
            ROWindowsHelper.getInstance().DismissMenuAndLayBlackLayerNoAnimation(newCharMenu, false);
        });

    }

    /// <summary>
    /// After the scale-out finishes, it opens the shop with the game-over sorting orders.
    /// </summary>
    public void NewCharacterMenuTappedMore()
    {
        newCharMenu.DOScale(0, 0.4f).SetEase(Ease.InBack).OnComplete(() =>
        {
            ROWindowsHelper.getInstance().DismissMenuAndLayBlackLayerNoAnimation(newCharMenu, false);
            GameOverShopButtonTapped();
        });
    }

    /// <summary>
    /// Unity passes true when the app goes to the background. The pause menu opens only during
    /// active play: not in the "over" or "begin" states, and not when timeScale is already near 0.
    /// </summary>
    void OnApplicationPause(bool back)
    {
        if (back == true)
        {
            if (CGameController.Instance().state != "over" && CGameController.Instance().state != "begin" && Time.timeScale > 0.01f)
            {
                PauseMenuButtonTapped();
            }
        }
    }
}
