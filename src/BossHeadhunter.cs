/*
 * Runs a boss with five HP phases at 0.9 to 0.1 of max HP and the standard Spawn, Move, Idle,
 * Getaway and Death states. It can knock every zombie on the field back to the wall, and it plays
 * an effect at its own position.
 */
using System.Collections.Generic;
using UnityEngine;

public class BossHeadhunter : Monster {
    /// <summary>
    /// Built in setBossInfo from MaxHP; callers read it to find which phase comes next.
    /// </summary>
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
            new BossBasicPhase( 0.7f, maxHp ),
            new BossBasicPhase( 0.5f, maxHp ),
            new BossBasicPhase( 0.3f, maxHp ),
            new BossBasicPhase( 0.1f, maxHp )
        );
    }

    public override void bossStageAlertFinish() {
        base.StateDuration = 0.33f;
        SetCurrentState( ePawnState.Idle);
    }

    private FSMState createBossState( ePawnState state ) {
        FSMState ret = null;

        switch(state) {
            case ePawnState.Idle:
                ret = new MonsterStateIdle( this );
                break;

            case ePawnState.Death:
                // This Death state gets no broadcaster, so nothing here hears the boss die.
                ret = new MonsterStateDeath( this );
                break;

            case ePawnState.Spawn:
                ret = new MonsterStateSpawn( this, eMonsterSpawnType.BossHeadhunter );
                break;

            case ePawnState.Move:
                ret = new MonsterStateMove( this, eMonsterMoveType.BossHeadhunter );
                break;

            case ePawnState.Getaway:
                ret = new MonsterStateGetaway( this, eMonsterGetawayType.BossHeadhunter );
                break;
        }

        return ret;
    }

    /// <summary>
    /// Sets each zombie on the field to Idle and pushes it to the wall. It returns true only if
    /// there was at least one zombie, false when the field is empty.
    /// </summary>
    public bool PushWholeZombiesToWall() {
        bool isMarkerAppear = false;
        List<Zombie> zombieList = CommonResources.GetZombieOnBattleField();

        foreach(Zombie zombie in zombieList) {
            zombie.SetCurrentState( ePawnState.Idle );
            PushZombieToWall( zombie, false, 25f );
            isMarkerAppear = true;
        }

        return isMarkerAppear;
    }

    public void PlayPushZombieFX() {
        App.Instance.BattleDmgFX.PopBattleObj( base.transform.position );
    }
}
