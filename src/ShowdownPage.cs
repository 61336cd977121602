using System.Collections;
using UnityEngine;

/// <summary>
/// The showdown screen: Scene_Battle in showdown mode, playing the stage block that starts at
/// GameData.RequestStartShowdownStage.
/// A showdown is the block of ten stages from its start stage (101, 111 … 191), on the showdown
/// map. Clearing its last stage records the clear date, which keeps it closed until the showdown
/// opens again, and shows the showdown-complete window, which counts down back to the lobby.
/// </summary>
public class ShowdownPage : BattlePage
{
	private const int stagesPerShowdown = 10;
	private const int completeCountdown = 5;

	private StageElements stageElements;
	private bool isCleared;

	public ShowdownPage(App app) : base(app)
	{
	}

	protected override int StartStage { get { return App.GameData.RequestStartShowdownStage; } }

	protected override StageInfoLevelDB GetStageInfo(int stage)
	{
		StageInfoLevelDB info;
		if (stage >= StartStage + stagesPerShowdown || !App.GameData.ShowdownDic.TryGetValue(stage, out info))
		{
			return null;
		}
		return info;
	}

	protected override GameObject GetStageMap(int stage)
	{
		if (stageElements == null)
		{
			stageElements = Resources.Load<StageElements>("StageElements");
		}
		return stageElements.ShowdownMapObj;
	}

	protected override UIExitGame ExitWindow { get { return bind.ShowdownExitGameUI; } }

	/// <summary>
	/// Set up after the battle's shared state is reset, so the showdown flag is raised here too.
	/// </summary>
	protected override void SetStandPose()
	{
		CommonResources.IsShowdownStage = true;
		bind.StandChanger.SetSpriteToShowdown();
	}

	/// <summary>
	/// A showdown opens no normal stage; its last stage cleared is the showdown won.
	/// </summary>
	protected override void OnStageCleared(int stage)
	{
		if (stage == StartStage + stagesPerShowdown - 1)
		{
			isCleared = true;
			up.ShowdownClearDateDic[StartStage] = App.CurrentTime;
		}
	}

	protected override void showGameOver()
	{
		base.showGameOver();
		if (isCleared)
		{
			bind.GameOverUI.gameObject.SetActive(false);
			run(showComplete());
		}
	}

	IEnumerator showComplete()
	{
		UIShowdownComplete ui = bind.ShowdownCompleteUI;
		ui.ExitButton.onClick.AddListener(leaveBattle);
		ui.gameObject.SetActive(true);
		ui.UIFX.Play();
		App.Sound.Fx.Play(eSFXType.UI, "UI_BossClear");
		for (int left = completeCountdown; left > 0; left--)
		{
			ui.CountdownTxt.text = left.ToString();
			yield return new WaitForSeconds(1f);
		}
		leaveBattle();
	}
}
