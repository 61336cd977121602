/*
 * Builds and updates a zombie library screen: cards in rows of five, each with a level-reward
 * button, plus one set-bonus button per row. Initialize is a coroutine that creates the rows and
 * zombie models over several frames. It then wires click handlers that record claims in the user
 * property, grant gems through ChangeGem and call RefreshUI. RefreshUI redraws every card from the
 * user's levels and claim records, then updates the notice icon through IsExistLibZomReward. Awake
 * must run before Initialize because it caches the App, user and game data. OnDestroy releases the
 * click and language subscriptions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class UILibraryZombie : UIScrollView
{
  #region Attributes
  public Transform ItemParent = default(Transform);
  private bool initialized = false;
  /// <summary>
  /// Claims step in units of 100 levels: a card can be claimed once for each 100 levels its zombie
  /// has reached.
  /// </summary>
  private const int rewardRepeat = 100;
  /// <summary>
  /// Keyed by zombie ID from 101 upward. RefreshUI indexes it for every ID up to MaxZombieID, so
  /// Initialize must have filled it first.
  /// </summary>
  private Dictionary<int, UILibraryZombieItem> itemList =
    new Dictionary<int, UILibraryZombieItem>();
  /// <summary>
  /// Keyed by the last zombie ID of each row (105, 110, ...), the same key used by
  /// LibZomSetRewardAcceptDic and ZombieSetReward.
  /// </summary>
  private Dictionary<int, UILibraryZombieItem> setItemList =
    new Dictionary<int, UILibraryZombieItem>();
  private List<IDisposable> cancelers = new List<IDisposable>();
  /// <summary>
  /// Holds whatever the language-change subscriptions return. OnDestroy invokes each entry.
  /// </summary>
  protected List<Action> txtCanceler = new List<Action>();
  private UserProperty up;
  private GameData gd;
  private App App;
  /// <summary>
  /// True only while the Initialize coroutine is running.
  /// </summary>
  public bool InInitProgress;
  private readonly Color enableColor = new Color(61f/255f, 136f/255f, 189f/255f, 0.4f);
  private readonly Color setEnableColor = new Color(61f/255f, 136f/255f, 189f/255f, 1f);
  private readonly Color disableColor = new Color(0.2f, 0.2f, 0.2f, 0.2f);

  public bool Initialized { get { return initialized; } }
  public GameObject RewardNoticeIcon { get; set; }
  #endregion
  #region Enable/Awake-OnDestroy/Initialize/Refresh
  void Awake()
  {
    up = App.Instance.UserProperty;
    gd = App.Instance.GameData;
    App = App.Instance;
  }

  /// <summary>
  /// Must be assigned before any reward button is clicked. It is called with the gem amount and two
  /// true flags.
  /// </summary>
  public Func<long, bool, bool, bool> ChangeGem { private get; set; }

  /// <summary>
  /// Yields once per row and once per card, so the caller has to drive it with StartCoroutine, and
  /// the work is spread across frames.
  /// </summary>
  public IEnumerator Initialize()
  {
    InInitProgress = true;
    int MaxGradeID = gd.MaxZombieID;

    #region Instantiate
    // Each pass builds the row for IDs i-4 to i. For example, i=105 covers 101–105 and i=110
    // covers 106–110. The last row ends at the largest such i that is no greater than MaxZombieID.
    for(int i = 105; i < MaxGradeID + 1; i += 5)
    {
      GameObject lineObj = Instantiate(App.UIElements.LibraryZomLine.gameObject);
      lineObj.transform.SetParent(ItemParent);
      lineObj.transform.localScale = Vector3.one;
      lineObj.transform.localPosition = Vector3.zero;
      UILibraryZombieLine line = lineObj.GetComponent<UILibraryZombieLine>();
      yield return null;
      for (int j = 4; j > -1; j--)
      {
        // j counts down from 4 to 0, so slot 4-j rises from 0 to 4 while zomID rises too. For
        // i=105, slot 0 holds 101 and slot 4 holds 105.
        UILibraryZombieItem item = line.ZomItem[4 - j];
        int zomID = i - j;
        GameObject refZomObj = App.ZomElements.GetPrefab(zomID).gameObject;
        GameObject copyZomObj = Instantiate(refZomObj);
        item.ZombieObj = copyZomObj;
        copyZomObj.transform.SetParent(item.ZombieParent);
        copyZomObj.transform.localPosition = Vector3.zero;
        // Scales the existing parent scale rather than setting it. IDs from 136 upward are
        // multiplied by a further 0.88, which gives 17.6 times the prefab scale in total.
        item.ZombieParent.localScale = item.ZombieParent.localScale * 20f;
        if(zomID >= 136)
          item.ZombieParent.localScale = item.ZombieParent.localScale * 0.88f;
        Zombie copyZom = copyZomObj.GetComponent<Zombie>();
        copyZom.ZombieID = zomID;
        copyZom.SetIconMode(false);
        // Captures this iteration's item and zomID, so a later language change relabels the right
        // card.
        Action applyWord = () =>
        {
          item.NameText.text = App.Lang.Word(zomID);
        };
        txtCanceler.Add(App.OnChangeLang.Subscribe((eLang lang) => { applyWord(); }));
        item.NameText.text = App.Lang.Word(zomID);
        item.NameText.gameObject.SetActive(true);
        item.RemainCount = 0;
        itemList.Add(zomID, item);
        yield return null;
      }
      setItemList.Add(i, line.SetBttn);
    }
    #endregion

    #region Subscribe
    foreach(int key in itemList.Keys)
    {
      // Local copy of the key, captured by the click lambdas below.
      int i = key;
      IDisposable cancelBttn = itemList[i].Select.OnClickAsObservable().Subscribe
      ((_) =>
      {
        // The claimed count is raised before the lookup, so the reward table is keyed by the new
        // total. For example, going from 0 to 100 reads LibraryLvRewardDic[100]. RefreshUI
        // disables the button once nothing is claimable.
        up.LibZomLvRewardAcceptDic[i] += rewardRepeat;
        int acceptCount = up.LibZomLvRewardAcceptDic[i];
        int rewardAmount = gd.ZombieDic[i].LibraryLvRewardDic[acceptCount];
        ChangeGem(rewardAmount, true, true);
        RefreshUI();
      });
      cancelers.Add(cancelBttn);
      // (i-100)%5==0 picks each row's last ID (105, 110, ...). Set bonuses already claimed when
      // Initialize runs get no handler.
      if((i-rewardRepeat)%5 == 0
        && !up.LibZomSetRewardAcceptDic[i])
      {
        IDisposable setBttn = setItemList[i].Select.OnClickAsObservable().Subscribe
        ((_) =>
        {
          int rewardAmount = gd.ZombieSetReward[i];
          ChangeGem(rewardAmount, true, true);
          up.LibZomSetRewardAcceptDic[i] = true;
          RefreshUI();
        });
        cancelers.Add(setBttn);
      }
    }
    #endregion

    initialized = true;
    InInitProgress = false;
  }

  /// <summary>
  /// Needs Initialize to have finished, because it reads itemList and setItemList for every ID up
  /// to MaxZombieID.
  /// </summary>
  public void RefreshUI()
  {
    int MaxGradeID = gd.MaxZombieID;
    int MaxGradeAchivedID = up.MaxGradeZombieID;

    #region ZomLevelButton
    for (int id = 101; id < MaxGradeID + 1; id++)
    {
      // Zombies above the highest grade reached show the unknown mask and get a grey, disabled
      // button.
      if(id > MaxGradeAchivedID)
      {
        itemList[id].UnknownMask.SetActive(true);
        itemList[id].ZombieObj.SetActive(false);
        itemList[id].CandyAbleObj.SetActive(false);
        itemList[id].BottomText.gameObject.SetActive(false);
        itemList[id].NameText.gameObject.SetActive(false);

        Image disableImage = itemList[id].Select.image;
        disableImage.color = disableColor;
        itemList[id].Select.enabled = false;
      }
      else
      {
        itemList[id].UnknownMask.SetActive(false);
        itemList[id].ZombieObj.SetActive(true);
        itemList[id].BottomText.gameObject.SetActive(true);
        itemList[id].NameText.gameObject.SetActive(true);

        int level = up.ZombieLevelDic[id];
        itemList[id].Level = level;

        // Rounds the level down to a multiple of 100. For example, level 257 gives rewardableLevel
        // 200.
        int rewardSteps = level / rewardRepeat;
        int rewardableLevel = rewardSteps * rewardRepeat;

        // The button stays enabled only while the claimed count is below that. With 100 claimed at
        // level 257, the card is enabled.
        bool rewardLimitOver = up.LibZomLvRewardAcceptDic[id] >= rewardableLevel;
        if (rewardLimitOver)
        {
          itemList[id].RemainCount = 0;
          Image disableImage = itemList[id].Select.image;
          disableImage.color = disableColor;
          itemList[id].Select.enabled = false;
          itemList[id].CandyAbleObj.SetActive(false);
        }
        else
        {
          Image enableImage = itemList[id].Select.image;
          enableImage.color = enableColor;
          itemList[id].Select.enabled = true;
          int rewardAcceptCount = up.LibZomLvRewardAcceptDic[id];
          // Shows the reward for the next claim, which is the same key the click handler will
          // read.
          int nextRepeat = rewardAcceptCount + rewardRepeat;
          int rewardAmount = gd.ZombieDic[id].LibraryLvRewardDic[nextRepeat];
          itemList[id].CandyAmount.text = string.Format("{0:#,###}", rewardAmount);
          itemList[id].CandyAbleObj.SetActive(true);

          // Counts the pending claims. In the example, (200-100)/100 = 1, which the card shows as
          // "x1".
          int unclaimedLevels = rewardableLevel - up.LibZomLvRewardAcceptDic[id];
          int reward = unclaimedLevels / rewardRepeat;
          itemList[id].RemainCount = reward;
        }
      }
    }
    #endregion

    #region SetBonusButton
    // Every part of a set button is hidden first, then the branches below re-show only what their
    // case needs.
    for (int id = 105; id < MaxGradeID + 1; id += 5)
    {
      setItemList[id].CandyAbleObj.SetActive(false);
      setItemList[id].UnknownMask.SetActive(false);
      setItemList[id].ZombieParent.gameObject.SetActive(false);
      setItemList[id].BottomText.gameObject.SetActive(false);
      setItemList[id].Discript.gameObject.SetActive(false);
      setItemList[id].NameText.gameObject.SetActive(false);
      setItemList[id].GetText.gameObject.SetActive(false);

      // The set's name word ID is the row key plus 900000. For row 105 that is 905.
      int SID = id + 900000;
      setItemList[id].NameText.text = App.Lang.Word(SID);
      
      // A locked row (its last zombie not reached) shows the unknown mask. A claimed row shows its
      // description and name. Both are greyed out and disabled.
      if(id > MaxGradeAchivedID || up.LibZomSetRewardAcceptDic[id])
      {
        if(id > MaxGradeAchivedID)
          setItemList[id].UnknownMask.SetActive(true);
        else
        {
          setItemList[id].Discript.gameObject.SetActive(true);
          setItemList[id].NameText.gameObject.SetActive(true);
        }

        setItemList[id].CandyAbleObj.SetActive(false);
        setItemList[id].GetText.gameObject.SetActive(false);
        Image disableImage = setItemList[id].Select.image;
        disableImage.color = Color.gray;
        setItemList[id].Select.enabled = false;
      }
      else
      {
        Image enableImage = setItemList[id].Select.image;
        enableImage.color = setEnableColor;
        setItemList[id].Select.enabled = true;
        int rewardAmount = gd.ZombieSetReward[id];
        setItemList[id].CandyAbleObj.SetActive(true);
        setItemList[id].CandyAmount.text = string.Format("{0:#,###}", rewardAmount);
        setItemList[id].NameText.gameObject.SetActive(true);
        setItemList[id].GetText.gameObject.SetActive(true);
      }
    }
    #endregion

    // Ends by syncing the notice icon. The returned bool is not used here.
    IsExistLibZomReward();
  }

  /// <summary>
  /// Hides the notice icon first. It then shows the icon and returns true at the first reached
  /// zombie with a pending level claim (using the same rounding to 100 as RefreshUI), or the first
  /// reached set bonus not yet claimed. Otherwise it returns false with the icon hidden.
  /// </summary>
  public bool IsExistLibZomReward()
  {
    RewardNoticeIcon.SetActive(false);
    int MaxGradeAchivedID = up.MaxGradeZombieID;
    foreach(int key in up.ZombieLevelDic.Keys)
    {
      if(key > MaxGradeAchivedID)
        continue;

      int level = up.ZombieLevelDic[key];
      int rewardSteps = level / rewardRepeat;
      int rewardableLevel = rewardSteps * rewardRepeat;
      if(up.LibZomLvRewardAcceptDic[key] >= rewardableLevel)
        continue;

      RewardNoticeIcon.SetActive(true);
      return true;
    }

    foreach(int key in up.LibZomSetRewardAcceptDic.Keys)
    {
      if(key > MaxGradeAchivedID || up.LibZomSetRewardAcceptDic[key])
        continue;

      RewardNoticeIcon.SetActive(true);
      return true;
    }
    return false;
  }

  /// <summary>
  /// Disposes the click subscriptions and invokes each stored language-subscription entry.
  /// </summary>
  private void OnDestroy()
  {
    foreach(IDisposable c in cancelers)
      c.Dispose();

    for (int i = 0; i < txtCanceler.Count; i++)
      txtCanceler[i]();
  }
  #endregion
}
