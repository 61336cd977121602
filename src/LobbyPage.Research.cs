/*
 * Builds and refreshes three upgrade panels of the lobby page: inventions that are added at random
 * for gems and sold back for half price, a fixed array of product upgrades, and one row per zombie
 * with level-up, trait reroll and trait lock buttons. Each initialize method sets up item views,
 * fills them through a refresh method, and subscribes button clicks with UniRx, passing every
 * subscription's disposal to OnDisposed so it ends with the page. Levels are read from the `up`
 * dictionaries and table values from App.GameData. OnAddMoney re-runs the matching refresh while
 * its panel is active. isInventionAllMax is shared: refreshes clear or reset it, and the pick
 * button and invention setup read it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using UniRx;

public partial class LobbyPage : App.Page
{
	/// <summary>
	/// Clones the template item once per InventionLevelDic entry, maps each sell button to its
	/// item, destroys the template, then wires the sell buttons, the add button and money
	/// refreshes. It only ever clears isInventionAllMax, when an item is below max, and the add
	/// button is wired only if the flag is false at that point.
	/// </summary>
	void initializeInventionUI()
	{
		GameObject origin = bind.InventionUI.Item.gameObject;
		Transform parent = origin.transform.parent;
		var setting = App.GameData;

		var inventDic = App.UserProperty.InventionLevelDic;
		foreach (var kv in inventDic)
		{
			//Item 생성
			GameObject go = GameObject.Instantiate(origin);
			go.name = string.Format("Invention {0}", kv.Key);
			go.transform.SetParent(parent);
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = Vector3.zero;

			//초기화
			UIInventionItem item = go.GetComponent<UIInventionItem>();
			item.Type = kv.Key;
			item.NameID = (int)kv.Key;
			item.Icon.sprite = App.UIElements.GetIconInvention(kv.Key);
			item.Icon.SetNativeSize();

			// Level 0 items are left as cloned here; inventionListRefresh later masks them and
			// zeroes their price.
			if (kv.Value > 0)
				inventionUIRefresh(item);

			// Dictionary.Add throws on a duplicate key, but each clone brings its own button, so
			// keys are distinct.
			inventionSellBttnDic.Add(item.SellButton, item);
		}

		//Item Clone으로 사용된 Item 삭제
		GameObject.Destroy(origin);


		// Iterates over a copy of the keys so lookups by button stay separate from the
		// enumeration.
		List<Button> bttnList = new List<Button>(inventionSellBttnDic.Keys);
		for (int i = 0; i < bttnList.Count; ++i)
		{
			Button bttn = bttnList[i];
			UIInventionItem info = inventionSellBttnDic[bttn];
			eInvention ID = info.Type;

			if (!info.IsMaxLevel)
				isInventionAllMax = false;


			// First().Repeat() resubscribes after every click, so the handler runs once per click
			// for the life of the page.
			IDisposable d = bttn.OnClickAsObservable().First().Repeat()
								.Subscribe(_ =>
				{
					Action executeSell = () =>
					{
						// The level is read at click time, so the price matches the current level,
						// not the level at setup. Example: a pick cost of 100 at level 3 pays 150
						// gems, then the level is set to 0.
						int level = up.InventionLevelDic[ID];
						int sellPrice = getInventionSellPrice(ID, level);
						changeGem(sellPrice, true, true);
						up.InventionLevelDic[ID] = 0;
						App.GameData.RefreshStatusValues();

						App.ShowSplash(App.Lang.Word((int)eString.STR_CommonSplash07));
						inventionListRefresh();
					}; //판매 액션 종료

					UIInventionSellPopup popup = bind.InventionUI.SellPopup;

					//콜백 처리
					List<IDisposable> canceler = new List<IDisposable>();
					Action disposeAll = () =>
					{
						foreach (IDisposable c in canceler)
							c.Dispose();
					};

					Action closeWindow = () =>
					{
						// Disposal waits until the fade-out emits, so the popup's subscriptions
						// stay alive until it has faded.
						App.FadeOutWindow(popup.gameObject, 24f, true)
							.Subscribe(_last => 
							{
								disposeAll();
							});
					};

					//백키 이벤트 줌
					App.BackKeyExecute.Push(closeWindow);

					//서브 팝업 활성화
					canceler.Add(
						App.FadeInWindow(popup.gameObject, 16f, true).Subscribe(_next =>
						{
							//콜백 등록
							canceler.Add(
								popup.Background.OnClickAsObservable().First().Subscribe(_close => {
									App.BackKeyExecute.Pop();
									closeWindow();
								})
							);
							
							canceler.Add(
								popup.No.OnClickAsObservable().First().Subscribe(_close => {
									App.BackKeyExecute.Pop();
									closeWindow();
								})
							);

                            canceler.Add(
								popup.Yes.OnClickAsObservable().First().Subscribe(_close => {
									App.BackKeyExecute.Pop();
									// The sale happens before the close, so the list refresh
									// inside executeSell runs while the popup is still fading out.
									executeSell();
									closeWindow();
								})
							);
						})
					);

				});

			OnDisposed.SubscribeOnce(d.Dispose);
		}

		//플레이어가 탐색을 보유 할 수 있는 최대 슬롯을 넘기지 않았다면
		if (isInventionAllMax == false)
		{
			IDisposable addD = bind.InventionUI.AddInvention.OnClickAsObservable().First().Repeat()
								.Subscribe(_ =>
				{
					// The result is not used further; the subscription stays active either way.
					bool result = addRandomInvention();
					if (result == false)
						return;
				});

			OnDisposed.SubscribeOnce(addD.Dispose);
		}

		//골드 획득 이벤트 발생시
		OnDisposed.SubscribeOnce(OnAddMoney.Subscribe(() =>
		{
			if (bind.InventionUI.ScrollView.activeSelf == true)
				inventionListRefresh();
		}));
	}

	/// <summary>
	/// Runs two passes over the items. The first refreshes every item, masks level 0 items, counts
	/// owned ones and recomputes isInventionAllMax from true. The second sets the sibling order:
	/// owned items by acquisition date, newest first, and unowned items after them at count plus a
	/// fixed offset per type. With 2 owned items, AddUpgradeComp goes to index 2, AddAttCount to 3,
	/// AddGold to 4 and AddAttPower to 5.
	/// </summary>
	void inventionListRefresh()
	{
		var setting = App.GameData;

		List<Button> bttnList = new List<Button>(inventionSellBttnDic.Keys);
		int count = 0;

		// Reset before the loop: inventionUIRefresh clears it for any item below max, and an
		// unowned item clears it too.
		isInventionAllMax = true;
		for (int i = 0; i < bttnList.Count; ++i)
		{
			Button bttn = bttnList[i];
			UIInventionItem info = inventionSellBttnDic[bttn];

			eInvention ID = info.Type;
			int level = up.InventionLevelDic[ID];

			//UI 업데이트
			inventionUIRefresh(info);
			
			if (level == 0)
			{	//할당되지 않은 Item은 마지막 순번으로 보냄
				// This position is provisional; the second pass sets the final sibling index.
				info.transform.SetAsLastSibling();
				info.NoActiveMask.SetActive(true);

				// Must follow inventionUIRefresh, which enables the sell button and writes a
				// price; an unowned item's button is disabled and its price shown as 0.
				info.SellButton.enabled = false;
				info.SellPrice.text = "0";

				isInventionAllMax = false;
			}
			else
			{
				info.gameObject.SetActive(true);
				info.NoActiveMask.SetActive(false);
				++count;
			}
		}
		

		//획득한 Date를 기준으로 UI 설정
        List<eInvention> orderByDate = new List<eInvention>(up.InventionDateDic.Keys);

		// Compares key2 against key1, so the sort is descending and the latest date gets index 0.
		orderByDate.Sort(delegate(eInvention key1, eInvention key2)
		{
			DateTime preDate = up.InventionDateDic[key1];
			//리버스
			return up.InventionDateDic[key2].CompareTo(preDate);
		});

		// Linear search for a type's position in the date order; returns -1 when the type has no
		// date entry.
		Func<eInvention, int> findDate = delegate(eInvention type)
		{
			for (int i = 0; i < orderByDate.Count; ++i)
			{
				if (orderByDate[i] == type)
					return i;
			}
			return -1;
		};


		for (int i = 0; i < bttnList.Count; ++i)
		{
			Button bttn = bttnList[i];
			UIInventionItem info = inventionSellBttnDic[bttn];
			eInvention ID = info.Type;

			int level = up.InventionLevelDic[ID];
            int index = -1;
			if (level == 0)
			{	//기존 값이 없었다면 시차 적용
				if (ID == eInvention.AddUpgradeComp)
					index = count; //1
				else if (ID == eInvention.AddAttCount)
					index = count + 1; //2
				else if (ID == eInvention.AddGold)
					index = count + 2; //3
				else if (ID == eInvention.AddAttPower)
					index = count + 3; //4
			}
			else
				index = findDate(ID);

            info.transform.SetSiblingIndex(index);
		}

		// Called after the flag has been recomputed, so the pick button sees the current all-max
		// state.
		inventionPickButtonRefresh();

		int activeCount = up.GetActiveInventionCount();
		if (activeCount == 0)
			bind.InventionUI.EmptyText.SetActive(true);
		else
			bind.InventionUI.EmptyText.SetActive(false);
	}

	/// <summary>
	/// Writes the active slot count, then either shows the max mask and stops, leaving cost and
	/// button state as they were, or hides the mask, shows the pick cost and enables the add button
	/// only when gems reach the cost. The "#,###" format groups digits, so 1500 shows as 1,500.
	/// </summary>
	void inventionPickButtonRefresh()
	{
		var setting = App.GameData;

		int activeCount = up.GetActiveInventionCount();

		//UI 초기화
		GameObject maskObj = bind.InventionUI.InventionMaxLevelMask;
		Button bttn = bind.InventionUI.AddInvention;
		
		bind.InventionUI.SlotCount.text = string.Format(App.Lang.Word((int)eString.STR_CommonSplash01), activeCount);

		if (isInventionAllMax == true)
		{
			maskObj.SetActive(true);
			return;
		}
		else
			maskObj.SetActive(false);

		int pickCost = setting.InventionPickGemCost;
		bind.InventionUI.InventionCost.text = string.Format("{0:#,###}", pickCost);

		//골드 보유량이 탐색 비용 이상일때
		if (up.Gem.Value >= pickCost)
		{
			bttn.enabled = true;
			bttn.image.color = enableColor;
		}
		else
		{
			bttn.enabled = false;
			bttn.image.color = Color.gray;
		}
	}

	/// <summary>
	/// Picks a weighted random invention among those below max level. Base weights are filtered,
	/// summed into maxSum, a value in [0, maxSum] is drawn, the keys are shuffled by a random
	/// comparator, and the first key whose running sum reaches the value wins. Example: with A=50
	/// and B=30 left, maxSum is 80; a value of 60 in order A,B passes A at 50 and returns B at 80.
	/// </summary>
	eInvention getRandomInvention()
	{
		var setting = App.GameData;

        Dictionary<eInvention, int> initBaseDic = setting.InventionPickBasePercentDic;

		//필터를 거친 Dic를 선언
		Dictionary<eInvention, int> managedDic = new Dictionary<eInvention, int>();

		//필터 시작
		int maxSum = 0;
		foreach (var key in initBaseDic.Keys)
		{
			//만렙이 되지 않았다면 필터를 통과
			if (isInventionMaxLevel(key) == false)
			{
				managedDic.Add(key, initBaseDic[key]);
				maxSum += initBaseDic[key];
			}
		}
		//필터 종료
		

		UnityEngine.Random.InitState((int)(DateTime.UtcNow.Ticks));
		float randomValue = UnityEngine.Random.value * maxSum;

        List<eInvention> orderKeys = new List<eInvention>(managedDic.Keys);
		orderKeys.Sort(delegate(eInvention item1, eInvention item2)
		{
			// -1, 0, 1 중 하나를 리턴
			return UnityEngine.Random.Range(-1, 2);
		});

		int sum = 0;
		foreach (eInvention type in orderKeys)
		{
			sum += managedDic[type];
			if (randomValue <= sum)
				return type;
		}

		// Fallback when no running sum reaches the value; if every invention is at max the list is
		// empty and this index throws.
		return orderKeys[0];
	}

	/// <summary>
	/// Fills one invention row from its current level. The name string ID is the enum value and the
	/// description ID is the next one. The factor comes from the table row at the level, or 0 at
	/// level 0. It then sets IsMaxLevel and the level text, clears isInventionAllMax when below
	/// max, and writes the sell price with the sell button enabled.
	/// </summary>
	void inventionUIRefresh(UIInventionItem itemInfo)
	{
		var setting = App.GameData;

		eInvention type = itemInfo.Type;
		int lv = up.InventionLevelDic[type];

		int stringNameID = (int)type;
		itemInfo.Name.text = App.Lang.Word(stringNameID);
		string discriptFormat = App.Lang.Word(stringNameID + 1);

		float value = lv > 0 ? setting.InventionDic[type].Value[lv].Factor : 0f;

        //쿼리스 데이터에서 소숫점 자리를 표현해 주는 {0:n} format 역슬래시 문제로 표현되지 않아 변경
        discriptFormat = discriptFormat.Replace("{0}", "{0:##0.#}");

        itemInfo.InventionDiscript.text = string.Format(discriptFormat, value);


		Action upgradedBranch = () =>
		{
			itemInfo.IsMaxLevel = false;
			itemInfo.Level.text = lv.ToString();
		};
		Action maxLevelBranch = () =>
		{
			itemInfo.IsMaxLevel = true;
			itemInfo.Level.text = "MAX";
		};

		if (isInventionMaxLevel(type) == false)
		{	upgradedBranch();
			isInventionAllMax = false;
		}
		else
			maxLevelBranch();
		

		int sellPrice = getInventionSellPrice(type, lv);
		itemInfo.SellPrice.text = sellPrice.ToString();
		itemInfo.SellButton.enabled = true;
	}

	/// <summary>
	/// Half of the pick cost times the level, truncated to int. Example: a cost of 101 at level 1
	/// gives 50.5, stored as 50; a cost of 150 at level 3 gives 225.
	/// </summary>
	int getInventionSellPrice(eInvention type, int lv)
	{
		int sellPrice = App.GameData.InventionPickGemCost * lv;
		sellPrice = (int)(sellPrice * 0.5); //반값에 판매
		return sellPrice;
	}

	/// <summary>
	/// AddAttCount is capped at level 10, and every other type at its table's entry count. The test
	/// is equality, so a level above the cap is reported as not max.
	/// </summary>
	bool isInventionMaxLevel(eInvention type)
	{
		int maxLevel = App.GameData.InventionDic[type].Value.Count;
		int userLevel = up.InventionLevelDic[type];

		if (type == eInvention.AddAttCount)
		{
			if (userLevel == 10)
				return true;
		}
		else
		{
			if (userLevel == maxLevel)
				return true;
		}

		return false;
	}




	/// <summary>
	/// Refreshes every product item once, then subscribes level-up clicks for items below max that
	/// are not Overload, and separately for Overload. Items already at max when this runs get no
	/// handler. A money refresh is wired while the panel is active.
	/// </summary>
	void initializeResearchProductUI()
	{
		//UI 초기화 & EventTrigger 등록(Observable로 전환할 수도 있음)
		UIFirmingProductItem[] itemArray = bind.FirmingProductUI.Item;
		var setting = App.GameData;

		for (int i = 0; i < itemArray.Length; ++i)
		{
			UIFirmingProductItem item = itemArray[i];

			//초기화
			productUIRefresh(item);

			//아이템 Max가 아니면서 오버로드가 아니라면
			if (item.IsMaxLevel == false && item.Itemtype != eProductFirmType.Overload)
			{	
				//이벤트 등록
				IDisposable dis = item.LevelUpBttn.OnClickAsObservable().Subscribe(a => {

					// The level and cost are read at click time, so they match the state at that
					// click.
					int level = up.ProductLevelDic[item.Itemtype];
					long levelUpCost = getProductLevelUpCost(item.Itemtype, level);

					if (levelUpProductFactor(item.Itemtype, levelUpCost) == false)
						return;
					
					//로비 리뉴얼
                    if (item.Itemtype == eProductFirmType.MaxZombieInven && up.ProductLevelDic[item.Itemtype] == 36)
					{
                        bind.LobbyFloorRenderer.sprite = App.UIElements.ExtendLobbySprite;
                        bind.LobbyFloor.localPosition = App.GameData.ExtendLobbyFloorPosition;
                        bind.VerScrollGuide.gameObject.SetActive(true);
                        CommonResources.CalcLobbyFence(true);
                        App.VerticalScroller.IsAllowed = true;
					}
				});

                OnDisposed.SubscribeOnce(dis.Dispose);
			}
			else if(item.Itemtype == eProductFirmType.Overload)
			{
                IDisposable dis = item.LevelUpBttn.OnClickAsObservable().Subscribe(a =>
                {
                    int level = up.ProductLevelDic[item.Itemtype];
                    long levelUpCost = getProductLevelUpCost(item.Itemtype, level);

                    if (levelUpProductFactor(item.Itemtype, levelUpCost) == false)
                        return;
                });

                OnDisposed.SubscribeOnce(dis.Dispose);
			}
		}

		//갱신 이벤트 등록
		Action addD = OnAddMoney.Subscribe(() =>
		{
			if (bind.FirmingProductUI.gameObject.activeSelf == true)
				productLevelUpButtonRefresh();
		});

		OnDisposed.SubscribeOnce(addD);
	}

	/// <summary>
	/// Refreshes each item's texts and then its button state. A maxed non-Overload item is only
	/// disabled, with its color left unchanged. Ordinary items need gems of at least the cost.
	/// DeadlyMachineUpgrade also needs the next row's NewbieID below up.MaxGradeZombieID. Overload
	/// needs the gems and a cooldown time already in the past. The cost is read before
	/// productUIRefresh runs.
	/// </summary>
	void productLevelUpButtonRefresh()
	{
		UIFirmingProductItem[] itemArray = bind.FirmingProductUI.Item;
		var setting = App.GameData;

		for (int i = 0; i < itemArray.Length; ++i)
		{
			UIFirmingProductItem item = itemArray[i];

			////UI 갱신
			int lv = up.ProductLevelDic[item.Itemtype];
			long levelUpCost = getProductLevelUpCost(item.Itemtype, lv);

            productUIRefresh(item);

            //최대 레벨이며, 오버로드가 아니라면
            if(item.IsMaxLevel == true && item.Itemtype != eProductFirmType.Overload)
            {
                item.LevelUpBttn.enabled = false;
            }
            else if (item.Itemtype != eProductFirmType.Overload && item.Itemtype != eProductFirmType.DeadlyMachineUpgrade)
            {
                //광석 보유량이 구매위해 필요한 양보다 많다면
                if (up.Gem.Value >= levelUpCost)
                {
                    item.LevelUpBttn.enabled = true;
                    item.LevelUpBttn.image.color = enableColor;
                }
                else
                {
                    item.LevelUpBttn.image.color = Color.gray;
                    item.LevelUpBttn.enabled = false;
                }
            }
            else if (item.Itemtype == eProductFirmType.DeadlyMachineUpgrade)
            {
                //하이엔드 데드리계약 좀비가 잠겨있지 않고, 현재 업그레이드 ID가 잠겨있지 않은 아이디보다 작고, 광석 보유량이 구매 필요량보다 보유중이라면
                if (up.Gem.Value >= levelUpCost && setting.DMUpgradeDic[lv].NewbieID < up.MaxGradeZombieID)
                {
                    item.LevelUpBttn.enabled = true;
                    item.LevelUpBttn.image.color = enableColor;
                }
                else
                {
                    item.LevelUpBttn.image.color = Color.gray;
                    item.LevelUpBttn.enabled = false;
                }
            }
            else if (item.Itemtype == eProductFirmType.Overload)
            {
                //광석 보유량이 오버로드 비용보다 많고,      //쿨타임이 차 있다면
                if (up.Gem.Value >= levelUpCost &&
                   (up.CoolTimeDic[eCoolTime.Overload] < App.CurrentTime))
                {
                    item.LevelUpBttn.enabled = true;
                    item.LevelUpBttn.image.color = enableColor;
                }
                else
                {
                    item.LevelUpBttn.image.color = Color.gray;
                    item.LevelUpBttn.enabled = false;
                }
            }
		}
	}

	/// <summary>
	/// For each type, the last table row counts as max: isMax is lv + 1 equal to the row count, so
	/// a 5 row table is max at level 4. The current value comes from row lv and the next from row
	/// lv + 1, or 0 at max, and LevelUpValue shows their difference. Overload is always treated as
	/// max, so its level reads "MAX". Visibility depends on account level: Overload from 35,
	/// DeadlyMachineUpgrade from 100 while below max.
	/// </summary>
	void productUIRefresh(UIFirmingProductItem b)
	{
		var setting = App.GameData;

		int lv = up.ProductLevelDic[b.Itemtype];
		//초기값 설정
		float currentValue = 0f;
		float nextValue = 0f;
		int accountLevel = up.AccountLevel;

		bool isMax = false;
		// Computed before the switch, even at max; the max row still exists, so the lookup works.
		long levelUpCost = getProductLevelUpCost(b.Itemtype, lv);
		
		switch (b.Itemtype)
		{
		case eProductFirmType.MaxZombieInven:
			isMax = (lv + 1) == setting.LobbyUpgradeDic.Count;
			
			currentValue = setting.LobbyUpgradeDic[lv].MaxCount;
			nextValue = isMax == true ? 0 : setting.LobbyUpgradeDic[lv + 1].MaxCount;

			b.ItemValue.text = string.Format(App.Lang.Word((int)eString.STR_Lobby12), currentValue);
			b.LevelUpValue.text = string.Format(App.Lang.Word((int)eString.STR_Lobby14), nextValue - currentValue);
			break;

		case eProductFirmType.NewbieReduceProductTime:
			isMax = (lv + 1) == setting.ProductDic.Count;

			currentValue = setting.ProductDic[lv].ReduceProductTime;
			nextValue = isMax == true ? 0 : setting.ProductDic[lv + 1].ReduceProductTime;

			b.ItemValue.text = string.Format("- {0} %", currentValue);
			b.LevelUpValue.text = string.Format("- {0} %", (nextValue - currentValue));
			break;

		case eProductFirmType.MaxNewbieStack:
			isMax = (lv + 1) == setting.ProductDic.Count;

			currentValue = setting.ProductDic[lv].MaxStackCount;
			nextValue = isMax == true ? 0 : setting.ProductDic[lv + 1].MaxStackCount;

			b.ItemValue.text = string.Format(App.Lang.Word((int)eString.STR_Lobby32), currentValue);
			b.LevelUpValue.text = string.Format(App.Lang.Word((int)eString.STR_Lobby34), (nextValue - currentValue));
			break;

		case eProductFirmType.AutoCompositeTime:
			if (lv > 0)
			{
				isMax = (lv + 1) == setting.ProductAutoDic.Count;

				currentValue = setting.ProductAutoDic[lv].AutoCompositeTime;
				nextValue = isMax == true ? 0 : setting.ProductAutoDic[lv + 1].AutoCompositeTime;
				
                b.ItemValue.text = string.Format(App.Lang.Word((int)eString.STR_Lobby42), currentValue);
                // Times shrink per level, so the difference is negated: going from 10 to 8 shows
                // 2.
                b.LevelUpValue.text = string.Format(App.Lang.Word((int)eString.STR_Lobby44), -(nextValue - currentValue));

                ////강제 타이틀 변경
                if (lv == 1)
                {
                    b.Title.text = App.Lang.Word((int)eString.STR_Lobby40);
                    b.Discript.text = App.Lang.Word((int)eString.STR_Lobby43);
                    bind.ButtonAutoCompositeToggle.gameObject.SetActive(true);
                }
			}
			else
			{
				b.ItemValue.text = "-";
				b.Title.text = App.Lang.Word((int)eString.STR_Lobby45);
				b.Discript.text = App.Lang.Word((int)eString.STR_Lobby46);
				b.LevelUpValue.text = App.Lang.Word((int)eString.STR_Lobby47);
			}
			break;

		case eProductFirmType.AutoProductTime:
			if (lv > 0)
			{
				isMax = (lv + 1) == setting.ProductAutoDic.Count;

				currentValue = setting.ProductAutoDic[lv].AutoProductTime;
				nextValue = isMax == true ? 0 : setting.ProductAutoDic[lv + 1].AutoProductTime;

                b.ItemValue.text = string.Format(App.Lang.Word((int)eString.STR_Lobby52), currentValue);
                b.LevelUpValue.text = string.Format(App.Lang.Word((int)eString.STR_Lobby54), -(nextValue - currentValue));

                ////강제 타이틀 변경
                if (lv == 1)
                {
                    b.Title.text = App.Lang.Word((int)eString.STR_Lobby50);
                    b.Discript.text = App.Lang.Word((int)eString.STR_Lobby53);
                    bind.ButtonAutoToggle.gameObject.SetActive(true);
                }

			}
			else
			{
				b.ItemValue.text = "-";
				b.Title.text = App.Lang.Word((int)eString.STR_Lobby55);
				b.Discript.text = App.Lang.Word((int)eString.STR_Lobby56);
				b.LevelUpValue.text = App.Lang.Word((int)eString.STR_Lobby57);
			}
			break;

		case eProductFirmType.DeadlyMachineUpgrade:
			isMax = (lv + 1) == setting.DMUpgradeDic.Count;
			int nextZombieID = setting.DMUpgradeDic[lv].NewbieID;

            // The mask shows when the player's highest grade zombie ID has not passed the next
            // unlock ID.
            if (up.MaxGradeZombieID <= nextZombieID)
                b.DMDeuppgradableMask.SetActive(true);
            else
                b.DMDeuppgradableMask.SetActive(false);

            // The chance bonus shown is 2% for the first level and 0.1% after that.
            string chanceUp = string.Format("+ {0:0.0}%", lv == 0 ? 2f : 0.1f);

            b.ItemValue.text = string.Format("{0}", App.Lang.Word(nextZombieID));
            b.LevelUpValue.text = string.Format("{0}, {1}", chanceUp, App.Lang.Word(nextZombieID + 1));
            b.ItemValueSub.text = string.Format("{0:0.#}%", (setting.HighGradeNewbieChance * 100f));
			break;

		case eProductFirmType.UpgradeChance:
			isMax = (lv + 1) == setting.UpgradeChanceDic.Count;

			currentValue = setting.UpgradeChanceDic[lv].UpgradeChance;
			nextValue = isMax == true ? 0 : setting.UpgradeChanceDic[lv + 1].UpgradeChance;

			b.ItemValue.text = string.Format("{0} %", currentValue);
			b.LevelUpValue.text = string.Format("+ {0} %", (nextValue - currentValue));
			break;
        case eProductFirmType.Overload:
            //오버로드는 UI 최대 제한이 없고,
            isMax = true;
            break;
		}

		b.Level.text = isMax == true ? "MAX" : lv.ToString();
		b.IsMaxLevel = isMax;

		//최대 레벨이 아니며, 오버로드 버튼이 아니라면
		if (isMax == false && b.Itemtype != eProductFirmType.Overload)
		{
			b.MaxLevelMask.SetActive(false);
			b.LevelUpCost.text = levelUpCost.ToString();

            //하드모드
            if (b.Itemtype == eProductFirmType.DeadlyMachineUpgrade)
            {
                if (accountLevel >= 100)
                {
                    b.gameObject.SetActive(true);
                }
                else
                {
                    b.gameObject.SetActive(false);
                }
            }
		}
        else if(b.Itemtype == eProductFirmType.Overload)
        {
            if (accountLevel >= 35)//이벤트 오버클럭 허용
            {
                b.LevelUpCost.text = levelUpCost.ToString();
                b.gameObject.SetActive(true);
            }
            else
            {
                b.gameObject.SetActive(false);
            }
        }
		else
		{
			// A maxed item shows its max mask; its visibility is left as it was.
			b.MaxLevelMask.SetActive(true);
		}

	}

	/// <summary>
	/// Returns the cost in the row at the current level for each table type, and a flat cost for
	/// Overload. Any other type costs 0.
	/// </summary>
	long getProductLevelUpCost(eProductFirmType type, int lv)
	{
		var setting = App.GameData;

		switch (type)
		{
		case eProductFirmType.MaxZombieInven:
			return setting.LobbyUpgradeDic[lv].GemCost;
		case eProductFirmType.NewbieReduceProductTime:
			return setting.ProductDic[lv].RPTGemCost;
		case eProductFirmType.MaxNewbieStack:
			return setting.ProductDic[lv].MSCGemCost;
		case eProductFirmType.AutoCompositeTime:
			return setting.ProductAutoDic[lv].GemCost;
		case eProductFirmType.AutoProductTime:
			return setting.ProductAutoDic[lv].GemCost;
		case eProductFirmType.DeadlyMachineUpgrade:
			return setting.DMUpgradeDic[lv].GemCost;
		case eProductFirmType.UpgradeChance:
			return setting.UpgradeChanceDic[lv].GemCost;
        case eProductFirmType.Overload:
            return setting.OverloadGemCost;
		default:
			return 0;
		}
	}

	/// <summary>
	/// Coroutine that flags the overload process, turns on the animator's Overclock state, and
	/// counts OverloadRemainTime down by each frame's delta time. When it ends it clears both,
	/// saves all data, shows a splash and, if BGM is allowed, waits until the current track
	/// finishes or stops before switching to the looping lobby track. A remaining time of zero
	/// skips the countdown but still runs the rest.
	/// </summary>
	IEnumerator executeOverload()
	{
        CommonResources.IsInOverloadProcess = true;
		bind.NewbieButtonAni.SetBool("Overclock", true);

        while (up.OverloadRemainTime > TimeSpan.Zero)
        {
            up.OverloadRemainTime -= TimeSpan.FromSeconds(Time.deltaTime);
            yield return null;
        }

        CommonResources.IsInOverloadProcess = false;
		bind.NewbieButtonAni.SetBool("Overclock", false);

        up.SaveAllData(false);

        App.ShowSplash(App.Lang.Word((int)eString.STR_Lobby78));

        if (App.Sound.Bgm.AllowBGM == true)
        {
            //bgm 교체
            while (App.Sound.Bgm.TrackProcess < 1 && App.Sound.Bgm.IsPlaying == true)
            {
                yield return null;
            }

            App.Sound.Bgm.Change("Lobby", 0.5f, true);
            App.Sound.Bgm.Loop = true;
        }
	}



	/// <summary>
	/// Builds one row per zombie ID in ascending order. The first row reuses the template and the
	/// rest are clones, each mapped from its level-up button. Every row then gets an icon position,
	/// a level-up handler if it is below max, a trait reroll handler, its lock state and a lock
	/// toggle. The rows are ordered at the end.
	/// </summary>
	void initializeResearchZombieUI()
	{
		GameObject origin = bind.FirmingZombieUI.Item.gameObject;
		Transform parent = origin.transform.parent;
		var setting = App.GameData;

        List<int> orderID = new List<int>(up.ZombieLevelDic.Keys);
        orderID.Sort();

		for (int i = 0; i < orderID.Count; ++i)
		{
			GameObject go = null;

			// Unlike the invention list, the template becomes the first row instead of being
			// destroyed.
			if (i > 0)
			{
				go = GameObject.Instantiate(origin);
				go.name = string.Format("Firm Item {0}", i);
				go.transform.SetParent(parent);
				go.transform.localScale = Vector3.one;
				go.transform.localPosition = Vector3.zero;
			}
			else
				go = origin;

			//아이템 UI 정렬
			UIFirmingZombieItem item = go.GetComponent<UIFirmingZombieItem>();

			item.ID = orderID[i];
			item.NameID = setting.ZombieDic[orderID[i]].NameID;
			firmingZombieUIRefresh(item);

            zomFirmLvUpBttnDic.Add(item.LevelUpBttn, item);
		}


		#region Event Callback Iteration
        List<Button> bttnList = new List<Button>(zomFirmLvUpBttnDic.Keys);
		for (int i = 0; i < bttnList.Count; ++i)
		{
			Button bttn = bttnList[i];
            UIFirmingZombieItem itemInfo = zomFirmLvUpBttnDic[bttn];
			int zomID = itemInfo.ID;

			adjustIconPosition(itemInfo);

			if (itemInfo.IsMaxLevel == false)
			{	//레벨업 로직
				IDisposable s1 = bttn.OnClickAsObservable().First().Repeat()
										.Subscribe(_ => {
											zombieLevelUp(zomID);
										});
				OnDisposed.SubscribeOnce(s1.Dispose);
			}


			#region 랜덤 세팅 로직
			IDisposable s2 = itemInfo.TraitChangeButton.OnClickAsObservable().First().Repeat()
									 .Subscribe(_ =>
				{
					//잠겼다면 로직 종료
					if (up.ZombieTraitLockDic[zomID] == true)
						return;

					//데이터 준비
					int zombieLevel = up.ZombieLevelDic[zomID];
					// The trait level is the zombie level divided by 100, truncated and capped at
					// 10: level 250 gives 2, and level 99 gives 0, which stops before any cost is
					// read.
					int traitLevel = (int)(zombieLevel * 0.01);
                    traitLevel = traitLevel > 10 ? 10 : traitLevel;

                    if (traitLevel == 0)
                        return;


					//로직
					int gemCost = App.GameData.TraitGemCostDic[traitLevel].GemCost;

					if (changeZombieTrait(zomID, gemCost) == false)
						return;
				});


			OnDisposed.SubscribeOnce(s2.Dispose);
			#endregion


			#region 랜덤값 고정 및 초기화
			//랜덤값 초기화
			if (up.ZombieTraitLockDic[zomID] == true)
				itemInfo.LockTraitChange();
            else
            {
                itemInfo.UnlockTraitChange();
                // Runs once per unlocked row during setup, so the refresh sees each row as it is
                // unlocked.
                zombieLevelUpButtonRefresh();
            }


			UnityEngine.UI.Button lockBttn = itemInfo.TraitLockButton;
			IDisposable s3 = lockBttn.OnClickAsObservable().First().Repeat()
									 .Subscribe(_ =>
				{		//좀비별 잠금 / 잠금해제
					bool lockFlag = up.ZombieTraitLockDic[zomID];
					// Toggles the stored lock, then updates the row and plays the matching sound.
					up.ZombieTraitLockDic[zomID] = !lockFlag;

					if (up.ZombieTraitLockDic[zomID] == true)
                    {
						itemInfo.LockTraitChange();
                        App.Sound.Fx.Play(eSFXType.UI, "UI_ZombieLock");
                    }
					else
                    {
                        itemInfo.UnlockTraitChange();
                        zombieLevelUpButtonRefresh();
                        App.Sound.Fx.Play(eSFXType.UI, "UI_ZombieUnlock");
                    }
				});
			OnDisposed.SubscribeOnce(s3.Dispose);
			#endregion
		}
		#endregion

		//갱신 이벤트 등록
		Action addD = OnAddMoney.Subscribe(() =>
		{
            if (bind.FirmingZombieUI.gameObject.activeSelf == true)
                zombieLevelUpButtonRefresh();
		});

		OnDisposed.SubscribeOnce(addD);

        ////정렬
        orderFirmingZombieUI();
    }

    /// <summary>
    /// Reads the cost from the zombie's level row at its current level and stops if the level-up
    /// fails. The rows are reordered only when the new level is exactly 101.
    /// </summary>
    void zombieLevelUp(int zomID)
	{
		int lv = up.ZombieLevelDic[zomID];
		long gemCost = App.GameData.ZombieDic[zomID].LevelProperty[lv].LevelUpCost;

		if (levelUpZombieLevel(zomID, gemCost) == false)
			return;


        //변이 좀비 최초 레벨업이면
        if (up.ZombieLevelDic[zomID] == 101)
        {
            orderFirmingZombieUI();
        }
	}

}
