/// <summary>
/// Seimei: when a hit breaks its shield the shield goes away. At each HP phase it warps (its Move
/// then puts it where the fewest zombies are, with a new shield and summons); otherwise it flees
/// like a plain monster.
/// </summary>
public class MonsterGetawayPatternBossSeimei : MonsterGetawayPatternNormal
{
	private bool fleeing;

	public MonsterGetawayPatternBossSeimei() { }

	public override void EnterAction()
	{
		BossSeimei boss = owner as BossSeimei;

		if (boss.CurrentShHP <= 0f)
		{
			boss.SetShieldOffState();
		}

		fleeing = !boss.PhaseMgr.IsActivePhase(boss);
		if (fleeing)
		{
			base.EnterAction();
			return;
		}

		boss.PhaseMgr.UpdateUsedPhase();
		boss.CurrentMoveType = SeimeiMoveType.Warp;
		owner.SetCurrentState(ePawnState.Move, false);
	}

	public override void DoingAction()
	{
		if (fleeing)
			base.DoingAction();
	}

	public override void ExitAction()
	{
		if (fleeing)
			base.ExitAction();
	}
}
