/*
 * Runs a boss whose reaction to each hit is picked at random, with the odds of moving growing as
 * it takes more hits. setBossInfo builds nine phases from MaxHP and resets the magic flag and the
 * hurt counter; SetDamage does not use these phases. While IsActiveMagic is true, a surviving hit
 * only plays the Damage animation. PushWholeZombiesToWall and the effect helpers act on zombies
 * and positions around the boss.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BossRedHood : Monster
{
    /// <summary>
    /// Counts hits taken since the last switch to Move, and raises the chance of moving by 0.001
    /// per hit.
    /// </summary>
    public int IncreasedHurtCount;
    
    public BossBasicPhaseManager PhaseManager { get; private set; }
    /// <summary>
    /// While true, hits still count toward IncreasedHurtCount but never change state.
    /// </summary>
    public bool IsActiveMagic { get; set; }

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
        // Nine phases at tenths from 0.9 down to 0.1, built from the MaxHP read here.
        float hp = this.MaxHP;
        this.PhaseManager = new BossBasicPhaseManager(new BossBasicPhase[]
        {
            new BossBasicPhase(0.9f, hp),
            new BossBasicPhase(0.8f, hp),
            new BossBasicPhase(0.7f, hp),
            new BossBasicPhase(0.6f, hp),
            new BossBasicPhase(0.5f, hp),
            new BossBasicPhase(0.4f, hp),
            new BossBasicPhase(0.3f, hp),
            new BossBasicPhase(0.2f, hp),
            new BossBasicPhase(0.1f, hp),
        });

        this.IsActiveMagic = false;
        this.IncreasedHurtCount = 0;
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
            case ePawnState.Idle: target = new MonsterStateIdle(this); break;
            case ePawnState.Death: target = new MonsterStateDeath(this); break;
            case ePawnState.Spawn: target = new MonsterStateSpawn(this, eMonsterSpawnType.BossRedHood); break;
            case ePawnState.Move: target = new MonsterStateMove(this, eMonsterMoveType.BossRedHood); break;
            case ePawnState.Getaway: target = new MonsterStateGetaway(this, eMonsterGetawayType.BossRedHood); break;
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

        AttackedZombie = attackZombie;

        this.currentHP -= damage;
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


        if (this.currentHP > 0)
        {
            // The counter goes up before the magic check, so hits taken during magic still raise
            // the later odds of moving.
            this.IncreasedHurtCount++;
            if (this.IsActiveMagic == true)
            {
                this.Animator.SetTrigger("Damage");
                return;
            }

            // Random.value falls in [0, 1]. At or below 0.35 the boss goes to Getaway. Above that
            // and below 0.985 minus boostProb it goes to Idle, and anything higher goes to Move,
            // which resets the counter. With a count of 10, boostProb is 0.01 and Move needs at
            // least 0.975, a chance of about 2.5%. At a count of 635 the Idle band closes, so
            // every roll above 0.35 goes to Move.
            float val = UnityEngine.Random.value;

            float boostProb = 0;
            boostProb += this.IncreasedHurtCount * 0.001f;

            if (val <= 0.35f)
            {
                this.SetCurrentState(ePawnState.Getaway);
                this.Animator.SetTrigger("Damage");
            }
            else if (0.35f < val && val < 0.985f - boostProb)
            {
                this.SetCurrentState(ePawnState.Idle);
            }
            else
            {
                this.IncreasedHurtCount = 0;
                this.SetCurrentState(ePawnState.Move);
            }
        }
        else if (this.currentHP <= 0)
        {
            this.SetCurrentState(ePawnState.Death);
        }
    }

    public void PushWholeZombiesToWall()
    {
        // Each zombie is set to Idle and then pushed by the inherited RedhoodPushZombieToWall.
        List<Zombie> currentZombies = CommonResources.GetZombieOnBattleField();

        foreach (Zombie zombie in currentZombies)
        {
            zombie.SetCurrentState(ePawnState.Idle);
            this.RedhoodPushZombieToWall(zombie);
        }
    }

    public GameObject PlayPushToZombieFx(Vector3 targetFxPos)
    {
        FXDestroySelf fx = App.Instance.FXElements.BossRedHoodPushToZombieFX;
        GameObject fxObj = this.playFx(fx.gameObject, targetFxPos);

        // Parented under the boss's parent and returned, so the caller can hold on to the effect.
        fxObj.transform.SetParent(this.transform.parent);

        return fxObj;
    }

    public void PlayMoveFx(Vector3 targetFxPos)
    {
        FXDestroySelf fx = App.Instance.FXElements.BossRedHoodMoveFX;
        this.playFx(fx.gameObject, targetFxPos);
    }

    public void PlayInstantDeathFx(Vector3 targetFxPos)
    {
        FXDestroySelf fx = App.Instance.FXElements.BossInstantDeathFX;
        this.playFx(fx.gameObject, targetFxPos);
    }

    /// <summary>
    /// Instantiates a copy of the prefab, places it, starts its FXDestroySelf and returns the copy.
    /// </summary>
    GameObject playFx(GameObject fxObj, Vector3 targetFxPos)
    {
        GameObject go = GameObject.Instantiate(fxObj);
        go.transform.position = targetFxPos;

        FXDestroySelf fxSelf = go.GetComponent<FXDestroySelf>();
        fxSelf.Play();

        return go;
    }

}
