/*
 * Runs the options screen. While the window is open, each button click toggles or cycles a setting
 * in App.UserProperty, applies it right away (audio, frame rate, screen sleep, push consent) and
 * then calls SpriteColorInitialize to repaint the buttons from that stored state. OpenWindow
 * subscribes one handler per button and keeps each subscription in cancelers. OnDisable disposes
 * them, so OpenWindow must run again before clicks work again. The language button only changes
 * PhoneInfo.Language; App.ChangeLanguage runs once, on disable, and only if the value differs from
 * the one captured in OnEnable.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;

public class UIOption : MonoBehaviour
{
    private App App;

    public Button BackgroundBttn;
    public Button BGM;
    public Button SFX;
    public Button ChangeLang;
    public Text LangText;
    public Button EnergySave;
    public Text SaveLevelText;
    public Button Sleep;
    public Button PushNotice;

    public Button Facebook;
    public Button NewGame;
    public Button Ask;
    public Button CloudUp;
    public Button CloudDown;
    public Button Support;
    public Text UserID;

    public UINewGame NewGamePopup;
    public Button RestorePurchase;

    /// <summary>
    /// Language at the moment the window became enabled; OnDisable compares against it to decide
    /// whether App.ChangeLanguage must run.
    /// </summary>
    private eLang beforeLang;

    private UIOptionCloudPopup CloudPopup;
    private UIOptionSupportPopup SupportPopup;

    /// <summary>
    /// Every click subscription made by OpenWindow, disposed together in OnDisable.
    /// </summary>
    List<IDisposable> cancelers = new List<IDisposable>();

    /// <summary>
    /// Runs before OnEnable. It caches App.Instance, which every handler and SpriteColorInitialize
    /// read, and creates the popup builders that the cloud and support handlers use.
    /// </summary>
    private void Awake()
    {
        App = App.Instance;
        LangText.text = App.LanguageWord[PhoneInfo.Language];

        // Registered with AddListener rather than through cancelers, so this listener stays
        // attached for the object's whole lifetime.
        Facebook.onClick.AddListener(() => { Application.OpenURL("https://www.facebook.com/velrovoplayen"); });

        CloudPopup = new UIOptionCloudPopup();
        SupportPopup = new UIOptionSupportPopup();
    }

    /// <summary>
    /// Each call adds a new set of handlers to cancelers, and they stay live until OnDisable
    /// disposes them.
    /// </summary>
    public void OpenWindow()
    {
        LangText.text = App.LanguageWord[PhoneInfo.Language];

        // First().Repeat() takes one click, completes and resubscribes, so every click reaches the
        // handler until the subscription is disposed.
        var SFXDis = SFX.OnClickAsObservable().First().Repeat().Subscribe(sfx =>
        {
            App.UserProperty.SFX = !App.UserProperty.SFX;
            if (App.UserProperty.SFX == true)
            {
                App.Sound.Fx.Play(eSFXType.UI, "UI_TurnOn");
            }
            SpriteColorInitialize();
        });
        cancelers.Add(SFXDis);

        var BGMDis = BGM.OnClickAsObservable().First().Repeat().Subscribe(mu =>
        {
            // Turning off pauses the music before the off sound plays; turning on switches the
            // track to Lobby before resuming, whatever was playing earlier.
            if (App.UserProperty.BGM == true)
            {
                App.Sound.Bgm.Pause();
                App.Sound.Fx.Play(eSFXType.UI, "UI_TurnOff");
                App.UserProperty.BGM = false;
            }
            else
            {
                App.UserProperty.BGM = true;
                App.Sound.Bgm.Change("Lobby");
                App.Sound.Bgm.Resume();
                App.Sound.Fx.Play(eSFXType.UI, "UI_TurnOn");
            }
            SpriteColorInitialize();
        });
        cancelers.Add(BGMDis);

        // Read once per OpenWindow. The cycle relies on eLang values running from 0 up to this
        // count minus one, in step with the keys of LanguageWord.
        int langCount = App.LanguageWord.Count;
        var langDis = ChangeLang.OnClickAsObservable().First().Repeat().Subscribe(lng =>
        {
            int currLang = (int)PhoneInfo.Language;

            // Steps to the next language and wraps: with 3 entries, index 2 becomes 3, which is
            // not below 3, so it goes back to 0.
            currLang++;
            if (currLang >= langCount)
            {
                currLang = 0;
            }

            eLang nextLang = (eLang)currLang;
            // Only the phone-level setting and the label change here; the rest of the app is
            // switched in OnDisable.
            PhoneInfo.Language = nextLang;
            LangText.text = App.LanguageWord[nextLang];
            App.Sound.Fx.Play(eSFXType.UI, "UI_TurnOn");
        });
        cancelers.Add(langDis);

        var energyDis = EnergySave.OnClickAsObservable().First().Repeat().Subscribe(en =>
        {
            // Cycles the level downward 3, 2, 1, then back to 3: at 1 the decrement gives 0, which
            // is reset to 3 and selects 60 fps.
            App.UserProperty.EnergySave--;

            if (App.UserProperty.EnergySave == 0)
            {
                App.UserProperty.EnergySave = 3;
            }

            // Each level maps to a target frame rate: 3 to 60, 2 to 30, 1 to 15.
            if (App.UserProperty.EnergySave == 3)
            {
                App.Sound.Fx.Play(eSFXType.UI, "UI_TurnOn");
                Application.targetFrameRate = 60;
            }
            else if (App.UserProperty.EnergySave == 2)
            {
                App.Sound.Fx.Play(eSFXType.UI, "UI_TurnOn");
                Application.targetFrameRate = 30;
            }
            else if (App.UserProperty.EnergySave == 1)
            {
                App.Sound.Fx.Play(eSFXType.UI, "UI_TurnOn");
                Application.targetFrameRate = 15;
            }

            SpriteColorInitialize();
        });
        cancelers.Add(energyDis);

        var SleepDis = Sleep.OnClickAsObservable().First().Repeat().Subscribe(en =>
        {
            App.UserProperty.PreventSleep = !App.UserProperty.PreventSleep;

            if (App.UserProperty.PreventSleep)
            {
                App.Sound.Fx.Play(eSFXType.UI, "UI_TurnOn");
                Screen.sleepTimeout = SleepTimeout.NeverSleep;
            }
            else
            {
                App.Sound.Fx.Play(eSFXType.UI, "UI_TurnOff");
                Screen.sleepTimeout = SleepTimeout.SystemSetting;
            }

            SpriteColorInitialize();
        });
        cancelers.Add(SleepDis);

        var pushDis = PushNotice.OnClickAsObservable().First().Repeat().Subscribe(en =>
        {
            App.UserProperty.PushNotice = !App.UserProperty.PushNotice;

            if( App.UserProperty.PushNotice )
            {
                App.Sound.Fx.Play(eSFXType.UI, "UI_TurnOn");
            }
            else
            {
                App.Sound.Fx.Play(eSFXType.UI, "UI_TurnOff");
            }

			App.ShowPushConsentResult(); 

            SpriteColorInitialize();
        });
        cancelers.Add(pushDis);

        var askDis = Ask.OnClickAsObservable().First().Repeat().Subscribe(en =>
        {
            // Picks the help page by the language the app is currently using, Korean versus every
            // other.
            if( App.Lang.Current == eLang.KR )
            {
                Application.OpenURL("https://velrovo.zendesk.com/hc/ko");
            }
            else
            {
                Application.OpenURL("https://velrovo.zendesk.com/hc/en-us");
            }

            SpriteColorInitialize();
        });
        cancelers.Add(askDis);

        var cloudUpDis = CloudUp.OnClickAsObservable().First().Repeat().Subscribe(en =>
        {
            // CheckSameGameID shows its own mismatch popup and returns false, so the upload
            // confirmation appears only when the device ID equals the stored one.
            if (CloudPopup.CheckSameGameID())
                App.ShowPopupWindow(CloudPopup.GetPopupFirstCloudUpload());

            SpriteColorInitialize();
        });
        cancelers.Add(cloudUpDis);

        var cloudDownDis = CloudDown.OnClickAsObservable().First().Repeat().Subscribe(en =>
        {
            App.ShowPopupWindow(CloudPopup.GetPopupFirstCloudDownload());

            SpriteColorInitialize();
        });
        cancelers.Add(cloudDownDis);

        // Support and new-game clicks open popups without repainting the buttons.
        var supportDis = Support.OnClickAsObservable().First().Repeat().Subscribe(en =>
        {
            App.ShowPopupWindow(SupportPopup.GetPopupSupport());
        });
        cancelers.Add(supportDis);


        var newGameDis = NewGame.OnClickAsObservable().First().Repeat().Subscribe(en =>
        {
            NewGamePopup.OpenWindow();
        });
        cancelers.Add(newGameDis);
    }

    /// <summary>
    /// Repaints buttons from App.UserProperty, using each button's ColorBlock colors as on and off
    /// tints. It changes no setting, so handlers call it after every change.
    /// </summary>
    public void SpriteColorInitialize()
    {
        if (App.UserProperty.SFX == true) { SFX.image.color = SFX.colors.normalColor; }
        else { SFX.image.color = SFX.colors.disabledColor; }

        if (App.UserProperty.BGM == true) { BGM.image.color = BGM.colors.normalColor; }
        else { BGM.image.color = BGM.colors.disabledColor; }

        // The three levels use three tints (normal, pressed, disabled) and fill the localized
        // label format with the level text; a value outside 1 to 3 leaves both untouched.
        if (App.UserProperty.EnergySave == 3) { EnergySave.image.color = EnergySave.colors.normalColor; SaveLevelText.text = string.Format(App.Lang.Word(600030), "Lv 3"); }
        else if (App.UserProperty.EnergySave == 2) { EnergySave.image.color = EnergySave.colors.pressedColor; SaveLevelText.text = string.Format(App.Lang.Word(600030), "Lv 2"); }
        else if (App.UserProperty.EnergySave == 1) { EnergySave.image.color = EnergySave.colors.disabledColor; SaveLevelText.text = string.Format(App.Lang.Word(600030), "Lv 1"); }

        if (App.UserProperty.PreventSleep) { Sleep.image.color = Sleep.colors.normalColor; }
        else { Sleep.image.color = Sleep.colors.disabledColor; }

        if (App.UserProperty.PushNotice) { PushNotice.image.color = PushNotice.colors.normalColor; }
        else { PushNotice.image.color = PushNotice.colors.disabledColor; }

        ChangeLang.image.color = ChangeLang.colors.normalColor;
        Facebook.image.color = Facebook.colors.normalColor;
        Ask.image.color = Ask.colors.normalColor;


        // Cloud buttons are interactive only with a network, a connected game service and a
        // non-empty device user ID. Otherwise they are disabled and tinted as disabled.
        if (PhoneInfo.IsEnableNetwork && App.GameServiceMgr.IsConnected && !string.IsNullOrEmpty(PhoneInfo.UserID))
        {
            CloudUp.enabled = true;
            CloudDown.enabled = true;

            CloudUp.image.color = CloudUp.colors.normalColor;
            CloudDown.image.color = CloudDown.colors.normalColor;
        }
        else
        {
            CloudUp.enabled = false;
            CloudDown.enabled = false;

            CloudUp.image.color = CloudUp.colors.disabledColor;
            CloudDown.image.color = CloudDown.colors.disabledColor;
        }
    }

    private void OnEnable()
    {
        // Captured here, before any click can change it.
        beforeLang = PhoneInfo.Language;

        RestorePurchase.gameObject.SetActive(false);//iOS에서 쓰는 것인데 구글플레이 출시버전에도 게임서비스 만들고 나면 쓰던게 날라가서 그런지 이게 표시됨.. 그걸 막는 용도로 그냥 끄려고 켜자마자 다시 끔
    }

    private void OnDisable()
    {
        // Applies the language once, on close, and only when it actually changed.
        if (beforeLang != PhoneInfo.Language)
        {
            App.ChangeLanguage(PhoneInfo.Language);
        }

        // Unsubscribes every handler added by OpenWindow, so clicks do nothing while the window is
        // closed.
        foreach (var item in cancelers)
        {
            item.Dispose();
        }
    }
}
