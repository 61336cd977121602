/*
 * Runs a boss that does not move and stands still when hit, with its HP bar placed 2.8 units below
 * it. It has no extra setup, and any state besides the five listed is built as null.
 */
using System.Collections.Generic;

public class BossMotherShip : Monster {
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
        // Local offset, so the bar follows the boss.
        HPBar.transform.localPosition = new UnityEngine.Vector3(0f, -2.8f, 0f);
    }

    protected override void setBossInfo() {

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
                ret = new MonsterStateSpawn( this, eMonsterSpawnType.BossMotherShip );
                break;

            case ePawnState.Move:
                ret = new MonsterStateMove(this, eMonsterMoveType.NoMove);
                break;

            case ePawnState.Getaway:
                ret = new MonsterStateGetaway( this, eMonsterGetawayType.Stand );
                break;
        }

        return ret;
    }
}
