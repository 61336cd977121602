using UnityEngine;

/// <summary>
/// A monster's entrance. Plain monsters show themselves facing down and start idling after
/// StateDuration; a ghost starts its walk down instead; a CenterSpawn_NoMove monster idles at once.
/// Bosses build what they fight with (fences, minion grid, their second form, Seimei's shield off)
/// and wait here until the page ends the boss alert with bossStageAlertFinish. The Mother Ship has
/// no alert ending of its own, so it starts idling after StateDuration like a plain monster.
/// </summary>
public class MonsterStateSpawn : FSMState
{
	// The grid minions of the Dust Flower idle this long, i.e. until the alert ends and the boss
	// resets them.
	private const float waitForAlert = 9999f;

	private eMonsterSpawnType spawnType;
	private float elapsedTime;

	public MonsterStateSpawn(Monster _owner) : this(_owner, eMonsterSpawnType.Normal)
	{
	}

	public MonsterStateSpawn(Monster _owner, eMonsterSpawnType _type)
	{
		owner = _owner;
		spawnType = _type;
	}

	public override void Enter()
	{
		elapsedTime = 0f;

		owner.gameObject.SetActive(true);
		owner.Animator.SetBool("Alive", true);
		owner.Animator.SetBool("IsMove", false);
		owner.SetFaceDir(new Vector3(Random.value < 0.5f ? -1f : 1f, -1f, 0f).normalized);

		switch (spawnType)
		{
			case eMonsterSpawnType.BossDrChicken:
				(owner as BossDrChicken).CreateWireFenceFromFirstPhase();
				break;
			case eMonsterSpawnType.DustFlower:
				(owner as BossDustFlower).createMonsterInGridLayout(waitForAlert, false);
				break;
			case eMonsterSpawnType.BossRadiowaveTV:
				// The Super Star waits hidden until the TV turns into it.
				(owner as BossRadiowaveTV).CreateRadiowaveSuperStar().gameObject.SetActive(false);
				break;
			case eMonsterSpawnType.BossNightmareBurn:
				(owner as BossNightmareBurn).CreateNightmareBurnout().gameObject.SetActive(false);
				break;
			case eMonsterSpawnType.BossSeimei:
				// Seimei only gets its shield when it warps.
				(owner as BossSeimei).SetShieldOffState();
				break;
		}
	}

	public override void Doing()
	{
		elapsedTime += Time.deltaTime;

		switch (spawnType)
		{
			case eMonsterSpawnType.CenterSpawn_NoMove:
				owner.SetCurrentState(ePawnState.Idle, false);
				break;
			case eMonsterSpawnType.GhostInBossStage:
				if (elapsedTime > owner.StateDuration)
					owner.SetCurrentState(ePawnState.Move, false);
				break;
			case eMonsterSpawnType.Normal:
			case eMonsterSpawnType.CenterSpawn_Move:
			case eMonsterSpawnType.BossMotherShip:
				if (elapsedTime > owner.StateDuration)
					owner.SetCurrentState(ePawnState.Idle, false);
				break;
		}
	}

	public override void Exit()
	{
	}
}
