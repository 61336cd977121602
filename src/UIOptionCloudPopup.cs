/*
 * Builds the confirmation dialogs for cloud backup and restore and performs the transfer once the
 * user has confirmed. Each builder returns a UIWindowInfo for App.ShowPopupWindow. An upload
 * passes two confirmations and a download three; each step raises BlockerNoIndicator, clears it on
 * cancel or back key, and clears it before showing the next step. The last confirmation calls
 * uploadToCloudUserProperty or downloadToCloudUserProperty. These raise App.Blocker and poll
 * progress from a temporary GameObject's per-frame update until it is done and destroys that
 * object. CheckSameGameID guards uploads by comparing the device user ID with the one stored in
 * UserProperty.
 */
using VoxelBusters.NativePlugins;
using UnityEngine;
using UniRx;
using UniRx.Triggers;

public class UIOptionCloudPopup
{
    private App App;

    public UIOptionCloudPopup()
    {
        App = App.Instance;
    }

    /// <summary>
    /// string.Equals compares ordinally and accepts nulls: two nulls match, but an empty device ID
    /// against a null stored ID does not. On a mismatch it shows the mismatch popup itself before
    /// returning false.
    /// </summary>
    public bool CheckSameGameID()
    {
        string deviceGameServiceID = PhoneInfo.UserID;
        string userPropGameServiceID = App.UserProperty.UserID;

        if (string.Equals(deviceGameServiceID, userPropGameServiceID))
        {
            return true;
        }
        else
        {
            App.ShowPopupWindow(GetPopupNoMatchID());
            return false;
        }
    }

    /// <summary>
    /// Raises App.Blocker and offers no middle or right button; only on Android is there a left
    /// button, and it quits the application.
    /// </summary>
    public UIWindowInfo GetPopupNoMatchID()
    {
        App.Blocker.SetActive(true);

        UIWindowInfo errorWindow = new UIWindowInfo();
        errorWindow.Title = App.Lang.Word(90090040); //"문제가 발생하였습니다";
        errorWindow.Content = App.Lang.Word(90090041); //"계정이 일치하지 않습니다\n처음부터 진행하여 문제가 발생하였습니다\n확인을 누르면 게임을 강제로 종료합니다"

        errorWindow.UseMargin = false;

        errorWindow.MBActive = false;

        errorWindow.RBActive = false;
        if(Application.platform == RuntimePlatform.Android)
        {
            errorWindow.LBActive = true;
            errorWindow.LBttnText = App.Lang.Word(90000003);	//"확인";
            errorWindow.LBttnAction = delegate { Application.Quit(); };
        }
        else
        {
            errorWindow.LBActive = false;
        }

        errorWindow.WidthSize = 155;
        errorWindow.HeightSize = 120;

        // The back key runs whatever the left button runs.
        errorWindow.BackAction = delegate { errorWindow.LBttnAction(); };

        return errorWindow;
    }

    /// <summary>
    /// First upload step: confirming leads to the second step, and cancelling only lowers the
    /// blocker.
    /// </summary>
    public UIWindowInfo GetPopupFirstCloudUpload()
    {
        App.BlockerNoIndicator.SetActive(true);

        UIWindowInfo errorWindow = new UIWindowInfo();
        errorWindow.Title = App.Lang.Word(90090000); //"경고!"
        errorWindow.Content = App.Lang.Word(90090001); //"클라우드에 데이터를 업로드합니다. 정말 실행하시겠습니까?"

        errorWindow.UseMargin = false;

        errorWindow.MBActive = false;

        errorWindow.LBActive = true;
        errorWindow.LBttnText = App.Lang.Word(90002);	//"취소"
        // Cancel and the back key both end here, leaving no blocker behind.
        errorWindow.LBttnAction = delegate { App.BlockerNoIndicator.SetActive(false); };

        errorWindow.RBActive = true;
        errorWindow.RBttnText = App.Lang.Word(90090002);	//"업로드"
        errorWindow.RBttnAction = delegate {
            // Lowered before the next builder raises it again.
            App.BlockerNoIndicator.SetActive(false);
            App.ShowPopupWindow(GetPopupSecondCloudUpload());
        };

        errorWindow.WidthSize = 155;
        errorWindow.HeightSize = 120;

        errorWindow.BackAction = delegate { errorWindow.LBttnAction(); };

        return errorWindow;
    }

    /// <summary>
    /// Second and last upload step; confirming starts the upload.
    /// </summary>
    private UIWindowInfo GetPopupSecondCloudUpload()
    {
        App.BlockerNoIndicator.SetActive(true);

        UIWindowInfo errorWindow = new UIWindowInfo();
        errorWindow.Title = App.Lang.Word(90090030); //"주의!"
        errorWindow.Content = App.Lang.Word(90090031); //"클라우드에 백업 중인 데이터가 현재 데이터로 전부 덮어씌워집니다.\n정말 실행하시겠습니까?"

        errorWindow.UseMargin = false;

        errorWindow.MBActive = false;

        errorWindow.LBActive = true;
        errorWindow.LBttnText = App.Lang.Word(90002);	//"취소"
        errorWindow.LBttnAction = delegate { App.BlockerNoIndicator.SetActive(false); };

        errorWindow.RBActive = true;
        errorWindow.RBttnText = App.Lang.Word(90090032);	//"덮어쓰기"
        errorWindow.RBttnAction = delegate {
            App.BlockerNoIndicator.SetActive(false);
            uploadToCloudUserProperty();
        };

        errorWindow.WidthSize = 155;
        errorWindow.HeightSize = 120;

        errorWindow.BackAction = delegate { errorWindow.LBttnAction(); };

        return errorWindow;
    }

    /// <summary>
    /// First of three download steps, chained the same way as the upload steps.
    /// </summary>
    public UIWindowInfo GetPopupFirstCloudDownload()
    {
        App.BlockerNoIndicator.SetActive(true);

        UIWindowInfo errorWindow = new UIWindowInfo();
        errorWindow.Title = App.Lang.Word(90091000); //"경고!"
        errorWindow.Content = App.Lang.Word(90091001); //"클라우드에서 데이터를 다운로드 받습니다. 정말 실행하시겠습니까?"

        errorWindow.UseMargin = false;

        errorWindow.MBActive = false;

        errorWindow.LBActive = true;
        errorWindow.LBttnText = App.Lang.Word(90002);	//"취소"
        errorWindow.LBttnAction = delegate { App.BlockerNoIndicator.SetActive(false); };

        errorWindow.RBActive = true;
        errorWindow.RBttnText = App.Lang.Word(90091004);	//"다운로드"
        errorWindow.RBttnAction = delegate {
            App.BlockerNoIndicator.SetActive(false);
            App.ShowPopupWindow(GetPopupSecondCloudDownload());
        };

        errorWindow.WidthSize = 155;
        errorWindow.HeightSize = 120;

        errorWindow.BackAction = delegate { errorWindow.LBttnAction(); };

        return errorWindow;
    }

    private UIWindowInfo GetPopupSecondCloudDownload()
    {
        App.BlockerNoIndicator.SetActive(true);

        UIWindowInfo errorWindow = new UIWindowInfo();
        errorWindow.Title = App.Lang.Word(90091002); //"주의!"
        errorWindow.Content = App.Lang.Word(90091003); //"현재 앱에 진행중인 데이터가 전부 지워집니다. 정말 실행하시겠습니까?"

        errorWindow.UseMargin = false;

        errorWindow.MBActive = false;

        errorWindow.LBActive = true;
        errorWindow.LBttnText = App.Lang.Word(90002);	//"취소"
        errorWindow.LBttnAction = delegate { App.BlockerNoIndicator.SetActive(false); };

        errorWindow.RBActive = true;
        errorWindow.RBttnText = App.Lang.Word(90091004);	//"다운로드"
        errorWindow.RBttnAction = delegate {
            App.BlockerNoIndicator.SetActive(false);
            App.ShowPopupWindow(GetPopupThirdCloudDownload());
        };

        errorWindow.WidthSize = 155;
        errorWindow.HeightSize = 120;

        errorWindow.BackAction = delegate { errorWindow.LBttnAction(); };

        return errorWindow;
    }

    /// <summary>
    /// Third download step; confirming starts the download.
    /// </summary>
    private UIWindowInfo GetPopupThirdCloudDownload()
    {
        App.BlockerNoIndicator.SetActive(true);

        UIWindowInfo errorWindow = new UIWindowInfo();
        errorWindow.Title = App.Lang.Word(90091005); //"확인!"
        errorWindow.Content = App.Lang.Word(90091006); //"데이터를 다운로드 하겠습니다.\n게임이 재시작됩니다."

        errorWindow.UseMargin = false;

        errorWindow.MBActive = false;

        errorWindow.LBActive = true;
        errorWindow.LBttnText = App.Lang.Word(90002);	//"취소"
        errorWindow.LBttnAction = delegate { App.BlockerNoIndicator.SetActive(false); };

        errorWindow.RBActive = true;
        errorWindow.RBttnText = App.Lang.Word(90091007);	//"게임 재시작"
        errorWindow.RBttnAction = delegate {
            App.BlockerNoIndicator.SetActive(false);
            downloadToCloudUserProperty();
        };

        errorWindow.WidthSize = 155;
        errorWindow.HeightSize = 120;

        errorWindow.BackAction = delegate { errorWindow.LBttnAction(); };

        return errorWindow;
    }

    /// <summary>
    /// Saves the current data, hands its cloud string to CloudSaveMgr and starts a manual sync. The
    /// callbacks are registered before SetString and SynchroniseManually, so a result that arrives
    /// at once is still handled.
    /// </summary>
    private void uploadToCloudUserProperty()
    {
        App.Blocker.SetActive(true);

        // Saved first, so the cloud string is built from the latest state.
        App.UserProperty.SaveAllData(false);
        string fullStringForStore = App.UserProperty.GetSaveDataForCloud();

        bool isCloudLoadFinished = false;

        App.CloudSaveMgr.SetSynchroniseCallback((isSuccess) =>
        {
            // Set by either callback; the wait loop below reads it.
            isCloudLoadFinished = true;
            if (isSuccess)
            {
                // On success the popup's only button quits the app, and BlockerNoIndicator stays
                // raised behind it.
                App.ShowOneButtonPopup(App.Lang.Word(90090010), App.Lang.Word(90090011), App.Lang.Word(90000), () => { Application.Quit(); });
                ++App.RequestWaitBackkey;
                App.BlockerNoIndicator.SetActive(true);
            }
            else
            {
                App.ShowOneButtonPopup(App.Lang.Word(90090020), App.Lang.Word(90090021), App.Lang.Word(90000), () => { });
            }
        }, (errorCode, msg) =>
        {
            isCloudLoadFinished = true;
            // Sync errors choose their message by reason: server change, initial sync change, or
            // any other.
            if (errorCode == eCloudDataStoreValueChangeReason.SERVER_CHANGE)
            {
                App.ShowOneButtonPopup(App.Lang.Word(90090020), App.Lang.Word(90090023), App.Lang.Word(90000), () => { });
            }
            else if (errorCode == eCloudDataStoreValueChangeReason.INITIAL_SYNC_CHANGE)
            {
                App.ShowOneButtonPopup(App.Lang.Word(90090020), App.Lang.Word(90090024), App.Lang.Word(90000), () => { });
            }
            else
            {
                App.ShowOneButtonPopup(App.Lang.Word(90090020), App.Lang.Word(90090025), App.Lang.Word(90000), () => { });
            }
        });

        App.CloudSaveMgr.SetString(fullStringForStore);
        App.CloudSaveMgr.SynchroniseManually();

        // Keeps App.Blocker up for at least 0.5 s and until a callback has fired. A result after
        // 0.2 s lifts it at 0.5 s; a result after 3 s lifts it on the first frame after that.
        float elaped = 0;
        GameObject waitObj = new GameObject("Fake Wait UI");
        waitObj.UpdateAsObservable().Subscribe((_) =>
        {
            elaped += Time.deltaTime;
            if (elaped >= 0.5f && isCloudLoadFinished)
            {
                App.Blocker.SetActive(false);
                // Destroying the object ends its update stream, which stops this loop.
                GameObject.Destroy(waitObj);
            }
        });
    }

    /// <summary>
    /// Reads the cloud string once, then shows a timed sequence of progress messages before loading
    /// it. A null, empty or "Empty" string instead ends with an error popup.
    /// </summary>
    private void downloadToCloudUserProperty()
    {
        App.Blocker.SetActive(true);
        // Sentinel meaning no value yet; frames are skipped while the string still equals it.
        string initString = "WaitForCloudData";
        string FullStringFromCloud = initString;

        FullStringFromCloud = App.CloudSaveMgr.GetString();

        string[] str = { App.Lang.Word(90091008), App.Lang.Word(90091009), App.Lang.Word(90091010), App.Lang.Word(90091011) };
        // Order in which str entries are shown. Entry 2 is held 0.4 s and the others 1.0 s, and
        // ShowMsg's second argument is 8 minus the entry number.
        int[] strIndex = { 0, 1, 2, 0, 1 };

        float elaped = 0;
        int i = 0;
        float waitTime = 1.0f;
        // The first message is shown at once, before the per-frame loop starts.
        App.BlockMsg.ShowMsg(str[strIndex[0]], 8);

        GameObject waitObj = new GameObject("Fake Wait UI");
        waitObj.UpdateAsObservable().Subscribe((_) =>
        {
            if (FullStringFromCloud == initString)
            {
                return;
            }

            elaped += Time.deltaTime;
            // Checked every frame, so an empty result stops the sequence on its first frame;
            // App.Blocker is lowered only when that popup is confirmed.
            if (string.IsNullOrEmpty(FullStringFromCloud) || FullStringFromCloud == "Empty")
            {
                App.BlockMsg.StopMsg();

                App.Instance.ShowOneButtonPopup(App.Instance.Lang.Word(90091020), App.Instance.Lang.Word(90091050), App.Instance.Lang.Word(90004), () =>
                {
                    App.Blocker.SetActive(false);
                });
                GameObject.Destroy(waitObj);
                return;
            }

            // Trace: str[0] at the start, after 1.0 s str[1] with 7, after 1.0 s str[2] with 6,
            // after 0.4 s str[0] with 8, after 1.0 s str[1] with 7. After 1.0 s more, i reaches 5,
            // the data loads and the loop ends, about 4.4 s plus frame overshoot.
            if (elaped > waitTime)
            {
                elaped = 0;
                ++i;
                if (i == strIndex.Length)
                {
                    if (!string.IsNullOrEmpty(FullStringFromCloud) && FullStringFromCloud != "Empty")
                    {
                        // The data is loaded only here, after the full message sequence has
                        // played.
                        App.UserProperty.LoadUserPropertyFromCloud(FullStringFromCloud);

                        App.BlockMsg.StopMsg();
                        GameObject.Destroy(waitObj);

                        return;
                    }
                    i = 0;
                }

                waitTime = strIndex[i] == 2 ? 0.4f : 1.0f;

                App.BlockMsg.ShowMsg(str[strIndex[i]], 8 - strIndex[i]);
            }
        });
    }
}
