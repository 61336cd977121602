/*
 * Shows a window that promotes other games. Start waits for a country code, wires the buttons and
 * downloads a JSON list; each entry becomes a GameInfo keyed by app id, and downloadGameIconImage
 * then fetches the icons. Once every icon has arrived, isAllDownloadedIcons marks loading done,
 * makeCandidList filters entries by country and excludes this game, and checkInstalledGame marks
 * installed ones. ShowMoreGame shuffles the candidates into GameButtons and opens the window;
 * SelfHide closes it and restores touch and the banner. gameInfoDic, candidList and
 * isAllLoadedIcon carry state between these steps.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

public class UICrossPromotion_MoreGame : MonoBehaviour
{
    public CanvasScaler SelfCanvasScaler;
    public GameObject MoreGameWindow;
    public Image Background;
    public Button StartButton;
    public Button MoreButton;
    public Button Close;

    /// <summary>
    /// One slot per shown game; ShowMoreGame fills slot idx from candidList[idx].
    /// </summary>
    [SerializeField] public ButtonSet[] GameButtons;
    /// <summary>
    /// App ids that passed the country filter in makeCandidList; shuffled each time the window
    /// opens.
    /// </summary>
    List<string> candidList = new List<string>();
    /// <summary>
    /// Every parsed entry keyed by app id, including those later filtered out.
    /// </summary>
    Dictionary<string, GameInfo> gameInfoDic = new Dictionary<string, GameInfo>();

    /// <summary>
    /// Set once every GameInfo has an icon; further download passes then return at once.
    /// </summary>
    bool isAllLoadedIcon;
    const string jsonURL = "http://cdn.example/real_morelist/morelist.json";
    string countryISO;

    /// <summary>
    /// Filled from the JSON's pipe-separated DENY_APPID; empty until the list arrives.
    /// </summary>
    string[] DENY_APPID = new string[0];

    /// <summary>
    /// Set true once the network check passes; cleared by the RATE roll.
    /// </summary>
    public bool ReservedToShowOnTitle { get; private set; }

    /// <summary>
    /// True when the server's deny list names this game's own id.
    /// </summary>
    public bool IsZombieDenied {
        get {
            for(int i=0; i<DENY_APPID.Length; i++) {
                if (DENY_APPID[i] == selfGameID) {
                    return true;
                }
            }
            return false;
        }
    }

    // 후보군 있는지 체크
    public bool IsConditionAllGreen {
        // False when this game is denied; otherwise needs at least 12 candidates, and ShowMoreGame
        // reads one candidate per GameButtons slot.
        get {
            if (IsZombieDenied) {
                return false;
            }
            if (candidList.Count >= 12) {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// This game's id on the current platform, matched against DENY_APPID and skipped when building
    /// candidates.
    /// </summary>
    string selfGameID {
        get {
            return Application.platform == RuntimePlatform.IPhonePlayer ?
                "YOUR_APPSTORE_APP_ID" : "com.velrovo.zombie"; 
        }
    }

    IEnumerator Start()
    {
        // Without a network the component hides itself and requests nothing.
        if (!PhoneInfo.IsEnableNetwork) {
            SelfHide();
            yield break;
        }

        var app = App.Instance;
        app.IsLoadedCrossPromotion_MoreGame = false;
        ReservedToShowOnTitle = true;
        MoreGameWindow.SetActive(false);
        countryISO = app.GetNativeInfo.CountryISOCode.ToUpper();
        // The native layer may report the country later, so it is read again each frame.
        while (string.IsNullOrEmpty(countryISO))
        {
            yield return null;
            countryISO = app.GetNativeInfo.CountryISOCode.ToUpper();
        }
        // First().Repeat() subscribes again after each click, so every click is handled.
        Close.OnClickAsObservable().First().Repeat()
            .Subscribe(_ =>
            {
                SelfHide();
            });
        StartButton.OnClickAsObservable().First().Repeat()
            .Subscribe(_ =>
            {
                SelfHide();
            });
        MoreButton.OnClickAsObservable().First().Repeat()
            .Subscribe(_ =>
            {
                app.OpenVelrovoMoreGames();
            });
        try 
        {
            ObservableWWW
            .Get(jsonURL)
            .Subscribe(www =>
                {
                    // Keys are read by indexer and cast, so a missing key or a value of another
                    // type throws inside this callback.
                    var dic = (Dictionary<string, object>)MiniJSON.Json.Deserialize(www);
                    // DENY_APPID 목록
                    var deny_id = (string)dic["DENY_APPID"];
                    if (!string.IsNullOrEmpty(deny_id)) {
                        DENY_APPID = deny_id.Split('|');
                    }
                    // 등장할 비율을 조정한다.
                    var rate = Convert.ToDouble(dic["RATE"]) * 0.01;
                    // default state is Rate.Value: 0 == nothing to be shown
                    var randValue = (double)UnityEngine.Random.value;
                    // RATE is a percentage: RATE 30 gives rate 0.3, so a roll above 0.3, about 70%
                    // of the time, stops the window from showing on the title.
                    if (randValue > rate)
                    {
                        ReservedToShowOnTitle = false;
                    }
                    var list = (ICollection)dic["PACKAGE"];
                    var gameInfoList = (IList<object>)list;
                    for(int i=0; i<gameInfoList.Count; i++) {
                        var gameInfo = (Dictionary<string, object>)gameInfoList[i];
                        var aosAllowCountryCode = (string)gameInfo["AOS_ALLOW_CONTRY_CODE"];
                        var aosDenyCountryCode = (string)gameInfo["AOS_DENY_CONTRY_CODE"];
                        var iosAllowCountryCode = (string)gameInfo["IOS_ALLOW_CONTRY_CODE"];
                        var iosDenyCountryCode = (string)gameInfo["IOS_DENY_CONTRY_CODE"];
                        // iOS keys entries by store id and other platforms by package name; the
                        // same key is later passed to getLaunchIntentForPackage.
                        var appName = Application.platform == RuntimePlatform.IPhonePlayer ? 
                            (string)gameInfo["iOS_APPID"] : (string)gameInfo["AOS_PACKAGE"];
                        var marketURL = Application.platform == RuntimePlatform.IPhonePlayer ? 
                            string.Format("http://itunes.apple.com/app/id{0}?mt=8", appName) : 
                            string.Format("market://details?id={0}", appName);
                        // Splitting an empty country string gives one empty element, which
                        // IsAllowListEmpty and IsDenyListEmpty treat as no list. The icon URL gets
                        // ".png" appended.
                        var newGameInfo = new GameInfo() {
                            MarketURL = marketURL,
                            AllowCountryList = Application.platform == RuntimePlatform.IPhonePlayer ? 
                                iosAllowCountryCode.Split('|') : aosAllowCountryCode.Split('|'),
                            DenyCountryList = Application.platform == RuntimePlatform.IPhonePlayer ? 
                                iosDenyCountryCode.Split('|') : aosDenyCountryCode.Split('|'),
                            IconDownloadURL = (string)gameInfo["IMG_URL"] + ".png"
                        };
                        // Add throws if two entries share an app id.
                        gameInfoDic.Add(appName, newGameInfo);
                    }

                    // Icons are requested only after the whole list is parsed.
                    downloadGameIconImage();

                }).AddTo(gameObject);
        } catch {
            
        }
    }

    /// <summary>
    /// Requests every missing icon; a failed request reruns this method after one second, and that
    /// pass skips icons already set.
    /// </summary>
    void downloadGameIconImage()
    {
        if (isAllLoadedIcon) {
            return;
        }

        foreach(var newGameInfo in gameInfoDic)
        {
            if(newGameInfo.Value.Icon == null)
            {
                // Entries skipped while offline keep a null icon, so isAllDownloadedIcons keeps
                // returning false.
                if (!PhoneInfo.IsEnableNetwork) {
                    continue;
                }
                ObservableWWW
                    .GetWWW(newGameInfo.Value.IconDownloadURL)
                    .Select(img => Sprite.Create(img.texture, 
                        new Rect(0, 0, 162, 162), Vector2.zero))
                    .Subscribe(spr => 
                        {
                            gameInfoDic[newGameInfo.Key].Icon = spr;
                            // Each finished icon rechecks the whole set, and only the last one
                            // completes loading.
                            isAllDownloadedIcons();
                        }, e => {
                            Invoke("downloadGameIconImage", 1f);
                        }
                    ).AddTo(gameObject);
            }
        }
    }

    #region is???

    /// <summary>
    /// Returns false while any icon is missing; when all are present it marks loading done and
    /// builds the candidate list before returning true.
    /// </summary>
    bool isAllDownloadedIcons()
    {
        foreach(var gameInfo in gameInfoDic.Values) {
            if (gameInfo.Icon == null) {
                isAllLoadedIcon = false;
                return false;
            }
        }
        isAllLoadedIcon = true;
        App.Instance.IsLoadedCrossPromotion_MoreGame = true;
        makeCandidList();
        return true;
    }

    #endregion

    public void ShowMoreGame() // 외부에서 타이틀화면에서 나갈때 호출된다
    {
        // The banner is hidden while the window is up; SelfHide shows it again.
        if (App.Instance.ADs.IsBannerLoaded) {
            App.Instance.ADs.Banner.Hide();
        }

        // 18:9 screens scale by width (0), all others by height (1).
        if (PhoneInfo.ScreenType == eScreenType.Wide18_9)
        {
            SelfCanvasScaler.matchWidthOrHeight = 0f;
        } else
        {
            SelfCanvasScaler.matchWidthOrHeight = 1f;
        }

        // Ordering by a fresh random value per element shuffles the candidates.
        candidList = candidList.OrderBy(s => UnityEngine.Random.value).ToList();
        for (int idx = 0; idx < GameButtons.Length; idx++)
        {
            // candidList needs at least GameButtons.Length entries, or this index throws.
            string appName = candidList[idx];
            GameButtons[idx].GoMarketButton.image.sprite = gameInfoDic[appName].Icon;
            // Old listeners are cleared because the same slots are reassigned each time the window
            // opens.
            GameButtons[idx].GoMarketButton.onClick.RemoveAllListeners();
            GameButtons[idx].GoMarketButton.onClick.AddListener(() =>
            {
                Application.OpenURL(gameInfoDic[appName].MarketURL);
            });

            // Installed games get the check mark and the disabled tint; only the tint changes, and
            // the store listener stays attached.
            if (gameInfoDic[appName].IsInstalled == true)
            {
                GameButtons[idx].GotItObj.SetActive(true);
                GameButtons[idx].GoMarketButton.image.color = GameButtons[idx].GoMarketButton.colors.disabledColor;
            }
            else
            {
                GameButtons[idx].GotItObj.SetActive(false);
                GameButtons[idx].GoMarketButton.image.color = GameButtons[idx].GoMarketButton.colors.normalColor;
            }
        }

        App.Instance.IsShowingCrossPromotion = true;
        App.Instance.IsLoadedCrossPromotion_MoreGame = true;
        gameObject.SetActive(true);
        MoreGameWindow.SetActive(true);
        App.Instance.SetZombieDisableTouch();
    }

    /// <summary>
    /// Appends games whose country lists accept countryISO and that are not this game, then checks
    /// which of them are installed.
    /// </summary>
    void makeCandidList()
    {
        // With the country "EMPTY", only games that have neither an allow list nor a deny list go
        // on to the checks below.
        var empty = countryISO.Equals("EMPTY");

        foreach (var singleGame in gameInfoDic)
        {
            var denyList = singleGame.Value.DenyCountryList;
            var allowList = singleGame.Value.AllowCountryList;

            bool isAcceptable = true; // 후보에 올릴 것인가?

            if (empty)
            {
                if (!singleGame.Value.IsDenyListEmpty || !singleGame.Value.IsAllowListEmpty)
                {
                    continue;
                }
            } // 수상하지만 empty를 체크했다.

            // deny || allow
            if (!singleGame.Value.IsDenyListEmpty)
            {
                for (int ibr = 0; ibr < denyList.Length; ibr++)
                {
                    // List entries are upper-cased at each comparison; countryISO was upper-cased
                    // when it was read.
                    if (countryISO.Equals(denyList[ibr].ToUpper()))
                    {
                        isAcceptable = false;
                        break;
                    }
                }
            } // not empty DenyList?

            // A non-empty allow list must also contain the country. For example, country KR with
            // deny JP|CN and allow KR|US passes, but allow US alone rejects it.
            if (isAcceptable == true && !singleGame.Value.IsAllowListEmpty)
            {
                bool isAllowable = false;
                for (int ibr = 0; ibr < allowList.Length; ibr++)
                {
                    if (countryISO.Equals(allowList[ibr].ToUpper()))
                    {
                        isAllowable = true;
                        break;
                    }
                }
                isAcceptable = isAllowable;
            } // not empty AllowList?

            // 자기 자신은 항상 제외
            if (singleGame.Key == selfGameID)
            {
                continue;
            }

            if (isAcceptable)
            {
                candidList.Add(singleGame.Key);
            }
        }

        checkInstalledGame();
    }

    // NOTE: 이미 후보군에 든 썸네일에 대해, 해당 게임을 다운로드해 실행가능한가,실행스킴을 체크한다
    void checkInstalledGame()
    {
        // Asks Android's PackageManager about each candidate; a non-null launch intent means the
        // package is installed.
        foreach (string gameApp in candidList)
        {
            using (var unityPlayerAJC = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (var currentActivityAJO = unityPlayerAJC.GetStatic<AndroidJavaObject>("currentActivity"))
            using (var packageJO = currentActivityAJO.Call<AndroidJavaObject>("getPackageManager"))
            {
                AndroidJavaObject getLaunchIntent = null;
                try
                {
                    // An exception here is swallowed, and the game counts as not installed.
                    getLaunchIntent = packageJO.Call<AndroidJavaObject>("getLaunchIntentForPackage", gameApp);                                    
                } catch { }

                if (getLaunchIntent != null)
                {
                    gameInfoDic[gameApp].IsInstalled = true;
                    getLaunchIntent.Dispose();
                } else
                {
                    gameInfoDic[gameApp].IsInstalled = false;
                }
            }
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // Going to the background while active hides the window; every other pause or resume event
        // rechecks which games are installed.
        if(gameObject.activeSelf && pauseStatus) { // goto background
            SelfHide();
        } else { // goto foreground
            checkInstalledGame();
        }
    }

    /// <summary>
    /// Undoes ShowMoreGame: restores touch, clears the showing flag only if the window was open,
    /// deactivates both objects and shows a loaded banner again.
    /// </summary>
    public void SelfHide()
    {
        App.Instance.SetZombieEnableTouch();
        if (MoreGameWindow.activeSelf) {
            App.Instance.IsShowingCrossPromotion = false;
        }
        MoreGameWindow.SetActive(false);
        gameObject.SetActive(false);

        if (App.Instance.ADs.IsBannerLoaded) {
            App.Instance.ADs.Banner.Show();
        }
    }

    /// <summary>
    /// One slot set up in the Inspector: the store button, its parent, and the object shown for an
    /// installed game.
    /// </summary>
    [System.Serializable]
    public class ButtonSet
    {
        public GameObject ParentObj;
        public Button GoMarketButton;
        public GameObject GotItObj;
    }

    /// <summary>
    /// One parsed promotion entry; Icon stays null until it is downloaded, and checkInstalledGame
    /// sets IsInstalled.
    /// </summary>
    class GameInfo
    {
        public Sprite Icon;
        public string MarketURL;
        public bool IsInstalled;
        public string IconDownloadURL;

        public string[] AllowCountryList;
        public string[] DenyCountryList;

        public bool IsAllowListEmpty
        {
            get
            {
                // True only for the single empty element that comes from splitting an empty
                // string, since "".Split('|') yields one empty string.
                if (AllowCountryList.Length == 1
                    && string.IsNullOrEmpty(AllowCountryList[0]))
                {
                    return true;
                }
                return false;
            }
        }
        public bool IsDenyListEmpty
        {
            get
            {
                // Same rule as IsAllowListEmpty, applied to the deny list.
                if (DenyCountryList.Length == 1
                    && string.IsNullOrEmpty(DenyCountryList[0]))
                {
                    return true;
                }
                return false;
            }
        }
    }
}
