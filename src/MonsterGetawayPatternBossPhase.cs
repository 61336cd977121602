/// <summary>
/// A boss's getaway: what the boss does when hit (at an HP phase, its special) is its own, and
/// where it calls Flee it flees like a plain monster.
/// </summary>
public abstract class MonsterGetawayPatternBossPhase : MonsterGetawayPatternNormal
{
	protected bool IsFleeing { get; private set; }

	public override void EnterAction()
	{
		IsFleeing = false;
		EnterBossAction();
	}

	protected abstract void EnterBossAction();

	protected void Flee()
	{
		IsFleeing = true;
		base.EnterAction();
	}

	public override void DoingAction()
	{
		if (IsFleeing)
			base.DoingAction();
	}

	public override void ExitAction()
	{
		if (IsFleeing)
			base.ExitAction();
	}
}
