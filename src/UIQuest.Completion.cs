using UnityEngine;

public partial class UIQuest : MonoBehaviour
{
    /// <summary>
    /// Tests each listed quest against the player's state and enables the claim button of those
    /// that are met. The quest button shows while any quest is listed.
    /// </summary>
    public void CheckQuestComplete()
    {
        if (questButton != null)
        {
            questButton.SetActive(IsEnableQuest);
        }

        foreach (UIQuestItem item in itemList.Values)
        {
            if (isQuestComplete(item))
                item.SetButtonEnable();
            else
                item.SetButtonDisable();
        }
    }

    /// <summary>
    /// The conditions follow the quest titles that UIQuestItem.SetQuestID writes.
    /// </summary>
    bool isQuestComplete(UIQuestItem item)
    {
        UserProperty UP = App.UserProperty;
        switch (item.QuestID)
        {
            case 901: return HasQuestZombies(102, 4, item);
            case 902: return HasQuestZombieLevel(102, 25, item);
            case 903: return UP.MaxClearedStage >= 25;
            case 904: return UP.AccountLevel >= 7;
            case 905: return HasQuestZombies(103, 5, item);
            case 906: return UP.MaxClearedStage >= 40;
            case 907: return HasQuestZombieLevel(103, 50, item);
            case 908: return UP.Gold.Value >= 20000;
            case 910: return UP.MaxClearedStage >= 51;
            default: return false;
        }
    }
}
