/*
 * A monster variant whose spawn, move and getaway states are built with the GhostInBossStage or
 * Stand types. Its damage ignores the shield and is discarded while spawning.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonsterGhost : Monster
{

    /// <summary>
    /// createBossState builds each listed state. Its switch covers exactly these five, and any
    /// other state would map to null.
    /// </summary>
    protected override void createMonsterStates()
    {
        List<ePawnState> stateList = new List<ePawnState>() {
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
    private FSMState createBossState(ePawnState state)
    {
        FSMState stateInst = null;
        switch (state)
        {
            case ePawnState.Spawn:
                stateInst = new MonsterStateSpawn(this, eMonsterSpawnType.GhostInBossStage);
                break;
            case ePawnState.Move:
                stateInst = new MonsterStateMove(this, eMonsterMoveType.GhostInBossStage);
                break;
            case ePawnState.Idle:
                stateInst = new MonsterStateIdle(this);
                break;
            case ePawnState.Getaway:
                // Getaway uses the Stand type instead of the default one.
                stateInst = new MonsterStateGetaway(this, eMonsterGetawayType.Stand);
                break;
            case ePawnState.Death:
                stateInst = new MonsterStateDeath(this);
                break;
        }
        return stateInst;
    }

    /// <summary>
    /// Hits landing during Spawn are discarded, and all damage goes to HP even when a shield was
    /// set. It uses HPTic because hpTic is private to Monster.
    /// </summary>
    public override void SetDamage(float damage, bool isCri, Vector3 hitPos, Zombie attackZombie = null, bool isTrait = false)
    {
        if (CurrentState == ePawnState.Death)
            return;

        if (CurrentState == ePawnState.Spawn)
            return;

        AttackedZombie = attackZombie;

        currentHP -= damage;
        HPBar.Value = currentHP > 0 ? currentHP * HPTic : 0.0f;


        pushDir = (transform.position - hitPos).normalized;

        if (isCri) // 크리티컬
            App.Instance.ShowCriDmgPopMsg(damage, hitPos);
        else if (!isTrait)
            App.Instance.ShowDmgPopMsg(damage, hitPos);
        else
            App.Instance.ShowTraitDmgPopMsg(damage, hitPos);

        App.Instance.BattleDmgFX.PopBattleObj(hitPos);

        // As in the base, a surviving ghost re-enters Getaway and plays the Damage trigger.
        if (currentHP > 0)
        {
            SetCurrentState(ePawnState.Getaway);
            Animator.SetTrigger("Damage");
        }
        else if (currentHP <= 0)
        {
            SetCurrentState(ePawnState.Death);
        }
    }

}
