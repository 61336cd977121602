/// <summary>
/// Prince: at each HP phase he leaves the field (his Move takes him out and, later, back with six
/// minions). While he is away or leaving, a hit changes nothing; otherwise he flees like a plain
/// monster.
/// </summary>
public class MonsterGetawayPatternBossPrince : MonsterGetawayPatternNormal
{
	private bool fleeing;

	public MonsterGetawayPatternBossPrince() { }

	public override void EnterAction()
	{
		BossPrince boss = owner as BossPrince;

		fleeing = false;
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

		fleeing = true;
		base.EnterAction();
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
