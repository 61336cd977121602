/*
 * Runs a boss that fills the play area with a grid of summoned minions and clears them when it
 * dies. setBossInfo sets up four HP phases at 0.8, 0.6, 0.4 and 0.2 of max HP, caches the summon
 * effect and sound system, and subscribes OnBossDeath to the Death state's broadcaster.
 * createMonsterInGridLayout uses those cached effects to spawn the grid, and OnBossDeath puts
 * every non-boss monster into Death.
 */
using System.Collections.Generic;
using UnityEngine;

public class BossDustFlower : Monster {
    private FXDestroySelf summonsMonsterFX;
    private SoundSystem soundSystem;

    public BossBasicPhaseManager PhaseMgr { get; private set; }

    /// <summary>
    /// Passed to the Death state, which raises OnEnterDeathState through it.
    /// </summary>
    private Broadcaster.MIC onEnterDeathStateMIC = new Broadcaster.MIC();
    public Broadcaster OnEnterDeathState { get { return onEnterDeathStateMIC.Broadcaster; } }

    protected override void createMonsterStates() {
        List<ePawnState> stateList = new List<ePawnState>() {
            ePawnState.Spawn,
            ePawnState.Move,
            ePawnState.Idle,
            ePawnState.Getaway,
            ePawnState.Death
        };

        foreach(ePawnState state in stateList) {
            StateList.Add(state, createBossState(state));
        }
    }

    protected override void setHpBarPosition() {
    }

    protected override void setBossInfo() {
        // Read here, so MaxHP must be set before setBossInfo runs.
        float maxHp = this.MaxHP;

        PhaseMgr = new BossBasicPhaseManager (
            new BossBasicPhase( 0.8f, maxHp ),
            new BossBasicPhase( 0.6f, maxHp ),
            new BossBasicPhase( 0.4f, maxHp ),
            new BossBasicPhase( 0.2f, maxHp )
        );

        summonsMonsterFX = App.Instance.FXElements.BossSummonsMonsterFX;
        soundSystem = App.Instance.Sound;

        OnEnterDeathState.SubscribeOnce( OnBossDeath );
    }

    /// <summary>
    /// Sets every monster in CurrentMonsters to Idle with a 0.33 duration, not just the boss,
    /// including minions already summoned.
    /// </summary>
    public override void bossStageAlertFinish() {
        foreach(Monster mon in CommonResources.CurrentMonsters) {
            mon.StateDuration = 0.33f;
            mon.SetCurrentState( ePawnState.Idle );
        }
    }

    private FSMState createBossState( ePawnState state ) {
        FSMState ret = null;

        switch(state) {
            case ePawnState.Idle:
                ret = new MonsterStateIdle( this );
                break;

            case ePawnState.Death:
                ret = new MonsterStateDeath( this, eMonsterDeathType.BossDustFlower, onEnterDeathStateMIC);
                break;

            case ePawnState.Spawn:
                ret = new MonsterStateSpawn( this, eMonsterSpawnType.DustFlower );
                break;

            case ePawnState.Move:
                ret = new MonsterStateMove( this, eMonsterMoveType.Normal );
                break;

            case ePawnState.Getaway:
                ret = new MonsterStateGetaway( this, eMonsterGetawayType.BossDustFlower );
                break;
        }

        // Any state other than the five above yields null.
        return ret;
    }

    /// <summary>
    /// Lays 5 rows of 9 minions with ID 3101 around the play centre and leaves the middle cell
    /// empty, 44 minions in all. Columns are one collider radius apart and rows two radii apart,
    /// starting 4 radii left of and below the centre. With radius 1 and centre (0, 5), x runs from
    /// -4 to 4 and y from 1 to 9, and (0, 5) is skipped. The sound plays once per call and the
    /// effect once per minion, only when enableFX is set.
    /// </summary>
    public void createMonsterInGridLayout( float stateDuration, bool enableFX = false) {
        if(enableFX) {
            PlaySummonsMonsterSoundFX();
        }

        var coll = gameObject.GetComponent<CircleCollider2D>();
        float radius = coll.radius;

        Vector2 bossPos = CommonResources.PlayCenter;
        float baseX = bossPos.x - radius * 2 * 2;
        float baseY = bossPos.y - radius * 2 * 2;
        float addX = radius;
        float x = baseX, y = baseY;

        for(int indexY = 0; indexY < 5; indexY++) {
            for(int indexX = 0; indexX < 9; indexX++) {
                // This cell lands exactly on the play centre: baseX plus 4 radii, and baseY plus 2
                // rows of 2 radii.
                if(indexY == 2 && indexX == 4) {
                    x += addX;
                    continue;
                }

                var createdMon = CommonResources.CreateSummonsMonster( 3101, base.transform.parent );
                createdMon.InitializeState( ePawnState.Idle);

                Vector3 targetPos = new Vector3( x, y );
                createdMon.transform.position = targetPos;
                createdMon.StateDuration = stateDuration;

                if(enableFX) {
                    PlaySummonsFX( targetPos );
                }

                CommonResources.CurrentMonsters.Add( createdMon );
                x += addX;
            }

            // Returns to the first column and moves up one row.
            x = baseX;
            y += addX * 2;
        }
    }

    /// <summary>
    /// Walks backward so indices stay valid if a dying monster leaves the list; boss IDs are
    /// skipped.
    /// </summary>
    public void OnBossDeath() {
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

    public void PlaySummonsFX( Vector3 targetFxPos ) {
        // Copies the cached prefab so each effect destroys only its own instance.
        GameObject effect = GameObject.Instantiate( summonsMonsterFX.gameObject );
        effect.transform.position = targetFxPos;

        FXDestroySelf destroySelf = effect.GetComponent<FXDestroySelf>();
        destroySelf.Play();
    }

    private void PlaySummonsMonsterSoundFX() {
        soundSystem.Fx.Play( eSFXType.Battle, "Battle_Boss_FreezeToZombie", 0f, false );
    }
}
