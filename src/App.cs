using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

/// <summary>
/// The first scene's object: holds the camera, sound, platform managers, blockers, popups and the
/// loading curtain, keeps the player's data and the current page, and offers the screen services
/// every page calls.
/// </summary>
public class App : MonoBehaviour
{
	/// <summary>
	/// A screen of the game. Creating one makes it the current page and disposes the one before.
	/// </summary>
	public abstract class Page
	{
		Broadcaster.MIC onDisposedMIC = new Broadcaster.MIC();

		protected App App { get; private set; }

		protected Broadcaster OnDisposed
		{
			get { return onDisposedMIC.Broadcaster; }
		}

		protected Page(App app)
		{
			App = app;
			Page before = app.CurrentPage;
			app.CurrentPage = this;
			if (before != null)
			{
				before.onDisposedMIC.Say();
			}
		}

		public abstract void OnApplicationWakeUp();

		public abstract void OnApplicationFocusOut();

		protected static UnityEngine.Object Instantiate(UnityEngine.Object original)
		{
			return UnityEngine.Object.Instantiate(original);
		}

		protected static void Destroy(UnityEngine.Object obj)
		{
			UnityEngine.Object.Destroy(obj);
		}
	}

	/// <summary>
	/// Places where an interstitial ad may be shown.
	/// </summary>
	public enum Intermezzo
	{
		EnterResearch,
	}

	public static App Instance { get; private set; }

	[SerializeField] Camera mainCamera;
	[SerializeField] SoundSystem sound;
	[SerializeField] AdbrixManager adbrixMgr;
	[SerializeField] ADsManager ads;
	[SerializeField] InAppPurchaseManager inAppMgr;
	[SerializeField] GameServiceManager gameServiceMgr;
	[SerializeField] CloudSaveManager cloudSaveMgr;
	[SerializeField] LocalPushManager localPushMgr;
	[SerializeField] FBAppEventManager fbAppEventMgr;
	[SerializeField] LoadingCurtain loadingCurtain;
	[SerializeField] GameObject blocker;
	[SerializeField] GameObject blockerNoIndicator;
	[SerializeField] GameObject blackMask;
	[SerializeField] UISplash uiSplash;
	[SerializeField] UIPopMsg uiPopMsg;
	[SerializeField] UIBlockMessage blockMsg;
	[SerializeField] UIWindowElement popupWindow;
	[SerializeField] UIWindowForCloud selectDataWindow;
	[SerializeField] UIVerticalScroller verticalScroller;
	[SerializeField] UICrossPromotion_MoreGame crossPromotionMoreWindow;
	[SerializeField] UICrossPromotion_OneGame crossPromotionOneGame;
	[SerializeField] UIElements uiElements;
	[SerializeField] FXElements fxElements;
	[SerializeField] ZombieElements zomElements;
	[SerializeField] MonsterElements monsterElements;

	public Camera MainCamera { get { return mainCamera; } }
	public SoundSystem Sound { get { return sound; } }
	public AdbrixManager AdbrixMgr { get { return adbrixMgr; } }
	public ADsManager ADs { get { return ads; } }
	public InAppPurchaseManager InAppMgr { get { return inAppMgr; } }
	public GameServiceManager GameServiceMgr { get { return gameServiceMgr; } }
	public CloudSaveManager CloudSaveMgr { get { return cloudSaveMgr; } }
	public LocalPushManager LocalPushMgr { get { return localPushMgr; } }
	public FBAppEventManager FBAppEventMgr { get { return fbAppEventMgr; } }
	public LoadingCurtain LoadingCurtain { get { return loadingCurtain; } }
	public GameObject Blocker { get { return blocker; } }
	public GameObject BlockerNoIndicator { get { return blockerNoIndicator; } }
	public GameObject BlackMask { get { return blackMask; } }
	public UISplash UISplash { get { return uiSplash; } }
	public UIBlockMessage BlockMsg { get { return blockMsg; } }
	public UIWindowForCloud SelectDataWindow { get { return selectDataWindow; } }
	public UIVerticalScroller VerticalScroller { get { return verticalScroller; } }
	public UICrossPromotion_MoreGame CrossPromotionMoreWindow { get { return crossPromotionMoreWindow; } }
	public UIElements UIElements { get { return uiElements; } }
	public FXElements FXElements { get { return fxElements; } }
	public ZombieElements ZomElements { get { return zomElements; } }
	public MonsterElements MonsterElements { get { return monsterElements; } }

	public GameData GameData { get; private set; }
	public Lang Lang { get; private set; }
	public UserProperty UserProperty { get; private set; }
	public Page CurrentPage { get; private set; }
	public eScene CurrentScene { get; set; }
	public NativeInfo GetNativeInfo { get; private set; }

	public Stack<Action> BackKeyExecute { get; private set; }
	public int RequestWaitBackkey { get; set; }

	public eErrorTime TimeErrorCode { get; private set; }
	public bool IsPaused { get; private set; }
	public bool IsAgreed { get; set; }
	public bool NewGamePreserved { get; set; }
	public bool TouchBlockInBattle { get; set; }
	public bool RequestDontLockZombie { get; set; }

	public bool IsLoadedCrossPromotion_MoreGame { get; set; }
	public bool IsLoadedCrossPromotion_OneGame { get; set; }
	public bool IsShowingCrossPromotion { get; set; }

	public TimeSpan PlayDuration { get; set; }
	public TimeSpan LastBattlePlayTime { get; set; }
	public DateTime LastSeenInterstitialADTime { get; set; }

	public Transform NewbieStartTransform { get; set; }
	public Transform NewbieBlockTransform { get; set; }

	public Action OnLobbyPageStarted = () => { };

	Broadcaster<eLang>.MIC onChangeLangMIC = new Broadcaster<eLang>.MIC();
	public Broadcaster<eLang> OnChangeLang { get { return onChangeLangMIC.Broadcaster; } }

	Broadcaster<int>.MIC onUserLevelUpMIC = new Broadcaster<int>.MIC();
	public Broadcaster<int> OnUserLevelUp { get { return onUserLevelUpMIC.Broadcaster; } }

	Broadcaster<double>.MIC onUpdateUserRankMIC = new Broadcaster<double>.MIC();
	public Broadcaster<double> OnUpdateUserRank { get { return onUpdateUserRankMIC.Broadcaster; } }

	Broadcaster<CompositeInfo>.MIC onZombieCompositeMIC = new Broadcaster<CompositeInfo>.MIC();
	public Broadcaster<CompositeInfo> OnZombieComposite { get { return onZombieCompositeMIC.Broadcaster; } }

	Broadcaster<int>.MIC onNewZombieArrivedMIC = new Broadcaster<int>.MIC();
	public Broadcaster<int> OnNewZombieArrived { get { return onNewZombieArrivedMIC.Broadcaster; } }

	/// <summary>
	/// Each language's own name, in eLang order without gaps.
	/// </summary>
	public Dictionary<eLang, string> LanguageWord { get; private set; }

	UITutorial tutorial;
	public UITutorial Tutorial
	{
		get
		{
			if (tutorial == null)
			{
				tutorial = Instantiate(uiElements.Tutorial);
			}
			return tutorial;
		}
	}

	// The checked clock: the time read at the last check plus the frames' real time since then.
	DateTime checkedTime;
	float checkedRealtime;
	DateTime recordStartTime;

	Action windowBackAction;
	UIWindowInfo currentWindowInfo;

	public DateTime CurrentTime
	{
		get { return checkedTime.AddSeconds(Time.realtimeSinceStartup - checkedRealtime); }
	}

	void Awake()
	{
		Instance = this;
		BackKeyExecute = new Stack<Action>();
		TimeErrorCode = eErrorTime.Unknown;
		checkedTime = DateTime.Now;
		checkedRealtime = Time.realtimeSinceStartup;
		recordStartTime = checkedTime;
		GetNativeInfo = new NativeInfo();
		GetNativeInfo.CountryISOCode = RegionInfo.CurrentRegion.TwoLetterISORegionName;

		LanguageWord = new Dictionary<eLang, string>
		{
			{ eLang.EN, "English" }, { eLang.JP, "日本語" }, { eLang.ZhHant, "繁體中文" },
			{ eLang.KR, "한국어" }, { eLang.DE, "Deutsch" }, { eLang.FR, "Français" },
			{ eLang.ZhHans, "简体中文" }, { eLang.ES, "Español" }, { eLang.HI, "हिन्दी" },
			{ eLang.RU, "Русский" }, { eLang.TH, "ไทย" },
		};

		GameData = new GameData();
		Lang = new Lang(PhoneInfo.Language);

		Sound.Creation(this);

		// Each button's label sits in its button, so a hidden button hides its label too.
		popupWindow.LBttnText.transform.SetParent(popupWindow.LButton.transform, false);
		popupWindow.MBttnText.transform.SetParent(popupWindow.MButton.transform, false);
		popupWindow.RBttnText.transform.SetParent(popupWindow.RButton.transform, false);
		popupWindow.LButton.onClick.AddListener(() => onWindowButton(popupWindow.LBttnAction));
		popupWindow.MButton.onClick.AddListener(() => onWindowButton(popupWindow.MBttnAction));
		popupWindow.RButton.onClick.AddListener(() => onWindowButton(popupWindow.RBttnAction));
		popupWindow.gameObject.SetActive(false);
		blockMsg.gameObject.SetActive(false);
		selectDataWindow.gameObject.SetActive(false);
		blockerNoIndicator.SetActive(false);
		blocker.SetActive(true);
		blackMask.SetActive(true);
	}

	IEnumerator Start()
	{
		yield return StartCoroutine(loadingCurtain.LoadScreenFadeIn());
		StartCoroutine(loadingCurtain.Loading());

		if (PhoneInfo.Language == eLang.KR && !PhoneInfo.IsKRAgreementAccepted)
		{
			RequestWaitBackkey++;
			Instantiate(uiElements.Agreement);
			while (!IsAgreed)
			{
				yield return null;
			}
			RequestWaitBackkey--;
		}

		if (Application.isEditor)
		{
			new TitlePage_Unity(this);
		}
		else
		{
			new TitlePage_Mobile(this);
		}
	}

	void Update()
	{
		if (!Input.GetKeyDown(KeyCode.Escape) || RequestWaitBackkey > 0)
		{
			return;
		}
		if (BackKeyExecute.Count > 0)
		{
			BackKeyExecute.Pop().Invoke();
		}
		else
		{
			ShowGameExitWindow(() => { });
		}
	}

	void OnApplicationPause(bool paused)
	{
		if (paused)
		{
			if (UserProperty != null && UserProperty.IsLoadProcessFinished && !NewGamePreserved)
			{
				UserProperty.SaveAllData(true);
				localPushMgr.RegisterNotification();
			}
			if (CurrentPage != null)
			{
				CurrentPage.OnApplicationFocusOut();
			}
		}
		else
		{
			TimeErrorCode = eErrorTime.Unknown;
			CheckTime();
			if (CurrentPage != null)
			{
				CurrentPage.OnApplicationWakeUp();
			}
		}
	}

	#region User data and time

	public void InitializeUserProperty()
	{
		UserProperty = new UserProperty();
		UserProperty.LoadUserProperty();
		Observable.EveryUpdate()
			.Where(_ => UserProperty.IsLoadProcessFinished)
			.First()
			.Subscribe(_ =>
			{
				GameData.RefreshStatusValues();
				// The saved options, as the option window's buttons set them.
				Application.targetFrameRate = UserProperty.EnergySave == 2 ? 30 : UserProperty.EnergySave == 1 ? 15 : 60;
				Screen.sleepTimeout = UserProperty.PreventSleep ? SleepTimeout.NeverSleep : SleepTimeout.SystemSetting;
			});
	}

	/// <summary>
	/// Checks the clock: the one read at start, moved on by the time since, which runs on while
	/// the game is in the background. Without network there is nothing to check against, so the
	/// check is ignored and false is returned.
	/// </summary>
	public bool CheckTime()
	{
		checkedTime = CurrentTime;
		checkedRealtime = Time.realtimeSinceStartup;
		if (!PhoneInfo.IsEnableNetwork)
		{
			TimeErrorCode = eErrorTime.Ignored;
			return false;
		}
		TimeErrorCode = eErrorTime.Passed;
		return true;
	}

	public void InitializeRecordTime()
	{
		recordStartTime = CurrentTime;
		PlayDuration = TimeSpan.Zero;
	}

	/// <summary>
	/// Adds the minutes played since the last record to the play-time achievements.
	/// </summary>
	public void AddAchieveValuePlayTime()
	{
		long minutes = (long)(CurrentTime - recordStartTime).TotalMinutes;
		recordStartTime = recordStartTime.AddMinutes(minutes);
		UserProperty.AchievementStatusDic[eAchieveItem.PlayTime_A] += minutes;
		UserProperty.AchievementStatusDic[eAchieveItem.PlayTime_B] += minutes;
		UserProperty.AchievementStatusDic[eAchieveItem.PlayTime_C] += minutes;
	}

	public void AddAchieveValueKillCount(int count)
	{
		UserProperty.AchievementStatusDic[eAchieveItem.Kill_A] += count;
		UserProperty.AchievementStatusDic[eAchieveItem.Kill_B] += count;
		UserProperty.AchievementStatusDic[eAchieveItem.Kill_C] += count;
	}

	public bool IsOverAchieveGoal(eAchieveItem type)
	{
		return UserProperty.AchievementStatusDic[type] >= GameData.AchieveDic[type].Count;
	}

	public void SubtractAchieveValueByGoal(eAchieveItem type)
	{
		UserProperty.AchievementStatusDic[type] -= GameData.AchieveDic[type].Count;
	}

	public void PauseApp()
	{
		IsPaused = true;
	}

	public void ResumeApp()
	{
		IsPaused = false;
	}

	public void ChangeLanguage(eLang lang)
	{
		PhoneInfo.Language = lang;
		Lang.Current = lang;
		onChangeLangMIC.Say(lang);
	}

	public void RequestLevelUpBroadcast()
	{
		onUserLevelUpMIC.Say(UserProperty.AccountLevel);
		onUpdateUserRankMIC.Say(UserProperty.EXP);
	}

	#endregion

	#region Screen services

	public void SetUIRatio()
	{
		foreach (CanvasScaler scaler in FindObjectsOfType<CanvasScaler>())
		{
			scaler.matchWidthOrHeight = PhoneInfo.ScreenMatchValue;
		}
	}

	public void ShowSplash(string text)
	{
		uiSplash.ShowSplash(text);
	}

	/// <summary>
	/// Fades a window in and says once when the fade ends. With blockTouch the screen takes no
	/// touch while the fade runs.
	/// </summary>
	public IObservable<Unit> FadeInWindow(GameObject window, float speed = 8.0f, bool blockTouch = false)
	{
		var fade = new global::FadeInWindow(window, speed);
		return blockedWhile(fade.UIPlayFadeIn(), blockTouch);
	}

	public IObservable<Unit> FadeOutWindow(GameObject window, float speed = 16.0f, bool blockTouch = false)
	{
		var fade = new global::FadeOutWindow(window, speed);
		return blockedWhile(fade.UIPlayFadeOut(), blockTouch);
	}

	IObservable<Unit> blockedWhile(IEnumerator routine, bool blockTouch)
	{
		return Observable.FromCoroutine(() => blockTouchRoutine(routine, blockTouch));
	}

	IEnumerator blockTouchRoutine(IEnumerator routine, bool blockTouch)
	{
		bool raised = blockTouch && !blockerNoIndicator.activeSelf;
		if (raised)
		{
			blockerNoIndicator.SetActive(true);
		}
		yield return StartCoroutine(routine);
		if (raised)
		{
			blockerNoIndicator.SetActive(false);
		}
	}

	/// <summary>
	/// Shows the popup window; its buttons close it and run their actions, and the back key
	/// closes it and runs the info's back action.
	/// </summary>
	public void ShowPopupWindow(UIWindowInfo info)
	{
		removeWindowBackAction();
		currentWindowInfo = info;
		popupWindow.SetText(info);
		popupWindow.gameObject.SetActive(true);

		windowBackAction = () =>
		{
			windowBackAction = null;
			closeWindow();
			if (info.BackAction != null)
			{
				info.BackAction();
			}
		};
		BackKeyExecute.Push(windowBackAction);
	}

	/// <summary>
	/// A popup with one button. With useBackKey the back key does what the button does.
	/// </summary>
	public void ShowOneButtonPopup(string title, string content, string buttonText, Action onClick, bool useBackKey = true, int heightSize = 100)
	{
		var info = new UIWindowInfo();
		info.Title = title;
		info.Content = content;
		info.LBActive = false;
		info.RBActive = false;
		info.MBActive = true;
		info.MBttnText = buttonText;
		info.MBttnAction = onClick;
		info.HeightSize = heightSize;
		ShowPopupWindow(info);
		if (!useBackKey)
		{
			removeWindowBackAction();
		}
		else
		{
			info.BackAction = onClick;
		}
	}

	/// <summary>
	/// Asks whether to quit. Quitting saves first when saveOnQuit is set and the data is loaded;
	/// cancelling closes the window and runs onCancel.
	/// </summary>
	public void ShowGameExitWindow(Action onCancel, bool saveOnQuit = true)
	{
		var info = new UIWindowInfo();
		info.IsQuitGameWindow = true;
		info.Title = Lang.Word(90000020);
		info.Content = Lang.Word(90000021);
		info.LBttnText = Lang.Word(90000003);
		info.LBttnAction = () =>
		{
			if (saveOnQuit && UserProperty != null && UserProperty.IsLoadProcessFinished && !NewGamePreserved)
			{
				UserProperty.SaveAllData();
			}
			Application.Quit();
		};
		info.RBttnText = Lang.Word(90002);
		info.RBttnAction = onCancel;
		info.BackAction = onCancel;
		ShowPopupWindow(info);
	}

	public void CloseQuitGameWindow()
	{
		if (currentWindowInfo != null && currentWindowInfo.IsQuitGameWindow && popupWindow.gameObject.activeSelf)
		{
			removeWindowBackAction();
			closeWindow();
		}
	}

	/// <summary>
	/// The network popup: retry runs onRetry once the network is back, otherwise it shows again.
	/// </summary>
	public void CheckNetwork(Action onRetry)
	{
		var info = new UIWindowInfo();
		info.Title = Lang.Word(90000001);
		info.Content = Lang.Word(90000031);
		info.LBActive = false;
		info.RBActive = false;
		info.MBActive = true;
		info.MBttnText = Lang.Word(90000005);
		info.MBttnAction = () =>
		{
			if (PhoneInfo.IsEnableNetwork)
			{
				onRetry();
			}
			else
			{
				CheckNetwork(onRetry);
			}
		};
		info.BackAction = () => { };
		ShowPopupWindow(info);
	}

	void onWindowButton(Action action)
	{
		removeWindowBackAction();
		closeWindow();
		if (action != null)
		{
			action();
		}
	}

	void closeWindow()
	{
		popupWindow.gameObject.SetActive(false);
		currentWindowInfo = null;
	}

	void removeWindowBackAction()
	{
		if (windowBackAction != null && BackKeyExecute.Count > 0 && BackKeyExecute.Peek() == windowBackAction)
		{
			BackKeyExecute.Pop();
		}
		windowBackAction = null;
	}

	public void ShowPopMsg(string text, int fontSize, Color color, Vector3 worldPos, UIPopupMsgElement.eMoveType moveType, float moveSpeed, float lifeTime)
	{
		UIPopupMsgElement msg = uiPopMsg.ShowPopMsg(text);
		msg.FontSize = fontSize;
		msg.FontColor = color;
		msg.MoveSpeed = moveSpeed;
		msg.LifeTime = lifeTime;
		msg.transform.position = worldPos;
		msg.gameObject.SetActive(true);
		msg.TextShowEvent(moveType).Subscribe(_ => uiPopMsg.PushPopMsg(msg));
	}

	public void ShowPopMsg(string text, eString style, Color color, Vector3 worldPos, UIPopupMsgElement.eMoveType moveType, float moveSpeed, float lifeTime)
	{
		ShowPopMsg(text, dmgFontSize, color, worldPos, moveType, moveSpeed, lifeTime);
	}

	const int dmgFontSize = 8;

	public void ShowDmgPopMsg(float damage, Vector3 pos)
	{
		ShowPopMsg(Lang.Unit((long)damage), dmgFontSize, Color.white, pos, UIPopupMsgElement.eMoveType.Up, 0.3f, 0.5f);
	}

	public void ShowCriDmgPopMsg(float damage, Vector3 pos)
	{
		ShowPopMsg(Lang.Unit((long)damage), dmgFontSize + 4, Color.yellow, pos, UIPopupMsgElement.eMoveType.Up, 0.3f, 0.7f);
	}

	public void ShowTraitDmgPopMsg(float damage, Vector3 pos)
	{
		ShowPopMsg(Lang.Unit((long)damage), dmgFontSize, Color.magenta, pos, UIPopupMsgElement.eMoveType.Up, 0.3f, 0.5f);
	}

	#endregion

	#region Camera

	const float clipCropFar = 0.31f;
	const float clipRestoreFar = 1000f;

	/// <summary>
	/// Stops drawing the world behind a full-screen window.
	/// </summary>
	public void SetCameraFarClipCrop()
	{
		mainCamera.farClipPlane = clipCropFar;
	}

	public void SetCameraFarClipRestore()
	{
		mainCamera.farClipPlane = clipRestoreFar;
	}

	/// <summary>
	/// Gives the top banner its space: the share of the screen a 50 dp banner takes, when banners
	/// are shown, and sizes the guide to it in canvas units.
	/// </summary>
	public void TopBannerControl(Canvas canvas, RectTransform topBannerGuide)
	{
		float bannerPixels = 50f * Screen.dpi / 160f;
		CommonResources.BannerSpace = UserProperty.AllowADBanner ? bannerPixels / Screen.height : 0f;
		float canvasHeight = ((RectTransform)canvas.transform).rect.height;
		Vector2 size = topBannerGuide.sizeDelta;
		size.y = CommonResources.BannerSpace * canvasHeight;
		topBannerGuide.sizeDelta = size;
	}

	#endregion

	#region Lobby zombies

	List<Zombie> currentZombies = new List<Zombie>();

	public List<Zombie> GetCurrentZombies()
	{
		return currentZombies;
	}

	public void SetCurrentZombies(List<Zombie> zombies)
	{
		currentZombies = zombies;
	}

	/// <summary>
	/// Turns the lobby zombies' colliders off, so they can't be touched while a window is open.
	/// </summary>
	public void SetZombieDisableTouch()
	{
		setZombieTouch(false);
	}

	public void SetZombieEnableTouch()
	{
		setZombieTouch(true);
	}

	void setZombieTouch(bool enable)
	{
		foreach (Zombie zombie in currentZombies)
		{
			if (zombie != null && zombie.ZomCollider != null)
			{
				zombie.ZomCollider.enabled = enable;
			}
		}
	}

	#endregion

	#region Lobby, battle and store

	public void ForceInsertCandy(int amount)
	{
		LobbyPage lobby = CurrentPage as LobbyPage;
		if (lobby != null)
		{
			lobby.AddCandy(amount);
		}
		else
		{
			UserProperty.Gem.Value += amount;
		}
	}

	/// <summary>
	/// Adds delta gold. A spend larger than the balance is refused: false, with the error sound
	/// and the splash as the flags say.
	/// </summary>
	public bool ChangeGold(long delta, bool playSound, bool splash)
	{
		return changeMoney(UserProperty.Gold, delta, playSound, splash, notEnoughGoldWord);
	}

	public bool ChangeGem(long delta, bool playSound, bool splash)
	{
		return changeMoney(UserProperty.Gem, delta, playSound, splash, notEnoughGemWord);
	}

	const int notEnoughGoldWord = 1000201;
	const int notEnoughGemWord = 1000202;

	bool changeMoney(SimpleLongEncrypt money, long delta, bool playSound, bool splash, int notEnoughWord)
	{
		if (money.Value + delta < 0)
		{
			if (playSound)
			{
				Sound.Fx.Play(eSFXType.UI, "UI_Error");
			}
			if (splash)
			{
				ShowSplash(Lang.Word(notEnoughWord));
			}
			return false;
		}
		money.Value += delta;
		return true;
	}

	/// <summary>
	/// Adds account experience (raised by the AddAccountLvExp invention) and takes each level it
	/// completes, calling onAccountLevelChanged with the new level; 0 only takes pending levels.
	/// </summary>
	public void AddExp(double exp, Action<int> onAccountLevelChanged)
	{
		exp *= 1d + GameData.LobbyStatusDic[eLobbyStatus.AddAccountLvExp];
		UserProperty.EXP += exp;
		UserProperty.StackedEXP += exp;
		while (GameData.AccountDic.ContainsKey(UserProperty.AccountLevel + 1) && UserProperty.EXP >= GameData.AccountDic[UserProperty.AccountLevel].EXP)
		{
			UserProperty.EXP -= GameData.AccountDic[UserProperty.AccountLevel].EXP;
			UserProperty.AccountLevel++;
			onAccountLevelChanged(UserProperty.AccountLevel);
		}
	}

	public List<ZombieStatus> GetUserZombies()
	{
		return UserProperty.ZombieList.ConvertAll(getZombieStatus);
	}

	/// <summary>
	/// The next newbie: the deadly machine's grade, one grade higher by HighGradeNewbieChance. It
	/// joins the player's zombies in AddUserZombies.
	/// </summary>
	public ZombieStatus GetNewbie()
	{
		int id = GameData.NewbieID;
		if (id < GameData.MaxZombieID && UnityEngine.Random.value < GameData.HighGradeNewbieChance)
		{
			id++;
		}
		return getZombieStatus(new ZombieLobbyData(id, 0));
	}

	public void AddUserZombies(Zombie zombie, ZombieStatus status)
	{
		status.LobbyData = UserProperty.AddZombie(status.ID);
		UserProperty.MaxGradeZombieID = Math.Max(UserProperty.MaxGradeZombieID, status.ID);
		zombie.SetZombieStatus(status, eScene.Lobby);
		currentZombies.Add(zombie);
	}

	ZombieStatus getZombieStatus(ZombieLobbyData data)
	{
		ZombieStatusDB db = GameData.ZombieDic[data.ID];
		int level = UserProperty.ZombieLevelDic[data.ID];
		eTraitType trait = UserProperty.ZombieTraitDic[data.ID];
		TraitDB traitDB;
		return new ZombieStatus()
		{
			ID = data.ID,
			LobbyData = data,
			Level = level,
			Prefab = db.Prefab,
			MoveSpeed = db.MoveSpeed,
			AttackPower = db.LevelProperty[level].AttackPower,
			AttackCount = db.LevelProperty[level].AttackCount,
			TraitType = trait,
			// The research list's tier: level / 100, capped at 10.
			TraitFactor = GameData.TraitDic.TryGetValue(trait, out traitDB) ? traitDB.LevelFactor[Math.Min(level / 100, 10)] : 0f,
		};
	}

	GameObject zombieParent;

	public GameObject ZombieParent
	{
		get { return zombieParent; }
	}

	public GameObject SetZombieParent(GameObject parent)
	{
		zombieParent = parent;
		return parent;
	}

	/// <summary>
	/// Merges the lowest grade that two free zombies share. resultCode: 0 merged, 1 no pair,
	/// 2 not enough gold.
	/// </summary>
	public void AutoCompositeZombie(out int resultCode)
	{
		List<Zombie> free = currentZombies.FindAll(z => z != null && z.CanComposite);
		free.Sort((a, b) => a.ZombieID.CompareTo(b.ZombieID));
		for (int i = 1; i < free.Count; i++)
		{
			if (free[i].ZombieID != free[i - 1].ZombieID)
			{
				continue;
			}
			if (!CanAffordComposite(free[i].ZombieID))
			{
				resultCode = 2;
				return;
			}
			Vector2 a = free[i - 1].transform.position;
			Vector2 b = free[i].transform.position;
			Zombie result = CompositeZombie(free[i - 1], free[i]);
			FXLobbyAutoComposite fx = Instantiate(FXElements.AutoCompositeFX);
			fx.Play(a, b, result.transform.position);
			resultCode = 0;
			return;
		}
		resultCode = 1;
	}

	public bool CanAffordComposite(int zombieID)
	{
		long cost = (long)(GameData.ZombieDic[zombieID].CompositeCost * GameData.LobbyStatusDic[eLobbyStatus.DiscountComposite]);
		return UserProperty.Gold.Value >= cost;
	}

	/// <summary>
	/// Two zombies of one grade become one of the next grade (two grades up by the upgrade
	/// chance) where target stands. The lobby charges the cost when OnZombieComposite says it; a
	/// grade never made before is also said by OnNewZombieArrived.
	/// </summary>
	public Zombie CompositeZombie(Zombie target, Zombie material)
	{
		int id = target.ZombieID;
		bool upgrade = id + 2 <= GameData.MaxZombieID && UnityEngine.Random.value < GameData.LobbyStatusDic[eLobbyStatus.CompUpgradeChance];
		Vector3 pos = target.transform.position;
		foreach (Zombie used in new[] { target, material })
		{
			UserProperty.RemoveZombie(used.LobbyData.Serial);
			currentZombies.Remove(used);
			used.SetCurrentState(ePawnState.Lobby_Sacrif);
			Destroy(used.gameObject);
		}

		ZombieStatus status = getZombieStatus(new ZombieLobbyData(id + (upgrade ? 2 : 1), 0));
		Zombie zombie = Instantiate(status.Prefab).GetComponent<Zombie>();
		zombie.transform.parent = zombieParent.transform;
		zombie.transform.position = pos;
		AddUserZombies(zombie, status);
		zombie.InitializeState(ePawnState.Lobby_Stroll);

		FXDestroySelf fx = Instantiate(upgrade ? FXElements.UpgradeCompositeFX : FXElements.CompositeFX);
		fx.transform.position = pos;
		fx.Play();

		UserProperty.CompositeCount++;
		UserProperty.AchievementStatusDic[eAchieveItem.Composite_A]++;
		UserProperty.AchievementStatusDic[eAchieveItem.Composite_B]++;
		UserProperty.AchievementStatusDic[eAchieveItem.Composite_C]++;
		bool isNew = UserProperty.ZombieMakeCountDic[status.ID]++ == 0;

		onZombieCompositeMIC.Say(new CompositeInfo() { Pos = pos, ZomID = id });
		if (isNew)
		{
			onNewZombieArrivedMIC.Say(status.ID);
		}
		return zombie;
	}

	/// <summary>
	/// Raises the research level of key by one while its table has a next level; false at the
	/// top level.
	/// </summary>
	static bool levelUp<TKey, TRow>(Dictionary<TKey, int> levels, TKey key, Dictionary<int, TRow> table)
	{
		if (!table.ContainsKey(levels[key] + 1))
		{
			return false;
		}
		levels[key]++;
		return true;
	}

	public bool LevelUpAddAttackPowerRatio()
	{
		return levelUp(UserProperty.BattleLevelDic, eBattleFirmType.AttackPowerGold, GameData.BattleFactorDic);
	}

	public bool LevelUpCriticalChance()
	{
		return levelUp(UserProperty.BattleLevelDic, eBattleFirmType.CriticalChanceGold, GameData.BattleFactorDic);
	}

	public bool LevelUpCriticalRatio()
	{
		return levelUp(UserProperty.BattleLevelDic, eBattleFirmType.CriticalRatioGold, GameData.BattleFactorDic);
	}

	public bool LevelUpAddMoney()
	{
		return levelUp(UserProperty.BattleLevelDic, eBattleFirmType.AddGoldGold, GameData.BattleFactorDic);
	}

	public bool LevelUpAddAttackPowerRatioGem()
	{
		return levelUp(UserProperty.BattleLevelDic, eBattleFirmType.AttackPowerGem, GameData.BattleFactorGemDic);
	}

	public bool LevelUpCriticalChanceGem()
	{
		return levelUp(UserProperty.BattleLevelDic, eBattleFirmType.CriticalChanceGem, GameData.BattleFactorGemDic);
	}

	public bool LevelUpCriticalRatioGem()
	{
		return levelUp(UserProperty.BattleLevelDic, eBattleFirmType.CriticalRatioGem, GameData.BattleFactorGemDic);
	}

	public bool LevelUpAddMoneyGem()
	{
		return levelUp(UserProperty.BattleLevelDic, eBattleFirmType.AddGoldGem, GameData.BattleFactorGemDic);
	}

	public bool LevelUpAutoAttackReduceRatio()
	{
		return levelUp(UserProperty.BattleLevelDic, eBattleFirmType.ReduceAutoAttackGem, GameData.AutoAttackTimeDic);
	}

	public bool LevelUpMaxZombieInvenCount()
	{
		return levelUp(UserProperty.ProductLevelDic, eProductFirmType.MaxZombieInven, GameData.LobbyUpgradeDic);
	}

	public bool LevelUpNewbieReduceProductTime()
	{
		return levelUp(UserProperty.ProductLevelDic, eProductFirmType.NewbieReduceProductTime, GameData.ProductDic);
	}

	public bool LevelUpMaxNewbieStackCount()
	{
		return levelUp(UserProperty.ProductLevelDic, eProductFirmType.MaxNewbieStack, GameData.ProductDic);
	}

	public bool LevelUpAutoCompositeTime()
	{
		return levelUp(UserProperty.ProductLevelDic, eProductFirmType.AutoCompositeTime, GameData.ProductAutoDic);
	}

	public bool LevelUpAutoProductTime()
	{
		return levelUp(UserProperty.ProductLevelDic, eProductFirmType.AutoProductTime, GameData.ProductAutoDic);
	}

	public bool LevelUpDeadlyMachineGrade()
	{
		return levelUp(UserProperty.ProductLevelDic, eProductFirmType.DeadlyMachineUpgrade, GameData.DMUpgradeDic);
	}

	public bool LevelUpUpgradeChance()
	{
		return levelUp(UserProperty.ProductLevelDic, eProductFirmType.UpgradeChance, GameData.UpgradeChanceDic);
	}

	/// <summary>
	/// A purchase found unfinished at the title is granted by the lobby once it has loaded.
	/// </summary>
	public void RecoveryPurchase(string productID)
	{
		Observable.EveryUpdate()
			.Select(_ => CurrentPage as LobbyPage)
			.Where(lobby => lobby != null && !loadingCurtain.gameObject.activeSelf)
			.First()
			.Subscribe(lobby =>
			{
				lobby.RecoveryPurchase(productID);
				lobby.RestoreRemoveAD(productID);
			});
	}

	/// <summary>
	/// Ads are removed: the banner goes.
	/// </summary>
	public void SetRemoveBannerAD()
	{
		UserProperty.SetRemoveBanner();
		if (ads.Banner != null)
		{
			ads.Banner.Hide();
		}
	}

	// On waking the lobby dates the last interstitial three minutes back, so that is the interval.
	static readonly TimeSpan interstitialInterval = TimeSpan.FromMinutes(3);
	int interstitialRequestCount;

	/// <summary>
	/// Shows an interstitial ad where the game has a pause, at most once an interval, after count
	/// requests have passed, and never once ads are removed; onClosed runs after the ad or at once.
	/// </summary>
	public void RequestInterstitialAD(int count, Intermezzo where, Action onClosed)
	{
		if (UserProperty.AllowADBanner && interstitialRequestCount++ >= count && !ads.IsInInterstitialProcess
			&& CurrentTime - LastSeenInterstitialADTime >= interstitialInterval && ads.IsInterstitialADLoaded)
		{
			interstitialRequestCount = 0;
			ads.ShowInterstitialAd(onClosed);
		}
		else
		{
			onClosed();
		}
	}

	/// <summary>
	/// Shows the more-games window once enough games are listed to fill its buttons.
	/// </summary>
	public void RequestCrossPromotionMoreGame()
	{
		if (crossPromotionMoreWindow.IsConditionAllGreen)
		{
			crossPromotionMoreWindow.ShowMoreGame();
		}
	}

	/// <summary>
	/// Shows the one-game popup once its image has loaded; it has removed itself otherwise.
	/// </summary>
	public void RequestCrossPromotionOneGame()
	{
		if (IsLoadedCrossPromotion_OneGame && crossPromotionOneGame != null)
		{
			crossPromotionOneGame.ShowAD();
		}
	}

	const string publisherPageURL = "http://www.publisher.example/moregames";

	/// <summary>
	/// Opens the store's page of all the publisher's games.
	/// </summary>
	public void OpenVelrovoMoreGames()
	{
		Application.OpenURL(publisherPageURL);
	}

	const int rateTitleWord = 90001001;
	const int rateContentWord = 90001002;
	const int rateButtonWord = 90001003;
	const string marketURL = "market://details?id=com.velrovo.zombie";

	/// <summary>
	/// Asks a player who has not rated the game yet to rate it; the rate button opens the store
	/// page and the question is not asked again.
	/// </summary>
	public void ShowRatePopup()
	{
		if (UserProperty.DidRating)
		{
			return;
		}
		var info = new UIWindowInfo();
		info.Title = Lang.Word(rateTitleWord);
		info.Content = Lang.Word(rateContentWord);
		info.LBttnText = Lang.Word(rateButtonWord);
		info.LBttnAction = () =>
		{
			UserProperty.DidRating = true;
			Application.OpenURL(marketURL);
		};
		info.RBttnText = Lang.Word(90002);
		ShowPopupWindow(info);
	}

	const int pushConsentTitleWord = 90100101;
	const int pushAgreedWord = 90100102;
	const int pushDeniedWord = 90100103;

	/// <summary>
	/// Tells the player the result of the push notice switch just pressed: agreed or declined,
	/// and on which date.
	/// </summary>
	public void ShowPushConsentResult()
	{
		string content = string.Format(Lang.Word(UserProperty.PushNotice ? pushAgreedWord : pushDeniedWord), CurrentTime.ToString("yyyy-MM-dd"));
		ShowOneButtonPopup(Lang.Word(pushConsentTitleWord), content, Lang.Word(90000), () => { });
	}

	BattleCandyPool battleCandy;
	BattleGoldCoinPool battleGoldCoin;
	BattleDmgFXPool battleDmgFX;

	/// <summary>
	/// The battle's pools live beside App, so what flies at the end of a battle lands; the battle
	/// page fills them with their prefabs.
	/// </summary>
	public PositionObjectPool<UICandy> BattleCandy
	{
		get { return battleCandy != null ? battleCandy : battleCandy = newPool<BattleCandyPool>(); }
	}

	public PositionObjectPool<UIGoldCoin> BattleGoldCoin
	{
		get { return battleGoldCoin != null ? battleGoldCoin : battleGoldCoin = newPool<BattleGoldCoinPool>(); }
	}

	public PositionObjectPool<FXDeactiveSelf> BattleDmgFX
	{
		get { return battleDmgFX != null ? battleDmgFX : battleDmgFX = newPool<BattleDmgFXPool>(); }
	}

	T newPool<T>() where T : Component
	{
		var pool = new GameObject(typeof(T).Name).AddComponent<T>();
		pool.transform.SetParent(transform, false);
		return pool;
	}

	#endregion
}
