/*
 * Holds inspector-assigned references to the battle scene's canvas, curtain effects, stage and
 * launcher objects, currency texts, attack and buff sliders, and the showdown and exit panels, so
 * other code can reach them through one component; it has no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class Scene_Battle : MonoBehaviour
{
	public Canvas					UICanvas;
	public SetUIBoundsForiPhoneX	UIBounds;

	public Button					ExitGameBttn;
	public RectTransform			TopBannerGuide;

	public CurtainFX				CurtainFX;
	public CurtainFX				BattleCloseFX;

	public Text						StageCount;
	public ZombieLauncher			Launcher;

	public UIGameOver				GameOverUI;
	public UIExitGame				ExitGameUI;
	public UIExitGame				ShowdownExitGameUI;
	public Text						GoldText,
									GemText;
	public UIAutoAttack				AutoAttackUI;
	public UIAllAttack				AllAttackUI;
	public StageMover				StageMove;
	public UIZombieStandChange		StandChanger;
	public UIBossAlert				BossAlert;
	public UIBossClear				BossClear;

	/// <summary>
	/// Space only adds gaps between field groups in the inspector and has no effect at runtime.
	/// </summary>
	[Space(10f)]
	public Slider					BuffGoldSlider;
	public Slider					BuffAtkSlider;
	public Slider					BuffSpdSlider;
	public Slider					BonusAtkSlider;
	public Slider					BonusSpdSlider;

	[Space(10f)]
	public UIShowdownComplete		ShowdownCompleteUI;

	[Space(10f)]
	public UIBannerBackImage		BannerBack;

	[Space(10f)]
	public RectTransform[]			ScreenOverlay;
}
