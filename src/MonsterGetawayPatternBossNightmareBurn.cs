using UnityEngine;

/// <summary>
/// Nightmare, burning form. Its HP phases (90, 55, 15 %) and those of the Burnout form (75, 35 %)
/// interleave, so the two forms take turns: at each of its phases this form burns the zombie that
/// struck it, and at the middle one it also calls its 16 minions; then, unhittable, it waits until
/// they are out and hands over to the Burnout form. After its last phase it dies for good, leaving
/// the Burnout form to finish the fight. Otherwise it flees like a plain monster.
/// </summary>
public class MonsterGetawayPatternBossNightmareBurn : MonsterGetawayPatternBossPhase
{
	// BossNightmareBurn calls 16 minions, one each 0.18 s.
	private const float summonTime = 16 * 0.18f + 0.2f;
	private const float swapTime = 0.5f;

	private bool swapping;
	private float swapDelay;
	private float elapsedTime;

	public MonsterGetawayPatternBossNightmareBurn() { }

	protected override void EnterBossAction()
	{
		// A stray hit while it gets ready to change form changes nothing.
		if (swapping)
			return;

		BossNightmareBurn boss = owner as BossNightmareBurn;
		BossBasicPhaseManager phaseMgr = boss.PhaseMgr;

		if (!phaseMgr.IsActivePhase(boss))
		{
			Flee();
			return;
		}

		int phaseIndex = phaseMgr.phaseList.IndexOf(phaseMgr.ActivatePhase);
		phaseMgr.UpdateUsedPhase();

		Zombie attacker = boss.AttackedZombie;
		if (attacker != null && attacker.CurrentState != ePawnState.Death)
		{
			boss.PlayBurnToZombieFX(attacker.transform.position);
			boss.BurnAttack();
		}

		swapDelay = swapTime;
		if (phaseIndex == 1)
		{
			boss.CreateSummonMonsters();
			swapDelay = summonTime;
		}

		owner.GetComponent<CircleCollider2D>().enabled = false;
		elapsedTime = 0f;
		swapping = true;
	}

	public override void DoingAction()
	{
		base.DoingAction();
		if (IsFleeing || !swapping)
			return;

		elapsedTime += Time.deltaTime;
		if (elapsedTime < swapDelay)
			return;

		swapping = false;
		BossNightmareBurn boss = owner as BossNightmareBurn;
		boss.BurnOut();
		if (boss.PhaseMgr.IsFinishWholePhase())
		{
			boss.IsPassibleDeathNightmareBurn();
		}
	}
}
