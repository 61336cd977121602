/*
 * Runs the dispatch panel, where the player picks zombies to send out for a chosen number of
 * minutes. RefreshInfo reads the DispatchDic row for the account level, shows that many slots and
 * builds one UIDispatchItem per allowed zombie ID with its owned count. It also wires the slot,
 * item, auto-fill and slider events. PushToSlot and PopInSlot move one zombie between an item and
 * a slot while keeping the slot model, the item's RemainCount and CandidZombie in step. Every move
 * recomputes expected gold. OnDisable destroys the created objects and disposes the subscriptions
 * collected in cancelers.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;
using System;
using System.Collections.Generic;
using UniRx;

public class UIDispatch : MonoBehaviour
{
    /// <summary>
    /// 드레그를 허용할 버튼들(Slot에 셋팅한 좀비만큼 잘라서 넣기
    /// </summary>
    public Button[] SlotButtons;
    /// <summary>
    /// UIDispatchItem 들을 Element에서 꺼내서 배치할 Parent
    /// </summary>
    public Transform ItemParent;
    public Text LimitDiscript;
    public Button AutoPutBttn;
    /// <summary>
    /// 파견 보상 시간
    /// </summary>
    public Text ExpectGoldText;
    public Slider TimeSlider;
    public Text TimeText;
    public Button GoButton;


    public GameObject EmptyText;
    private UserProperty up;
    private GameData gd;
    private App App;

    /// <summary>
    /// Minutes per slider step, set by RefreshInfo to 10, 30 or 60.
    /// </summary>
    private int timeStep;
    /// <summary>
    /// One list item per zombie ID. PushToSlot and PopInSlot index this by ID, so a zombie ID needs
    /// an item here before it can be slotted or unslotted.
    /// </summary>
    Dictionary<int, UIDispatchItem> itemList = new Dictionary<int, UIDispatchItem>();
    public List<SlotSet> Slots { get; set; }
    /// <summary>
    /// The slider value counts steps, not minutes: a value of 4 with timeStep 30 gives 120 minutes.
    /// </summary>
    public int CurrentSetMinute { get { return Mathf.RoundToInt(TimeSlider.value * timeStep); }}
    /// <summary>
    /// The owned Zombie instances currently chosen for dispatch, one per filled slot.
    /// GetAutoPutSlots returns this same list.
    /// </summary>
    public List<Zombie> CandidZombie { get; set; }

    /// <summary>
    /// Starts as an empty delegate and is switched to RefreshExpectGold at the end of RefreshInfo.
    /// </summary>
    Action refreshExpectGold = delegate { };
    /// <summary>
    /// Collects every subscription RefreshInfo creates, so OnDisable can dispose them together.
    /// </summary>
    List<IDisposable> cancelers = new List<IDisposable>();

    #region Custom Class
    /// <summary>
    /// 커스텀 슬롯 인스턴스
    /// </summary>
    public class SlotSet
    {
        public Button Button;
        public Transform ZomInSlotParent;
        public Zombie ZomInSlot;
    }
    #endregion
    void Awake()
    {
        up = App.Instance.UserProperty;
        gd = App.Instance.GameData;
        App = App.Instance;
        CandidZombie = new List<Zombie>();
        Slots = new List<SlotSet>();

        for (int i = 0; i < SlotButtons.Length; i++)
        {
            // Each slot button's first child is the parent for the slotted model and is scaled 20
            // times.
            var zombieObjParent = SlotButtons[i].transform.GetChild(0);
            zombieObjParent.transform.localScale = Vector3.one * 20;
            Slots.Add(new SlotSet { Button = SlotButtons[i], ZomInSlotParent = zombieObjParent });
        }
    }

    void RefreshExpectGold()
    {
        #region 경치 계산
        //슬롯 합산 경치 계산
        //itemID  => Dispatch1mReward ==> 경치
        var zds = gd.ZombieDic;
        Int64 expectSumZombieIncRate = 0;
        for (int j = 0; j < Slots.Count; j++)
        {
            if (Slots[j].ZomInSlot == null) continue;

            int zombieID = Slots[j].ZomInSlot.ZombieID;
            int rewardPerMinute = zds[zombieID].Dispatch1mReward;
            // The per-minute reward is multiplied by one eighth of the zombie level, truncated and
            // never below 1. For example, level 40 gives 5 and level 4 gives 1. One zombie with
            // reward 5 at level 40 over 120 minutes yields 5*5*120 = 3000 gold.
            int level = (int)Mathf.Max(1, up.ZombieLevelDic[zombieID] * 0.125f);
            Int64 giveRate = rewardPerMinute * level;
            expectSumZombieIncRate += giveRate;
        }
        #endregion

        //총합 골드 * 보상시간
        Int64 giveGold = expectSumZombieIncRate * CurrentSetMinute;
        ExpectGoldText.text = App.Lang.Gold(giveGold);
    }

    public void RefreshInfo()
    {
        int refAccountLevel = up.AccountLevel;
        int refDispatchMinute = gd.DispatchDic[refAccountLevel].Minutes;
        int refMaxAllowZombieID = gd.DispatchDic[refAccountLevel].MaxAllowZombieID;
        int allowCount = gd.DispatchDic[refAccountLevel].AllowCount;
        List<Zombie> refZombieList = App.GetCurrentZombies();
        // Sorting by ID in descending order places zombies with the same ID next to each other,
        // which the duplicate count below relies on.
        refZombieList.Sort((zom1, zom2) => zom2.ZombieID.CompareTo(zom1.ZombieID));

        // Slots are cleared before itemList because popping an occupied slot increments that
        // zombie's entry in itemList.
        ClearAllSlots();
        itemList.Clear();

		// Auto-fill refills the slots from the strongest allowed IDs and then plays the add sound.
		IDisposable autoDispose = AutoPutBttn.OnClickAsObservable().Subscribe(_ =>
		{
			GetAutoPutSlots();
            App.Sound.Fx.Play (eSFXType.UI, "UI_DispatchAddZombie");
		});
        cancelers.Add(autoDispose);

        #region 리미트에 맞는 슬롯만 보여주기

        // Only the first allowCount slots are shown. The rest stay in Slots but have their parent
        // object hidden.
        for (int i = 0; i < Slots.Count; i++)
        {
            if (i < allowCount)
                Slots[i].Button.transform.parent.gameObject.SetActive(true);
            else
                Slots[i].Button.transform.parent.gameObject.SetActive(false);
        }

        // Clicking a slot button empties it; PopInSlot ignores slots that are already empty.
        foreach (var slot in Slots)
        {
            //슬롯에서 빼기..
            IDisposable slotDispos = slot.Button.OnClickAsObservable().Subscribe(_ =>
            {
                PopInSlot(slot);
                App.Sound.Fx.Play (eSFXType.UI, "UI_DispatchDelZombie");
            });
            cancelers.Add(slotDispos);
        }
        #endregion

        #region 슬라이더 설정
        // Above 300 minutes the step is 60, above 90 it is 30, otherwise 10.
        timeStep = refDispatchMinute > 300 ? 60 : refDispatchMinute > 90 ? 30 : 10;
        // refDispatchMinute / timeStep is integer division. 240 minutes gives 8 steps (240
        // minutes), while 100 minutes gives 3 steps, so at most 90 minutes.
        TimeSlider.maxValue = Mathf.RoundToInt(refDispatchMinute / timeStep);
        TimeSlider.value = TimeSlider.maxValue;
        #endregion

        #region 용병들 반영..
        var zls = up.ZombieLevelDic;
        int curZIDCount = 0;
        int curZID = 0;
        for (int i = 0; i < refZombieList.Count; i++)
        {
            // IDs above the level's MaxAllowZombieID get no item, and an ID that already has an
            // item is skipped, so each ID appears once.
            if (refZombieList[i].ZombieID > refMaxAllowZombieID) continue;
            if (itemList.ContainsKey(refZombieList[i].ZombieID)) continue;

            curZID = refZombieList[i].ZombieID;

			//모델설정
			GameObject prefabObj = App.ZomElements.GetPrefab(curZID).gameObject;
            GameObject zombieObj = Instantiate(prefabObj);

            //숫자 갯수 설정
            int count = 1;
            // Counts the run of equal IDs that follows in the sorted list. Three zombies of one ID
            // give RemainCount 3.
            for (int j = i + 1; j < refZombieList.Count; j++)
            {
                Zombie refZom = refZombieList[j];
                if (curZID == refZom.ZombieID)
                {
                    count++;
                }
                else break;
            }

            //아이템 생성
            GameObject itemObj = Instantiate(App.UIElements.DispatchItem.gameObject);
            itemObj.transform.SetParent(ItemParent);
            itemObj.transform.localScale = Vector3.one;
            itemObj.transform.localPosition = Vector3.zero;
            UIDispatchItem item = itemObj.GetComponent<UIDispatchItem>();

            //리스트에 넣기
            item.ZombieObj = zombieObj;
            zombieObj.transform.SetParent(item.ZombieParent);
            zombieObj.transform.localPosition = Vector3.zero;
            // This multiplies the item's existing ZombieParent scale by 20.
            item.ZombieParent.localScale *= 20;
            Zombie zom = zombieObj.GetComponent<Zombie>();
            zom.ZombieID = refZombieList[i].ZombieID;
            zom.LobbyData = refZombieList[i].LobbyData;
            // List models use SetIconMode(false), while the copies PushToSlot places in slots use
            // true.
            zom.SetIconMode(false);

            item.RemainCount = count;
           

            Zombie refZom2 = refZombieList[i];
            // A click is ignored when the chosen count already equals allowCount or this ID has
            // none left. refZom2 captures this iteration's zombie for the handler.
            IDisposable itemDisp = item.Select.OnClickAsObservable().Subscribe(_ =>
            {
                if (CandidZombie.Count >= allowCount) return;
                if (item.RemainCount == 0) return;

                PushToSlot(refZom2);
                App.Sound.Fx.Play (eSFXType.UI, "UI_DispatchAddZombie");
            });

            //레벨 설정
            cancelers.Add(itemDisp);
            int refZomLev = zls[curZID];
            // Levels of 1000 or more are shown as MAX.
            string refZomLevString = refZomLev < 1000 ? refZomLev.ToString() : "MAX";
            item.Level.text = string.Format("Lv.{0}", refZomLevString);

            itemList.Add(curZID, item);

            curZIDCount ++;
        }
        #endregion

		// EmptyText shows only when no owned zombie passed the ID limit.
		if (curZIDCount == 0)
			EmptyText.SetActive(true);
		else
			EmptyText.SetActive(false);

        // A slider change updates the time label and calls whatever refreshExpectGold holds at
        // that moment.
        IDisposable sliderDispose = TimeSlider.OnValueChangedAsObservable().Subscribe(gauge =>
        {
            TimeText.text = App.Lang.TimeMinToHHMM(CurrentSetMinute);
            refreshExpectGold();
        });
        cancelers.Add(sliderDispose);

        // The assignment comes after the slider subscription, so any slider event raised while
        // subscribing calls the previous delegate (the empty one on first use). The gold text is
        // then reset to 0, which matches the slots just cleared.
        refreshExpectGold = RefreshExpectGold;
        ExpectGoldText.text = App.Lang.Gold(0L);
    }

    /// <summary>
    /// Returns the lowest empty slot index, counting hidden slots too, or -1 when all slots are
    /// filled.
    /// </summary>
    int GetEmptySlot()
    {
        for (int i = 0; i < Slots.Count; i++)
        {
            if (Slots[i].ZomInSlot == null)
                return i;
        }
        return -1;
    }

    /// <summary>
    /// Empties CandidZombie first, then pops every filled slot, which destroys its model and
    /// returns its count to the item.
    /// </summary>
    public void ClearAllSlots()
    {
        //check : candidate true
        CandidZombie.Clear();
        //check : slots false
        for (int i = 0; i < Slots.Count; i++) 
        {
            if (Slots[i].ZomInSlot == null) continue;

            PopInSlot(Slots[i]);
        }
    }

    /// <summary>
    /// Clears everything, then pushes zombies from the highest allowed ID down until allowCount are
    /// chosen. Duplicates of one ID can fill several slots.
    /// </summary>
    public List<Zombie> GetAutoPutSlots()
    {
        ClearAllSlots();

        //check : candidate true
        int refAccountLevel = up.AccountLevel;
        int refMaxAllowZombieID = gd.DispatchDic[refAccountLevel].MaxAllowZombieID;
        int allowCount = gd.DispatchDic[refAccountLevel].AllowCount;

        List<Zombie> refZom = App.GetCurrentZombies();
        refZom.Sort((zom1, zom2) => zom2.ZombieID.CompareTo(zom1.ZombieID));

        for (int i = 0; i < refZom.Count; i++)
        {
            int id = refZom[i].ZombieID;
            if (id <= refMaxAllowZombieID)
            {
                PushToSlot(refZom[i]);
                if (CandidZombie.Count == allowCount)
                    break;
            }
        }
        return CandidZombie;
    }

    /// <summary>
    /// Needs a free slot and an itemList entry for the zombie's ID. Callers keep the chosen count
    /// below allowCount, so GetEmptySlot finds a free slot inside the visible range.
    /// </summary>
    public void PushToSlot(Zombie refZom)
    {
        //슬롯에 용병 정보 넣고 모델을 배치

        int refSlotIndex = GetEmptySlot();
        int refZomID = refZom.ZombieID;

        //모델설정
        GameObject prefabObj = App.ZomElements.GetPrefab(refZomID).gameObject;
        GameObject zombieObj = Instantiate(prefabObj);
        Zombie zom = zombieObj.GetComponent<Zombie>();
        zom.ZombieID = refZom.ZombieID;
        zom.LobbyData = refZom.LobbyData;
        // Raises the slotted copy's sorting order by 10 so it draws over the slot graphics.
        zom.GetComponent<SortingGroup>().sortingOrder += 10;
        zom.SetIconMode(true);

        //슬롯에 넣기
        zombieObj.transform.SetParent(Slots[refSlotIndex].ZomInSlotParent);
        zombieObj.transform.localPosition = Vector3.zero;
        Slots[refSlotIndex].ZomInSlot = zom;
	

        // Setting RemainCount also updates the item's "x n" label.
        itemList[refZomID].RemainCount--;
        RefreshExpectGold();

        //presentation용 리스트넣기
        var zombieList = App.GetCurrentZombies();
        // Adds the first owned zombie of this ID that is not already chosen, so two slots of one
        // ID map to two distinct instances.
        for (int i = 0; i < zombieList.Count; i++)
        {
			if (CandidZombie.Contains(zombieList[i])) continue;
            if (zombieList[i].ZombieID == refZomID)
            {
                CandidZombie.Add(zombieList[i]);
				break;
            }
        }
    }

    /// <summary>
    /// Reverses PushToSlot: destroys the slot model, removes one chosen zombie of that ID, frees
    /// the slot and returns the count to its item.
    /// </summary>
    public void PopInSlot(SlotSet slot)
    {
        if (slot.ZomInSlot == null) return;

        //프리팹 정리
        GameObject zomInSlot = slot.ZomInSlot.gameObject;
        // Destroy is deferred to the end of the frame, so reading ZombieID below still works.
        Destroy(zomInSlot);

        //presentation용 리스트 뺐기..
        int refZomID = slot.ZomInSlot.ZombieID;
        for (int i = 0; i < CandidZombie.Count; i++)
        {
            if (CandidZombie[i].ZombieID == refZomID)
            {
                // Only the first chosen zombie with a matching ID is removed.
                CandidZombie.Remove(CandidZombie[i]);
                break;
            }
        }

        //슬롯에서 정리
        slot.ZomInSlot = null;

        //아이템 카운트 정리
        itemList[refZomID].RemainCount++;
        RefreshExpectGold();
    }

    /// <summary>
    /// Destroys the list items and slotted models, then disposes the collected subscriptions. The
    /// next RefreshInfo rebuilds all of them.
    /// </summary>
    void OnDisable()
    {
        var keyList = new List<int>(itemList.Keys);
        for (int i = 0; i < keyList.Count; i++)
        {
            Destroy(itemList[keyList[i]].gameObject);
        }

        for (int i = 0; i < Slots.Count; i++)
        {
            if (Slots[i].ZomInSlot == null) continue;
            Destroy(Slots[i].ZomInSlot.gameObject);
            Slots[i].ZomInSlot = null;
        }

        foreach (var d in cancelers)
        {
            d.Dispose();
        }
    }
}
