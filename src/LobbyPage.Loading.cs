/*
 * Builds the lobby page in stages as a coroutine, yielding a frame between stages and raising the
 * loading curtain's progress from 0.1 to 1. Hidden panels are switched on while their initializers
 * run, counters are filled from the user property `up`, and the panels are then switched off
 * again. Every timer coroutine and event subscription started here registers its cancellation with
 * OnDisposed, so it stops when the page is disposed. bindMainGUI wires editor-only debug keys,
 * GPGS layout and the scroll toggle button. The back-key wait counter is raised at the start of
 * loading and lowered only after the curtain reaches 1.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using UnityEngine.SceneManagement;

public partial class LobbyPage : App.Page
{
	static bool isInventionAllMax = true;
	/// <summary>
	/// Static, so one queue is shared by every LobbyPage instance and outlives any single page.
	/// </summary>
	static Queue<Action> accountLevelUpQueue = new Queue<Action>();

	IEnumerator lobbyLoading()
	{
		// Raised here and lowered as the coroutine's last step, so it stays raised for the whole
		// loading sequence.
		++App.RequestWaitBackkey;
		App.LoadingCurtain.Process = 0.1f;
		yield return null;

		App.TopBannerControl(bind.UICanvas, bind.TopBannerGuide);
		yield return null;

		// Fence calculation gets the scroll flag before the scroll-specific floor, sprite and
		// camera setup below.
		CommonResources.CalcLobbyFence(App.GameData.IsAllowLobbyScroll);
		if (App.GameData.IsAllowLobbyScroll)
		{
			App.VerticalScroller.IsAllowed = true;
			bind.VerScrollGuide.gameObject.SetActive(true);
			bind.LobbyFloor.localPosition = App.GameData.ExtendLobbyFloorPosition;
			bind.LobbyFloorRenderer.sprite = App.UIElements.ExtendLobbySprite;
			Transform cameraTf = App.MainCamera.transform;
			// Reparented under the camera so the effect moves with scrolling; it then no longer
			// belongs to the page, so it is destroyed explicitly on dispose.
			bind.OverloadFXPos.SetParent(cameraTf);
			OnDisposed.SubscribeOnce(() => UnityEngine.Object.Destroy(bind.OverloadFXPos.gameObject));
		}

		bind.RewardNoticeIcon.SetActive(false);

		initializeSelectBattleStage();

		// These panels are switched on for the initializers that follow and switched off again
		// once the counters are filled.
		bind.SubResearchButtonParent.SetActive(true);
		bind.DispatchUI.gameObject.SetActive(true);
		bind.RewardsParent.SetActive(true);
		bind.ReportUI.gameObject.SetActive(true);
		bind.OptionUI.gameObject.SetActive(true);
		bind.ShowdownWindow.gameObject.SetActive(true);
		bind.CandyShopUI.gameObject.SetActive(true);
		
		App.LoadingCurtain.Process = 0.2f;
		yield return null;

		initializeResearchZombieUI();
		App.LoadingCurtain.Process = 0.3f;
		yield return null;

		initializeResearchBattleUI();
		initializeResearchProductUI();
		initializeInventionUI();
		initializeCandyShopGoods(false);
		App.LoadingCurtain.Process = 0.6f;
		yield return null;

		bind.ShowdownButton.ShowdownButtonInitialize();
		bind.ShowdownWindow.InitShowdownItems();
		// Yielding the nested coroutine waits until all user zombies are created before progress
		// moves to 0.8.
		yield return createUserZombies();
		App.LoadingCurtain.Process = 0.8f;
		yield return null;
		
		bind.CurrentZomCountText.text = up.ZombieList.Count.ToString();
		// For example, a maximum of 20 is shown as "/20" beside the current count.
		bind.MaxZombieCountText.text = string.Format("/{0}", App.GameData.MaxZombieInvenCount);
		bind.CurrentStackText.text = string.Format("{0}", up.NewbieStackCount);
		bind.MaxStackText.text = string.Format("/{0}", App.GameData.MaxZombieStackCount);
		bind.GoldText.text = App.Lang.Gold(up.Gold.Value);
		// Groups thousands, so 1234567 gems show as "1,234,567" with the culture's separator.
		bind.GemText.text = string.Format("{0:#,##0}", up.Gem.Value);
		bind.AwarenessUI.AccountLevel.text = up.AccountLevel.ToString();

		firmingUIClear();

		bind.AutoCompositeMsg.gameObject.SetActive(false);
		bind.AutoProductMsg.gameObject.SetActive(false);
		bind.OptionUI.gameObject.SetActive(false);
		bind.AccountLevelUpUI.gameObject.SetActive(false);
		bind.SubResearchButtonParent.SetActive(false);
		bind.DispatchCompleteUI.gameObject.SetActive(false);
		bind.DispatchUI.gameObject.SetActive(false);
		bind.RewardsParent.SetActive(false);
		bind.ReportUI.gameObject.SetActive(false);
		bind.ShowdownWindow.gameObject.SetActive(false);
		bind.CandyShopUI.gameObject.SetActive(false);

		CommonResources.Initialize();
		funcByAccountLevel();
		// 파견여부 체크 및 버닝 여부 체크
		if (up.Dispatch.IsDispatched)
		{
			// If the scheduled end passed while the player was away, the dispatch is finished at
			// once; otherwise dispatched zombies are collected and the countdown coroutine runs.
			if (up.Dispatch.ScheduledFinishTime <= App.CurrentTime)
				finishDispatch();
			else
			{
				List<Zombie> zombies = App.GetCurrentZombies();
				foreach (Zombie zombie in zombies)
				{
					if (zombie.LobbyData.IsDispatched)
						dispatchZombies.Add(zombie);
				}

				// Subscribe starts the coroutine; disposing the subscription stops it.
				var cancelDispatchCoroutine = Observable.FromCoroutine(dispatchTimeCount).Subscribe();
				OnDisposed.SubscribeOnce(() => cancelDispatchCoroutine.Dispose());
			}
		}

		if (up.OverloadRemainTime > TimeSpan.Zero)
		{
			var executeOverloadCoroutine = Observable.FromCoroutine(executeOverload).Subscribe();
			OnDisposed.SubscribeOnce(() => executeOverloadCoroutine.Dispose());

			var overloadCompositeCoroutine = Observable.FromMicroCoroutine(overloadComposite).Subscribe();
			OnDisposed.SubscribeOnce(() => overloadCompositeCoroutine.Dispose());
		}

		// The cooldown dictionary holds each ad buff's end time; a buff counts as active only
		// while that time is still ahead of now. The flags are only set to true here.
		if (up.CoolTimeDic[eCoolTime.ADGoldBuff] > App.CurrentTime)
		{
			CommonResources.IsUnderBuffGold = true;
			bind.BuffIconGold.gameObject.SetActive(true);
		}
		else
			bind.BuffIconGold.gameObject.SetActive(false);

		if (up.CoolTimeDic[eCoolTime.ADAttBuff] > App.CurrentTime)
		{
			CommonResources.IsUnderBuffAttack = true;
			bind.BuffIconAttack.gameObject.SetActive(true);
		}
		else
			bind.BuffIconAttack.gameObject.SetActive(false);

		if (up.CoolTimeDic[eCoolTime.ADSpeedBuff] > App.CurrentTime)
		{
			CommonResources.IsUnderBuffSpeed = true;
			bind.BuffIconSpeed.gameObject.SetActive(true);
		}
		else
			bind.BuffIconSpeed.gameObject.SetActive(false);

		// Channel values 246, 237 and 79 are divided by 255 into Unity's 0 to 1 colour range.
		var goldColor = new Color(246 / 255f, 237 / 255f, 79 / 255f);
		Action zomCompCancel = App.OnZombieComposite.Subscribe(compInfo =>
		{
			compInfo.Pos.y += 0.65f;
			// Cost is the zombie's composite cost times the discount multiplier, truncated to
			// long: 1000 × 0.9 gives 900.
			long cost = (long)(App.GameData.ZombieDic[compInfo.ZomID].CompositeCost * App.GameData.LobbyStatusDic[eLobbyStatus.DiscountComposite]);
			changeGold(-cost, false, true);
			bind.CurrentZomCountText.text = up.ZombieList.Count.ToString();

			// The cost popup appears only when no back-key action is pending.
			if (App.BackKeyExecute.Count == 0)
				App.ShowPopMsg("-" + App.Lang.Gold(cost, true), 8, goldColor, compInfo.Pos, UIPopupMsgElement.eMoveType.Stop, 0.3f, 1f);
			bind.QuestUI.CheckQuestComplete();
		});
		OnDisposed.SubscribeOnce(zomCompCancel);

		Action newZomCompCancel = App.OnNewZombieArrived.Subscribe(zomID =>
		{
			bind.ToBattleButton.enabled = false;

			// A temporary object supplies the update stream. After a 0.66 second delay the first
			// update shows the reward, re-enables the battle button and destroys the object, which
			// ends the stream.
			GameObject waitObj = new GameObject("Wait For New Zombie Sound End");
			waitObj.transform.SetParent(bind.transform);
			waitObj.UpdateAsObservable()
					.DelaySubscription(TimeSpan.FromSeconds(0.66f))
					.Subscribe(_ =>
					{
						int reward = App.GameData.ZombieDic[zomID].FirstCompositeReward;
						Action action = () => changeGem(reward, false, false);
						bind.NewZombieArriveUI.NewZombieArrived(reward, action);
						bind.ToBattleButton.enabled = true;

						if (zomID == 106)
							App.ShowRatePopup();

						UnityEngine.Object.Destroy(waitObj);
					});

		});
		OnDisposed.SubscribeOnce(newZomCompCancel);

		var basicProduct = Observable.FromMicroCoroutine(productTimeUpdate).Subscribe();
		OnDisposed.SubscribeOnce(() => basicProduct.Dispose());
		if (up.ProductLevelDic[eProductFirmType.AutoProductTime] > 0)
		{
			bind.AutoProductObj.SetActive(true);
			var autoProduct = Observable.FromMicroCoroutine(autoProductTimeUpdate).Subscribe();
			OnDisposed.SubscribeOnce(() => autoProduct.Dispose());
		}
		else
			bind.AutoProductObj.gameObject.SetActive(false);

		if (up.ProductLevelDic[eProductFirmType.AutoCompositeTime] > 0)
		{
			bind.AutoCompositeObj.gameObject.SetActive(true);
			var autoCompose = Observable.FromMicroCoroutine(autoCompositeTimeUpdate).Subscribe();
			OnDisposed.SubscribeOnce(() => autoCompose.Dispose());
		}
		else
			bind.AutoCompositeObj.gameObject.SetActive(false);
		
		var textRefreshCancel = Observable.FromCoroutine(refreshCoolTimeText).Subscribe();
		OnDisposed.SubscribeOnce(() => textRefreshCancel.Dispose());

		var showdownRefreshCancel = Observable.FromCoroutine(refreshShowdownCoolTimeText).Subscribe();
		OnDisposed.SubscribeOnce(() => showdownRefreshCancel.Dispose());

		// When an ad finishes, each active buff's end time moves later by the ad's duration, and
		// the same duration is added to the play time.
		Action adTimeCheck = OnFinishAD.Subscribe(duration =>
		{
			if (CommonResources.IsUnderBuffGold)
				up.CoolTimeDic[eCoolTime.ADGoldBuff] += duration;
			if (CommonResources.IsUnderBuffAttack)
				up.CoolTimeDic[eCoolTime.ADAttBuff] += duration;
			if (CommonResources.IsUnderBuffSpeed)
				up.CoolTimeDic[eCoolTime.ADSpeedBuff] += duration;

			App.PlayDuration += duration;
		});
		OnDisposed.SubscribeOnce(adTimeCheck);

		// 보상 유무 처리
		bind.LibraryMonsterUI.RewardNoticeIcon = bind.NoticeRewardLibMon;
		bind.LibraryZombieUI.RewardNoticeIcon = bind.NoticeRewardLibZom;

		checkRewardNotice();

		// Collecting a reward in either tab recomputes whether any library monster reward remains.
		Action normalCancel = bind.LibraryMonsterUI.NormalTab.OnGetReward.Subscribe(() => bind.LibraryMonsterUI.IsExistLibMonReward());
		Action bossCancel = bind.LibraryMonsterUI.BossTab.OnGetReward.Subscribe(() => bind.LibraryMonsterUI.IsExistLibMonReward());
		OnDisposed.SubscribeOnce(normalCancel);
		OnDisposed.SubscribeOnce(bossCancel);

		// 계정 레벨 관련 : 초기화
		App.AddExp(0, changeAccountLevel);
		// The tutorial runs only while the tutorial progress value is below 200.
		if (App.UserProperty.Tutorial < 200)
			App.Tutorial.RunTutorial();

		// The line-up button shows from an inventory of 20 on (see the inventory research).
		if (App.GameData.MaxZombieInvenCount < 20 && bind.StandInLineButton.gameObject.activeSelf)
			bind.StandInLineButton.gameObject.SetActive(false);

		App.Blocker.SetActive(false);
		yield return null;

		// One more frame passes at full progress before the back-key counter is lowered.
		App.LoadingCurtain.Process = 1;
		yield return null;
		--App.RequestWaitBackkey;
	}

	void bindMainGUI()
	{		
		if (Application.isEditor)
		{
			// Editor only. Each Where, First and Repeat chain fires once for a matching frame and
			// then resubscribes, so the handler keeps running for later presses.
			var levelUpCancel = Observable.EveryUpdate()
					.Where(_ => Input.GetKeyUp(KeyCode.L))
					.First()
					.Repeat()
					.Subscribe(_ =>
			{
				// Adds exactly the EXP listed for the current level in AccountDic.
				App.AddExp(App.GameData.AccountDic[up.AccountLevel].EXP, changeAccountLevel);
			});
			OnDisposed.SubscribeOnce(() => levelUpCancel.Dispose());
			// Uses GetKey, not GetKeyUp, so 50,000,000 gold is added on every frame the key is
			// held.
			var goldCancel = Observable.EveryUpdate()
					.Where(_ => Input.GetKey(KeyCode.Alpha1))
					.First()
					.Repeat()
					.Subscribe(_ => changeGold(50000000));
			OnDisposed.SubscribeOnce(() => goldCancel.Dispose());
			var gemCancel = Observable.EveryUpdate()
					.Where(_ => Input.GetKeyUp(KeyCode.Alpha2))
					.First()
					.Repeat()
					.Subscribe(_ => changeGem(10000));
			OnDisposed.SubscribeOnce(() => gemCancel.Dispose());
			var splashCancel = Observable.EveryUpdate()
					.Where(_ => Input.GetKeyUp(KeyCode.A))
					.First()
					.Repeat()
					.Subscribe(_ => App.ShowSplash("Splash 버그 테스트"));
			OnDisposed.SubscribeOnce(() => splashCancel.Dispose());
			var showdownResetCancel = Observable.EveryUpdate()
					.Where(_ => Input.GetKeyUp(KeyCode.S))
					.First()
					.Repeat()
					.Subscribe(_ =>
					{
						App.ShowSplash("쇼다운 기록 리셋\n모든 쇼다운 가능");

						// Reopens the showdown window from now for the configured open duration.
						App.UserProperty.CoolTimeDic[eCoolTime.ShowdownClose] = App.CurrentTime + App.GameData.ShowdownOpenDuration;

						// Clears the clear dates of ten keys: 101, 111 and so on up to 191.
						for (int zomIndex = 101; zomIndex < 192; zomIndex += 10)
						{
							App.UserProperty.ShowdownClearDateDic[zomIndex] = DateTime.MinValue;
						}

						foreach (var key in App.Instance.GameData.MonsterDic.Keys)
						{
							if (key == 0)
								continue;

							// Monsters with keys strictly between 2000 and 3000 and no kills get
							// one kill; key 0 is skipped.
							if (key > 2000 && key < 3000 && App.UserProperty.MonsterKillCountDic[key] == 0)
								App.UserProperty.MonsterKillCountDic[key] = 1;
						}						
						// Raises the cleared stage to 51 only when it is 50 or below, and starts
						// another showdown cooldown refresh coroutine.
						if (App.UserProperty.MaxClearedStage <= 50)
						{
							App.UserProperty.MaxClearedStage = 51;
							var showdownRefreshCancel = Observable.FromCoroutine(refreshShowdownCoolTimeText).Subscribe();
							OnDisposed.SubscribeOnce(() => showdownRefreshCancel.Dispose());
						}
					});
			OnDisposed.SubscribeOnce(() => showdownResetCancel.Dispose());


			var purchaseResetCancel = Observable.EveryUpdate()
					.Where(_ => Input.GetKeyUp(KeyCode.R))
					.First()
					.Repeat()
					.Subscribe(_ =>
					{
						string key = "UM_InAppPurchaseManagerproductID_RemoveAD";
						// Deletes the stored purchase record only when the key exists, so the
						// splash appears only when something was removed.
						if (PlayerPrefs.HasKey(key))
						{
							App.ShowSplash("에디터 구매 기록 리셋");
							PlayerPrefs.DeleteKey(key);
						}
					});
			OnDisposed.SubscribeOnce(() => purchaseResetCancel.Dispose());

			var overloadResetCancel = Observable.EveryUpdate()
					.Where(_ => Input.GetKeyUp(KeyCode.O))
					.First()
					.Repeat()
					.Subscribe(_ =>
					{
						// Sets the overload cooldown to now, so the cooldown is already over.
						up.CoolTimeDic[eCoolTime.Overload] = App.CurrentTime;
						App.ShowSplash("오버로드 쿨타임 초기화");
					});
			OnDisposed.SubscribeOnce(() => overloadResetCancel.Dispose());
			var ratePopupCancel = Observable.EveryUpdate()
					.Where(_ => Input.GetKeyUp(KeyCode.P))
					.First()
					.Repeat()
					.Subscribe(_ => App.ShowRatePopup());
			OnDisposed.SubscribeOnce(() => ratePopupCancel.Dispose());
		}
		
		App.NewbieStartTransform = bind.NewbieStartDummy;
		App.NewbieBlockTransform = bind.NewbieBoundDummy;

		// GPGS UI
		bind.GPGSGroup.gameObject.SetActive(false);
		// Only y changes, to 100; x and z keep their current values.
		Vector3 gpgsViewportOffset = bind.GPGSGroup.content.localPosition;
		gpgsViewportOffset.y = 100;
		bind.GPGSGroup.content.localPosition = gpgsViewportOffset;

		// 전진/후진 버튼
		bind.VerScrollGuide.OnClickAsObservable().First().Repeat()
				.Subscribe(_ =>
		           {
					/* 사운드 */
					App.Sound.Fx.Play(eSFXType.UI, "Button");
					bind.AwarenessUI.gameObject.SetActive(false);
					App.VerticalScroller.ChangeState();
				});


		// STATE 쇼다운 배너 처리
		bind.ShowSpecialEvent.gameObject.SetActive(false);
	}
}
