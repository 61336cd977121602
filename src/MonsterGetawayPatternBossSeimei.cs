/// <summary>
/// Seimei: when a hit breaks its shield the shield goes away. At each HP phase it warps (its Move
/// then puts it where the fewest zombies are, with a new shield and summons); otherwise it flees
/// like a plain monster.
/// </summary>
public class MonsterGetawayPatternBossSeimei : MonsterGetawayPatternBossPhase
{
	public MonsterGetawayPatternBossSeimei() { }

	protected override void EnterBossAction()
	{
		BossSeimei boss = owner as BossSeimei;

		if (boss.CurrentShHP <= 0f)
		{
			boss.SetShieldOffState();
		}

		if (!boss.PhaseMgr.IsActivePhase(boss))
		{
			Flee();
			return;
		}

		boss.PhaseMgr.UpdateUsedPhase();
		boss.CurrentMoveType = SeimeiMoveType.Warp;
		owner.SetCurrentState(ePawnState.Move, false);
	}
}
