/*
 * Runs a stationary boss that summons monsters in phases and pushes zombies away. setBossInfo
 * builds three summon phases from MaxHP, with 3, 5 and 7 monsters, and subscribes OnBossDeath once
 * to the broadcaster whose MIC the Death state holds. CreateSummonsMonster reads the active
 * phase's count and spawns that many monsters with an effect at the boss's position. When the boss
 * dies, OnBossDeath puts every remaining non-boss monster into Death. PlayFX is the shared helper
 * that spawns and starts the effect copies.
 */
using UnityEngine;
using System.Collections.Generic;

public class BossPhantomShip : Monster
{
    Broadcaster.MIC onEnterDeathStateMIC = new Broadcaster.MIC();

    /// <summary>
    /// Its phases are created as BossSummonsPhase, which CreateSummonsMonster depends on when it
    /// casts the active phase.
    /// </summary>
    public BossBasicPhaseManager PhaseManager { get; private set; }
    public Broadcaster OnEnterDeathState
    {
        get { return this.onEnterDeathStateMIC.Broadcaster; }
    }

    protected override void createMonsterStates()
    {
        List<ePawnState> stateByStageLists = new List<ePawnState>
        {
            ePawnState.Spawn,
            ePawnState.Move,
            ePawnState.Idle,
            ePawnState.Getaway,
            ePawnState.Death,
        };

        foreach (ePawnState st in stateByStageLists)
        {
            StateList.Add(st, this.createBossState(st));
        }
    }

    /// <summary>
    /// Places the HP bar 1.8 units below the boss's origin in local space.
    /// </summary>
    protected override void setHpBarPosition()
    {
        this.HPBar.transform.localPosition = new Vector3(0.0f, -1.8f, 0.0f);
    }

    protected override void setBossInfo()
    {
        // MaxHP is read once here, so the phases are built from the value it holds when
        // setBossInfo runs.
        float hp = this.MaxHP;
        this.PhaseManager = new BossBasicPhaseManager(new BossBasicPhase[]
        {
            new BossSummonsPhase(0.9f, 3, hp),
            new BossSummonsPhase(0.6f, 5, hp),
            new BossSummonsPhase(0.3f, 7, hp),
        });

        this.OnEnterDeathState.SubscribeOnce(this.OnBossDeath);
    }

    /// <summary>
    /// The duration is set before entering Idle so the Idle state starts with 0.33 seconds.
    /// </summary>
    public override void bossStageAlertFinish()
    {
        this.StateDuration = 0.33f;
        this.SetCurrentState(ePawnState.Idle);
    }

    FSMState createBossState(ePawnState state)
    {
        FSMState target = null;
        switch (state)
        {
            case ePawnState.Idle: target = new MonsterStateIdle(this); break;
            case ePawnState.Death: target = new MonsterStateDeath(this, eMonsterDeathType.BossPhantomShip, this.onEnterDeathStateMIC); break;
            case ePawnState.Spawn: target = new MonsterStateSpawn(this, eMonsterSpawnType.BossPhantomShip); break;
            // The Move state uses NoMove, so this boss keeps its position.
            case ePawnState.Move: target = new MonsterStateMove(this, eMonsterMoveType.NoMove); break;
            case ePawnState.Getaway: target = new MonsterStateGetaway(this, eMonsterGetawayType.BossPhantomShip); break;
            default: break;
        }

        return target;
    }

    public void CreateSummonsMonster()
    {
        // Assumes the active phase is a BossSummonsPhase; if it isn't, or no phase is active, the
        // phase is null and the loop throws.
        BossSummonsPhase phase = this.PhaseManager.ActivatePhase as BossSummonsPhase;
        // Each summon gets its own effect and is placed on the boss before it enters Spawn. Adding
        // it to CurrentMonsters lets OnBossDeath kill it later.
        for (int i = 0; i < phase.SummonsMonsterNum; i++)
        {
            this.PlaySummonsMonsterFX(this.transform.position);

            Monster monster = CommonResources.CreateSummonsMonster(3031, this.transform.parent);
            monster.transform.position = this.transform.position;
            monster.InitializeState(ePawnState.Spawn);

            CommonResources.CurrentMonsters.Add(monster);
        }
    }

    public void PushWholeZombieToBottom()
    {
        // Each zombie is set to Idle before the inherited RedhoodPushZombieToWall is applied to
        // it.
        List<Zombie> currentZombies = CommonResources.GetZombieOnBattleField();

        foreach (Zombie zombie in currentZombies)
        {
            zombie.SetCurrentState(ePawnState.Idle);
            this.RedhoodPushZombieToWall(zombie);
        }
    }

    public void OnBossDeath()
    {
        // Iterates from the end so indices stay valid if entering Death removes a monster; bosses
        // and monsters already dead are left alone.
        for (int i = CommonResources.CurrentMonsters.Count - 1; i >= 0; i--)
        {
            Monster monster = CommonResources.CurrentMonsters[i];

            if (CommonResources.IsBossID(monster.MonsterID) == true)
            {
                continue;
            }

            if (monster.CurrentState != ePawnState.Death)
            {
                monster.SetCurrentState(ePawnState.Death);
            }
        }
    }

    public void PlayPushFX(Vector3 targetPos)
    {
        FXDestroySelf fx = App.Instance.FXElements.BossPhantomShipPushToZombieFX;
        this.PlayFX(fx.gameObject, targetPos);
    }

    public void PlaySummonsMonsterFX(Vector3 effectPos)
    {
        FXDestroySelf fx = App.Instance.FXElements.BossSummonsMonsterFX;
        this.PlayFX(fx.gameObject, effectPos);
    }

    /// <summary>
    /// Instantiates a fresh copy of the effect prefab, moves it to the target and starts the copy's
    /// FXDestroySelf, never the shared prefab. It returns the copy to the caller.
    /// </summary>
    GameObject PlayFX(GameObject fxObj, Vector3 targetPos)
    {
        GameObject go = GameObject.Instantiate(fxObj);
        go.transform.position = targetPos;

        FXDestroySelf fxSelf = go.GetComponent<FXDestroySelf>();
        fxSelf.Play();

        return go;
    }

}
