/*
 * Runs a boss that hides and reappears, summoning monsters each time it returns. setBossInfo
 * builds five summon phases from MaxHP and starts visibility at None. It also caches the sound
 * system and collider and subscribes OnBossDeath once to the broadcaster that the Death state's
 * MIC backs. SetMoveOutsideInfo and SetMoveInsideInfo are the paired steps for leaving and
 * returning. Leaving plays a sound, turns the collider off and marks the boss invisibling.
 * Returning plays smoke and a sound, summons six monsters with an effect on each, then makes the
 * boss visible and hittable again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BossPrince : Monster
{
    CircleCollider2D princeCollider;
    SoundSystem soundSystem;

    Broadcaster.MIC onEnterDeathStateMIC = new Broadcaster.MIC();

    /// <summary>
    /// Public setter, so state classes can change visibility as well as the two move-info methods.
    /// </summary>
    public PrinceVisibility CurVisibility { get; set; }
    public BossBasicPhaseManager PhaseMgr { get; private set; }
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

    protected override void setHpBarPosition()
    {

    }

    protected override void setBossInfo()
    {
        // MaxHP is read once here; all five phases share the count of 6 and differ only by ratio.
        float hp = this.MaxHP;

        this.PhaseMgr = new BossBasicPhaseManager(new BossBasicPhase[]
        {
            new BossSummonsPhase(0.9f, 6, hp),
            new BossSummonsPhase(0.7f, 6, hp),
            new BossSummonsPhase(0.5f, 6, hp),
            new BossSummonsPhase(0.3f, 6, hp),
            new BossSummonsPhase(0.1f, 6, hp),
        });

        this.CurVisibility = PrinceVisibility.None;
        this.soundSystem = App.Instance.Sound;
        // The collider and sound system are cached here, so SetEnableCollider and the sound
        // methods need setBossInfo to have run first.
        this.princeCollider = this.gameObject.GetComponent<CircleCollider2D>();

        this.OnEnterDeathState.SubscribeOnce(this.OnBossDeath);
    }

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
            case ePawnState.Death: target = new MonsterStateDeath(this, eMonsterDeathType.BossPrince, this.onEnterDeathStateMIC); break;
            case ePawnState.Spawn: target = new MonsterStateSpawn(this, eMonsterSpawnType.BossPrince); break;
            case ePawnState.Move: target = new MonsterStateMove(this, eMonsterMoveType.BossPrince); break;
            case ePawnState.Getaway: target = new MonsterStateGetaway(this, eMonsterGetawayType.BossPrince); break;
            default: break;
        }

        return target;
    }

    public void SetMoveOutsideInfo()
    {
        this.PlayMoveOutsideSoundFX();
        this.SetEnableCollider(false);
        // The collider is disabled before the state changes, so the boss cannot be hit while it is
        // leaving.
        this.CurVisibility = PrinceVisibility.invisibling;
    }

    public void SetMoveInsideInfo()
    {
        // The smoke plays at the boss's current position before the summons, and the collider is
        // re-enabled only after visibility is back to None.
        this.PlaySmokeFX(this.transform.position);
        this.PlayMoveInsideSoundFX();
        // PlaySummonsMonsterFX is passed as the callback, so each summoned monster gets its own
        // effect at its spawn point.
        this.CreateSummonsMonster(this.PlaySummonsMonsterFX);
        this.CurVisibility = PrinceVisibility.None;
        this.SetEnableCollider(true);
    }

    public void CreateSummonsMonster(Action<Monster> completeSummonsMonster = null)
    {
        // Reseeds the shared UnityEngine.Random state with the clock's ticks cast to int, which
        // keeps only the low 32 bits. Every later Random draw in the game is affected by this.
        UnityEngine.Random.InitState((int)DateTime.Now.Ticks);

        // Always summons six monsters; the phase's own count is not read here.
        for (int i = 0; i < 6; i++)
        {
            Monster monster = CommonResources.CreateSummonsMonster(1041, this.transform.parent);
            // Summons start in Idle rather than Spawn.
            monster.InitializeState(ePawnState.Idle);

            // The offset is not normalized. With xPos 0.5 and magnitude 2 the monster lands at
            // (1.0, -2.0) from the boss. Distances therefore range from 2 to about 3.84, and every
            // summon is placed below the boss.
            float xPos = UnityEngine.Random.Range(-0.8f, 0.8f);
            float magnitude = UnityEngine.Random.Range(2.0f, 3.0f);
            Vector3 unitVector = new Vector3(xPos, -1.0f);

            monster.transform.position = this.transform.position + unitVector * magnitude;

            // The monster is registered before the callback runs, so the callback sees it already
            // in CurrentMonsters.
            CommonResources.CurrentMonsters.Add(monster);

            if (completeSummonsMonster != null)
            {
                completeSummonsMonster(monster);
            }
        }
    }

    public void OnBossDeath()
    {
        // Iterates from the end so indices stay valid if entering Death removes a monster; bosses
        // and already-dead monsters are skipped.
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

    /// <summary>
    /// Its signature matches Action&lt;Monster&gt; so CreateSummonsMonster can call it once per
    /// spawned monster.
    /// </summary>
    public void PlaySummonsMonsterFX(Monster targetMonster)
    {
        FXDestroySelf fx = App.Instance.FXElements.BossSummonsMonsterFX;
        this.playFx(fx, targetMonster.transform.position);
    }

    public void PlaySmokeFX(Vector3 targetFxPos)
    {
        FXDestroySelf fx = App.Instance.FXElements.BossSmokeFX;
        this.playFx(fx, targetFxPos);
    }

    public void PlayMoveOutsideSoundFX()
    {
        this.soundSystem.Fx.Play(eSFXType.Battle, "Battle_Boss_PrinceMoveOutside");
    }

    public void PlayMoveInsideSoundFX()
    {
        this.soundSystem.Fx.Play(eSFXType.Battle, "Battle_Boss_PrinceMoveInside");
    }

    public void SetEnableCollider(bool isEnable)
    {
        this.princeCollider.enabled = isEnable;
    }

    /// <summary>
    /// Unlike the other bosses' helpers, this one does not return the spawned copy.
    /// </summary>
    void playFx(FXDestroySelf fx, Vector3 targetFxPos)
    {
        GameObject go = GameObject.Instantiate(fx.gameObject);
        go.transform.position = targetFxPos;

        FXDestroySelf fxSelf = go.GetComponent<FXDestroySelf>();
        fxSelf.Play();
    }

}
