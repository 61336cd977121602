/// <summary>
/// Dust Flower: at each HP phase it fills the grid around the centre with minions again and
/// stands; otherwise it flees like a plain monster.
/// </summary>
public class MonsterGetawayPatternBossDustFlower : MonsterGetawayPatternBossPhase
{
	// The grid minions idle as long as the boss's own minions do after the alert.
	private const float minionIdleTime = 0.33f;

	public MonsterGetawayPatternBossDustFlower() { }

	protected override void EnterBossAction()
	{
		BossDustFlower boss = owner as BossDustFlower;

		if (!boss.PhaseMgr.IsActivePhase(boss))
		{
			Flee();
			return;
		}

		boss.PhaseMgr.UpdateUsedPhase();
		boss.createMonsterInGridLayout(minionIdleTime, true);
		owner.SetCurrentState(ePawnState.Idle, false);
	}
}
