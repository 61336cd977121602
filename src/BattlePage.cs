using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

/// <summary>
/// The battle screen: loads Scene_Battle and plays the stages from GameData.RequestStartStage on.
/// The player's zombies wait at the bottom; they are launched by touch, by the auto attack timer
/// or all at once, and fight until their attacks are spent. A cleared stage leads to the next one;
/// when the zombies are spent the game is over and the rewards go back to the lobby.
/// </summary>
public class BattlePage : App.Page
{
	// Seconds between automatic launches, shortened by the auto attack research.
	private const float autoAttackInterval = 3f;
	// Chance of a bonus box and of the bonus character in a stage, raised by the bonus box research.
	private const float bonusChance = 0.1f;
	// A box's attack or speed bonus and how long it lasts.
	private const float bonusRatio = 1.5f;
	private const float bonusTime = 10f;
	private const float monsterMargin = 0.5f;
	private const int exitContentWord = 1000910;
	private const string battleBgm = "Battle";

	private SceneAsset<Scene_Battle> mainAsset = new SceneAsset<Scene_Battle>("Scene_Battle");
	protected Scene_Battle bind;
	protected UserProperty up;
	protected int currentStage;

	private StageElements stageElements;
	private Transform field;
	private bool isMapCreated;
	private List<object> waitQueue = new List<object>();
	private List<Action> cancelers = new List<Action>();
	private List<IDisposable> routines = new List<IDisposable>();
	private bool isStageReady;
	private bool isBossKilled;
	private bool isFinished;
	private bool isExitOpen;
	private bool isLeaving;
	private bool isAutoAttack = true;
	private float autoAttackElapsed;
	private long lootedGold;
	private long lootedGem;
	private DateTime startTime;
	private Vector3 lobbyCameraPos;
	private StageBonusItem bonusItem;
	private BossJosajang josajang;

	public BattlePage(App app) : base(app)
	{
		App.CurrentScene = eScene.Battle;
		mainAsset.GetLoadObservable().DoOnCompleted(initialize).Subscribe();
	}

	public override void OnApplicationWakeUp()
	{
		if (!isExitOpen)
		{
			Time.timeScale = 1f;
		}
	}

	public override void OnApplicationFocusOut()
	{
		Time.timeScale = 0f;
	}

	#region Showdown hooks

	protected virtual int StartStage { get { return App.GameData.RequestStartStage; } }

	protected virtual StageInfoLevelDB GetStageInfo(int stage)
	{
		StageInfoLevelDB info;
		return App.GameData.StageDic.TryGetValue(stage, out info) ? info : null;
	}

	protected virtual GameObject GetStageMap(int stage)
	{
		return stageElements.GetStageObjDic()[stage];
	}

	protected virtual UIExitGame ExitWindow { get { return bind.ExitGameUI; } }

	protected virtual void SetStandPose()
	{
		bind.StandChanger.SetSpriteToTank();
	}

	/// <summary>
	/// A newly cleared stage opens the next one in the lobby's stage list.
	/// </summary>
	protected virtual void OnStageCleared(int stage)
	{
		up.MaxClearedStage = Math.Max(up.MaxClearedStage, Math.Min(stage + 1, App.GameData.MaxNormalStage));
	}

	#endregion

	void initialize()
	{
		Time.timeScale = 1f;
		bind = mainAsset.Bind;
		up = App.UserProperty;
		bind.UICanvas.worldCamera = App.MainCamera;
		App.SetUIRatio();

		run(battleLoading());
		OnDisposed.SubscribeOnce(dispose);
	}

	IEnumerator battleLoading()
	{
		++App.RequestWaitBackkey;
		App.LoadingCurtain.Process = 0.1f;
		yield return null;

		App.TopBannerControl(bind.UICanvas, bind.TopBannerGuide);
		// The field is laid out from the screen's bottom edge up.
		Transform cameraTf = App.MainCamera.transform;
		lobbyCameraPos = cameraTf.position;
		cameraTf.position = new Vector3(0f, App.MainCamera.orthographicSize, cameraTf.position.z);
		CommonResources.IsShowdownStage = false;
		CommonResources.isBossStage = false;
		CommonResources.StageItemBonusAttackRatio = 1f;
		CommonResources.StageItemBonusSpeedRatio = 1f;
		CommonResources.Initialize();
		stageElements = Resources.Load<StageElements>("StageElements");
		field = new GameObject("Field").transform;
		field.SetParent(bind.transform, false);
		App.LoadingCurtain.Process = 0.3f;
		yield return null;

		FXElements fx = App.FXElements;
		App.BattleDmgFX.Initialize(fx.MonDamagedFX, 5, 5);
		App.BattleGoldCoin.Initialize(fx.GoldCoin, 10, 5);
		App.BattleCandy.Initialize(fx.Candy, 2, 2);
		CommonResources.GoldIconPos = bind.GoldText.transform.position;
		CommonResources.CandyIconPos = bind.GemText.transform.position;
		bind.GoldText.text = App.Lang.Gold(0);
		bind.GemText.text = "0";

		foreach (GameObject window in new GameObject[] { bind.GameOverUI.gameObject, bind.ExitGameUI.gameObject,
			bind.ShowdownExitGameUI.gameObject, bind.ShowdownCompleteUI.gameObject, bind.BossAlert.gameObject,
			bind.BossClear.gameObject, bind.BattleCloseFX.gameObject, bind.BonusAtkSlider.gameObject, bind.BonusSpdSlider.gameObject })
		{
			window.SetActive(false);
		}
		SetStandPose();
		subscribeBattleEvents();
		bindButtons();
		App.LoadingCurtain.Process = 0.6f;
		yield return null;

		var zombies = new List<Zombie>();
		foreach (ZombieStatus status in App.GetUserZombies())
		{
			if (status.LobbyData.IsDispatched)
			{
				continue;
			}
			GameObject obj = (GameObject)Instantiate(status.Prefab);
			obj.transform.SetParent(field, false);
			Zombie zombie = obj.GetComponent<Zombie>();
			zombie.SetZombieStatus(status, eScene.Battle);
			zombies.Add(zombie);
		}
		CommonResources.SetZombies(zombies);

		App.LoadingCurtain.Process = 1f;
		--App.RequestWaitBackkey;
		startTime = App.CurrentTime;
		setBackKey(openExitWindow);
		if (up.Tutorial < 200)
			App.Tutorial.RunTutorial();
		yield return playStage(StartStage);
	}

	void subscribeBattleEvents()
	{
		cancelers.Add(CommonResources.OnAddGold.Subscribe(gold =>
		{
			if (!isGone())
			{
				lootedGold += gold;
				bind.GoldText.text = App.Lang.Gold(lootedGold);
			}
		}));
		cancelers.Add(CommonResources.OnAddGem.Subscribe(gem =>
		{
			if (!isGone())
			{
				lootedGem += gem;
				bind.GemText.text = string.Format("{0:#,##0}", lootedGem);
			}
		}));
		cancelers.Add(CommonResources.OnStageClear.Subscribe(() =>
		{
			if (!isGone())
			{
				run(stageClear());
			}
		}));
		cancelers.Add(CommonResources.OnBossKill.Subscribe(() => isBossKilled = true));
		cancelers.Add(CommonResources.OnGameOver.Subscribe(() =>
		{
			if (!isGone())
			{
				showGameOver();
			}
		}));
		cancelers.Add(CommonResources.OnWaitEnqueue.Subscribe(o => waitQueue.Add(o)));
		cancelers.Add(CommonResources.OnWaitDequeue.Subscribe(o => waitQueue.Remove(o)));
		routines.Add(Observable.EveryUpdate().Subscribe(_ => update()));
	}

	/// <summary>
	/// The battle's events are shared; once the scene is gone without the battle being left (the
	/// game ended in it), the page lets go of them.
	/// </summary>
	bool isGone()
	{
		if (bind != null)
		{
			return false;
		}
		dispose();
		return true;
	}

	void bindButtons()
	{
		bind.ExitGameBttn.onClick.AddListener(openExitWindow);
		foreach (UIExitGame window in new UIExitGame[] { bind.ExitGameUI, bind.ShowdownExitGameUI })
		{
			window.Yes.onClick.AddListener(leaveBattle);
			window.No.onClick.AddListener(closeExitWindow);
		}
		bind.GameOverUI.GameOverButton.onClick.AddListener(leaveBattle);
		bind.AutoAttackUI.OnOffButton.onClick.AddListener(() =>
		{
			isAutoAttack = !isAutoAttack;
			autoAttackElapsed = 0f;
			bind.AutoAttackUI.Gauge.value = 0f;
			showAutoAttack();
		});
		showAutoAttack();
		bind.AllAttackUI.ExcuteButton.onClick.AddListener(() =>
		{
			if (isStageReady)
			{
				while (bind.Launcher.LaunchZombie(onLaunched) != -1)
				{
				}
			}
		});
	}

	void showAutoAttack()
	{
		bind.AutoAttackUI.OnImage.SetActive(isAutoAttack);
		bind.AutoAttackUI.OffImage.SetActive(!isAutoAttack);
	}

	void onLaunched(int zombieID)
	{
		App.UserProperty.AchievementStatusDic[eAchieveItem.Launch_A]++;
		App.UserProperty.AchievementStatusDic[eAchieveItem.Launch_B]++;
		App.UserProperty.AchievementStatusDic[eAchieveItem.Launch_C]++;
	}

	#region Stage

	IEnumerator playStage(int stage)
	{
		currentStage = stage;
		StageInfoLevelDB info = GetStageInfo(stage);
		bind.StageCount.text = stage.ToString();

		GameObject map = GetStageMap(stage);
		if (isMapCreated)
		{
			bind.StageMove.ReplaceStageObj(map);
		}
		else
		{
			bind.StageMove.CreateStageObj(map);
			bind.StageMove.DoSomethingSpecialToMap(0);
			isMapCreated = true;
		}
		bind.StageMove.MoveSpeed = info.StageSpeed * (1f + App.GameData.BattleStatusDic[eBattleStatus.StageSpeed]);

		int bossID = info.MonsterList.Find(CommonResources.IsBossID);
		CommonResources.isBossStage = bossID != 0;
		App.Sound.Bgm.Change(bossID != 0 ? CommonResources.GetBossBgmName(bossID) : battleBgm);

		List<Monster> monsters = createMonsters(info.MonsterList);
		Vector4 area = CommonResources.ZombieSpawnArea;
		foreach (Zombie zombie in CommonResources.CurrentZombie)
		{
			zombie.transform.position = new Vector3(UnityEngine.Random.Range(area.x, area.y), UnityEngine.Random.Range(area.z, area.w), 0f);
			zombie.ZomCollider.enabled = true;
			zombie.InitializeState(ePawnState.Spawn);
		}

		if (bossID != 0)
		{
			bind.BossAlert.SetBossId(bossID);
			yield return bind.CurtainFX.BossStageOpening();
			yield return bind.BossAlert.PlayAlertText();
			foreach (Monster boss in monsters.FindAll(m => CommonResources.IsBossID(m.MonsterID)))
			{
				boss.bossStageAlertFinish();
			}
		}
		else
		{
			yield return bind.CurtainFX.StageOpening();
		}

		bind.Launcher.OnStageReady();
		isStageReady = true;
		autoAttackElapsed = 0f;

		float chance = bonusChance + App.GameData.BattleStatusDic[eBattleStatus.BonusBoxPercent];
		if (UnityEngine.Random.value < chance)
		{
			spawnBonusItem();
		}
		if (UnityEngine.Random.value < chance)
		{
			spawnJosajang();
		}
	}

	/// <summary>
	/// The stage's monsters, spread over the upper half of the field (a boss in the field's centre), then
	/// shown and spawning.
	/// </summary>
	List<Monster> createMonsters(List<int> monsterIDs)
	{
		Vector4 fence = CommonResources.PlayFence;
		float centerY = CommonResources.PlayCenter.y;
		var monsters = new List<Monster>();
		foreach (int id in monsterIDs)
		{
			Monster monster = CommonResources.CreateSummonsMonster(id, field);
			monster.transform.position = CommonResources.IsBossID(id)
				? new Vector3(0f, centerY, 0f)
				: new Vector3(UnityEngine.Random.Range(fence.x + monsterMargin, fence.y - monsterMargin), UnityEngine.Random.Range(centerY, fence.w - monsterMargin), 0f);
			monster.gameObject.SetActive(false);
			monsters.Add(monster);
		}
		// The list is kept by reference and emptied by the deaths, so it gets its own copy.
		CommonResources.SetNewMonsters(new List<Monster>(monsters));
		foreach (Monster monster in monsters)
		{
			monster.OnStageChange(eStageState.Ready);
		}
		return monsters;
	}

	/// <summary>
	/// The zombies stop, the pending trait effects and deaths end, a boss's clear banner shows, the
	/// curtain closes and the next stage follows; with no zombie or stage left, the battle ends.
	/// </summary>
	IEnumerator stageClear()
	{
		if (isFinished)
		{
			yield break;
		}
		isStageReady = false;
		bind.Launcher.OnStageFinish();
		foreach (Zombie zombie in CommonResources.CurrentZombie)
		{
			zombie.SetCurrentState(ePawnState.StageClose);
		}
		while (waitQueue.Count > 0 || CommonResources.CurrentZombie.Exists(z => z.CurrentState == ePawnState.Death))
		{
			yield return null;
		}
		if (isBossKilled)
		{
			isBossKilled = false;
			yield return bind.BossClear.PlayBossClearText();
			bind.BossClear.InActiveStageClearText();
			App.Sound.Bgm.Resume(0.1f);
		}

		OnStageCleared(currentStage);
		App.AdbrixMgr.SendPlayInfo(eAdbrixType.StageClear);
		yield return bind.CurtainFX.StageClosing();

		for (int i = field.childCount - 1; i >= 0; i--)
		{
			Transform child = field.GetChild(i);
			if (child.GetComponent<Zombie>() == null)
			{
				UnityEngine.Object.Destroy(child.gameObject);
			}
		}
		if (CommonResources.CurrentZombie.Count == 0 || GetStageInfo(currentStage + 1) == null)
		{
			showGameOver();
			yield break;
		}
		yield return playStage(currentStage + 1);
	}

	void spawnBonusItem()
	{
		var type = (eStageBonus)UnityEngine.Random.Range(0, Enum.GetValues(typeof(eStageBonus)).Length);
		var box = (GameObject)Instantiate(stageElements.StageItemBox);
		box.transform.SetParent(field, true);
		var fx = (GameObject)Instantiate(stageElements.GetStageBonusItem(type));
		fx.transform.SetParent(field, true);

		Action action = CommonResources.MonsterAllKill;
		if (type == eStageBonus.AttackUp)
		{
			action = () => run(stageBonus(bind.BonusAtkSlider, ratio => CommonResources.StageItemBonusAttackRatio = ratio));
		}
		else if (type == eStageBonus.SpeedUp)
		{
			action = () => run(stageBonus(bind.BonusSpdSlider, ratio => CommonResources.StageItemBonusSpeedRatio = ratio));
		}
		bonusItem = box.GetComponent<StageBonusItem>();
		bonusItem.IsEnable = true;
		bonusItem.MoveSpeedRatio = 1f;
		bonusItem.Initialize(fx.GetComponent<FXDestroySelf>(), action, type);
	}

	IEnumerator stageBonus(Slider slider, Action<float> setRatio)
	{
		setRatio(bonusRatio);
		slider.gameObject.SetActive(true);
		for (float left = bonusTime; left > 0f; left -= Time.deltaTime)
		{
			slider.value = left / bonusTime;
			yield return null;
		}
		setRatio(1f);
		slider.gameObject.SetActive(false);
	}

	/// <summary>
	/// The bonus character walks in from a side and strolls on the field; it pays when touched.
	/// </summary>
	void spawnJosajang()
	{
		Vector4 fence = CommonResources.PlayFence;
		float centerY = CommonResources.PlayCenter.y;
		float x = UnityEngine.Random.value < 0.5f ? fence.x - 1f : fence.y + 1f;
		josajang = BossJosajang.Spawn(new Vector2(x, UnityEngine.Random.Range(centerY, fence.w)), field);
		josajang.Init(1);
		josajang.StageMoveSpeed = CommonResources.StageSpeed;
		josajang.WannaGo = new Vector2(UnityEngine.Random.Range(fence.x + 1f, fence.y - 1f), UnityEngine.Random.Range(centerY, fence.w - 1f));
		josajang.IsWalk = true;
		josajang.IsStroll = true;
	}

	#endregion

	#region Input and timers

	void update()
	{
		if (isFinished || bind == null)
		{
			return;
		}
		updateBuff(bind.BuffGoldSlider, CommonResources.IsUnderBuffGold, eCoolTime.ADGoldBuff);
		updateBuff(bind.BuffAtkSlider, CommonResources.IsUnderBuffAttack, eCoolTime.ADAttBuff);
		updateBuff(bind.BuffSpdSlider, CommonResources.IsUnderBuffSpeed, eCoolTime.ADSpeedBuff);
		if (!isStageReady || isExitOpen)
		{
			return;
		}

		if (isAutoAttack)
		{
			float interval = autoAttackInterval * (1f - App.GameData.BattleStatusDic[eBattleStatus.AutoAttackTime]);
			autoAttackElapsed += Time.deltaTime;
			bind.AutoAttackUI.Gauge.value = autoAttackElapsed / interval;
			if (autoAttackElapsed >= interval)
			{
				autoAttackElapsed = 0f;
				bind.Launcher.LaunchZombie(onLaunched);
			}
		}

		if (!Input.GetMouseButtonDown(0) || App.TouchBlockInBattle)
		{
			return;
		}
		Vector3 pos = App.MainCamera.ScreenToWorldPoint(Input.mousePosition);
		pos.z = 0f;
		if (bonusItem != null && bonusItem.IsEnable && bonusItem.gameObject.activeSelf && bonusItem.IsInBoundSize(pos))
		{
			bonusItem.IsEnable = false;
			routines.Add(bonusItem.OnPickedBox().Subscribe());
			return;
		}
		// The bonus character takes its own touch.
		if (josajang != null && josajang.IsInBound(pos))
		{
			return;
		}
		Zombie zombie = CommonResources.CurrentZombie.Find(z => z.CurrentState == ePawnState.Spawn && z.ZomCollider.OverlapPoint(pos));
		if (zombie != null)
		{
			bind.Launcher.LaunchZombie(zombie, onLaunched, true);
		}
	}

	/// <summary>
	/// An ad buff's slider shows while it lasts, with the share of its time left.
	/// </summary>
	void updateBuff(Slider slider, bool isUnderBuff, eCoolTime type)
	{
		slider.gameObject.SetActive(isUnderBuff);
		if (isUnderBuff)
		{
			TimeSpan left = up.CoolTimeDic[type] - App.CurrentTime;
			slider.value = (float)(left.TotalSeconds / App.GameData.CoolTimeADBuff[type].TotalSeconds);
		}
	}

	#endregion

	#region Exit, game over and back to the lobby

	void setBackKey(Action action)
	{
		App.BackKeyExecute.Clear();
		App.BackKeyExecute.Push(action);
	}

	/// <summary>
	/// The exit window pauses the battle; the back key closes it again.
	/// </summary>
	void openExitWindow()
	{
		if (isExitOpen || isFinished)
		{
			return;
		}
		isExitOpen = true;
		Time.timeScale = 0f;
		ExitWindow.Content.text = App.Lang.Word(exitContentWord);
		ExitWindow.gameObject.SetActive(true);
		App.Sound.Fx.Play(eSFXType.UI, "UI_ListOpen");
		setBackKey(closeExitWindow);
	}

	void closeExitWindow()
	{
		isExitOpen = false;
		Time.timeScale = 1f;
		ExitWindow.gameObject.SetActive(false);
		App.Sound.Fx.Play(eSFXType.UI, "UI_ListClose");
		setBackKey(openExitWindow);
	}

	/// <summary>
	/// The zombies are spent: the window shows the rewards of the battle; its button or the back
	/// key takes them to the lobby.
	/// </summary>
	protected virtual void showGameOver()
	{
		if (isFinished)
		{
			return;
		}
		isFinished = true;
		isStageReady = false;
		UIGameOver ui = bind.GameOverUI;
		ui.GoldText.text = App.Lang.Gold(CommonResources.PopupGoldReward.Value);
		ui.GemText.text = string.Format("{0:#,##0}", CommonResources.PopupGemReward.Value);
		ui.CandyObj.SetActive(false);
		ui.Countdown.gameObject.SetActive(false);
		ui.gameObject.SetActive(true);
		setBackKey(leaveBattle);
	}

	/// <summary>
	/// The gold and candy earned go to the player, with the best reward and the battle's time;
	/// the data is saved, the curtain closes and the lobby opens.
	/// </summary>
	protected void leaveBattle()
	{
		if (isLeaving)
		{
			return;
		}
		isLeaving = true;
		isFinished = true;
		isStageReady = false;
		isExitOpen = false;
		Time.timeScale = 1f;
		App.BackKeyExecute.Clear();
		bind.GameOverUI.gameObject.SetActive(false);

		long gold = CommonResources.PopupGoldReward.Value;
		App.ChangeGold(gold, false, false);
		App.ChangeGem(CommonResources.PopupGemReward.Value, false, false);
		up.HighestBattleReward = Math.Max(up.HighestBattleReward, gold);
		App.LastBattlePlayTime = App.CurrentTime - startTime;
		up.SaveAllData();
		run(closing());
	}

	IEnumerator closing()
	{
		yield return bind.BattleCloseFX.StageClosing();
		App.MainCamera.transform.position = lobbyCameraPos;
		mainAsset.GetUnloadObservable().DoOnCompleted(() => new LobbyPage(App)).Subscribe();
	}

	protected void run(IEnumerator routine)
	{
		routines.Add(Observable.FromCoroutine(() => routine).Subscribe());
	}

	void dispose()
	{
		foreach (Action cancel in cancelers)
		{
			cancel();
		}
		foreach (IDisposable routine in routines)
		{
			routine.Dispose();
		}
		Time.timeScale = 1f;
	}

	#endregion
}
