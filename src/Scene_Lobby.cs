using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene references for the lobby screen, filled in the inspector.
/// </summary>
public class Scene_Lobby : MonoBehaviour
{
	public Canvas					UICanvas;
	public RectTransform			TopBannerGuide;

	/// <summary>
	/// The floor, its sprite (swapped for the extended floor), and the scroll button shown when
	/// the lobby is extended.
	/// </summary>
	[Space(10f)]
	public Transform				LobbyFloor;
	public SpriteRenderer			LobbyFloorRenderer;
	public Button					VerScrollGuide;
	public Transform				OverloadFXPos;
	public Color					BaseEnableColorB,
									BaseEnableColorG;
	public Transform				NewbieStartDummy,
									NewbieBoundDummy;

	/// <summary>
	/// Counters and the production machine.
	/// </summary>
	[Space(10f)]
	public Text						GoldText,
									GemText;
	public Text						CurrentZomCountText,
									MaxZombieCountText,
									CurrentStackText,
									MaxStackText;
	public Slider					BasicProductSlider;
	public Button					NewbieButton;
	public Animator					NewbieButtonAni;
	public Button					StandInLineButton;

	/// <summary>
	/// Auto production and auto merge: panel, slider, message and pause toggle.
	/// </summary>
	[Space(10f)]
	public GameObject				AutoProductObj;
	public Slider					AutoProductSlider;
	public Text						AutoProductMsg;
	public Button					ButtonAutoToggle;
	public GameObject				AutoCompositeObj;
	public Slider					AutoCompositeSlider;
	public Text						AutoCompositeMsg;
	public Button					ButtonAutoCompositeToggle;

	[Space(10f)]
	public UIBuffIconWithTime		BuffIconGold,
									BuffIconAttack,
									BuffIconSpeed;

	/// <summary>
	/// Battle, stage select and showdown.
	/// </summary>
	[Space(10f)]
	public Button					ToBattleButton;
	public StageSelector			StageSelectUI;
	public UIShowdownButton			ShowdownButton;
	public UIShowdownWindow			ShowdownWindow;
	public UISpecialEvent			ShowSpecialEvent;

	/// <summary>
	/// Research: the hub and its zombie, battle and product panels, and inventions.
	/// </summary>
	[Space(10f)]
	public Button					ResearchButton;
	public GameObject				SubResearchButtonParent;
	public Animation				ResearchAnimation;
	public Button					FirmingBackButton;
	public UIFirmingZombie			FirmingZombieUI;
	public UIFirmingBattle			FirmingBattleUI;
	public UIFirmingProduct			FirmingProductUI;
	public UIInvention				InventionUI;
	public Button					FZombieLevelUpButton,
									FBattleLevelUpButton,
									FProductLevelUpButton;
	public Button					InventionButton;
	public GameObject				FirmingBattleLock,
									FirmingProductLock,
									InventionLock;

	[Space(10f)]
	public Button					DispatchButton;
	public Button					DispatchBackButton;
	public UIDispatch				DispatchUI;
	public UIDispatchCancel			DispatchCancelUI;
	public UIDispatchComplete		DispatchCompleteUI;
	public Text						DispatchRemainTime;

	/// <summary>
	/// Rewards: achievements and the zombie and monster libraries, with their notice dots.
	/// </summary>
	[Space(10f)]
	public GameObject				RewardsParent;
	public Button					RewardsNowButton,
									RewardsBackButton;
	public Button					AchieveButton,
									AchieveBackButton,
									AchieveRestGemButton;
	public UIAchievement			AchieveUI;
	public Button					LibraryZombieButton,
									LibraryMonsterButton;
	public UILibraryZombie			LibraryZombieUI;
	public UILibraryMonster			LibraryMonsterUI;
	public GameObject				RewardNoticeIcon,
									NoticeRewardAchieve,
									NoticeRewardLibZom,
									NoticeRewardLibMon;

	[Space(10f)]
	public Button					ShopButton,
									CandyBackButton;
	public UICandyShop				CandyShopUI;
	public UIBuyCandyCompletePopup	CandyReceivePopup;

	[Space(10f)]
	public Button					ConfigButton;
	public UIOption					OptionUI;
	public Button					DropReportButton,
									DropTableButton;
	public UIReport					ReportUI;
	public UIQuest					QuestUI;

	[Space(10f)]
	public UINewZombieArrive		NewZombieArriveUI;
	public UIAccountLevelUp			AccountLevelUpUI;
	public UIAwareness				AwarenessUI;

	/// <summary>
	/// Game services: the button opening the group, the group, and its buttons.
	/// </summary>
	[Space(10f)]
	public Button					GPGS_Button;
	public ScrollRect				GPGSGroup;
	public Button					GPGS_Leaderboard_Button,
									GPGS_Achievement_Button,
									GPGS_CPI_More_Application_Button;

	/// <summary>
	/// The tutorial's links in this scene; UITutorial finds it with FindObjectOfType.
	/// </summary>
	[Space(10f)]
	public TutorialElement			Tutorial;
}
