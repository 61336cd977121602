/// <summary>
/// Nightmare, Burnout form: at each of its HP phases it turns back into the burning form, as long
/// as that form is still alive (on the monster list); otherwise it flees like a plain monster.
/// </summary>
public class MonsterGetawayPatternBossNightmareBurnOut : MonsterGetawayPatternBossPhase
{
	public MonsterGetawayPatternBossNightmareBurnOut() { }

	protected override void EnterBossAction()
	{
		BossNightmareBurnOut boss = owner as BossNightmareBurnOut;

		if (boss.PhaseMgr.IsActivePhase(boss))
		{
			boss.PhaseMgr.UpdateUsedPhase();
			if (CommonResources.CurrentMonsters.Exists(mon => mon is BossNightmareBurn))
			{
				boss.Burn();
				return;
			}
		}

		Flee();
	}
}
