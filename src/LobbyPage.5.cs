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
using SimpleJSON;

public partial class LobbyPage : App.Page
{
	static bool isInventionAllMax = true;
	static Queue<Action> accountLevelUpQueue = new Queue<Action>();

	/// <summary>
	/// Loads the lobby across several frames, moving the loading curtain from 0.1 up to 1.
	/// RequestWaitBackkey is raised at the start and lowered only at the very end, so the back key
	/// waits until loading finishes.
	/// </summary>
	IEnumerator lobbyLoading()
	{
		++App.RequestWaitBackkey;
		App.LoadingCurtain.Process = 0.1f;
		yield return null;

		App.TopBannerControl(bind.UICanvas, bind.TopBannerGuide);
		yield return null;

		CommonResources.CalcLobbyFence(App.GameData.IsAllowLobbyScroll);
		if (App.GameData.IsAllowLobbyScroll)
		{
			App.VerticalScroller.IsAllowed = true;
			bind.VerScrollGuide.gameObject.SetActive(true);
			bind.LobbyFloor.localPosition = App.GameData.ExtendLobbyFloorPosition;
			bind.LobbyFloorRenderer.sprite = App.UIElements.ExtendLobbySprite;
			Transform cameraTf = App.MainCamera.transform;
			// The overload effect anchor is moved under the camera so it follows scrolling; since
			// it is no longer under this page, it is destroyed explicitly on dispose.
			bind.OverloadFXPos.SetParent(cameraTf);
			OnDisposed.SubscribeOnce(() => UnityEngine.Object.Destroy(bind.OverloadFXPos.gameObject));
		}

		bind.RewardNoticeIcon.SetActive(false);

		initializeSelectBattleStage();

		// These panels are switched on before their setup below and switched off again afterwards,
		// so their initialization runs while they are active.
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
		initializeCandyShopGoods();
		App.LoadingCurtain.Process = 0.6f;
		yield return null;

		bind.ShowdownButton.ShowdownButtonInitialize();
		bind.ShowdownWindow.InitShowdownItems();
		// Zombies are created before the counters and texts below read up.ZombieList.
		yield return createUserZombies();
		App.LoadingCurtain.Process = 0.8f;
		yield return null;
		
		bind.CurrentZomCountText.text = up.ZombieList.Count.ToString();
		bind.MaxZombieCountText.text = string.Format("/{0}", App.GameData.MaxZombieInvenCount);
		bind.CurrentStackText.text = string.Format("({0}", up.NewbieStackCount);
		bind.MaxStackText.text = string.Format("/{0})", App.GameData.MaxZombieStackCount);
		bind.GoldText.text = App.Lang.Gold(up.Gold.Value);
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
			// An expedition whose finish time has already passed is completed now; otherwise the
			// dispatched zombies are gathered and a countdown is started.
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

				var cancelDispatchCoroutine = Observable.FromCoroutine(dispatchTimeCount).Subscribe();
				OnDisposed.SubscribeOnce(() => cancelDispatchCoroutine.Dispose());
			}
		}

		// Overload coroutines start only while overload time remains; both are disposed with the
		// page.
		if (up.OverloadRemainTime > TimeSpan.Zero)
		{
			var executeOverloadCoroutine = Observable.FromCoroutine(executeOverload).Subscribe();
			OnDisposed.SubscribeOnce(() => executeOverloadCoroutine.Dispose());

			var overloadCompositeCoroutine = Observable.FromMicroCoroutine(overloadComposite).Subscribe();
			OnDisposed.SubscribeOnce(() => overloadCompositeCoroutine.Dispose());
		}

		// A buff counts as active only while its cool-time end lies strictly in the future; an end
		// equal to now counts as expired.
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

		var goldColor = new Color(246 / 255f, 237 / 255f, 79 / 255f);
		// Every merge charges its cost, refreshes the zombie count and checks quests; the floating
		// cost text is shown only when no back-key handler is pending.
		Action zomCompCancel = App.OnZombieComposite.Subscribe(compInfo =>
		{
			compInfo.Pos.y += 0.65f;
			// Merge cost is the zombie's base CompositeCost scaled by the DiscountComposite lobby
			// status; the cast truncates toward zero, e.g. 1000 * 0.85 = 850, 999 * 0.85 = 849.15
			// -> 849.
			long cost = (long)(App.GameData.ZombieDic[compInfo.ZomID].CompositeCost * App.GameData.LobbyStatusDic[eLobbyStatus.DiscountComposite]);
			changeGold(-cost, false, true);
			bind.CurrentZomCountText.text = up.ZombieList.Count.ToString();

			if (App.BackKeyExecute.Count == 0)
				App.ShowPopMsg("-" + App.Lang.Gold(cost, true), 8, goldColor, compInfo.Pos, UIPopupMsgElement.eMoveType.Stop, 0.3f, 1f);
			bind.QuestUI.CheckQuestComplete();
		});
		OnDisposed.SubscribeOnce(zomCompCancel);

		Action newZomCompCancel = App.OnNewZombieArrived.Subscribe(zomID =>
		{
			// The battle button stays disabled until the delayed reward callback below turns it
			// back on.
			bind.ToBattleButton.enabled = false;

			GameObject waitObj = new GameObject("Wait For New Zombie Sound End");
			waitObj.transform.SetParent(bind.transform);
			// The reward appears 0.66 s after the arrival; the helper object exists only to drive
			// the delay and destroys itself after firing once.
			waitObj.UpdateAsObservable()
					.DelaySubscription(TimeSpan.FromSeconds(.6600000262260437d))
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

		// Time spent watching an ad is added to every buff that is active, so ads do not eat into
		// buff duration.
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

		Action normalCancel = bind.LibraryMonsterUI.NormalTab.OnGetReward.Subscribe(() => bind.LibraryMonsterUI.IsExistLibMonReward());
		Action bossCancel = bind.LibraryMonsterUI.BossTab.OnGetReward.Subscribe(() => bind.LibraryMonsterUI.IsExistLibMonReward());
		OnDisposed.SubscribeOnce(normalCancel);
		OnDisposed.SubscribeOnce(bossCancel);

		// 계정 레벨 관련 : 초기화
		App.AddExp(0, changeAccountLevel);
		if (App.UserProperty.Tutorial < 200)
			App.Tutorial.RunTutorial();

		if (bind.StandLineButton.transform.parent.gameObject.activeSelf)
			bind.StandLineButton.transform.parent.gameObject.SetActive(false);

		App.Blocker.SetActive(false);
		yield return null;

		App.LoadingCurtain.Process = 1;
		yield return null;
		--App.RequestWaitBackkey;
	}

	void bindMainGUI()
	{		
		if (Application.isEditor)
		{
			// Editor-only hotkeys. First().Repeat() re-subscribes after each trigger, so a handler
			// fires once per matching frame.
			var levelUpCancel = Observable.EveryUpdate()
					.Where(_ => Input.GetKeyUp(KeyCode.L))
					.First()
					.Repeat()
					.Subscribe(_ =>
			{
				App.AddExp(App.GameData.AccountDic[up.AccountLevel].EXP, changeAccountLevel);
			});
			OnDisposed.SubscribeOnce(() => levelUpCancel.Dispose());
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

						App.UserProperty.CoolTimeDic[eCoolTime.ShowdownClose] = App.CurrentTime + App.GameData.ShowdownOpenDuration;

						// Covers showdown zombie IDs 101, 111, ... 191, which is ten entries.
						for (int zomIndex = 101; zomIndex < 192; zomIndex += 10)
						{
							App.UserProperty.ShowdownClearDateDic[zomIndex] = DateTime.MinValue;
						}

						foreach (var key in App.Instance.GameData.MonsterDic.Keys)
						{
							if (key == 0)
								continue;

							// Only monster keys in the 2001-2999 range with no kills get a single
							// kill, so their records count as seen.
							if (key > 2000 && key < 3000 && App.UserProperty.MonsterKillCountDic[key] == 0)
								App.UserProperty.MonsterKillCountDic[key] = 1;
						}						
						// Raising the cleared stage to 51 starts a fresh showdown cool-time
						// refresher; it is tied to disposal like the one created during loading.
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
		
		// First().Repeat() re-arms a click after it is handled; these button subscriptions are not
		// added to OnDisposed.
		bind.ToBattleButton.OnClickAsObservable()
				.First()
				.Repeat()
				.Subscribe(_ => App.GotoBattle());

		bind.ShowdownButton.Button.OnClickAsObservable()
				.First()
				.Repeat()
				.Subscribe(_ => 
		           {
					/* 사운드 */
					App.SoundManager.PlayEffect("Button");

					if (App.UserProperty.MaxClearedStage >= 170)
					{
						// Maps the highest cleared stage to the last showdown zombie ID in steps
						// of 10 starting at 101; only reached at stage 170 or above, and the raid
						// panel opens only if that showdown was cleared.
						int lastShowdownNumber = Mathf.FloorToInt((App.UserProperty.MaxClearedStage - (int)eMonster.Boss_11) * 0.1f);
						int lastShowdownZomID = lastShowdownNumber * 10;
						lastShowdownZomID += 101;

						if (App.UserProperty.ShowdownClearDateDic[lastShowdownZomID] > DateTime.MinValue)
							bind.ShowdownWindow.GoRaidPanel();
					}
					else
					{
						bind.ShowdownWindow.GoShowdown();
					}

				});
		
		App.NewbieStartTransform = bind.NewbieStartDummy;
		App.NewbieBlockTransform = bind.NewbieBoundDummy;
		bind.NewbieButton.OnClickAsObservable().First().Repeat()
				.Subscribe(_ => App.StartNewbie());

		// 우하단 버튼
		bind.RewardsButton.OnClickAsObservable().First().Repeat()
				.Subscribe(_ =>
		           {
					/* 사운드 */
					App.SoundManager.PlayEffect("Button");
					bind.RewardsWindow.OpenRewardWindow();
		});

		bind.AchieveButton.OnClickAsObservable().First().Repeat()
				.Subscribe(_ =>
		           {
					/* 사운드 */
					App.SoundManager.PlayEffect("Button");
					bind.AchivementWindow.OpenAchiveWindow();
		});

		bind.LibraryZombieButton.OnClickAsObservable().First().Repeat()
				.Subscribe(_ => 
		           {
					/* 사운드 */
					App.SoundManager.PlayEffect("Button");
					bind.LibraryZombieUI.OpenLibraryWindow();
				});

		bind.LibraryMonsterButton.OnClickAsObservable().First().Repeat()
				.Subscribe(_ =>
		           {
					/* 사운드 */
					App.SoundManager.PlayEffect("Button");
					bind.LibraryMonsterUI.OpenLibraryWindow();
		});


		bind.CandyShopButton.OnClickAsObservable().First().Repeat()
				.Subscribe(_ =>
		           {
					/* 사운드 */
					App.SoundManager.PlayEffect("Button");
					bind.CandyShopUI.OpenUI();
		});

		// GPGS UI
		bool gpgsBttnOpen = false;
		bind.GPGSGroup.gameObject.SetActive(false);
		// The closed game-service panel keeps its content shifted to y = 100; opening it sets the
		// content to zero, and closing restores the stored offset.
		Vector3 gpgsViewportOffset = bind.GPGSGroup.content.localPosition;
		gpgsViewportOffset.y = 100;
		bind.GPGSGroup.content.localPosition = gpgsViewportOffset;

		Button gsBttn = bind.GameServiceButton;
		gsBttn.image.color = gsBttn.colors.normalColor;
		gsBttn.OnClickAsObservable().First().Repeat().Subscribe(_ => 
		{
			/* 사운드 */
			App.SoundManager.PlayEffect("Button");
			if (gpgsBttnOpen)
			{
				bind.GPGSGroup.content.localPosition = gpgsViewportOffset;
				bind.GPGSGroup.gameObject.SetActive(false);
				gpgsBttnOpen = false;
			}
			else
			{
				bind.GPGSGroup.gameObject.SetActive(true);
				bind.GPGSGroup.content.localPosition = Vector3.zero;
				gpgsBttnOpen = true;
			}
			
		});

		bind.LeaderboardButton.OnClickAsObservable().First().Repeat().Subscribe(_ =>
		{
			/* 사운드 */
			App.SoundManager.PlayEffect("Button");
			App.SocialManager.ShowLeaderBoardUI();
		});

		bind.AchivementButton.OnClickAsObservable().First().Repeat().Subscribe(_ =>
		{
			/* 사운드 */
			App.SoundManager.PlayEffect("Button");
			App.SocialManager.ShowAchievementUI();
		});
		
		bind.MoreGames.OnClickAsObservable().First().Repeat().Subscribe(_ =>
		{
			/* 사운드 */
			App.SoundManager.PlayEffect("Button");
			App.SocialManager.OpenCommunityAppOrWebView();
		});

		bind.ConfigButton.OnClickAsObservable().First().Repeat().Subscribe(_ =>
		                                                                      {
			/* 사운드 */
			App.SoundManager.PlayEffect("Button");
			bind.OptionUI.gameObject.SetActive(true);
		});

		// 자동 생산 및 방치 가능시간
		Action autoProductBttn = () =>
		{
			bind.AutoProductBttn.gameObject.SetActive(false);
			bind.AutoProductMsg.gameObject.SetActive(true);
		};
		// Called once at bind time, so the auto-production button starts hidden and its message
		// starts shown.
		autoProductBttn();
		bind.AutoProductBttn.OnClickAsObservable().First().Repeat().Subscribe(_ =>
		                                                                         {
			// Touch input stays blocked until the message's OnComplete callback releases it; if
			// that callback never runs, input stays blocked.
			App.BlockTouchInput(true);
			/* 사운드 */
			App.SoundManager.PlayEffect("Button");
			bind.AutoProductMsg.gameObject.SetActive(true);
			// OnComplete is reassigned on every click, so only the latest handler ever runs.
			bind.AutoProductMsg.OnComplete = reward =>
			{
				bind.AutoProductMsg.gameObject.SetActive(false);
				changeGold(reward);
				bind.QuestUI.CheckQuestComplete();
				bind.MainRuneEvent.CheckViewable();
				App.BlockTouchInput(false);
			};
			bind.AutoProductMsg.ShowMessageAndReward(up.GoldAutoProduct);
		});

		Action autoCompBttn = () =>
		{
			/* 사운드 */
			App.SoundManager.PlayEffect("Button");

			bind.AutoCompositeBttn.gameObject.SetActive(false);
			bind.AutoCompositeMsg.gameObject.SetActive(true);
		};
		autoCompBttn();
		bind.AutoCompositeBttn.OnClickAsObservable().First().Repeat().Subscribe(_ =>
		                                                                           {
			App.BlockTouchInput(true);
			/* 사운드 */
			App.SoundManager.PlayEffect("Button");

			/* UI */
			bind.AutoCompositeBttn.gameObject.SetActive(false);
			bind.AutoCompositeMsg.gameObject.SetActive(true);
			bind.AutoCompositeMsg.OnComplete = reward =>
			{
				bind.AutoCompositeBttn.gameObject.SetActive(true);
				bind.AutoCompositeMsg.gameObject.SetActive(false);
				// 저장, 우두머리 바로 잡으러 가능 시간 저장
				if (reward == 0)
				{
					var autoComTime = DateTime.UtcNow;
					var AutoCombangTime = up.AutoCompositeTime;
					Debug.Log("자동합성 오프라인 이전 : " + AutoCombangTime);
					bool isFirstRewarded = false;
					ZombieLineUnitController.ZombieComposite z = ZombieLineUnitController.ZombieComposite.None; 
					// Advances AutoCompositeTime one rated step per pass until it is no longer
					// behind the current UTC time; each pass must move it forward, or this loop
					// never ends.
					while ((App.UserProperty.AutoCompositeTime - autoComTime).TotalSeconds < 0)
					{
						// Only the first pass grants the gem reward and sets the Reward flag;
						// every later pass just marks a Normal merge.
						isFirstRewarded = z.IsBitSet(ZombieLineUnitController.ZombieComposite.Reward);
						if (!isFirstRewarded)
						{
							z = z | ZombieLineUnitController.ZombieComposite.Reward;
							changeGem(200);
						}
						else
						z = z | ZombieLineUnitController.ZombieComposite.Normal;

						up.AddAutoTime(up.GetRatedTime(autoTimeCalcRate));
					}

					bind.MustCompLine.Clear();
					bind.OnComposites.Clear();   
					if (z.IsBitSet(ZombieLineUnitController.ZombieComposite.Reward))
					{
						bind.CompositeFirstZomReward(isFirstRewarded);
						z.UnsetBit(ZombieLineUnitController.ZombieComposite.Reward);
					}
					if (z.IsBitSet(ZombieLineUnitController.ZombieComposite.Normal))
					{
						for (int i = 0; i < App.GameData.MaxLineCount; i++)
						{
							if (!bind.MustCompLine.ContainsKey(i))
								bind.MustCompLine.Add(i, ZombieLineUnitController.ZombieComposite.None);
							bind.MustCompLine[i] = ZombieLineUnitController.ZombieComposite.Normal;
						}
						for (int i = 0; i < App.GameData.MaxLineCount; i++)
						{
							// Runs randCompo once per line but stops early when it returns null
							// while merges are already pending.
							if (bind.OnComposites.Count > 0 && randCompo() == null)
								break;
						}
					}
					// If lines were queued but nothing was picked, every queued index is pushed so
					// the pending merges still run.
					if (bind.MustCompLine.Count > 0 && bind.OnComposites.Count == 0)
					{
						for (int i = 0; i < bind.MustCompLine.Count; i++)
							bind.OnComposites.Add(i);
					}
					// Pending merge state is cleared when the page is disposed, so a later lobby
					// does not replay it.
					OnDisposed.SubscribeOnce(() => { bind.MustCompLine.Clear(); bind.OnComposites.Clear(); });
				}
				else
				{
					var autoComTime = App.CurrentTime;
					// Elapsed idle seconds are scaled by autoTimeCalcRate and then capped at the
					// rated AutoCompRegTime, so a long absence never yields more merges than that
					// cap allows.
					var AutoComDiffSec = (App.CurrentTime - up.AutoCompositeTime).TotalSeconds * autoTimeCalcRate;
					var AutoCombangTime = TimeSpan.FromSeconds(Math.Min(AutoComDiffSec, up.GetRatedTime(AutoCompRegTime).TotalSeconds));
					Debug.LogWarning("자동합성 방치 이전 : " + AutoCombangTime);

					// Merge count is the capped idle time divided by the usual per-merge interval,
					// e.g. 3600 s / 300 s = 12; a result below 1 is raised to 1, so at least one
					// merge is always tried.
					int compCount = (int)(AutoCombangTime.TotalSeconds / AutoComTimeUsuallyCalc.TotalSeconds);
					if (compCount < 1)
						compCount = 1;

					for (int i = 0; i < compCount; i++)
					{
						// Stops once every line already holds a pending merge; MustCompLine is
						// keyed by line index, so it can never exceed MaxLineCount entries.
						if (App.GameData.MaxLineCount <= bind.MustCompLine.Count)
							break;
						var line = up.GetRandomHPEmptyLine();
						// A random line that is already queued is skipped rather than retried, so
						// fewer than compCount lines may end up queued.
						if (!bind.MustCompLine.ContainsKey(line))
							bind.MustCompLine.Add(line, ZombieLineUnitController.ZombieComposite.None);
                        else
                            continue;
					}
					OnDisposed.SubscribeOnce(() => { bind.MustCompLine.Clear(); bind.OnComposites.Clear(); });
				}

				bind.QuestUI.CheckQuestComplete();
				bind.MainRuneEvent.CheckViewable();
				App.BlockTouchInput(false);
			};
			bind.AutoCompositeMsg.ShowMessageAndReward(up.AutoCompositeTime);
		});

		// resarch/firming 버튼

		// 연구소
		bind.ResearchButton.OnClickAsObservable().First().Repeat().Subscribe(_ =>
		{
			/* 사운드 */
			App.SoundManager.PlayEffect("Button");
			bind.SubResearchButtonParent.SetActive(true);
			
		});

		Action backButton = () =>
		{
			/* 사운드 */
			App.SoundManager.PlayEffect("Button");
			bind.SubResearchButtonParent.gameObject.SetActive(false);
		};
		bind.FirmingBackButton.OnClickAsObservable().First().Repeat().Subscribe(_ => backButton());
		bind.RewardsBackButton.OnClickAsObservable().First().Repeat().Subscribe(_ => backButton());
		bind.CandyBackButton.OnClickAsObservable().First().Repeat().Subscribe(_ => backButton());

		// 연구소 의뢰 : 좀비
		bind.FirmingZombieButton.OnClickAsObservable().First().Repeat()
				.Subscribe(_ =>
		           {
					/* 사운드 */
					App.SoundManager.PlayEffect("Button");
					firmingUIClear();
					bind.FrimingZombieUI.SetActive(true);
					bind.FirmingZombieUI_Base.TargetUI = bind.FirmingZomButton;
					bind.FirmingZombieUI_Base.ShowUI(eCloseUIRange.Specified);
		});
		// 연구소 의뢰 : 전투
		bind.FirmingBattleButton.OnClickAsObservable().First().Repeat()
				.Subscribe(_ =>
		           {
					/* 사운드 */
					App.SoundManager.PlayEffect("Button");
					firmingUIClear();
					bind.FirmingBattleUI.SetActive(true);
					bind.FirmingBattleUI_Base.TargetUI = bind.FirmingBtlButton;
					bind.FirmingBattleUI_Base.ShowUI(eCloseUIRange.Specified);

		});

		// 연구소 의뢰 : 자원
		bind.FirmingProductButton.OnClickAsObservable().First().Repeat()
				.Subscribe(_ =>
		           {
					/* 사운드 */
					App.SoundManager.PlayEffect("Button");
					firmingUIClear();
					bind.FirmingProductUI.SetActive(true);
					bind.FirmingProductUI_Base.TargetUI = bind.FirmingPrdButton;
					bind.FirmingProductUI_Base.ShowUI(eCloseUIRange.Specified);
		});

		// 연구소 : 발명UI
		bind.InventionButton.OnClickAsObservable().First().Repeat()
				.Subscribe(_ =>
		           {
					/* 사운드 */
					App.SoundManager.PlayEffect("Button");
					firmingUIClear();
					bind.InventionUI.SetActive(true);
					bind.InventionUI_Base.TargetUI = bind.InventionButton;
					bind.InventionUI_Base.ShowUI(eCloseUIRange.Specified);
				});

		// 파견 버튼
		bind.DispatchButton.OnClickAsObservable().First().Repeat()
				.Subscribe(_ =>
		           {
					/* 사운드 */
					App.SoundManager.PlayEffect("Button");
					bind.DispatchUI.gameObject.SetActive(true);
		});

		// 파견 UI닫기 버튼
		bind.DispatchBackButton.OnClickAsObservable().First().Repeat()
				.Subscribe(_ =>
		           {
					/* 사운드 */
					App.SoundManager.PlayEffect("Button");
					bind.DispatchUI.gameObject.SetActive(false);
		});

		// 리포트 버튼
		bind.ReportButton.OnClickAsObservable().First().Repeat()
				.Subscribe(_ =>
		           {
					/* 사운드 */
					App.SoundManager.PlayEffect("Button");
					checkReportNotice();
					bind.ReportUI.gameObject.SetActive(true);
		});

		// 전진/후진 버튼
		bind.VerScrollGuide.OnClickAsObservable().First().Repeat()
				.Subscribe(_ =>
		           {
					/* 사운드 */
					App.SoundManager.PlayEffect("Button");
					bind.AwarenessUI.gameObject.SetActive(false);
					App.VerticalScroller.ChangeState();
				});

		bind.StandLineButton.OnClickAsObservable().First().Repeat()
				.Subscribe(_ =>
		{
					/* 사운드 */
					App.SoundManager.PlayEffect("Button");
					bind.StandLineButton.transform.parent.gameObject.SetActive(false);
					
					// The splash lists each returned pair as two numbers joined together, followed
					// by '/'.
					var lineParams = up.ReplaceHPZero();
					StringBuilder stringBuilder = new StringBuilder();
					foreach (int[] param in lineParams)
					{
						stringBuilder.Append(param[0]);
						stringBuilder.Append(param[1]);
						stringBuilder.Append('/');
					}
					App.ShowSplash(stringBuilder.ToString());

		});


		// STATE 쇼다운 배너 처리
		bind.ShowSpecialEvent.gameObject.SetActive(false);
	}
}
