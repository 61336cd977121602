using UnityEngine;

/// <summary>
/// Red Hood: at each HP phase she casts her magic: a blast that shoves every zombie on the field to
/// the wall and kills the zombie that struck her. While the blast effect plays she stays here and
/// hits only make her flinch (BossRedHood.IsActiveMagic); then she idles. Otherwise she flees like
/// a plain monster.
/// </summary>
public class MonsterGetawayPatternBossRedHood : MonsterGetawayPatternBossPhase
{
	public MonsterGetawayPatternBossRedHood() { }

	protected override void EnterBossAction()
	{
		BossRedHood boss = owner as BossRedHood;

		if (!boss.PhaseManager.IsActivePhase(boss))
		{
			Flee();
			return;
		}

		boss.PhaseManager.UpdateUsedPhase();
		boss.IsActiveMagic = true;

		GameObject blast = boss.PlayPushToZombieFx(boss.transform.position);
		boss.PushWholeZombiesToWall();
		App.Instance.Sound.Fx.Play(eSFXType.Battle, "Battle_Boss_PushZombie", 0f, false);

		Zombie attacker = boss.AttackedZombie;
		if (attacker != null && attacker.CurrentState != ePawnState.Death)
		{
			boss.PlayInstantDeathFx(attacker.transform.position);
			attacker.InstantDeath();
		}

		blast.GetComponent<FXDestroySelf>().OnFinishFX.SubscribeOnce(() =>
		{
			if (boss == null)
				return;

			boss.IsActiveMagic = false;
			if (boss.CurrentState == ePawnState.Getaway)
				boss.SetCurrentState(ePawnState.Idle, false);
		});
	}
}
