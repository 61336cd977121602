/*
 * Drives the quest list window. Initialize stores the lobby and the quest button and hides the
 * item template. OpenWindow fades the window in and wires its closing. GenerateQuestUI rebuilds
 * one cloned UIQuestItem per ID in UserProperty.CurrentQuest, keyed by that ID in itemList. The
 * two Has... helpers compare the player's zombies against a target and write the progress into an
 * item's text and gauge.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UniRx;

public partial class UIQuest : MonoBehaviour
{
    public Button Background;
    public UIQuestItem BaseItem;
    public Transform ItemParent;

    App App;
    LobbyPage lobbyPage;
    /// <summary>
    /// True while itemList holds at least one row, that is, after GenerateQuestUI found at least
    /// one current quest.
    /// </summary>
    public bool IsEnableQuest { get { if (itemList.Count > 0) return true; return false; } }
    GameObject questButton { get; set; }

    Dictionary<int, UIQuestItem> itemList = new Dictionary<int, UIQuestItem>();

    public void Initialize(LobbyPage _lobbyPage, GameObject _questButton)
    {
        App = App.Instance;
        lobbyPage = _lobbyPage;
        questButton = _questButton;

        BaseItem.gameObject.SetActive(false);
        questButton.gameObject.SetActive(false);

        if (App.UserProperty.CurrentQuest.Count > 0)
        {
        }
    }
    public void OpenWindow()
    {
        // An open window is left alone, so a repeated tap does not push a second close action onto
        // the back key stack.
        if (gameObject.activeSelf == true) return;

        App.Sound.Fx.Play(eSFXType.UI, "UI_ListOpen");
        App.SetZombieDisableTouch();

        System.Action closeAction = delegate ()
        {
            App.UserProperty.SaveAllData(false);
            App.Sound.Fx.Play(eSFXType.UI, "UI_ListClose");
            App.SetZombieEnableTouch();

            Background.onClick.RemoveAllListeners();
            gameObject.SetActive(false);
        };

        App.FadeInWindow(gameObject, 16, true)
            .Subscribe(next =>
            {
                App.BackKeyExecute.Push(closeAction);
                Background.onClick.AddListener(delegate () {
                    // The background tap pops the close action it pushed before it runs that
                    // action, so the back key stack keeps no entry for a closed window.
                    App.BackKeyExecute.Pop();
                    closeAction();
                });
            });
    }
    bool HasQuestZombies(int id, int count, UIQuestItem item)
    {
        UserProperty UP = App.UserProperty;
        int zCount = 0;
        // Counts the zombies whose ID matches. For example, 3 zombies against a needed 4 shows "3
        // / 4", fills the gauge to 0.75 and returns false.
        for (int i = 0; i < UP.ZombieList.Count; i++)
        {
            if (UP.ZombieList[i].ID == id) zCount++;
        }

        item.ProcessCount.text = string.Format("{0} / {1}", zCount, count);
        item.ProcessGauge.value = ((float)zCount / (float)count);

        if (zCount >= count) return true;
        return false;
    }
    bool HasQuestZombieLevel(int id, int lv, UIQuestItem item)
    {
        int zLevel = App.UserProperty.ZombieLevelDic[id];

        item.ProcessCount.text = string.Format("{0} / {1}", zLevel, lv);
        item.ProcessGauge.value = ((float)zLevel / (float)lv);

        if (zLevel >= lv) return true;
        return false;
    }
    void GenerateQuestUI()
    {
        if (itemList.Count > 0)
        {
            foreach (UIQuestItem item in itemList.Values)
                item.gameObject.SetActive(false);

            // Old rows are set inactive and dropped from the dictionary, and each rebuild clones
            // BaseItem again.
            itemList.Clear();
        }

        UserProperty UP = App.UserProperty;
        foreach (int qID in UP.CurrentQuest)
        {
            GameObject newInst = GameObject.Instantiate(BaseItem.gameObject);

            newInst.transform.SetParent(ItemParent);
            newInst.transform.localScale = Vector3.one;
            newInst.transform.localPosition = Vector3.zero;
            newInst.SetActive(true);

            UIQuestItem newQuestItem = newInst.GetComponent<UIQuestItem>();

            newQuestItem.FinishMask.SetActive(false);

            newQuestItem.GetButton.onClick.AddListener(delegate ()
            {
            });

            newQuestItem.SetQuestID(qID);
            // Add throws if CurrentQuest lists the same ID twice, because quest IDs are the
            // dictionary keys.
            itemList.Add(qID, newQuestItem);
        }
        CheckQuestComplete();
    }
}
