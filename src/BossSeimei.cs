using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Boss that warps to where the fewest zombies are, raising a shield and calling minions each time
/// it arrives; at each of its four HP phases it warps again. Its death kills its minions.
/// </summary>
public class BossSeimei : Monster
{
	// Bosses' own summons are numbered 30x1 after the boss 200x, so Seimei (2008) calls 3081.
	private const int summonsMonsterID = 3081;
	private const int summonsCount = 3;

	private Broadcaster.MIC onEnterDeathStateMIC = new Broadcaster.MIC();
	private GameObject shieldObj;
	private SoundSystem soundSystem;

	public SeimeiMoveType CurrentMoveType { get; set; }
	public BossBasicPhaseManager PhaseMgr { get; private set; }

	protected override void createMonsterStates()
	{
		List<ePawnState> stateList = new List<ePawnState>()
		{
			ePawnState.Spawn,
			ePawnState.Move,
			ePawnState.Idle,
			ePawnState.Getaway,
			ePawnState.Death
		};

		foreach (ePawnState state in stateList)
		{
			StateList.Add(state, createBossState(state));
		}
	}

	protected override void setHpBarPosition()
	{
	}

	protected override void setBossInfo()
	{
		float maxHp = MaxHP;

		PhaseMgr = new BossBasicPhaseManager(
			new BossBasicPhase(0.8f, maxHp),
			new BossBasicPhase(0.6f, maxHp),
			new BossBasicPhase(0.4f, maxHp),
			new BossBasicPhase(0.2f, maxHp)
		);

		CurrentMoveType = SeimeiMoveType.Normal;
		soundSystem = App.Instance.Sound;

		onEnterDeathStateMIC.Broadcaster.SubscribeOnce(onBossDeath);
	}

	public override void bossStageAlertFinish()
	{
		StateDuration = 0.33f;
		SetCurrentState(ePawnState.Idle);
	}

	private FSMState createBossState(ePawnState state)
	{
		FSMState ret = null;

		switch (state)
		{
			case ePawnState.Spawn:		ret = new MonsterStateSpawn(this, eMonsterSpawnType.BossSeimei); break;
			case ePawnState.Move:		ret = new MonsterStateMove(this, eMonsterMoveType.BossSeimei); break;
			case ePawnState.Idle:		ret = new MonsterStateIdle(this); break;
			case ePawnState.Getaway:	ret = new MonsterStateGetaway(this, eMonsterGetawayType.BossSeimei); break;
			case ePawnState.Death:		ret = new MonsterStateDeath(this, eMonsterDeathType.BossSeimei, onEnterDeathStateMIC); break;
		}

		return ret;
	}

	public void PlayWarpFX(Vector3 targetFxPos)
	{
		playFx(App.Instance.FXElements.BossWarpFX, targetFxPos);
	}

	public void PlayWarpSoundFX()
	{
		soundSystem.Fx.Play(eSFXType.Battle, "Battle_Boss_PrinceMoveOutside");
	}

	/// <summary>
	/// Shows the shield around the boss; the shield object is made once and reused.
	/// </summary>
	public void CreateShield()
	{
		if (shieldObj == null)
		{
			shieldObj = Instantiate(App.Instance.FXElements.BossShieldFX);
			shieldObj.transform.SetParent(transform);
		}

		shieldObj.transform.position = transform.position;
		shieldObj.SetActive(true);
	}

	public void PlayShieldSoundFX()
	{
		soundSystem.Fx.Play(eSFXType.Battle, "Battle_Boss_FreezeToZombie");
	}

	/// <summary>
	/// Fills the shield, which then takes the hits until it breaks. Ends the warp, so the next move
	/// is a normal one.
	/// </summary>
	public void SetShieldOnState()
	{
		CurrentShHP = MaxShHp;
		ShHPBar.Value = 1f;
		CurrentMoveType = SeimeiMoveType.Normal;
	}

	/// <summary>
	/// Takes the shield away: its bar and object are hidden and hits go to HP.
	/// </summary>
	public void SetShieldOffState()
	{
		CurrentShHP = 0f;
		ShHPBar.gameObject.SetActive(false);
		if (shieldObj != null)
		{
			shieldObj.SetActive(false);
		}
	}

	/// <summary>
	/// Calls a minion to the centre of each of the first regions in the list (the list comes sorted
	/// with the least crowded first), skipping the region the boss stands in.
	/// </summary>
	public void CreateSummonsMonster(List<BattleFieldRegion> regions)
	{
		int count = 0;
		for (int i = 0; i < regions.Count && count < summonsCount; i++)
		{
			Vector2 pos = regions[i].getCenterPos();
			if ((pos - (Vector2)transform.position).magnitude < 0.1f)
				continue;

			Monster monster = CommonResources.CreateSummonsMonster(summonsMonsterID, transform.parent);
			monster.transform.position = pos;
			monster.InitializeState(ePawnState.Spawn);
			CommonResources.CurrentMonsters.Add(monster);

			playFx(App.Instance.FXElements.BossSummonsMonsterFX, pos);
			count++;
		}
	}

	public void PlaySummonMonsterSoundFX()
	{
		soundSystem.Fx.Play(eSFXType.Battle, "Battle_Monster_Summons_Spawn");
	}

	private void onBossDeath()
	{
		// Backwards, since a death may take the monster off the list.
		for (int i = CommonResources.CurrentMonsters.Count - 1; i >= 0; i--)
		{
			Monster monster = CommonResources.CurrentMonsters[i];

			if (CommonResources.IsBossID(monster.MonsterID))
				continue;

			if (monster.CurrentState != ePawnState.Death)
				monster.SetCurrentState(ePawnState.Death);
		}
	}

	private void playFx(FXDestroySelf fx, Vector3 targetFxPos)
	{
		GameObject go = Instantiate(fx.gameObject);
		go.transform.position = targetFxPos;
		go.GetComponent<FXDestroySelf>().Play();
	}
}
