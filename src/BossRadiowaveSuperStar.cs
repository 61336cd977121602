/*
 * Builds the five states for the form the TV boss transforms into, with its own spawn, idle and
 * getaway variants, normal movement, and a default Death state with no death broadcaster. The HP
 * bar position and boss info are left empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class BossRadiowaveSuperStar : Monster
{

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

    }

    /// <summary>
    /// Any state outside the five is mapped to null, but createMonsterStates only requests these
    /// five.
    /// </summary>
    FSMState createBossState(ePawnState state)
    {
        FSMState target = null;
        switch (state)
        {
            case ePawnState.Spawn: target = new MonsterStateSpawn(this, eMonsterSpawnType.BossRadiowaveSuperStar); break;
            case ePawnState.Move: target = new MonsterStateMove(this, eMonsterMoveType.Normal); break;
            case ePawnState.Idle: target = new MonsterStateIdle(this, eMonsterIdleType.BossRadiowaveSuperStar); break;
            case ePawnState.Getaway: target = new MonsterStateGetaway(this, eMonsterGetawayType.BossRadiowaveSuperStar); break;
            // Unlike the other bosses, Death is built with no MIC, so no death broadcast is wired
            // up here.
            case ePawnState.Death: target = new MonsterStateDeath(this); break;
            default: break;
        }

        return target;
    }
}
