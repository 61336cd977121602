/*
 * Runs a boss that guards one HP mark, summons its transformed form, builds electric towers and
 * hits every zombie at once. setBossInfo creates four phases and keeps the last one as the only
 * mark that SetDamage enforces. It also creates the tower maker and transform helper and caches
 * the whole-field effect and sound system. CreateRadiowaveSuperStar spawns the new form and hands
 * it to the transform helper, which TransformToRadiowaveSuperStar then uses. The remaining methods
 * act on all zombies, changing their speed, pushing them down, triggering damage animations or
 * spending their attack counts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossRadiowaveTV : Monster
{
    /// <summary>
    /// Holds the final entry of the phase list, whose mark is the only one SetDamage checks.
    /// </summary>
    BossBasicPhase lastPhase;
    ElectricTowerMaker towerMaker;
    BossTransformHelper bossTransformHelper;
    FXDestroySelf electricToWholeZombieFX;
    SoundSystem soundSystem;

    public BossBasicPhaseManager PhaseMgr { get; private set; }
    /// <summary>
    /// While true, hits that leave HP above zero skip the Getaway switch and the Damage animation.
    /// </summary>
    public bool IsActiveWholeElectric { get; set; }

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
        float hp = this.MaxHP;

        this.PhaseMgr = new BossBasicPhaseManager(new BossBasicPhase[]
        {
            new BossBasicPhase(0.999f, hp),
            new BossBasicPhase(0.7f, hp),
            new BossBasicPhase(0.5f, hp),
            new BossBasicPhase(0.3f, hp),
        });

        // The last entry is the 0.3 phase, since the list above is built in that order.
        this.lastPhase = this.PhaseMgr.phaseList[this.PhaseMgr.phaseList.Count - 1];
        this.towerMaker = new ElectricTowerMaker(this);
        this.bossTransformHelper = new BossTransformHelper();
        this.electricToWholeZombieFX = App.Instance.FXElements.BossElectricWholeZombieFX;
        this.soundSystem = App.Instance.Sound;

        // Starts false so normal hits begin by triggering Getaway.
        this.IsActiveWholeElectric = false;
    }

    public override void bossStageAlertFinish()
    {
        this.StateDuration = 0.33f;
        this.SetCurrentState(ePawnState.Idle);
    }

    public override void SetDamage(float damage, bool isCri, Vector3 hitPos, Zombie attackZombie = null, bool isTrait = false)
    {
        if (CurrentState == ePawnState.Death)
        {
            return;
        }

        AttackedZombie = attackZombie;

        this.currentHP -= damage;

        // Convert.ToInt64 rounds to the nearest integer. With a mark of 300 and HP at 299.6, the
        // value rounds to 300, counts as reached, and HP is raised to the phase's float HP. Once
        // the last phase is marked used elsewhere, the clamp stops.
        long hpLong = Convert.ToInt64(this.currentHP);
        if (this.lastPhase.IsUsed == false && hpLong <= this.lastPhase.ActivePhaseHp)
        {
            this.currentHP = this.lastPhase.ActivePhaseHpFloat;
        }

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

        // Only the above-zero case switches state here; zero or below just empties the HP bar.
        if (this.currentHP > 0)
        {
            if (this.IsActiveWholeElectric == true)
            {
                return;
            }

            this.SetCurrentState(ePawnState.Getaway);
            this.Animator.SetTrigger("Damage");
        }
    }

    FSMState createBossState(ePawnState state)
    {
        FSMState target = null;
        switch (state)
        {
            case ePawnState.Spawn: target = new MonsterStateSpawn(this, eMonsterSpawnType.BossRadiowaveTV); break;
            case ePawnState.Move: target = new MonsterStateMove(this, eMonsterMoveType.NoMove); break;
            case ePawnState.Idle: target = new MonsterStateIdle(this, eMonsterIdleType.BossRadiowaveTV); break;
            case ePawnState.Getaway: target = new MonsterStateGetaway(this, eMonsterGetawayType.BossRadiowaveTV); break;
            case ePawnState.Death: target = new MonsterStateDeath(this); break;
            default: break;
        }

        return target;
    }

    public Monster CreateRadiowaveSuperStar()
    {
        // The summon is added to CurrentMonsters and given to the helper as its target before it
        // is returned.
        Monster monster = CommonResources.CreateSummonsMonster(3061, this.transform.parent);
        monster.InitializeState(ePawnState.Spawn);

        CommonResources.CurrentMonsters.Add(monster);

        this.bossTransformHelper.SetTargetBoss(monster);

        return monster;
    }

    /// <summary>
    /// Tower creation is delegated to the ElectricTowerMaker built in setBossInfo with this boss.
    /// </summary>
    public void CreateElectricTower()
    {
        this.towerMaker.StartMakeTower();
    }

    public void SetZombieElectricState()
    {
        // Only plays the Damage animation on each zombie; HP and state are left unchanged.
        List<Zombie> zombies = CommonResources.GetZombieOnBattleField();
        for (int i = 0; i < zombies.Count; i++)
        {
            Zombie zombie = zombies[i];
            zombie.Animator.SetTrigger("Damage");
        }
    }

    public IEnumerator AttackWholeZomibe()
    {
        // Works on CurrentZombie, not GetZombieOnBattleField. Only Idle or Move zombies lose an
        // attack count, and any that reach zero or below die at once.
        List<Zombie> zombies = CommonResources.CurrentZombie;

        foreach (Zombie zombie in zombies)
        {
            if (zombie.CurrentState == ePawnState.Idle || zombie.CurrentState == ePawnState.Move)
            {
                zombie.decreaseAttackCount();
                if (zombie.RemainAttCount <= 0)
                {
                    zombie.InstantDeath();
                }
            }
        }

        // Every effect happens before this yield, so the one-second wait only delays the end of
        // the coroutine.
        yield return new WaitForSeconds(1.0f);
    }

    public void PushWholeZombiesToBottomWall()
    {
        List<Zombie> zombies = CommonResources.GetZombieOnBattleField();

        foreach (Zombie zombie in zombies)
        {
            zombie.SetCurrentState(ePawnState.Idle);
            // Each zombie is sent toward a point 30 units straight below its own position after
            // being set to Idle.
            zombie.pushZombieToScreenBottom(zombie.transform.position + Vector3.down * 30.0f);
        }
    }

    public void SetZombieMoveSpeed(float speed)
    {
        // Sets the same speed on every zombie in CurrentZombie.
        List<Zombie> zombies = CommonResources.CurrentZombie;
        foreach (Zombie zombie in zombies)
        {
            zombie.MoveSpeed = speed;
        }
    }

    public void ForceDestroyTowers()
    {
        this.towerMaker.ForceDestroyTowers();
    }

    /// <summary>
    /// Uses the helper whose target is set only by CreateRadiowaveSuperStar in this class, so that
    /// call must come first.
    /// </summary>
    public void TransformToRadiowaveSuperStar()
    {
        this.bossTransformHelper.TransformBoss(this);
    }

    public GameObject PlayWholeElectricFX(Vector3 targetFxPos)
    {
        GameObject obj = this.PlayFx(this.electricToWholeZombieFX, targetFxPos);
        // Parented under the boss's parent rather than the boss, so the effect is not placed in
        // the boss's hierarchy.
        obj.transform.SetParent(this.transform.parent);

        return obj;
    }

    GameObject PlayFx(FXDestroySelf targetFX, Vector3 targetFxPos)
    {
        GameObject go = GameObject.Instantiate(targetFX.gameObject);
        go.transform.position = targetFxPos;

        FXDestroySelf fxSelf = go.GetComponent<FXDestroySelf>();
        fxSelf.Play();

        return go;
    }

    public void PlayWholeElctricSoundFX()
    {
        this.soundSystem.Fx.Play(eSFXType.Battle, "Battle_Boss_ElectricToWholeZombie");
    }
}
