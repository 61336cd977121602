/*
 * Builds the support popups as UIWindowInfo values and chains them. The support prompt's right
 * button checks the network and starts a VelrovoDoorResponse wait. That wait's callbacks open
 * either the reward popup or the no-response popup, and the reward popup's button leads on to the
 * candy payback popup. Each builder turns BlockerNoIndicator on when called, and the left button
 * of the popup shown turns it off again. Each window's BackAction only runs its left button
 * action, so the back key and that button behave alike.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIOptionSupportPopup
{
    App App;

    public UIOptionSupportPopup()
    {
        App = App.Instance;
    }

    public UIWindowInfo GetPopupSupport()
    {
        App.BlockerNoIndicator.SetActive(true);

        UIWindowInfo supportWindow = new UIWindowInfo();
        supportWindow.Title = App.Lang.Word(90100007);
        supportWindow.Content = App.Lang.Word(90100008);
        supportWindow.UseMargin = false;
        supportWindow.MBActive = false;
        supportWindow.LBActive = true;
        supportWindow.LBttnText = App.Lang.Word(90002);
        // Cancel path: the left button only lowers the blocker that this builder raised.
        supportWindow.LBttnAction = delegate ()
        {
            App.BlockerNoIndicator.SetActive(false);
        };
        supportWindow.RBActive = true;
        supportWindow.RBttnText = App.Lang.Word(90100002);
        supportWindow.RBttnAction = delegate ()
        {
            // Without a network the blocker is lowered here. With one it stays up; the popup
            // opened by a response callback raises it again and lowers it from its own button.
            if (PhoneInfo.IsEnableNetwork)
            {
                onSendVelrovoRewardCheck();
            }
            else
            {
                App.UISplash.ShowSplash(App.Lang.Word(90000031));
                App.BlockerNoIndicator.SetActive(false);
            }
        };
        supportWindow.WidthSize = 155;
        supportWindow.HeightSize = 120;
        supportWindow.BackAction = delegate ()
        {
            supportWindow.LBttnAction();
        };

        return supportWindow;
    }

    /// <summary>
    /// Turns on App.Blocker and creates a GameObject holding a VelrovoDoorResponse that waits for
    /// the service. Only one of the three callbacks is expected to fire, and each opens a popup
    /// that manages BlockerNoIndicator.
    /// </summary>
    void onSendVelrovoRewardCheck()
    {
        App.Blocker.SetActive(true);

        GameObject doorResponseGO = new GameObject("Wait For Velrovo Door Response");
        var doorResponse = doorResponseGO.AddComponent<VelrovoDoorResponse>();

        doorResponse.OnResponseReward = delegate (int rewardNum)
        {
            App.ShowPopupWindow(GetProductRewardPopup(rewardNum));
        };

        doorResponse.OnResponseNotYet = delegate ()
        {
            App.ShowPopupWindow(GetNoResponsePopup());
        };

        doorResponse.OnResponseError = delegate ()
        {
            App.ShowPopupWindow(GetNoResponsePopup());
        };
    }

    /// <summary>
    /// Built by the reward callback with the count the service sent, and that one count is used for
    /// both the grant and the payback text.
    /// </summary>
    UIWindowInfo GetProductRewardPopup(int rewardNum)
    {
        App.BlockerNoIndicator.SetActive(true);

        UIWindowInfo rewardWindow = new UIWindowInfo();
        rewardWindow.Title = App.Lang.Word(90100003);
        rewardWindow.Content = App.Lang.Word(90100006);
        rewardWindow.UseMargin = false;
        rewardWindow.MBActive = false;
        rewardWindow.RBActive = false;
        rewardWindow.LBActive = true;
        rewardWindow.LBttnText = App.Lang.Word(90004);
        // Grants rewardNum candies and saves before lowering the blocker, then opens the payback
        // popup. That builder raises the blocker again, so it goes off and back on within this one
        // click.
        rewardWindow.LBttnAction = delegate ()
        {
            App.ForceInsertCandy(rewardNum);
            App.UserProperty.SaveAllData(false);

            App.BlockerNoIndicator.SetActive(false);
            App.ShowPopupWindow(GetCandyPaybackPopup(rewardNum));
        };
        rewardWindow.WidthSize = 155;
        rewardWindow.HeightSize = 80;
        rewardWindow.BackAction = delegate ()
        {
            rewardWindow.LBttnAction();
        };

        return rewardWindow;
    }

    UIWindowInfo GetCandyPaybackPopup(int rewardNum)
    {
        App.BlockerNoIndicator.SetActive(true);

        UIWindowInfo rewardWindow = new UIWindowInfo();
        rewardWindow.Title = App.Lang.Word(90012);
        // rewardNum is passed as argument 0 to the localized format string.
        rewardWindow.Content = string.Format(App.Lang.Word(1000001), rewardNum);
        rewardWindow.UseMargin = false;
        rewardWindow.MBActive = false;
        rewardWindow.RBActive = false;
        rewardWindow.LBActive = true;
        rewardWindow.LBttnText = App.Lang.Word(90004);
        rewardWindow.LBttnAction = delegate ()
        {
            App.BlockerNoIndicator.SetActive(false);
        };
        rewardWindow.WidthSize = 155;
        rewardWindow.HeightSize = 80;
        rewardWindow.BackAction = delegate ()
        {
            rewardWindow.LBttnAction();
        };

        return rewardWindow;
    }

    /// <summary>
    /// Both the not-yet callback and the error callback use this, so the two outcomes show the same
    /// window.
    /// </summary>
    UIWindowInfo GetNoResponsePopup()
    {
        App.BlockerNoIndicator.SetActive(true);

        UIWindowInfo noResponseWindow = new UIWindowInfo();
        noResponseWindow.Title = App.Lang.Word(90100004);
        noResponseWindow.Content = App.Lang.Word(90100005);
        noResponseWindow.UseMargin = false;
        noResponseWindow.MBActive = false;
        noResponseWindow.RBActive = false;
        noResponseWindow.LBActive = true;
        noResponseWindow.LBttnText = App.Lang.Word(90004);
        noResponseWindow.LBttnAction = delegate ()
        {
            App.BlockerNoIndicator.SetActive(false);
        };
        noResponseWindow.WidthSize = 155;
        noResponseWindow.HeightSize = 80;
        noResponseWindow.BackAction = delegate ()
        {
            noResponseWindow.LBttnAction();
        };

        return noResponseWindow;
    }
}
