/// <summary>
/// Nightmare, Burnout form: at each of its HP phases it turns back into the burning form, as long
/// as that form is still alive (on the monster list); otherwise it flees like a plain monster.
/// </summary>
public class MonsterGetawayPatternBossNightmareBurnOut : MonsterGetawayPatternNormal
{
	private bool fleeing;

	public MonsterGetawayPatternBossNightmareBurnOut() { }

	public override void EnterAction()
	{
		BossNightmareBurnOut boss = owner as BossNightmareBurnOut;

		fleeing = true;
		if (boss.PhaseMgr.IsActivePhase(boss))
		{
			boss.PhaseMgr.UpdateUsedPhase();
			fleeing = !CommonResources.CurrentMonsters.Exists(mon => mon is BossNightmareBurn);
		}

		if (fleeing)
		{
			base.EnterAction();
			return;
		}

		boss.Burn();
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
