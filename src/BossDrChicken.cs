/*
 * Runs a boss fight in two phases, with each boss state built by createBossState. The boss starts
 * invincible inside a ring of wire fences built by CreateWireFenceFromFirstPhase. When any of the
 * four inner fences dies, DestroyPhase1LastFence cancels the other three subscriptions and kills
 * every non-boss monster. It then pushes zombies back and, 0.7 seconds later, spawns 18 small
 * fences and makes the boss damageable and moving. HP is reduced through SetDamage, and on
 * entering Death the boss again kills every non-boss monster.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UniRx;

public class BossDrChicken : Monster {
    public enum MoveType {
        /// <summary>
        /// Idle is an alias of NoMoveFaceDirChange; both have the value 0.
        /// </summary>
        NoMoveFaceDirChange = 0,
        Idle = NoMoveFaceDirChange,
        RunTop = 1,
        RunLeft = 2,
        RunRight = 3
    }

    /// <summary>
    /// Read in setBossInfo; its radius places the inner fences, and it is switched off while
    /// zombies are pushed.
    /// </summary>
    private CircleCollider2D bossCollider;
    /// <summary>
    /// Holds the cancel actions of the four inner fence death subscriptions. It is emptied the
    /// first time any of them fires.
    /// </summary>
    private List<System.Action> fenceCanclerList;

    private Broadcaster.MIC onEnterDeathStateMIC = new Broadcaster.MIC();
    /// <summary>
    /// Stays true until the delayed step in DestroyPhase1LastFence clears it, so SetDamage ignores
    /// every hit before then.
    /// </summary>
    private bool isInvincibleState = true;

    public MoveType MovePhase { get; set; }

    public Broadcaster OnEnterDeathState { get { return onEnterDeathStateMIC.Broadcaster; } }

    /// <summary>
    /// Registers one FSM state per listed pawn state; createBossState builds each of them.
    /// </summary>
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
        // Sized for the four inner fences whose cancelers are stored in
        // CreateWireFenceFromFirstPhase.
        fenceCanclerList = new List<System.Action>( 4 );

        bossCollider = gameObject.GetComponent<CircleCollider2D>();
        MovePhase = MoveType.NoMoveFaceDirChange;

        // Clears the remaining fences and other non-boss monsters once the Death state raises this
        // broadcaster.
        OnEnterDeathState.SubscribeOnce( onBossDeath );
    }

    public override void bossStageAlertFinish() {
        // The duration is set before the switch so the Idle state can use it.
        base.StateDuration = 0.33f;
        SetCurrentState( ePawnState.Idle);
    }

    private FSMState createBossState( ePawnState state ) {
        FSMState ret = null;

        switch(state) {
            case ePawnState.Idle:
                ret = new MonsterStateIdle( this );
                break;

            case ePawnState.Spawn:
                ret = new MonsterStateSpawn( this, eMonsterSpawnType.BossDrChicken );
                break;

            case ePawnState.Move:
                ret = new MonsterStateMove( this, eMonsterMoveType.BossDrChicken );
                break;

            case ePawnState.Getaway:
                ret = new MonsterStateGetaway( this, eMonsterGetawayType.BossDrChicken );
                break;

            case ePawnState.Death:
                // The death state gets the MIC so entering it raises OnEnterDeathState.
                ret = new MonsterStateDeath( this, eMonsterDeathType.BossDrChicken, onEnterDeathStateMIC );
                break;
        }

        // Any state not handled above yields null; createMonsterStates only asks for the five
        // handled ones.
        return ret;
    }

    /// <summary>
    /// Guards run in order: dead, invincible, then trait damage while running to the top, which is
    /// ignored. If none applies, HP drops by the full damage and the bar is set to HP times HPTic,
    /// floored at 0. For example, with HPTic 0.01, HP 40 minus 50 shows 0 and the boss enters
    /// Death.
    /// </summary>
    public override void SetDamage( float damage, bool isCri, Vector3 hitPos, Zombie attackZombie = null, bool isTrait = false ) {
        if(CurrentState == ePawnState.Death) {
            return;
        }

        if(isInvincibleState) {
            return;
        }

        if(isTrait && MovePhase == MoveType.RunTop) {
            return;
        }

        AttackedZombie = attackZombie;
        currentHP -= damage;

        HPBar.Value = currentHP > 0 ? currentHP * HPTic : 0;
        // Unit direction from the hit point toward the boss.
        pushDir = (transform.position - hitPos).normalized;

        // A critical hit gets the critical popup even if it is also trait damage.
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

        // A surviving boss flees and plays the Damage trigger; otherwise it dies.
        if(currentHP > 0) {
            SetCurrentState( ePawnState.Getaway );
            Animator.SetTrigger( "Damage" );
        } else if(currentHP <= 0) {
            SetCurrentState( ePawnState.Death );
        }
    }

    /// <summary>
    /// Centres the layout on the play area rather than on the boss transform. The 3042 and 3043
    /// fences sit a quarter of the 3041 fence's box width from the centre; a box 8 wide gives 2.
    /// The 3044 and 3045 fences sit one boss collider radius away. The fences above and below the
    /// centre are placed at x 0.
    /// </summary>
    public void CreateWireFenceFromFirstPhase() {
        Vector2 bossPos = CommonResources.PlayCenter;
        float bossRadius = bossCollider.radius;

        var fence = createWireFence( 3041, bossPos, base.transform.parent );
        var fenceCollider = fence.gameObject.GetComponent<BoxCollider2D>();
        float radius = fenceCollider.size.x * 0.5f * 0.5f;

        createWireFence( 3042, new Vector3( 0, bossPos.y - radius, 0 ), base.transform.parent );
        createWireFence( 3042, new Vector3( 0, bossPos.y + radius, 0 ), base.transform.parent );
        createWireFence( 3043, new Vector3( bossPos.x - radius, bossPos.y, 0 ), base.transform.parent );
        createWireFence( 3043, new Vector3( bossPos.x + radius, bossPos.y, 0 ), base.transform.parent );

        // These four must come back as BossStaffWireFence, because the cast in createWireFence
        // gives null for any other type.
        BossStaffWireFence fence_2t = createWireFence( 3044, new Vector3( 0, bossPos.y - bossRadius, 0 ), base.transform.parent );
        BossStaffWireFence fence_2b = createWireFence( 3044, new Vector3( 0, bossPos.y + bossRadius, 0 ), base.transform.parent );
        BossStaffWireFence fence_2l = createWireFence( 3045, new Vector3( bossPos.x - bossRadius, bossPos.y, 0 ), base.transform.parent );
        BossStaffWireFence fence_2r = createWireFence( 3045, new Vector3( bossPos.x + bossRadius, bossPos.y, 0 ), base.transform.parent );

        // Any of the four can start phase two; the stored cancelers let the first one unsubscribe
        // the rest.
        var canceler_2t = fence_2t.OnEnterDeathState.SubscribeOnce( DestroyPhase1LastFence );
        var canceler_2b = fence_2b.OnEnterDeathState.SubscribeOnce( DestroyPhase1LastFence );
        var canceler_2l = fence_2l.OnEnterDeathState.SubscribeOnce( DestroyPhase1LastFence );
        var canceler_2r = fence_2r.OnEnterDeathState.SubscribeOnce( DestroyPhase1LastFence );

        fenceCanclerList.Add( canceler_2t );
        fenceCanclerList.Add( canceler_2b );
        fenceCanclerList.Add(canceler_2l);
        fenceCanclerList.Add( canceler_2r );
    }

    public void SetEnabledCollider(bool isEnable) {
        bossCollider.enabled = isEnable;
    }

    /// <summary>
    /// Phase-two transition. Its steps are: cancel subscriptions, block other actions through
    /// isBossActing, clear monsters, push zombies, and wait 0.7 seconds. Only after that wait does
    /// it restore the boss.
    /// </summary>
    public void DestroyPhase1LastFence() {
        // The empty check makes this run once even though four fences can call it.
        if(fenceCanclerList.Count == 0) {
            return;
        }

        foreach(System.Action canceler in fenceCanclerList) {
            canceler.Invoke();
        }

        fenceCanclerList.Clear();

        // Stays true until the delayed callback sets it back to false.
        CommonResources.isBossActing = true;

        // The collider is off during the push and switched back on in the callback below.
        SetEnabledCollider( false );
        // Kills the remaining large fences along with every other non-boss monster.
        DestroyToExistsWireFence();
        PushAllZombiesToLaunchArea();
        PlayPushZombieFX();

        App.Instance.Sound.Fx.Play( eSFXType.Battle, "Battle_Boss_PushZombie", 0f, false );

        // The callback runs when the 0.7 second coroutine finishes.
        Observable.FromCoroutine( justSpendTime ).Subscribe(_ => {
            CreateSmallFences();
            App.Instance.Sound.Fx.Play( eSFXType.Battle, "Battle_Monster_Summons_Spawn", 0f, false );

            MovePhase = MoveType.RunTop;
            // Damage is only accepted from here on, and from this point trait damage is also
            // ignored while MovePhase is RunTop.
            isInvincibleState = false;

            SetEnabledCollider( true );

            CommonResources.isBossActing = false;
            SetCurrentState( ePawnState.Move );
        });
    }

    private void onBossDeath() {
        DestroyToExistsWireFence();
    }

    public void PlayPushZombieFX() {
        App.Instance.BattleDmgFX.PopBattleObj( base.transform.position );
    }

    /// <summary>
    /// Puts every monster whose ID is not a boss ID into Death, not only fences. Walking from the
    /// end keeps the remaining indices valid if a dying monster leaves the list.
    /// </summary>
    public void DestroyToExistsWireFence() {
        for(int i = CommonResources.CurrentMonsters.Count - 1; i >= 0; i--) {
            Monster monster = CommonResources.CurrentMonsters[i];

            if(CommonResources.IsBossID( monster.MonsterID )) {
                continue;
            }

            if(monster.CurrentState != ePawnState.Death) {
                monster.SetCurrentState( ePawnState.Death );
            }
        }
    }

    /// <summary>
    /// A zombie in Launch is first set to Roll. Then every zombie not in Death or None, including
    /// one just set to Roll, goes Idle and is pushed to 35 units below where it stands.
    /// </summary>
    public void PushAllZombiesToLaunchArea() {
        for(int i = 0; i < CommonResources.CurrentZombie.Count; i++) {
            Zombie zombie = CommonResources.CurrentZombie[i];

            if(zombie.CurrentState == ePawnState.Launch) {
                zombie.SetCurrentState( ePawnState.Roll );
            }

            if(zombie.CurrentState != ePawnState.Death && zombie.CurrentState != ePawnState.None) {
                zombie.SetCurrentState( ePawnState.Idle );
                zombie.pushZombieToScreenBottom( zombie.transform.position + Vector3.down * 35 );
            }
        }
    }

    /// <summary>
    /// Spawns a summoned monster under the given parent, sets it Idle, places it and registers it
    /// in CurrentMonsters. It returns null if the monster is not a BossStaffWireFence.
    /// </summary>
    private BossStaffWireFence createWireFence( int fenceId, Vector3 targetPos, Transform parent ) {
        var monster = CommonResources.CreateSummonsMonster( fenceId, parent );
        monster.InitializeState( ePawnState.Idle);
        monster.transform.position = targetPos;
        CommonResources.CurrentMonsters.Add( monster );

        return monster as BossStaffWireFence;
    }

    /// <summary>
    /// Places 18 fences with ID 3046 at fixed world positions, each registered in CurrentMonsters
    /// with a spawn effect.
    /// </summary>
    public void CreateSmallFences() {
        List<Vector2> pos_list = new List<Vector2>( 18 ) {
            new Vector2(-2.8f, 9.3f),
            new Vector2(-1f, 9.3f),
            new Vector2(1f, 9.3f),
            new Vector2(2.8f, 9.3f),
            new Vector2(-1.9f, 8),
            new Vector2(0, 8f),
            new Vector2(1.9f, 8f),
            new Vector2(-3.2f, 6.95f),
            new Vector2(-1.2f, 6.95f),
            new Vector2(1.2f, 6.95f),
            new Vector2(3.2f, 6.95f),
            new Vector2(-1.72f, 6.05f),
            new Vector2(1.72f, 6.05f),
            new Vector2(0, 5.4f),
            new Vector2(-2.8f, 5.08f),
            new Vector2(2.8f, 5.08f),
            new Vector2(-0.9f, 4.31f),
            new Vector2(0.9f, 4.31f)
        };

        foreach(Vector2 pos in pos_list) {
            var monster = CommonResources.CreateSummonsMonster( 3046, base.transform.parent );
            monster.InitializeState( ePawnState.Idle );
            monster.transform.position = pos;

            PlayCreateSmallFenceFX( pos );
            CommonResources.CurrentMonsters.Add( monster );
        }
    }

    public void PlayCreateSmallFenceFX( Vector3 effectPos ) {
        var pre = App.Instance.FXElements.BossSummonsMonsterFX;
        // Plays on a fresh copy of the prefab, never on the shared prefab itself.
        var go = GameObject.Instantiate( pre.gameObject );
        go.transform.position = effectPos;

        var effect = go.GetComponent<FXDestroySelf>();
        effect.Play();
    }

    /// <summary>
    /// Only provides the 0.7 second delay that DestroyPhase1LastFence waits on.
    /// </summary>
    private IEnumerator justSpendTime() {
        yield return new WaitForSeconds( 0.7f );
    }
}
