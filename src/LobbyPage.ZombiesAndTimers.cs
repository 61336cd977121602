/*
 * Runs the lobby's timed gameplay loops and the money and reward displays that go with them:
 * finishing or cancelling a dispatch, rebuilding the achievement list, spawning and lining up
 * zombies, and coroutines that fill the production, auto-composite, overload and cooldown timers.
 * State is shared through `up` (the saved user values the timers read and write) and `bind` (the
 * scene's UI references). One-shot button subscriptions are collected in `scrollviewBttnCancelers`
 * so that `firmingUIClear` or an achievement claim can dispose them all at once. Gold changes go
 * through `changeGold`, which starts `changeGoldEvent` to animate the shown value toward the real
 * balance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;


public partial class LobbyPage : App.Page
{
	/// <summary>
	/// Ends an active dispatch. It brings the dispatched zombies back, works out the bonus gold and
	/// a random gem roll, and fades in the result window. The gold and gems are granted only when
	/// the player closes that window, not here. The guard makes a repeat call a no-op, because the
	/// flag is cleared at once.
	/// </summary>
	private void finishDispatch()
	{
		if (!up.Dispatch.IsDispatched)
		{
			return;
		}

		up.Dispatch.IsDispatched = false;
		up.Dispatch.LastFinishTime = App.CurrentTime;
		App.Sound.Fx.Play (eSFXType.UI, "UI_DispatchComplete");
		bind.DispatchRemainTime.gameObject.SetActive (false);
		// If the cancel confirmation is still open, it is closed, and `firmingUIClear` also
		// disposes every pending scroll view button subscription.
		if (bind.DispatchCancelUI.gameObject.activeSelf)
		{
			var window = bind.DispatchCancelUI.gameObject;
			window.SetActive (false);
			this.firmingUIClear();
		}

		long dispatchTime = up.Dispatch.Duration;
		var zombies = App.GetCurrentZombies();
		long dispatchReward = up.Dispatch.GoldReward;
		for (int i = 0; i < zombies.Count; i++)
		{
			if (zombies[i].LobbyData.IsDispatched)
			{
				zombies[i].LobbyData.IsDispatched = false;
				// Returning zombies appear at a random spot with x in [6, 7] and y in [0, 10]
				// before they start strolling.
				zombies[i].transform.position = new Vector3(6f + UnityEngine.Random.value, UnityEngine.Random.value * 10f, 0f);
				zombies[i].gameObject.SetActive(true);
				zombies[i].SetCurrentState (ePawnState.Lobby_Stroll);
			}
		}
		SetZombieDisableTouch ();

		// The bonus is the base reward scaled by a lobby status rate and rounded. For example, a
		// reward of 1000 at rate 0.15 gives 150 extra, and a rate of 0 hides the bonus row.
		float rate = App.GameData.LobbyStatusDic [eLobbyStatus.AddDispatchReward];
		long addGold = Mathf.RoundToInt (dispatchReward * rate);
		UIDispatchComplete completeWindow = bind.DispatchCompleteUI;
		if (addGold > 0)
		{
			completeWindow.BonusObj.SetActive (true);
			completeWindow.BonusGold.text = App.Lang.Gold (addGold);
		}
		else
		{
			completeWindow.BonusObj.SetActive (false);
		}
		Text gold = completeWindow.Gold;
		gold.text = App.Lang.Gold(dispatchReward);
		var parent = gold.transform.parent;
		// Turning the parent off and on again re-runs its disable and enable handlers, so anything
		// they drive restarts for the new text.
		parent.gameObject.SetActive (false);
		parent.gameObject.SetActive (true);

		int randomRewardGem = 0;
		float defaultProbability = App.GameData.DispatchGetCandyDefaultChance;
		// The gem chance grows linearly with the dispatch duration. For example, a default of 0.1
		// with a duration of 600 gives 0.1 + 0.3 = 0.4, and any roll at or below that wins.
		float addCandyProbability = defaultProbability + (float)dispatchTime * 0.0005f;
		float randProbability = UnityEngine.Random.value;
		if (randProbability <= addCandyProbability)
		{
			int limitValue = Mathf.RoundToInt ((float)dispatchTime * 0.45f);
			// Unity's integer Random.Range excludes its upper bound. A duration of 600 gives a
			// limit of 270, so the roll lands in 1..269.
			randomRewardGem = UnityEngine.Random.Range (1, limitValue);
			completeWindow.GemTextObj.SetActive (false);
			completeWindow.GemTextObj.SetActive (true);
			completeWindow.Gem.text = string.Format ("{0:#,##0}", randomRewardGem);
		}
		else
		{
			completeWindow.GemTextObj.SetActive (false);
			randomRewardGem = 0;
		}

		dispatchZombies.Clear ();
		var fadeIn = App.FadeInWindow (completeWindow.gameObject, 16f, true);
		// The closing actions are wired up only after the fade-in finishes, so the window can't be
		// dismissed halfway through its animation.
		fadeIn.Subscribe (_ => {
			Action closeWindow = () => {
				SetZombieEnableTouch ();
				zombieStandInLine ();
				changeGold(dispatchReward + addGold);
				if (randomRewardGem > 0)
				{
					changeGem (randomRewardGem);
				}

				if (dispatchCancel != null)
				{
					dispatchCancel.Dispose ();
				}

				var bttnDisable = App.FadeOutWindow (completeWindow.gameObject, 24f, true);
				bttnDisable.Subscribe ();
			};
			// The back key pops and runs this action itself. The click path below pops it first,
			// so the back key stack does not keep a stale entry after a click.
			App.BackKeyExecute.Push (closeWindow);

			Action closeAndPop = () => {
				App.BackKeyExecute.Pop ();
				closeWindow ();
			};

			// First() makes the click fire once. Storing the subscription lets `firmingUIClear`
			// drop it if the panels are cleared before the player clicks.
			IDisposable bttnCanceler = completeWindow.BackgroundBttn.OnClickAsObservable().First().Subscribe(x => closeAndPop());
			scrollviewBttnCancelers.Add (bttnCanceler);
		});
	}

	/// <summary>
	/// Aborts a dispatch with no reward. Setting both finish times to now makes any remaining-time
	/// calculation read zero. Every current zombie is reactivated and lined up again, not only the
	/// dispatched ones.
	/// </summary>
	private void cancelDispatch()
	{
		if (!up.Dispatch.IsDispatched)
		{
			return;
		}

		up.Dispatch.IsDispatched = false;
		up.Dispatch.LastFinishTime = App.CurrentTime;
		up.Dispatch.ScheduledFinishTime = App.CurrentTime;
		var zombies = App.GetCurrentZombies();
		for (int i = 0; i < zombies.Count; i++)
		{
			zombies [i].gameObject.SetActive (true);
			zombies [i].LobbyData.IsDispatched = false;
		}
		dispatchZombies.Clear ();
		this.zombieStandInLine ();

		bind.DispatchRemainTime.gameObject.SetActive (false);
		App.ShowSplash (App.Lang.Word(9000026));

		if (dispatchCancel != null)
		{
			dispatchCancel.Dispose ();
		}
	}

	/// <summary>
	/// Counts the dispatch down once per second for the on-screen label. Each tick recomputes the
	/// remaining time from the scheduled finish time and the current clock, so frame hitches do not
	/// build up drift. If the finish time has already passed, the loop body never runs and the
	/// dispatch finishes at once.
	/// </summary>
	IEnumerator dispatchTimeCount()
	{
		bind.DispatchRemainTime.gameObject.SetActive (true);
		System.TimeSpan remainTime = (up.Dispatch.ScheduledFinishTime - App.CurrentTime);
		int remainTimeSec = (int)remainTime.TotalSeconds;
		bind.DispatchRemainTime.text = App.Lang.TimeSecToHHMMSS (remainTimeSec);
		while (remainTime > System.TimeSpan.Zero)
		{
			yield return new WaitForSeconds (1);
			remainTime = (up.Dispatch.ScheduledFinishTime - App.CurrentTime);
			remainTimeSec = (int)remainTime.TotalSeconds;
			bind.DispatchRemainTime.text = App.Lang.TimeSecToHHMMSS (remainTimeSec);
		}

		finishDispatch();
		yield break;
	}

	/// <summary>
	/// The blocker stays active while the dispatch panel rebuilds, which holds back input for that
	/// span.
	/// </summary>
	private void dispatchUIRefresh()
	{
		this.App.Blocker.SetActive (true);
		bind.DispatchUI.RefreshInfo ();
		this.App.Blocker.SetActive (false);
	}

	/// <summary>
	/// Rebuilds every achievement row: name, description, progress and reward. It also shows the
	/// claim notice if any goal is met. Claiming subtracts one goal's worth of progress, grants the
	/// gems, disposes every stored scroll view subscription (this one included) and calls itself
	/// again. That way each button keeps exactly one fresh handler instead of stacking one per
	/// rebuild.
	/// </summary>
	private void achievementInfoRefresh() {
		bind.NoticeRewardAchieve.SetActive (false);

		var items = bind.AchieveUI.Item;
		GameData gameData = App.GameData;
		for (int i = 0; i < items.Length; ++i) {
			var item = items[i];
			eAchieveItem achieveType = item.Type;

			item.Name.text = App.Lang.Word((int)achieveType);

			long goal = gameData.AchieveDic[achieveType].Count;
			int discriptStringID = gameData.AchieveDic[achieveType].DiscriptStringID;
			item.Discript.text = string.Format (App.Lang.Word(discriptStringID), goal);

			long currentCount = up.AchievementStatusDic[achieveType];
			// Counts above 99999 are capped as the text "99999+". The gauge below still uses the
			// real ratio.
			string textCount = (currentCount > 99999) ? "99999+" : currentCount.ToString("###0");
			item.ProcessCount.text = string.Format ("{0} / {1}", textCount, goal);
			item.ProcessGauge.value = (float)currentCount / (float)goal;

			int reward = gameData.AchieveDic[achieveType].GemReward;
			item.Reward.text = reward.ToString();

			Button bttn = item.GetButton;
			if (App.IsOverAchieveGoal (achieveType)) {
				bind.NoticeRewardAchieve.SetActive (true);
				bttn.enabled = true;
				bttn.image.color = enableColor;
				IDisposable bttnCancler = bttn.OnClickAsObservable ().Subscribe (_ => {
					App.SubtractAchieveValueByGoal(achieveType);
					changeGem(reward);
					foreach (IDisposable canceler in scrollviewBttnCancelers) {
						canceler.Dispose();
					}
					scrollviewBttnCancelers.Clear();
					achievementInfoRefresh();
				});
				scrollviewBttnCancelers.Add (bttnCancler);
			}
			else {
				bttn.image.color = Color.gray;
				bttn.enabled = false;
			}
		}
	}

	/// <summary>
	/// Makes the same goal check as `achievementInfoRefresh` without touching the rows. It stops at
	/// the first claimable achievement, and the notice visibility is set as a side effect.
	/// </summary>
	private bool isExistAchievementReward() {
		bind.NoticeRewardAchieve.SetActive (false);

		var items = bind.AchieveUI.Item;
		GameData gameData = App.GameData;
		for (int i = 0; i < items.Length; ++i) {
			var item = items[i];
			eAchieveItem achieveType = item.Type;

			if (App.IsOverAchieveGoal (achieveType)) {
				bind.NoticeRewardAchieve.SetActive (true);
				return true;
			}
		}

		return false;
	}

	private Color enableColor
	{
		get { return this.bind.BaseEnableColorB; }
	}

	private Color enableColorG
	{
		get { return this.bind.BaseEnableColorG; }
	}

	public Broadcaster OnAddMoney
	{
		get { return onAddMoney.Broadcaster; }
	}

	/// <summary>
	/// Instantiates one scene zombie per saved zombie, yielding a frame after each so that a large
	/// roster is spread over many frames. Dispatched zombies are created hidden. The list is handed
	/// to App only after all of them exist, and then lined up.
	/// </summary>
	IEnumerator createUserZombies()
	{
		var userZombies = App.GetUserZombies ();
		zombieParent = App.SetZombieParent (new GameObject ("Zombie Parent"));
		zombieParent.transform.parent = bind.transform;

		List<Zombie> currentZombies = new List<Zombie> ();
		for (int i = 0; i < userZombies.Count; i++)
		{
			var refZombie = userZombies [i];
			var newZombieObj = (GameObject)Instantiate (refZombie.Prefab);
			newZombieObj.transform.parent = zombieParent.transform;
			var newZombie = newZombieObj.GetComponent<Zombie> ();
			newZombie.SetZombieStatus (refZombie, eScene.Lobby);

			if (newZombie.LobbyData.IsDispatched)
			{
				newZombie.gameObject.SetActive (false);
			}

			currentZombies.Add (newZombie);
			yield return null;
		}
		App.SetCurrentZombies (currentZombies);
		this.zombieStandInLine();

		yield break;
	}

	/// <summary>
	/// Places the non-dispatched zombies on a grid under the fence line, five per row, sorted by
	/// descending ZombieID. Dispatched zombies are skipped and take no slot.
	/// </summary>
	private void zombieStandInLine()
	{
		var zombies = App.GetCurrentZombies ();
		float fenceBottomLine = CommonResources.LobbyFence.w - 0.075f;
		Vector2 startPos = new Vector2 (-2.325f, fenceBottomLine);
		var gameData = App.GameData;

		int inventoryCount = gameData.MaxZombieInvenCount;
		float yValue = (inventoryCount > 35) ? 0.1025f : 0;
		// Column gap is 4.65 / 4 = 1.1625. Row gap is 1.25, or 1.1475 when the inventory holds
		// more than 35, so the extra rows still fit.
		float xgap = Mathf.Abs (startPos.x * 2) / 4;
		float ygap = 1.25f - yValue;
		int xTic = -1;
		int yTic = 0;
		int maxX = 4;
		zombies.Sort ((Zombie zom1, Zombie zom2) => {
			return zom2.ZombieID.CompareTo(zom1.ZombieID);
		});
		for (int i = 0; i < zombies.Count; i++)
		{
			if (zombies[i].LobbyData.IsDispatched)
			{
				continue;
			}
			// xTic runs 0..4, then wraps and starts the next row. For example, the 7th placed
			// zombie gets xTic 1 and yTic 1, so its x is -2.325 + 1.1625 = -1.1625.
			xTic++;
			if (xTic > maxX)
			{
				xTic = 0;
				yTic++;
			}
			zombies[i].transform.position = new Vector3 (startPos.x + xgap * xTic, startPos.y - ygap * yTic, 0f);
			zombies [i].gameObject.SetActive (true);
			zombies [i].InitializeState (ePawnState.Lobby_Stroll);
		}
	}

	/// <summary>
	/// Spawns one new zombie from App's newbie template and spends one stacked newbie charge. It
	/// does not check the stack itself, so callers make sure it is above zero first.
	/// </summary>
	private void createNewbie()
	{
		ZombieStatus refZombie = App.GetNewbie ();
		var zombieObj = (GameObject)Instantiate (refZombie.Prefab);
		zombieObj.transform.parent = App.ZombieParent.transform;
		Zombie zombie = zombieObj.GetComponent<Zombie> ();
		App.AddUserZombies (zombie, refZombie);
		zombie.gameObject.SetActive (true);
		zombie.InitializeState (ePawnState.Lobby_Create);

		up.NewbieStackCount--;
		bind.CurrentStackText.text = string.Format("{0}", up.NewbieStackCount);
		int count = up.ZombieList.Count;
		bind.CurrentZomCountText.text = count.ToString ();

		up.ZombieMakeCountDic [App.GameData.NewbieID]++;
		App.AdbrixMgr.SendPlayInfo (eAdbrixType.ZombieProduction);
	}

	/// <summary>
	/// Builds up stacked newbie charges over time, up to the configured maximum. The offline gain
	/// since the last battle is added once at the start. The wait target is re-read every frame, so
	/// turning overload on or off mid-wait takes effect at once.
	/// </summary>
	IEnumerator productTimeUpdate()
	{
		float productTime = App.GameData.NewbieProductTime;
		int maxStackCount = App.GameData.MaxZombieStackCount;
		newbieProductSliderTic = 1f / productTime;
		float overloadOverride = App.GameData.OverloadProductTime;
		float overloadSliderTic = 1f / overloadOverride;

		App.UserProperty.AddNewbieStack (App.LastBattlePlayTime);
		bind.CurrentStackText.text = string.Format("{0}", up.NewbieStackCount);

		while (true)
		{
			maxStackCount = App.GameData.MaxZombieStackCount;
			if (up.NewbieStackCount < maxStackCount)
			{
				float waitTime = CommonResources.IsInOverloadProcess ? overloadOverride : productTime;
				bool reachedMax = false;
				while (up.NewbieTimer < waitTime)
				{
					up.NewbieTimer += Time.deltaTime;
					productTime = App.GameData.NewbieProductTime;

					float sliderTic = CommonResources.IsInOverloadProcess? overloadSliderTic : newbieProductSliderTic;
					bind.BasicProductSlider.value = up.NewbieTimer * sliderTic;

					// If something else fills the stack during the wait, the loop exits without
					// adding a charge and the timer is reset.
					if (up.NewbieStackCount == maxStackCount)
					{
						bind.BasicProductSlider.value = 1;
						reachedMax = true;
						break;
					}
					waitTime = CommonResources.IsInOverloadProcess ? overloadOverride : productTime;
					yield return null;
				}
				if (!reachedMax)
				{
					up.NewbieStackCount++;
					bind.NewbieButtonAni.SetBool ("Empty", false);
				}
				up.NewbieTimer = 0;
				bind.CurrentStackText.text = string.Format("{0}", up.NewbieStackCount);
			}
			yield return null;
		}
	}

	/// <summary>
	/// Fires an automatic newbie creation each time the saved timer reaches the auto-product time,
	/// and flashes a status message for about a second. Time is added before the pause check, so a
	/// paused frame still counts its delta once before the wait.
	/// </summary>
	IEnumerator autoProductTimeUpdate()
	{
		bind.AutoProductMsg.gameObject.SetActive (false);

		float autoProductTime = App.GameData.AutoProductTime;
		int maxInvenCount = App.GameData.MaxZombieInvenCount;
		autoProductSliderTic = 1f / autoProductTime;
		bind.AutoProductSlider.value = up.AutoProductNewbieTimer * autoProductSliderTic;

		while (true)
		{
			up.AutoProductNewbieTimer += Time.deltaTime;
			while (up.PauseAutoProduct)
			{
				yield return null;
			}

			autoProductTime = App.GameData.AutoProductTime;
			if (up.AutoProductNewbieTimer >= autoProductTime)
			{
				while (up.PauseAutoProduct)
				{
					yield return null;
				}
				up.AutoProductNewbieTimer = 0;
				maxInvenCount = App.GameData.MaxZombieInvenCount;
				// Creation needs both a stacked charge and room in the inventory. When both are
				// missing, the empty-stack message wins because of the branch order.
				if (up.NewbieStackCount > 0 && up.ZombieList.Count < maxInvenCount)
				{
					createNewbie ();
					bind.AutoProductMsg.enabled = true;
					bind.AutoProductMsg.text = App.Lang.Word(10010);
				}
				else if (up.NewbieStackCount <= 0)
				{
					bind.AutoProductMsg.enabled = true;
					bind.AutoProductMsg.text = App.Lang.Word(10011);
				}
				else if (up.ZombieList.Count >= maxInvenCount)
				{
					bind.AutoProductMsg.enabled = true;
					bind.AutoProductMsg.text = App.Lang.Word(10012);
				}

				bind.AutoProductMsg.gameObject.SetActive (true);
				// The temporary helper object's Update stream starts one second later. The first
				// tick hides the message and destroys the helper, which ends that stream.
				var waitObj = new GameObject ("Auto Product Msg Hide Wait");
				waitObj.transform.SetParent (this.bind.transform);
				var task = waitObj.UpdateAsObservable ().DelaySubscription (TimeSpan.FromSeconds (1));
				task.Subscribe (_ => {
					bind.AutoProductMsg.gameObject.SetActive (false);
					Destroy (waitObj);
				});
			}
			bind.AutoProductSlider.value = up.AutoProductNewbieTimer * autoProductSliderTic;
			yield return null;
		}
	}

	/// <summary>
	/// Works like the auto-product loop but triggers App's auto composite. When the timer is due,
	/// it also waits until the dispatch window is closed and the pause is lifted. Result codes 0, 1
	/// and 2 each choose a message, and any other code leaves the previous text.
	/// </summary>
	IEnumerator autoCompositeTimeUpdate()
	{
		bind.AutoCompositeMsg.gameObject.SetActive (false);

		float autoCompTime = App.GameData.AutoCompositeTime;
		autoCompositeSliderTic = 1f / autoCompTime;
		bind.AutoCompositeSlider.value = up.AutoCompositeTimer * autoCompositeSliderTic;

		while (true)
		{
			up.AutoCompositeTimer += Time.deltaTime;
			while (up.PauseAutoComposite)
			{
				yield return null;
			}

			autoCompTime = App.GameData.AutoCompositeTime;
			if (up.AutoCompositeTimer >= autoCompTime)
			{
				while (this.isDispatchWindowOpen)
				{
					yield return null;
				}

				while (up.PauseAutoComposite)
				{
					yield return null;
				}

				int resultCode = -1;
				App.AutoCompositeZombie (out resultCode);
				up.AutoCompositeTimer = 0;
				if (resultCode == 0)
				{
					bind.AutoCompositeMsg.text = App.Lang.Word(10000);
				}
				else if (resultCode == 1)
				{
					bind.AutoCompositeMsg.text = App.Lang.Word(10001);
				}
				else if (resultCode == 2)
				{
					bind.AutoCompositeMsg.text = App.Lang.Word(10002);
				}

				bind.AutoCompositeMsg.gameObject.SetActive (true);
				var waitObj = new GameObject ("Auto Composite Msg Hide Wait");
				waitObj.transform.SetParent (this.bind.transform);
				var task = waitObj.UpdateAsObservable ().DelaySubscription (TimeSpan.FromSeconds (1));
				task.Subscribe (_ => {
					bind.AutoCompositeMsg.gameObject.SetActive (false);
					Destroy (waitObj);
				});
			}
			bind.AutoCompositeSlider.value = up.AutoCompositeTimer * autoCompositeSliderTic;
			yield return null;
		}
	}

	/// <summary>
	/// While overload time remains, runs an auto composite every `OverloadComposite` seconds and
	/// ignores its result. fxBuffer spawns the effect on every 4th composite. soundBuffer counts
	/// 0..13 and plays the sound only at 0, so on composites 1, 15, 29 and so on.
	/// </summary>
	IEnumerator overloadComposite()
	{
		float overloadCompTime = App.GameData.OverloadComposite;
		int soundBuffer = 0;
		int fxBuffer = 0;
		float elapsedTime = 0;
		while (up.OverloadRemainTime > System.TimeSpan.Zero)
		{
			yield return null;
			elapsedTime += Time.deltaTime;
			if (elapsedTime >= overloadCompTime)
			{
				if (++fxBuffer > 3)
				{
					var fxObj = (GameObject)Instantiate (App.FXElements.OverloadCompositeFX.gameObject);
					fxObj.transform.position = bind.OverloadFXPos.position;
					var t1 = fxObj.GetComponent<FXDestroySelf> ();
					t1.Play ();
					fxBuffer = 0;
				}

				if (soundBuffer == 0)
				{
					App.Sound.Fx.Play (eSFXType.UI, "UI_OverClock");
				}
				soundBuffer += 1;
				if (soundBuffer > 13)
				{
					soundBuffer = 0;
				}
				int emptyVar = -1;
				App.AutoCompositeZombie (out emptyVar);
				elapsedTime = 0;
			}
		}
		yield break;
	}

	/// <summary>
	/// Finds the overload item and the four ad items once, then loops forever. It refreshes
	/// cooldown labels and buttons, and it expires buff icons and their flags when their end times
	/// pass. The loop runs every 0.1 s while the candy shop is open and every 1 s otherwise.
	/// </summary>
	IEnumerator refreshCoolTimeText()
	{
		UIFirmingProductItem[] productBttns = bind.FirmingProductUI.Item;
		UIFirmingProductItem overloadCoolItem = null;
		for (int i = 0; i < productBttns.Length; ++i)
		{
			var productBttn = productBttns [i];
			if (productBttn.Itemtype == eProductFirmType.Overload)
			{
				overloadCoolItem = productBttn;
				break;
			}
		}

		UICandyShopItem[] candyShopBttns = bind.CandyShopUI.Item;
		UICandyShopItem adGoldCoolItem = null;
		UICandyShopItem adAttCoolItem = null;
		UICandyShopItem adSpeedCoolItem = null;
		UICandyShopItem adCandyCoolItem = null;
		for (int i = 0; i < candyShopBttns.Length; ++i)
		{
			var candyShopBttn = candyShopBttns [i];
			if (candyShopBttn.CandyShopADItem == eCandyShopItem.ADGoldBuff)
			{
				adGoldCoolItem = candyShopBttn;
			}
			else if (candyShopBttn.CandyShopADItem == eCandyShopItem.ADAttackBuff)
			{
				adAttCoolItem = candyShopBttn;
			}
			else if (candyShopBttn.CandyShopADItem == eCandyShopItem.ADSpeedBuff)
			{
				adSpeedCoolItem = candyShopBttn;
			}
			else if (candyShopBttn.CandyShopADItem == eCandyShopItem.ADGetCandy)
			{
				adCandyCoolItem = candyShopBttn;
			}
		}

		// An ad item is disabled with a placeholder while the time check has not passed or there
		// is no network. Once its cooldown has elapsed, it is enabled.
		Action<eCoolTime, UICandyShopItem> refresh = (coolType, item) => {
			var errCode = App.TimeErrorCode;
			if (errCode != eErrorTime.Passed)
			{
				item.BuyButton.enabled = false;
				item.BuyButton.image.color = Color.gray;
				item.GoodsDiscript.text = "- : -";
				return;
			}
			var isNet = PhoneInfo.IsEnableNetwork;
			if (!isNet)
			{
				item.BuyButton.enabled = false;
				item.BuyButton.image.color = Color.gray;
				item.GoodsDiscript.text = "- : -";
				return;
			}

			System.TimeSpan t1 = up.CoolTimeDic [coolType] - App.CurrentTime;

			if (t1 <= System.TimeSpan.Zero)
			{
				t1 = System.TimeSpan.Zero;
				item.BuyButton.enabled = true;
				item.BuyButton.image.color = enableColorG;
				item.GoodsDiscript.text = App.Lang.Word(300074);
				return;
			}

			// A stored end time further ahead than one full cooldown is pulled back to now plus
			// that cooldown.
			if (t1 > App.GameData.CoolTimeADBuff[coolType])
			{
				up.CoolTimeDic [coolType] = App.CurrentTime + App.GameData.CoolTimeADBuff[coolType];
			}
			// Only the minutes and seconds components are formatted, as "mm:ss". Hours do not
			// appear in the text.
			int min = t1.Minutes;
			int sec = (t1 - TimeSpan.FromMinutes(min)).Seconds;

			item.GoodsDiscript.text = string.Format ("{0}:{1}", min.ToString("00"), sec.ToString("00"));
		};

		// Icons that are already hidden are skipped. Because an expired icon is hidden here, its
		// buff flag reset and splash happen once.
		Action<eCoolTime, UIBuffIconWithTime> refreshIcon = (coolType, item) => {
			if (!item.gameObject.activeSelf)
			{
				return;
			}

			System.TimeSpan t1 = up.CoolTimeDic [coolType] - App.CurrentTime;

			if (t1 <= System.TimeSpan.Zero)
			{
				t1 = System.TimeSpan.Zero;
				item.gameObject.SetActive(false);
				if (coolType == eCoolTime.ADGoldBuff)
				{
					CommonResources.IsUnderBuffGold = false;
					App.ShowSplash (App.Lang.Word(400012));
				}
				else if (coolType == eCoolTime.ADAttBuff)
				{
					CommonResources.IsUnderBuffAttack = false;
					App.ShowSplash (App.Lang.Word(400022));
				}
				else if (coolType == eCoolTime.ADSpeedBuff)
				{
					CommonResources.IsUnderBuffSpeed = false;
					App.ShowSplash (App.Lang.Word(400032));
				}
				return;
			}

			int min = t1.Minutes;
			int sec = (t1 - TimeSpan.FromMinutes(min)).Seconds;

			item.Time.text = string.Format ("{0}:{1}", min.ToString("00"), sec.ToString("00"));
		};

		while (true)
		{
			if (bind.FirmingProductUI.gameObject.activeSelf)
			{
				System.TimeSpan t1 = up.CoolTimeDic [eCoolTime.Overload] - App.CurrentTime;
				if (t1 > System.TimeSpan.Zero)
				{
					int remainTimeSec = (int)t1.TotalSeconds;
					overloadCoolItem.ItemValue.text = string.Format(App.Lang.TimeSecToHHMMSS (remainTimeSec));
					overloadCoolItem.LevelUpBttn.enabled = false;
					overloadCoolItem.LevelUpBttn.image.color = UnityEngine.Color.gray;
				}
				else
				{
					overloadCoolItem.ItemValue.text = App.Lang.Word(300074);
					// When the cooldown is over, the overload button is also enabled only if the
					// gem balance covers its cost.
					if (up.Gem.Value >= App.GameData.OverloadGemCost)
					{
						overloadCoolItem.LevelUpBttn.enabled = true;
						overloadCoolItem.LevelUpBttn.image.color = enableColor;
					}
					else
					{
						overloadCoolItem.LevelUpBttn.enabled = false;
						overloadCoolItem.LevelUpBttn.image.color = UnityEngine.Color.gray;
					}
				}
			}

			float defaultWaitTime = 1;
			if (bind.CandyShopUI.gameObject.activeSelf)
			{
				refresh (eCoolTime.ADGoldBuff, adGoldCoolItem);
				refresh (eCoolTime.ADAttBuff, adAttCoolItem);
				refresh (eCoolTime.ADSpeedBuff, adSpeedCoolItem);
				refresh (eCoolTime.ADCandy, adCandyCoolItem);
				defaultWaitTime = 0.1f;
			}

			refreshIcon (eCoolTime.ADGoldBuff, bind.BuffIconGold);
			refreshIcon (eCoolTime.ADAttBuff, bind.BuffIconAttack);
			refreshIcon (eCoolTime.ADSpeedBuff, bind.BuffIconSpeed);

			yield return new WaitForSeconds (defaultWaitTime);
		}
	}

	/// <summary>
	/// The showdown button exists only after stage 50 is cleared. After that, its time text is
	/// refreshed every second forever.
	/// </summary>
	IEnumerator refreshShowdownCoolTimeText()
	{
		if (up.MaxClearedStage <= 50)
		{
			this.bind.ShowdownButton.gameObject.SetActive (false);
			yield break;
		}
			
		var button = this.bind.ShowdownButton;
		button.SetTime ();
		while (true)
		{
			yield return new WaitForSeconds (1);
			button.SetTime ();
		}
	}
	
	/// <summary>
	/// Disposes all pending scroll view subscriptions before hiding the panels, so no button
	/// handler outlives its panel.
	/// </summary>
	public void firmingUIClear()
	{
		foreach (IDisposable canceler in scrollviewBttnCancelers)
		{
			canceler.Dispose();
		}
		scrollviewBttnCancelers.Clear();

		bind.FirmingZombieUI.gameObject.SetActive (false);
		bind.FirmingBattleUI.gameObject.SetActive (false);
		bind.FirmingProductUI.gameObject.SetActive (false);
		bind.InventionUI.ScrollView.SetActive (false);
		bind.SubResearchButtonParent.SetActive (false);
		bind.AchieveUI.gameObject.SetActive (false);
		bind.LibraryZombieUI.gameObject.SetActive (false);
		bind.LibraryMonsterUI.gameObject.SetActive (false);
		bind.CandyShopUI.gameObject.SetActive (false);
		bind.DispatchUI.gameObject.SetActive (false);
	}

	public void SetZombieDisableTouch()
	{
		App.SetZombieDisableTouch ();
	}

	public void SetZombieEnableTouch()
	{
		App.SetZombieEnableTouch ();
	}

	/// <summary>
	/// The shared reward icon is shown if any of the three sources (achievements, zombie library,
	/// monster library) has something to claim.
	/// </summary>
	private void checkRewardNotice()
	{
		bind.RewardNoticeIcon.SetActive (false);
		if (isExistAchievementReward ()) {
			bind.RewardNoticeIcon.SetActive (true);
		}

		if (bind.LibraryZombieUI.IsExistLibZomReward ())
		{
			bind.RewardNoticeIcon.SetActive (true);
		}

		if (bind.LibraryMonsterUI.IsExistLibMonReward())
		{
			bind.RewardNoticeIcon.SetActive (true);
		}
	}

	/// <summary>
	/// Applies a gold delta through App, which can refuse it. In that case nothing else happens and
	/// false is returned. The balance before the change is recorded for the counter animation, and
	/// the animation starts only if none is running. A running animation follows the live balance,
	/// so it absorbs later changes.
	/// </summary>
	private bool changeGold(long _gold, bool _playSound = true, bool _splash = true)
	{
		startGold = up.Gold.Value;
		if (!App.ChangeGold (_gold, _playSound, _splash))
		{
			return false;
		}

		if (!inGoldChange)
		{
			Observable.FromMicroCoroutine (changeGoldEvent).Subscribe ();
		}
		if (_gold < 0)
		{
			// Spending grants experience equal to 1% of the amount. For example, spending 5000
			// gold gives 50 exp.
			App.AddExp (-(_gold * 0.01), changeAccountLevel);
		}
		else
		{
			onAddMoney.Say ();
		}
		return true;
	}

	/// <summary>
	/// Steps the shown gold toward the real balance once per frame. Each step is a power of ten no
	/// larger than the remaining gap, so it never overshoots and slows down near the target.
	/// </summary>
	private IEnumerator changeGoldEvent()
	{
		inGoldChange = true;
		long textGold = startGold;

		while (textGold != up.Gold.Value)
		{
			long diff = up.Gold.Value - textGold;
			int pm = (diff > 0) ? 1 : -1;
			float log10 = Mathf.Log10 (Mathf.Abs (diff));
			int dCount = (int)log10;
			// When log10 of the gap has a fraction under 0.3 (a gap below about twice a power of
			// ten), the step drops one more decade. For example, a gap of 5000 steps by 1000, a
			// gap of exactly 1000 steps by 100, and gaps under 10 step by 1.
			dCount = (log10 - dCount < 0.3) ? dCount - 1 : dCount;
			long tic = (dCount > 0) ? (long)Math.Pow (10, dCount) : 1;
			textGold += tic * pm;
			bind.GoldText.text = App.Lang.Gold (textGold);
			yield return null;
		}

		inGoldChange = false;
		yield break;
	}

	/// <summary>
	/// Public entry for adding gems; unless the caller asks, it plays no sound and shows no splash.
	/// </summary>
	public void AddCandy(int count, bool _playSound = false, bool _splash = false)
	{
		changeGem (count, _playSound, _splash);
	}

	/// <summary>
	/// Applies a gem delta through App and returns false if App refuses it. Otherwise it refreshes
	/// the gem text with thousands separators and raises the money event for gains only.
	/// </summary>
	private bool changeGem(long _gem, bool _playSound = true, bool _splash = true)
	{
		if (!App.ChangeGem (_gem, _playSound, _splash))
		{
			return false;
		}

		bind.GemText.text = string.Format("{0:#,##0}", up.Gem.Value);

		if (_gem > 0)
		{
			onAddMoney.Say ();
		}

		return true;
	}

	/// <summary>
	/// Disposes and forgets every stage popup button subscription.
	/// </summary>
	private void disposeStageBttns()
	{
		foreach (IDisposable popupBttnCanceler in popupBttnCancelers)
		{
			popupBttnCanceler.Dispose ();
		}
		popupBttnCancelers.Clear ();
	}

	/// <summary>
	/// Raises a zombie's research level by one when it is below the maximum and the gold charge
	/// succeeds. Otherwise it returns false and nothing changes. Reaching exactly level 101 rolls a
	/// random trait and unlocks it.
	/// </summary>
	private bool levelUpZombieLevel (int zomID, long cost) {
		if (up.ZombieLevelDic [zomID] < App.GameData.ZombieMaxLevel) {
			if (changeGold(-cost)) {
				up.ZombieLevelDic [zomID] ++;
				if (up.ZombieLevelDic [zomID] == 101)
				{
					up.ZombieTraitDic [zomID] = selectRandomZombieTrait (eTraitType.NoTrait, zomID, 0);
					up.ZombieTraitLockDic [zomID] = false;
				}
				zombieLevelUpButtonRefresh ();

				App.AdbrixMgr.SendPlayInfo (eAdbrixType.ZombieResearchLevelUp);
				return true;
			} else {
				return false;
			}

		} else {
			return false;
		}
	}
}
