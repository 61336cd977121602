using System.Collections.Generic;

/// <summary>
/// Phantom Ship: the ship never moves, so a hit only makes it stand. At each HP phase it summons
/// the phase's minions and blows every zombie on the field down and away from it.
/// </summary>
public class MonsterGetawayPatternBossPhantomShip : MonsterGetawayPattern
{
	public MonsterGetawayPatternBossPhantomShip() { }

	public override void EnterAction()
	{
		BossPhantomShip boss = owner as BossPhantomShip;

		if (boss.PhaseManager.IsActivePhase(boss))
		{
			// The summons read the active phase, so they come before the phase is marked used.
			boss.CreateSummonsMonster();
			App.Instance.Sound.Fx.Play(eSFXType.Battle, "Battle_Monster_Summons_Spawn", 0f, false);
			boss.PhaseManager.UpdateUsedPhase();

			List<Zombie> zombies = CommonResources.GetZombieOnBattleField();
			foreach (Zombie zombie in zombies)
			{
				boss.PlayPushFX(zombie.transform.position);
			}
			if (zombies.Count > 0)
			{
				boss.PushWholeZombieToBottom();
				App.Instance.Sound.Fx.Play(eSFXType.Battle, "Battle_Boss_PushZombie", 0f, false);
			}
		}

		owner.SetCurrentState(ePawnState.Idle, false);
	}

	public override void DoingAction()
	{
	}

	public override void ExitAction()
	{
	}
}
