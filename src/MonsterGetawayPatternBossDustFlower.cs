/// <summary>
/// Dust Flower: at each HP phase it fills the grid around the centre with minions again and
/// stands; otherwise it flees like a plain monster.
/// </summary>
public class MonsterGetawayPatternBossDustFlower : MonsterGetawayPatternNormal
{
	// The grid minions idle as long as the boss's own minions do after the alert.
	private const float minionIdleTime = 0.33f;

	private bool fleeing;

	public MonsterGetawayPatternBossDustFlower() { }

	public override void EnterAction()
	{
		BossDustFlower boss = owner as BossDustFlower;

		fleeing = !boss.PhaseMgr.IsActivePhase(boss);
		if (fleeing)
		{
			base.EnterAction();
			return;
		}

		boss.PhaseMgr.UpdateUsedPhase();
		boss.createMonsterInGridLayout(minionIdleTime, true);
		owner.SetCurrentState(ePawnState.Idle, false);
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
