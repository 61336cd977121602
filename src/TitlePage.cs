/*
 * Drives the title screen. When the Scene_Title asset loads, bindMainGUI wires the UI and starts
 * gameInfoInit, which runs the platform hooks and then checks each frame until store and
 * game-service setup have passed or been ignored. After that it sets up user properties and waits
 * for the user data load and the time check to finish, then LetsGameBegin plays the intro and
 * reveals the start button. The start button works once: it unloads the title scene and opens the
 * lobby. Subclasses fill in the platform hooks and set the protected flags that allProcessPassed
 * reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using NorvonexData;

public partial class TitlePage : App.Page
{
    protected Scene_Title bind;
    /// <summary>
    /// Set by subclasses. allProcessPassed needs both passed flags and a working network, unless
    /// ignoreIAPInit is set.
    /// </summary>
    protected bool isIAPInitializePassed;
    protected bool isGSInitializePassed;
    protected bool isGSProcessComplete;
    /// <summary>
    /// Set by the popup's right button or by a subclass timeout. It makes allProcessPassed true
    /// whatever the network state is.
    /// </summary>
    protected bool ignoreIAPInit;

    private SceneAsset<Scene_Title> mainAsset = new SceneAsset<Scene_Title>("Scene_Title");

    /// <summary>
    /// bindMainGUI runs only once the scene asset has finished loading, since it reads
    /// mainAsset.Bind.
    /// </summary>
    public TitlePage(App app) : base(app)
    {
        mainAsset.GetLoadObservable()
            .DoOnCompleted(bindMainGUI)
            .Subscribe();
    }

    private void bindMainGUI()
    {
        bind = mainAsset.Bind;

        bind.UICanvas.worldCamera = App.MainCamera;
        App.SetUIRatio();

        // The start button stays hidden until StartIntroAnimation shows it. The title's own black
        // mask covers the scene while the App-level mask is turned off.
        bind.StartButton.gameObject.SetActive(false);
        bind.InitGO.SetActive(true);
        bind.BlackMask.color = Color.black;
        bind.BlackMask.gameObject.SetActive(true);
        App.BlackMask.SetActive(false);

        // First() lets only one click through. The lobby is created after the title scene has
        // unloaded, and on 18:9 screens the camera's orthographic size is raised by 1 first.
        var startBind = bind.StartButton.OnClickAsObservable()
            .First()
            .Subscribe(_ =>
            {
                App.Sound.Bgm.Pause();
                App.Sound.Fx.Play(eSFXType.UI, "UI_TitleTouched");

                mainAsset.GetUnloadObservable()
                    .DoOnCompleted(() =>
                    {
                        if (PhoneInfo.ScreenType == eScreenType.Wide18_9)
                            App.Instance.MainCamera.orthographicSize += 1;
                        App.InitializeRecordTime();
                        new LobbyPage(App);
                    })
                    .Subscribe();
            });
        // Tied to OnDisposed, so a disposed page stops reacting to the button.
        OnDisposed.SubscribeOnce(startBind.Dispose);

        var gameInfoInitBind = Observable.FromCoroutine(gameInfoInit).Subscribe();
        OnDisposed.SubscribeOnce(gameInfoInitBind.Dispose);

        App.AdbrixMgr.SendPlayInfo(eAdbrixType.GameTitle);
    }

    private IEnumerator gameInfoInit()
    {
        yield return null;

        InitializeByPlatform();

        var initBind = Observable.FromCoroutine(CheckNetworkDependedService).Subscribe();
        OnDisposed.SubscribeOnce(initBind.Dispose);

        // A helper object whose Update stream checks allProcessPassed every frame. It is parented
        // under the scene root and destroyed once the check passes.
        GameObject waitForGSObj = new GameObject("Wait For Game Service");
        waitForGSObj.transform.SetParent(bind.transform);
        var gsBind = waitForGSObj.UpdateAsObservable()
            .Where(x => (allProcessPassed()))
            .First()
            .Subscribe(_ =>
            {
                // Google Play Game Service 와 IAP 초기화 완료 후

                App.InitializeUserProperty();

                // The banner setting is changed only when the store is connected. Otherwise the
                // user property is left as it is.
                if (App.InAppMgr.IsConnected)
                {
                    // 광고 제거 정보 셋팅
                    if (App.InAppMgr.IsRemoveAdsUser)
                        App.UserProperty.SetRemoveBanner();
                    else
                        App.UserProperty.SetRestoreBanner();
                }
                
                if (!App.CheckTime())
                {
                    // 네트워크 사용 불가의 경우.
                }

                GameObject waitForTimeObj = new GameObject("Wait For TimeCheck");
                waitForTimeObj.transform.SetParent(bind.transform);
                // 시간, 유저 정보 처리가 완료되면 게임 시작
                waitForTimeObj.UpdateAsObservable()
                    .Where(z => (App.UserProperty.IsLoadProcessFinished))
                    .Where(y => (App.TimeErrorCode != eErrorTime.Unknown))
                    .First()
                    .Subscribe(t =>
                    {
                        LetsGameBegin();
                        UnityEngine.Object.Destroy(waitForTimeObj);
                    });

                UnityEngine.Object.Destroy(waitForGSObj);
            });
    }

    /// <summary>
    /// Passes the time since the last save to AddNewbieStack. A save three hours old gives a
    /// three-hour span.
    /// </summary>
    protected virtual void LetsGameBegin()
    {
        // Last Connect 값으로부터 경과시간 체크
        TimeSpan pastSpan = App.CurrentTime - App.UserProperty.LastSavedTime;

        App.UserProperty.AddNewbieStack(pastSpan);

        // Title UI Setting
        App.CurrentScene = eScene.Title;
        App.Blocker.SetActive(false);
        App.RequestWaitBackkey = 0;
        App.LoadingCurtain.Process = 1f;

        App.GameServiceMgr.LoadAcheivementList();

        var startIntroBind = Observable.FromCoroutine(StartIntroAnimation)
            .Subscribe();
        OnDisposed.SubscribeOnce(startIntroBind.Dispose);
    }

    protected virtual void InitializeByPlatform()
    {

    }

    protected virtual IEnumerator CheckNetworkDependedService()
    {
        yield return null;
    }

    /// <summary>
    /// True when the network is up and both store and service have passed, or whenever
    /// ignoreIAPInit is set, whatever the network state.
    /// </summary>
    private bool allProcessPassed()
    {
        if (PhoneInfo.IsEnableNetwork &&
            isIAPInitializePassed &&
            isGSInitializePassed)
        {
            return true;
        }
        if (ignoreIAPInit)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Opens the connection-failed popup. Outside iPhone, the left button and the back key open the
    /// exit window and pass it a callback that reopens this popup. The middle button turns the
    /// blocker back on and calls onRetry. The right button sets ignoreIAPInit, which ends the
    /// subclass waits and satisfies allProcessPassed.
    /// </summary>
    protected void showRetryConnectPopup(Action onRetry)
    {
        App.Blocker.SetActive(false); // 네트워크 체크 블락 Release

        var windowInfo = new UIWindowInfo();
        windowInfo.Title = App.Lang.Word(90000001);
        windowInfo.Content = App.Lang.Word(90000012);
        if (Application.platform != RuntimePlatform.IPhonePlayer)
        {
            windowInfo.LBttnText = App.Lang.Word(90000003);
            windowInfo.LBActive = true;
            windowInfo.LBttnAction = () =>
            {
                App.ShowGameExitWindow(() => { showRetryConnectPopup(onRetry); });
            };
            windowInfo.UseMargin = true;
            windowInfo.MarginPos = 1;
        }
        else
        {
            windowInfo.LBActive = false;
        }

        windowInfo.MBActive = true;
        windowInfo.MBttnText = App.Lang.Word(90000005);
        windowInfo.MBttnAction = () =>
        {
            App.Blocker.SetActive(true);
            onRetry.Invoke();
        };

        windowInfo.RBActive = true;
        windowInfo.RBttnText = App.Lang.Word(90000004);
        windowInfo.RBttnAction = () =>
        {
            App.Blocker.SetActive(true);
            ignoreIAPInit = true;
        };

        windowInfo.BackAction = () => 
        {
            App.ShowGameExitWindow(() => { showRetryConnectPopup(onRetry); });
        };
        windowInfo.WidthSize = 155;
        windowInfo.HeightSize = 100;

        App.RequestWaitBackkey = 0;
        App.ShowPopupWindow(windowInfo);
    }

    /// <summary>
    /// Users with Tutorial above 0 see the start button at once. Those above 200 also get a
    /// cross-promotion request once the loading curtain finishes. The intro then plays for 3.8
    /// seconds, counted by deltaTime, and the logo animation starts; 0.75 seconds later the button
    /// is shown for everyone.
    /// </summary>
    private IEnumerator StartIntroAnimation()
    {
        bind.InitGO.SetActive(false);

        yield return new WaitForSeconds(0.33f);

        if (App.UserProperty.Tutorial > 0)
        {
            bind.StartButton.gameObject.SetActive(true);

            App.LoadingCurtain.OnLoadFXComplete += () =>
            {
                if (App.UserProperty.Tutorial > 200)
                {
                    if (App.CrossPromotionMoreWindow.ReservedToShowOnTitle &&
                        App.IsLoadedCrossPromotion_MoreGame)
                        App.RequestCrossPromotionMoreGame();
                    else
                        App.RequestCrossPromotionOneGame();
                }                
            };
        }

        bind.BlackMask.gameObject.SetActive(false);
        bind.IntroAni.SetBool("StartIntro", true);
        App.Sound.Bgm.Change("Title", 0.00f, true);

        var elapsed = 0f;
        while (elapsed < 3.8f)
        {
            yield return null;
            elapsed += Time.deltaTime;
        }

        bind.LogoAni.SetBool("StartLogoIntro", true);

        yield return new WaitForSeconds(0.75f);
        bind.StartButton.gameObject.SetActive(true);
    }

    public override void OnApplicationWakeUp()
    {
    }

    public override void OnApplicationFocusOut()
    {
    }
}
