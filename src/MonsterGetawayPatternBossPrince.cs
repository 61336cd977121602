/// <summary>
/// Prince: at each HP phase he leaves the field (his Move takes him out and, later, back with six
/// minions). While he is away or leaving, a hit changes nothing; otherwise he flees like a plain
/// monster.
/// </summary>
public class MonsterGetawayPatternBossPrince : MonsterGetawayPatternBossPhase
{
	public MonsterGetawayPatternBossPrince() { }

	protected override void EnterBossAction()
	{
		BossPrince boss = owner as BossPrince;

		if (boss.CurVisibility != PrinceVisibility.None)
		{
			owner.SetCurrentState(ePawnState.Idle, false);
			return;
		}

		if (boss.PhaseMgr.IsActivePhase(boss))
		{
			boss.PhaseMgr.UpdateUsedPhase();
			boss.CurVisibility = PrinceVisibility.InVisible;
			owner.SetCurrentState(ePawnState.Move, false);
			return;
		}

		Flee();
	}
}
