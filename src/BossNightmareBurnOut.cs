/*
 * Runs a boss whose damage is held at HP phase marks and who clears the field when it dies.
 * setBossInfo caches the collider, creates a transform helper, builds a two-entry phase manager
 * from MaxHP, and subscribes OnBossDeath once to the death broadcaster. SetDamage lowers HP and
 * holds it at the first unused phase mark. It then refreshes the HP bar and damage pop-ups and
 * switches to Getaway or Death. The Death state receives the same MIC that backs
 * OnEnterDeathState, which is how OnBossDeath is linked to the boss dying.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class BossNightmareBurnOut : Monster
{
    CircleCollider2D circleCollider2D;

    /// <summary>
    /// Kept private so outside code only sees its Broadcaster through OnEnterDeathState, while
    /// createBossState hands the MIC itself to the Death state.
    /// </summary>
    Broadcaster.MIC onEnterDeathStateMIC = new Broadcaster.MIC();

    public BossTransformHelper NightmareTranformManager { get; private set; }
    public BossBasicPhaseManager PhaseMgr { get; private set; }
    public Broadcaster OnEnterDeathState
    {
        get { return this.onEnterDeathStateMIC.Broadcaster; }
    }

    protected override void createMonsterStates()
    {
        // createBossState maps all five of these states, so StateList gets no null entry from this
        // loop.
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
        this.circleCollider2D = this.GetComponent<CircleCollider2D>();
        this.NightmareTranformManager = new BossTransformHelper();

        // Each phase is built from a ratio and the MaxHP read here, so MaxHP must already be set
        // when setBossInfo runs.
        float hp = this.MaxHP;
        this.PhaseMgr = new BossBasicPhaseManager(new BossBasicPhase[]
        {
            new BossBasicPhase(0.75f, hp),
            new BossBasicPhase(0.35f, hp),
        });

        // Subscribed once, so OnBossDeath runs on the first broadcast only.
        this.OnEnterDeathState.SubscribeOnce(this.OnBossDeath);
    }

    public override void bossStageAlertFinish()
    {
        // The duration is set before entering Idle so the Idle state starts with 0.33 seconds.
        this.StateDuration = 0.33f;
        this.SetCurrentState(ePawnState.Idle);
    }

    FSMState createBossState(ePawnState state)
    {
        FSMState target = null;
        switch (state)
        {
            case ePawnState.Spawn: target = new MonsterStateSpawn(this, eMonsterSpawnType.BossNightmareBurnOut); break;
            case ePawnState.Move: target = new MonsterStateMove(this, eMonsterMoveType.BossNightmareBurnOut); break;
            case ePawnState.Idle: target = new MonsterStateIdle(this); break;
            case ePawnState.Getaway: target = new MonsterStateGetaway(this, eMonsterGetawayType.BossNightmareBurnOut); break;
            case ePawnState.Death: target = new MonsterStateDeath(this, eMonsterDeathType.BossNightmare, this.onEnterDeathStateMIC); break;
            default: break;
        }

        return target;
    }

    public override void SetDamage(float damage, bool isCri, Vector3 hitPos, Zombie attackZombie = null, bool isTrait = false)
    {
        if (CurrentState == ePawnState.Death)
        {
            return;
        }

        if (this.gameObject.activeSelf == false)
        {
            return;
        }

        AttackedZombie = attackZombie;

        this.currentHP -= damage;

        // Takes the first phase in list order whose IsUsed is false; once every phase is used,
        // usedPhase stays null and HP is never clamped.
        BossBasicPhase usedPhase = null;
        foreach (BossBasicPhase phase in this.PhaseMgr.phaseList)
        {
            if (phase.IsUsed == false)
            {
                usedPhase = phase;
                break;
            }
        }

        // Convert.ToInt64 rounds to the nearest integer, so 749.6 becomes 750 and counts as
        // reaching a mark of 750. At or below the mark, HP is raised back to the phase's float HP,
        // so one large hit cannot carry the boss past a phase.
        long hpLong = Convert.ToInt64(this.currentHP);
        if (usedPhase != null && hpLong <= usedPhase.ActivePhaseHp)
        {
            this.currentHP = usedPhase.ActivePhaseHpFloat;
        }

        // Negative HP shows as an empty bar instead of a negative fill.
        this.HPBar.Value = currentHP > 0 ? this.currentHP * this.HPTic : 0;
        pushDir = (gameObject.transform.position - hitPos).normalized;
       
        if (isCri)
        {
            App.Instance.ShowCriDmgPopMsg(damage, hitPos);
        }
        else if (!isTrait)
        {
            App.Instance.ShowDmgPopMsg(damage, hitPos);
        }
        else
        {
            App.Instance.ShowTraitDmgPopMsg(damage, hitPos);
        }

        App.Instance.BattleDmgFX.PopBattleObj(hitPos);

        // Any hit that leaves HP above zero restarts Getaway and the Damage animation; zero or
        // below goes to Death.
        if (this.currentHP > 0)
        {
            this.SetCurrentState(ePawnState.Getaway);
            this.Animator.SetTrigger("Damage");
        }
        else if (this.currentHP <= 0.0f)
        {
            this.SetCurrentState(ePawnState.Death);
        }
    }

    public void Burn()
    {
        this.NightmareTranformManager.TransformBoss(this);
    }

    /// <summary>
    /// Relies on setBossInfo having cached the CircleCollider2D first.
    /// </summary>
    public void SetEnabledCollider(bool isEnable)
    {
        this.circleCollider2D.enabled = isEnable;
    }

    public void OnBossDeath()
    {
        // Iterates from the end so indices stay valid if entering Death removes a monster from the
        // list. Bosses are skipped, and monsters already in Death are not re-entered.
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

}
