/*
 * Joins a normal-monster tab and a boss-monster tab into one scroll view. Initialize is a
 * coroutine that loads both tabs in turn, hooks each tab button to refresh its own tab and play a
 * sound, then sets the initialized flag. RefreshUI opens the normal tab through its button, and
 * the reward check drives a notice icon.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UILibraryMonster : UIScrollView
{
    #region UI Var
    public UILibraryMonsterNormal NormalTab;
    public UILibraryMonsterBoss BossTab;

    public GameObject RewardNoticeIcon { get; set; }
    #endregion UI Var

    private bool initialized;
    public bool Initialized { get { return initialized; } }
    
    /// <summary>
    /// Set-only; hands the same callback to both tabs, so both tab fields must be assigned first.
    /// </summary>
    public System.Func<long, bool, bool, bool> ChangeGold
    {
        set
        {
            NormalTab.ChangeGold = value;
            BossTab.ChangeGold = value;
        }
    }

    public IEnumerator Initialize()
    {
        yield return NormalTab.Initialize(); //일반몹
        yield return BossTab.Initialize(); //보스몹

        NormalTab.TabBttn.onClick.AddListener(() => //일반몹 버튼을 누르면
        {
            NormalTab.RefreshUI(); //UI를 갱신하고
            App.Instance.Sound.Fx.Play(eSFXType.UI, "UI_ListOpen", 0f, false); //사운드 출력
        });

        BossTab.TabBttn.onClick.AddListener(() => //보스몹 버튼을 누르면
        {
            BossTab.RefreshUI(); //UI를 갱신하고
            App.Instance.Sound.Fx.Play(eSFXType.UI, "UI_ListOpen", 0f, false); //사운드 출력
        });

        initialized = true;
    }

    public void RefreshUI()
    {
        NormalTab.TabBttn.onClick.Invoke(); //일단 일반몹으로 초기화 시킨다.
    }

    public bool IsExistLibMonReward()
    {
        // Hidden first so the icon stays off when neither tab has a reward; the || skips the boss
        // check once normal finds one.
        RewardNoticeIcon.SetActive(false);

        //일반몹 보상이 있는지, 없으면 보스몹 보상이 있는지
        if(NormalTab.IsExistLibMonNormalReward() || BossTab.IsExistLibMonBossReward())
        {
            RewardNoticeIcon.SetActive(true);
            return true;
        }

        return false;
    }
}
