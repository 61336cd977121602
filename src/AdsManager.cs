/*
 * Loads and shows banner, rewarded-video and interstitial ads, and turns the ad SDK's events into
 * flags that coroutines poll each frame. Initialize caches the rewarded-video singleton, hooks its
 * events and starts the first rewarded and interstitial loads. InitializeBannerAd is a coroutine
 * that builds the top banner and waits up to 10 seconds for a result. ShowRewardAD and
 * ShowInterstitialAd mute sound effects and start coroutines that show the ad, wait for its open
 * and close events, restore the volume and report through a callback. Failed loads request again
 * on timers: the rewarded delay depends on a static fail count, and interstitial requests are
 * spaced at least 7 seconds apart.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using UnityEngine;

public class ADsManager : MonoBehaviour
{
    public const string test_banner_id = "ca-app-pub-3940256099942544/6300978111";
    public const string test_rewardbased_id = "ca-app-pub-3940256099942544/5224354917";
    public const string test_interstitial_id = "ca-app-pub-3940256099942544/1033173712";

    public const string android_banner_id = "YOUR_ANDROID_BANNER_AD_UNIT_ID";
    public const string android_interstitial_id = "YOUR_ANDROID_INTERSTITIAL_AD_UNIT_ID";
    public const string android_rewardbased_id = "YOUR_ANDROID_REWARDED_AD_UNIT_ID";

    public bool IsBannerLoaded;
    /// <summary>
    /// Said from each banner's loaded callback; outside code reaches it through OnLoadBanner.
    /// </summary>
    private Broadcaster.MIC onLoadBanner = new Broadcaster.MIC();
    public bool IsBannerFailedtoLoad = false;
    /// <summary>
    /// Reset to false for every new BannerView, so the loaded and failed handlers are attached once
    /// to each banner.
    /// </summary>
    public bool IsRegistedCallBack = false;

    private List<string> TestDeviceList = new List<string>()
    {
        "TEST_DEVICE_ID_1",
        "TEST_DEVICE_ID_2",
        "TEST_DEVICE_ID_3",
        "TEST_DEVICE_ID_4",
        "TEST_DEVICE_ID_5",
    };

    public GoogleMobileAds.Api.BannerView Banner
    {
        get { return banner; }
    }

    public Broadcaster OnLoadBanner
    {
        get { return onLoadBanner.Broadcaster; }
    }

    public bool IsBannerInitialized
    {
        get { return bannerADInitialized; }
    }

    /// <summary>
    /// Reads whichever InterstitialAd the last request created, since each request replaces the
    /// field.
    /// </summary>
    public bool IsInterstitialADLoaded
    {
        get { return interstitialAd.IsLoaded(); }
    }

    private DateTime lastRequestedTimeRewardAD;
    private DateTime lastRequestedTimeInterstitialAD;

    private RewardBasedVideoAd rewardBasedAd;
    private InterstitialAd interstitialAd;
    private BannerView banner;

    /// <summary>
    /// Static count of recent rewarded-load failures, kept between 0 and 3. Each failure adds one
    /// and each successful load takes one away. ShowRewardBasedAd reads 0 as "no failure reported
    /// yet" and 2 or more as a network error.
    /// </summary>
    private static int loadFailCount = 0;
    private static float minADPrepareTime = 4f;

    private bool bannerADInitialized = false;
    private bool ADInitialized = false;

    /// <summary>
    /// Every request method picks the test unit id instead of the platform id when this is true.
    /// </summary>
    private bool isInTest = false;
    /// <summary>
    /// isOpenAD is true between the rewarded ad's open and close events. isReserved is true from
    /// Show until the open event.
    /// </summary>
    private bool isOpenAD = false;
    private bool isReserved = false;
    private int errorCode = (int)eAdsPlayResult.NoAd;
    /// <summary>
    /// Set by the rewarded callback, or by the iPhone leave-application path, and read once the ad
    /// has closed.
    /// </summary>
    private bool receiveRewardEvent = false;        // 보상을 넣어줄 이벤트가 들어 왔는가?

    public bool IsInInterstitialProcess = false;
    private bool isInterADOpen = false;
    private bool isInterADReserved = false;

    /// <summary>
    /// The early return keeps repeated calls from adding a second set of handlers to the shared
    /// RewardBasedVideoAd instance.
    /// </summary>
    public void Initialize()
    {
        if (ADInitialized)
        {
            return;
        }

        //Cache the RewardBasedVideoAd instance.
        rewardBasedAd = RewardBasedVideoAd.Instance;

        // Called when the video has a reward.
        rewardBasedAd.OnAdRewarded += this.HandleRewardBasedAdRewarded;
        // Called when the ad is closed.
        rewardBasedAd.OnAdClosed += this.HandleRewardBasedAdClosed;
        // Called when the ad click caused the user to leave the application.
        rewardBasedAd.OnAdLeavingApplication += this.HandleRewardBasedLeaveApplication;
        rewardBasedAd.OnAdLoaded += this.OnLoadedRewardAD;
        rewardBasedAd.OnAdOpening += this.OnOpenRewardAD;
        rewardBasedAd.OnAdStarted += this.OnStartRewardAD;
        rewardBasedAd.OnAdFailedToLoad += this.OnLoadFailRewardAD;

        // Both formats start loading at once, so an ad may be ready by the first show.
        this.RequestRewardBasedAd();

        this.RequestInterstitialAd();

        ADInitialized = true;
    }

    /// <summary>
    /// Returns at once if a banner has already loaded. Otherwise it makes a new banner and polls
    /// until the load or fail callback sets its flag. bannerADInitialized is set only on a load; a
    /// failure or the 10 second timeout leaves it false, so a later call builds a fresh banner.
    /// </summary>
    public IEnumerator InitializeBannerAd()
    {
        if (bannerADInitialized)
        {
            yield break;
        }

        if (IsBannerLoaded)
        {
            yield break;
        }

        // Create a 320x50 banner at the top of the screen.
        string adUnitId = string.Empty;

        adUnitId = android_banner_id;

        if (isInTest == true)
            adUnitId = test_banner_id;

        // A banner left from a failed load is destroyed before a new one replaces it; the new one
        // gets its own callbacks and a fresh failed flag.
        if (banner != null)
            banner.Destroy();
        banner = new BannerView(adUnitId, AdSize.Banner, AdPosition.Top);
        IsRegistedCallBack = false;
        IsBannerFailedtoLoad = false;
        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();

        // Load the banner with the request.
        banner.LoadAd(request);

        if (IsRegistedCallBack == false)
        {
            banner.OnAdLoaded += delegate (object sender, EventArgs args) { IsBannerLoaded = true; onLoadBanner.Say(); };
            banner.OnAdFailedToLoad += delegate (object sender, AdFailedToLoadEventArgs args) { IsBannerFailedtoLoad = true; };
            IsRegistedCallBack = true;
        }


        var elapsed = 0f;
        // Polled once per frame and timed by deltaTime. At 60 fps that is about 600 frames before
        // the 10 second cut-off.
        while (IsBannerLoaded == false && IsBannerFailedtoLoad == false)
        {
            yield return null;
            elapsed += Time.deltaTime;

            // 10초 지나도록, 처리가 되지 않는다.
            if (elapsed >= 10f)
            {
                break;
            }
        }

        if (IsBannerLoaded)
        {
            bannerADInitialized = true;
        }
    }

    /// <summary>
    /// Clears the per-show flags before the coroutine starts, so values left from the previous ad
    /// can't count. Sound effects stay muted until ShowRewardBasedAd restores them, which it does
    /// on each of its exit paths.
    /// </summary>
    public void ShowRewardAD(Action<int> onError)
    {
        isOpenAD = false;
        isReserved = false;
        errorCode = (int)eAdsPlayResult.NoAd;
        receiveRewardEvent = false;

        App.Instance.Sound.Fx.Volumn = 0f;

        StartCoroutine(ShowRewardBasedAd(onError));
    }

    /// <summary>
    /// Waits half a second, then, if no ad is ready, waits for either a load or the first reported
    /// failure. If nothing has loaded by then, it reports NetworkError when loadFailCount is 2 or
    /// more and NoAd otherwise. For example, a single failure gives count 1 and NoAd. If the count
    /// was already above zero, the wait ends at once.
    /// </summary>
    public IEnumerator ShowRewardBasedAd(System.Action<int> next)
    {
        yield return new WaitForSeconds(0.5f);

        if (rewardBasedAd.IsLoaded() == false)
        {
            while (loadFailCount == 0 && rewardBasedAd.IsLoaded() == false)
                yield return null;

            if (rewardBasedAd.IsLoaded() == false)
            {
                App.Instance.Sound.Fx.Volumn = 1f;
                if (loadFailCount >= 2)
                {
                    errorCode = (int)eAdsPlayResult.NetworkError;
                    next(errorCode);
                    yield break;
                }
                else
                {
                    errorCode = (int)eAdsPlayResult.NoAd;
                    next(errorCode);
                    yield break;
                }
            }
        }

        PlayRewardAD();

        // Waits for the open event first, then for the close event. An ad that has not opened
        // within 10 seconds is given up, with no reward.
        var elapsed = 0f;
        // OnOpenRewardAD clears isReserved, which ends this wait.
        while (isReserved && elapsed < 10f)
        {
            yield return null;
            elapsed += Time.deltaTime;
        }

        // HandleRewardBasedAdClosed clears isOpenAD, directly or through the iPhone
        // leave-application path.
        while (isOpenAD)
        {
            yield return null;
        }

        yield return new WaitForSeconds(0.25f);

        // Success is reported only if a reward event arrived before the close, plus a 0.25 second
        // grace period; an ad that never opened counts as no ad.
        errorCode = (receiveRewardEvent) ? (int)eAdsPlayResult.Success : (isReserved ? (int)eAdsPlayResult.NoAd : (int)eAdsPlayResult.Unknown);

        App.Instance.Sound.Fx.Volumn = 1f;
        next(errorCode);
    }

    /// <summary>
    /// Takes one off the fail count, never going below zero. A count of 3 needs three successful
    /// loads to return to 0.
    /// </summary>
    private void OnLoadedRewardAD(object sender, EventArgs args)
    {
        loadFailCount--;
        loadFailCount = (loadFailCount < 0) ? 0 : loadFailCount;
    }

    private void PlayRewardAD()
    {
        // Set before Show so the open event, which clears it, can't arrive first.
        isReserved = true;

        App.Instance.Sound.Bgm.Pause();
        rewardBasedAd.Show();
    }

    private void OnOpenRewardAD(object sender, System.EventArgs args)
    {
        App.Instance.PauseApp();

        isOpenAD = true;
        isReserved = false;
    }

    private void OnStartRewardAD(object sender, System.EventArgs args)
    {

    }

    /// <summary>
    /// Failures 1 and 2 retry after 0.5 seconds. The third failure, clamped at 3, waits 3600
    /// seconds. Invoke finds the method by its name string, so renaming RequestRewardBasedAd breaks
    /// the retry without a compile error.
    /// </summary>
    private void OnLoadFailRewardAD(object sender, AdFailedToLoadEventArgs args)
    {
        loadFailCount++;
        loadFailCount = (loadFailCount > 3) ? 3 : loadFailCount;
        if (loadFailCount < 3)
        {
            // 0.5초 뒤에 다시 로딩을 시도한다.
            Invoke("RequestRewardBasedAd", 0.5f);
        }
        else
        {
            // 1시간 뒤에 다시 로딩을 시도한다
            Invoke("RequestRewardBasedAd", 60 * 60 * 1);
        }
    }

    public void HandleRewardBasedAdRewarded(object sender, EventArgs args)
    {
        receiveRewardEvent = true;
    }

    /// <summary>
    /// Resumes the app, ends the coroutine's close wait and starts loading the next rewarded ad at
    /// once.
    /// </summary>
    public void HandleRewardBasedAdClosed(object sender, EventArgs args)
    {
        App.Instance.ResumeApp();

        isOpenAD = false;
        RequestRewardBasedAd();
    }

    /// <summary>
    /// Acts only on iPhone, where leaving the app counts as closing the ad. With the
    /// "GADMAdapterUnity" mediation adapter it also counts as a reward.
    /// </summary>
    public void HandleRewardBasedLeaveApplication(object sender, System.EventArgs args)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if ("GADMAdapterUnity" == rewardBasedAd.MediationAdapterClassName())
            {
                receiveRewardEvent = true;
            }

            HandleRewardBasedAdClosed(sender, args);
        }
    }

    private void RequestRewardBasedAd()
    {
        string adUnitId = string.Empty;
        adUnitId = android_rewardbased_id;

        if (isInTest == true)
            adUnitId = test_rewardbased_id;

        AdRequest request = new AdRequest.Builder().Build();
        rewardBasedAd.LoadAd(request, adUnitId);
        lastRequestedTimeRewardAD = App.Instance.CurrentTime;
    }

    /// <summary>
    /// Before the first request, the last-request time is the default DateTime, so the gap is huge
    /// and loading goes ahead. A call within 7 seconds of the last request reschedules itself
    /// instead. For example, a failure 2 seconds after a request runs again at 9 seconds, when the
    /// gap is 9 seconds and passes.
    /// </summary>
    private void RequestInterstitialAd()
    {
        // 마지막으로 AD 요청을 한 이후, 최소 7초 이상이 지나지 않으면, 요청하지 않는다.
        if ((App.Instance.CurrentTime - lastRequestedTimeInterstitialAD).TotalSeconds < 7d)
        {
            Invoke("RequestInterstitialAd", 7f);
            return;
        }

        string adUnitId = string.Empty;

        adUnitId = android_interstitial_id;

        if (isInTest == true)
            adUnitId = test_interstitial_id;

        // Initialize an InterstitialAd.
        interstitialAd = new InterstitialAd(adUnitId);
        interstitialAd.OnAdClosed += HandleInterstitialAdClosed;
        interstitialAd.OnAdLoaded += HandleInterstitialAdLoaded;
        interstitialAd.OnAdFailedToLoad += HandleInterstitialAdFailedToLoad;
        interstitialAd.OnAdOpening += HandleInterstitialAdOpen;

        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();
        // Load the interstitial with the request.
        interstitialAd.LoadAd(request);

        lastRequestedTimeInterstitialAD = App.Instance.CurrentTime;
    }

    /// <summary>
    /// Marks the interstitial process as running and clears the open and reserved flags before the
    /// coroutine sets them.
    /// </summary>
    public void ShowInterstitialAd(Action onClosed)
    {
        IsInInterstitialProcess = true;
        isInterADOpen = false;
        isInterADReserved = false;

        App.Instance.Sound.Fx.Volumn = 0f;
        StartCoroutine(ShowInterstitialAdEvent(onClosed));
    }

    /// <summary>
    /// Shows a black mask outside the editor, then waits for the open event and after that for the
    /// close event. The open wait has no time limit, so onClosed runs only after the SDK reports
    /// both events.
    /// </summary>
    public IEnumerator ShowInterstitialAdEvent(Action onClosed)
    {
        isInterADReserved = true;

        if (Application.isEditor == false)
        {
            App.Instance.BlackMask.SetActive(true);
        }

        interstitialAd.Show();

        while (isInterADReserved)
        {
            yield return null;
        }

        while (isInterADOpen)
        {
            yield return null;
        }

        if (Application.isEditor == false)
        {
            App.Instance.BlackMask.SetActive(false);
        }

        // Stored as the time this interstitial was last seen, after it has closed.
        App.Instance.LastSeenInterstitialADTime = App.Instance.CurrentTime;
        IsInInterstitialProcess = false;

        App.Instance.Sound.Fx.Volumn = 1f;

        onClosed();
    }

    public void HandleInterstitialAdLoaded(object sender, System.EventArgs args)
    {

    }

    public void HandleInterstitialAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        // Failed loads are requested again at once. The 7 second limit in RequestInterstitialAd
        // keeps this from looping fast. The failed ad is destroyed before the new request
        // replaces the interstitialAd field.
        interstitialAd.Destroy();
        RequestInterstitialAd();
    }

    public void HandleInterstitialAdOpen(object sender, System.EventArgs args)
    {
        isInterADReserved = false;
        isInterADOpen = true;
        App.Instance.PauseApp();
    }

    /// <summary>
    /// Clears the open flag to end the coroutine's close wait, destroys the shown ad and requests
    /// the next one. The 7 second spacing in RequestInterstitialAd may delay that request.
    /// </summary>
    public void HandleInterstitialAdClosed(object sender, System.EventArgs args)
    {
        isInterADOpen = false;
        App.Instance.ResumeApp();

        interstitialAd.Destroy();

        RequestInterstitialAd();
    }

    /// <summary>
    /// Checks the device's PhoneInfo.UID against the fixed list.
    /// </summary>
    public bool IsTestDevice()
    {
        return TestDeviceList.Contains(PhoneInfo.UID);
    }

}
