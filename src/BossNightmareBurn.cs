/*
 * Runs a boss whose HP falls in three phases (0.9, 0.55 and 0.15 of max HP). SetDamage keeps a hit
 * from carrying HP past the next phase not yet marked used. CreateNightmareBurnout links this boss
 * with a burnout monster through BossTransformHelper, and BurnOut hands the change over to that
 * helper. The boss can summon 16 minions over time and burn its last attacker. It dies only
 * through IsPassibleDeathNightmareBurn, once every phase is used.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UniRx;

public class BossNightmareBurn : Monster {
    /// <summary>
    /// Created in setBossInfo and aimed at the burnout in CreateNightmareBurnout; BurnOut needs
    /// both to have run.
    /// </summary>
    private BossTransformHelper nightmareTranformMgr;

    public BossBasicPhaseManager PhaseMgr { get; private set; }

    protected override void createMonsterStates() {
        List<ePawnState> stateList = new List<ePawnState>() {
            ePawnState.Spawn,
            ePawnState.Move,
            ePawnState.Idle,
            ePawnState.Getaway,
            ePawnState.Death
        };

        foreach(ePawnState state in stateList) {
            StateList.Add( state, createBossState( state ) );
        }
    }

    protected override void setHpBarPosition() {
    }

    protected override void setBossInfo() {
        float maxHp = this.MaxHP;

        PhaseMgr = new BossBasicPhaseManager (
            new BossBasicPhase( 0.9f, maxHp ),
            new BossBasicPhase( 0.55f, maxHp ),
            new BossBasicPhase( 0.15f, maxHp )
        );

        nightmareTranformMgr = new BossTransformHelper();
    }

    public override void bossStageAlertFinish() {
        base.StateDuration = 0.33f;
        SetCurrentState( ePawnState.Idle );
    }

    private FSMState createBossState( ePawnState state ) {
        FSMState ret = null;

        switch(state) {
            case ePawnState.Idle:
                ret = new MonsterStateIdle( this );
                break;

            case ePawnState.Death:
                ret = new MonsterStateDeath( this );
                break;

            case ePawnState.Spawn:
                ret = new MonsterStateSpawn( this, eMonsterSpawnType.BossNightmareBurn );
                break;

            case ePawnState.Move:
                ret = new MonsterStateMove( this, eMonsterMoveType.BossNightmareBurn );
                break;

            case ePawnState.Getaway:
                ret = new MonsterStateGetaway( this, eMonsterGetawayType.BossNightmareBurn );
                break;
        }

        return ret;
    }

    /// <summary>
    /// Spawns monster 3071 in Spawn state and links both helpers crosswise. The created monster
    /// must be a BossNightmareBurnOut or burnOutMon is null.
    /// </summary>
    public Monster CreateNightmareBurnout() {
        Monster burnoutMonster = CommonResources.CreateSummonsMonster( 3071, base.transform.parent );
        burnoutMonster.InitializeState( ePawnState.Spawn );
        CommonResources.CurrentMonsters.Add( burnoutMonster );

        nightmareTranformMgr.SetTargetBoss( burnoutMonster );

        BossNightmareBurnOut burnOutMon = burnoutMonster as BossNightmareBurnOut;
        burnOutMon.NightmareTranformManager.SetTargetBoss( this );

        return burnoutMonster;
    }

    /// <summary>
    /// Hits on a dead or inactive boss are ignored. The first unused phase in list order sets a
    /// floor: if rounded HP falls to its ActivePhaseHp or below, HP is set back to that phase's
    /// value. For example, with a threshold of 900, a hit from 950 to 700 leaves HP at 900. Phases
    /// are not marked used here, and no Death is entered here.
    /// </summary>
    public override void SetDamage( float damage, bool isCri, Vector3 hitPos, Zombie attackZombie = null, bool isTrait = false ) {
        if(CurrentState == ePawnState.Death) {
            return;
        }

        if(gameObject.activeSelf == false) {
            return;
        }

        AttackedZombie = attackZombie;
        currentHP -= damage;

        BossBasicPhase nextPhase = null;
        foreach(BossBasicPhase phase in PhaseMgr.phaseList) {
            if(phase.IsUsed == false) {
                nextPhase = phase;
                break;
            }
        }

        // Convert.ToInt64 rounds to the nearest whole number before the compare.
        long curHP = System.Convert.ToInt64( currentHP );
        if(nextPhase != null && curHP <= nextPhase.ActivePhaseHp) {
            currentHP = nextPhase.ActivePhaseHpFloat;
        }

        HPBar.Value = currentHP > 0 ? currentHP * HPTic : 0;
        pushDir = (transform.position - hitPos).normalized;

        if(isCri) {
            App.Instance.ShowCriDmgPopMsg( damage, hitPos );
        } else {
            if(isTrait == false) {
                App.Instance.ShowDmgPopMsg( damage, hitPos );
            } else {
                App.Instance.ShowTraitDmgPopMsg( damage, hitPos );
            }
        }

        App.Instance.BattleDmgFX.PopBattleObj( hitPos );

        // At zero HP no state change happens here.
        if(currentHP > 0) {
            SetCurrentState( ePawnState.Getaway );
            Animator.SetTrigger( "Damage" );
        }
    }

    /// <summary>
    /// Takes one attack count from the last zombie that hit the boss. When the count reaches 0,
    /// that zombie dies and is forgotten.
    /// </summary>
    public void BurnAttack() {
        if(AttackedZombie == null) {
            return;
        }

        Zombie zombie = AttackedZombie;

        if(zombie != null && zombie.CurrentState != ePawnState.Death) {
            zombie.decreaseAttackCount();

            if(zombie.RemainAttCount <= 0) {
                zombie.SetCurrentState( ePawnState.Death );
                AttackedZombie = null;
            }
        }
    }

    public void BurnOut() {
        nightmareTranformMgr.TransformBoss( this );
    }

    public void CreateSummonMonsters() {
        StartCoroutine( summonMonster() );
    }

    /// <summary>
    /// Spawns 16 minions with ID 1031, 0.18 seconds apart, so the last one appears about 2.7
    /// seconds after the first.
    /// </summary>
    private IEnumerator summonMonster() {
        for(int i = 0; i < 16; i++) {
            var summonsMonster = CommonResources.CreateSummonsMonster( 1031, transform.parent );
            summonsMonster.InitializeState( ePawnState.Idle );

            float minX = CommonResources.PlayFence.x;
            float maxX = CommonResources.PlayFence.y;
            CircleCollider2D coll2d = summonsMonster.GetComponent<CircleCollider2D>();

            Random.InitState( (int)System.DateTime.Now.Ticks );
            // x is a place inside the fence, kept in by the minion's radius; y is an offset below
            // the boss.
            float randomXRange = Random.Range( minX + coll2d.radius, maxX - coll2d.radius );
            float randomYRandge = Random.Range( -2.8f, -1.8f );
            // Subtracting the boss x makes the final x equal randomXRange. For example, a boss at
            // x 1 and a roll of 0.5 gives an offset of -0.5 and a final x of 0.5.
            Vector3 targetDir = new Vector3( randomXRange - transform.position.x, randomYRandge );

            summonsMonster.transform.position = transform.position + targetDir;
            CommonResources.CurrentMonsters.Add( summonsMonster );
            PlaySummonsMonsterSpawnFX( summonsMonster.transform.position );

            yield return new WaitForSeconds( 0.18f );
        }
    }

    /// <summary>
    /// Returns true only when every phase is used, or when the list is empty. In that case it sets
    /// HP to 0 and enters Death itself.
    /// </summary>
    public bool IsPassibleDeathNightmareBurn() {
        bool isPassible = true;
        for(int i = 0; i < PhaseMgr.phaseList.Count; i++) {
            if(PhaseMgr.phaseList[i].IsUsed == false) {
                isPassible = false;
                break;
            }
        }

        if(isPassible) {
            currentHP = 0f;
            SetCurrentState( ePawnState.Death );
            return true;
        }

        return false;
    }

    public void PlayBurnToZombieFX( Vector3 targetFxPos ) {
        FXDestroySelf Effect = App.Instance.FXElements.BossBurnToZombieFX;
        playFx( Effect, targetFxPos );
    }

    public void PlaySummonsMonsterSpawnFX( Vector3 targetFxPos ) {
        FXDestroySelf Effect = App.Instance.FXElements.BossSummonsMonsterFX;
        playFx( Effect, targetFxPos );
    }

    /// <summary>
    /// Copies the effect prefab, places the copy and plays it.
    /// </summary>
    private void playFx(FXDestroySelf fx, Vector3 targetFxPos) {
        GameObject effect = GameObject.Instantiate( fx.gameObject );
        effect.transform.position = targetFxPos;

        FXDestroySelf destroySelf = effect.GetComponent<FXDestroySelf>();
        destroySelf.Play();
    }
}
