/*
 * Represents an enemy in battle. SetMonsterStatus loads stats from a MonsterStatus, spawns an HP
 * gauge and an optional shield gauge under the object, and registers the state objects that the
 * Pawn base runs each physics step. Damage arrives through SetDamage, InstantDeath or
 * InfectionDotDamage. Each lowers shield or HP, refreshes the gauges as fractions through the
 * cached reciprocals, shows a popup and moves the state machine on. SetMonsterFirmUpStatue
 * rescales the stats afterward, and subclasses adjust states, bar placement and boss setup through
 * the virtual hooks.
 */
using UnityEngine;
using System.Collections.Generic;

public class Monster : Pawn
{
    /// <summary>
    /// Debug targets read only by OnDrawGizmos; nothing in this class writes them.
    /// </summary>
    [HideInInspector] public Vector3 DEBUG_targetPosByDrawLine;
    [HideInInspector] public List<BattleFieldRegion> DEBUG_regionListByDrawLine;

    #region Variables and Constructor
    protected float maxHP;
    private float maxShield;

    public int MonsterID { get; set; }
    private long killReward;
    public long KillReward { get { return killReward; } }

    public UIHPBar HPBar { get; set; }
    public UIHPBar ShHPBar { get; set; }

    protected float currentHP;
    public float CurrentHP
    {
        get { return currentHP; }
        set { currentHP = value; }
    }

    public float MaxHP
    {
        get { return maxHP; }
        set { maxHP = value; }
    }

    private float currentShHP;
    public float CurrentShHP
    {
        get { return currentShHP; }
        set { currentShHP = value; }
    }
    public float MaxShHp
    {
        get { return maxShield; }
        set { maxShield = value; }
    }

    /// <summary>
    /// Reciprocal of maxHP, so currentHP * hpTic is the gauge fill. With maxHP 200, hpTic is 0.005
    /// and 150 HP fills 0.75.
    /// </summary>
    private float hpTic;
    protected float HPTic
    {
        get { return hpTic; }
    }

    private float shHpTic;
    protected float SHHPTic
    {
        get { return shHpTic; }
    }

    public Zombie AttackedZombie { get; set; }

    private App App;

    private void Awake()
    {
        App = App.Instance;
    }



    #endregion



    #region 물리 방향 푸시
    /// <summary>
    /// The direction runs from this monster to the zombie and is scaled to force. A monster at
    /// (0,0) and a zombie at (3,4) give (0.6,0.8) * 25 = (15,20), which is handed to the zombie
    /// together with the noDamage flag.
    /// </summary>
    public virtual void PushZombieToWall(Zombie targetZombie, bool noDamage = false, float force = 25f)
    {
        Vector3 force2 = targetZombie.transform.position - base.transform.position;
        force2 = force2.normalized * force;
        targetZombie.pushZombie(force2, noDamage);
    }

    public void RedhoodPushZombieToWall(Zombie targetZombie, float force = 50f, float breakForce = 5f, bool noDamage = false)
    {
        Vector3 force2 = targetZombie.transform.position - base.transform.position;
        force2 = force2.normalized * force;
        targetZombie.PushSlowZombie(force2, breakForce, noDamage);
    }
    #endregion

    #region 오버라이드
    protected override void Initialize()
    {
        base.Initialize();
    }
    #endregion



    #region 몬스터 변이
    /// <summary>
    /// Must run before any damage call, because it creates the gauges and states that SetDamage and
    /// the state machine use. createMonsterStates adds with Dictionary.Add, so a second call on the
    /// same instance throws on the duplicate keys.
    /// </summary>
    public void SetMonsterStatus(MonsterStatus status)
    {
        Initialize();

        MonsterID = status.ID;

        maxHP = status.MaxHP;
        maxShield = status.MaxShield;
        killReward = status.Reward;
        hpTic = 1.0f / maxHP;
        // With maxShield 0 this is infinite, but no shield bar is made, and SetDamage reads it
        // only while shield is above zero.
        shHpTic = 1.0f / maxShield;
        currentHP = maxHP;
        currentShHP = maxShield;

        // The shared gauge prefab is cloned. The HP bar sits 0.33 below BottomPos and 0.10 further
        // in z, so BottomPos (1,2,0) gives (1,1.67,0.1).
        UIHPBar UIObj = App.FXElements.Gauge;
        GameObject objOfHP = Instantiate(UIObj.gameObject);
        objOfHP.transform.parent = transform;
        Vector3 pos = BottomPos;
        pos.y -= 0.33f;
        pos.z += 0.10f;
        objOfHP.transform.position = pos;
        HPBar = objOfHP.GetComponent<UIHPBar>();
        // Battle makes SetFaceDir flip the gauges; SetIconMode switches this to Lobby.
        currentScene = eScene.Battle;

        if (maxShield > 0f)
        {
            GameObject objOfShHP = Instantiate(UIObj.gameObject);
            objOfShHP.transform.parent = transform;
            Vector3 shPos = pos;
            // The shield bar stacks 0.112725 above the HP bar and is tinted blue to tell the two
            // apart.
            shPos.y += 0.112725f;
            objOfShHP.transform.position = shPos;
            ShHPBar = objOfShHP.GetComponent<UIHPBar>();
            ShHPBar.GaugeColor = new Color(45f / 255f, 150f / 255f, 184f / 255f);
        }

        createMonsterStates();

        setHpBarPosition();
    }
    /// <summary>
    /// Expects the ReduceMonHP key; a missing key throws. Both bars refill to the scaled maximum,
    /// so calling it mid-fight heals. A boss's HP phases are set up from the scaled maximum.
    /// </summary>
    public void SetMonsterFirmUpStatue(Dictionary<eBattleStatus, float> firmUpDic)
    {
        float reduceMonHP = firmUpDic[eBattleStatus.ReduceMonHP];

        // Scales in place, so repeated calls compound: maxHP 200 with factor 0.8 becomes 160, then
        // 128.
        maxHP = maxHP * reduceMonHP;
        maxShield = maxShield * reduceMonHP;

        hpTic = 1.0f / maxHP;
        shHpTic = 1.0f / maxShield;

        currentHP = maxHP;
        currentShHP = maxShield;

        setBossInfo();
    }
    #endregion



    #region Damage
    /// <summary>
    /// Shield absorbs the whole hit while any remains, and damage beyond the remaining shield is
    /// not carried into HP. A 50 hit on 20 shield leaves HP untouched and shield at -30, which
    /// shows as an empty bar.
    /// </summary>
    public virtual void SetDamage(float damage, bool isCri, Vector3 hitPos, Zombie attackZombie = null, bool isTrait = false)
    {
        if (CurrentState == ePawnState.Death)
            return;

        AttackedZombie = attackZombie;

        if (currentShHP > 0)
        {
            currentShHP -= damage;
            ShHPBar.Value = currentShHP > 0 ? currentShHP * shHpTic : 0.0f;
        }
        else
        {
            currentHP -= damage;
            HPBar.Value = currentHP > 0 ? currentHP * hpTic : 0.0f;
        }


        // Points from the hit position toward the monster and is exposed through PushDir.
        pushDir = ( transform.position - hitPos ).normalized;
        if (isCri) // 크리티컬
            App.ShowCriDmgPopMsg( damage, hitPos );
        else if (!isTrait)
            App.ShowDmgPopMsg( damage, hitPos );
        else
            App.ShowTraitDmgPopMsg( damage, hitPos );

        App.Instance.BattleDmgFX.PopBattleObj(hitPos);

        // Only HP decides the outcome, so a hit that lowers only shield still sends the monster to
        // Getaway and plays Damage.
        if( currentHP > 0 )
        {
            SetCurrentState( ePawnState.Getaway );
            Animator.SetTrigger( "Damage" );
        }
        else if( currentHP <= 0 )
        {
            SetCurrentState( ePawnState.Death );
        }
    }

    /// <summary>
    /// Sets HP to zero without touching shield. The Death check stops a second call from repeating
    /// the popup or the transition.
    /// </summary>
    public void InstantDeath(bool byTrait = false)
    {
        if (CurrentState == ePawnState.Death)
            return;

        currentHP = 0;
        HPBar.Value = 0;

        if (byTrait)
        {
            Vector2 pos = transform.position;
            pos.y += 1.5f;
            App.ShowPopMsg("Bye Bye", eString.Reward, new Color(221f / 255f, 60f / 255f, 60f / 255f), pos, UIPopupMsgElement.eMoveType.Up, 0.4f, 0.3f);
        }
        SetCurrentState(ePawnState.Death);
    }

    /// <summary>
    /// Hits HP directly, ignoring any shield, and unlike SetDamage does not switch to Getaway. The
    /// popup shows the damage truncated to a whole number, so 12.9 appears as 12.
    /// </summary>
    public void InfectionDotDamage( float ticDamage )
    {
        if( CurrentState == ePawnState.Death )
            return;

        currentHP -= ticDamage;
        HPBar.Value = currentHP > 0 ? currentHP * hpTic : 0.0f;
        App.ShowPopMsg( App.Lang.Unit( (long)ticDamage ), eString.Upgrade_Status_10, new Color( 98f/255, 225f/255, 88f/255 ), transform.position, UIPopupMsgElement.eMoveType.Up, 0.3f, 0.7f );

        if( currentHP > 0 )
        {
            Animator.SetTrigger( "Damage" );
        }
        else if( currentHP <= 0 )
        {
            SetCurrentState( ePawnState.Death );
        }
    }
    #endregion



    #region Resource, Tool 등..
    /// <summary>
    /// Only Ready acts. The monster is reactivated and put straight into Spawn through
    /// InitializeState, which skips the previous state's Exit.
    /// </summary>
    public virtual void OnStageChange(eStageState _stageState)
    {
        if (_stageState == eStageState.Ready)
        {
            gameObject.SetActive(true);
            InitializeState(ePawnState.Spawn);
        }
    }

    public override void SetIconMode( bool addSortOrder )
    {
        base.SetIconMode( addSortOrder );
        currentScene = eScene.Lobby;

        // Collider 제거.
        BoxCollider2D[] boxes = GetComponentsInChildren<BoxCollider2D>();
        if( boxes != null )
        {
            for( int i = 0; i < boxes.Length; i++ )
            {
                Destroy( boxes[i] );
            }
        }
    }

    /// <summary>
    /// On top of the base animator flags, the gauge scale follows facing: x above zero keeps scale
    /// 1, and zero or negative mirrors x to -1.
    /// </summary>
    public override void SetFaceDir( Vector3 _faceDir )
    {
        base.SetFaceDir( _faceDir );
        if (currentScene != eScene.Battle)
            return;

        Vector3 scale = new Vector3( 1.0f, 1.0f, 1.0f );

        if (_faceDir.x > 0)
        {
            HPBar.transform.localScale = scale;
            if (ShHPBar != null)
                ShHPBar.transform.localScale = scale;
        }
        else
        {
            scale.x = -1;
            HPBar.transform.localScale = scale;
            if (ShHPBar != null)
                ShHPBar.transform.localScale = scale;
        }
    }

    protected virtual void createMonsterStates()
    {
        StateList.Add(ePawnState.Spawn, new MonsterStateSpawn(this));
        StateList.Add(ePawnState.Move, new MonsterStateMove(this));
        StateList.Add(ePawnState.Idle, new MonsterStateIdle(this));
        StateList.Add(ePawnState.Getaway, new MonsterStateGetaway(this));
        StateList.Add(ePawnState.Death, new MonsterStateDeath(this));
    }

    /// <summary>
    /// Empty hooks for subclasses: bar placement runs at the end of SetMonsterStatus, and boss data
    /// runs after stat scaling.
    /// </summary>
    protected virtual void setHpBarPosition()
    {
    }
    protected virtual void setBossInfo()
    {
    }
    public virtual void bossStageAlertFinish()
    {

    }       
    #endregion



    #region 기즈모
    /// <summary>
    /// Draws a red wire circle at the collider radius, a line to DEBUG_targetPosByDrawLine, and
    /// each region's rectangle from its min and max corners. It returns early without a
    /// CircleCollider2D and also writes boundRange from the radius.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;

        var temp = GetComponent<CircleCollider2D>();
        if (temp == null)
            return;

        boundRange = temp.radius;

        Gizmos.DrawWireSphere(transform.position, boundRange);
        var temp2 = GetComponent<CircleCollider2D>();
        if (temp2 != null)
        {
            boundRange = temp2.radius;
            Gizmos.DrawWireSphere(transform.position, boundRange);
        }

        Gizmos.DrawLine(transform.position, DEBUG_targetPosByDrawLine);

        if (DEBUG_regionListByDrawLine != null && DEBUG_regionListByDrawLine.Count > 0)
            for (int i = 0; i < DEBUG_regionListByDrawLine.Count; i++)
            {
                BattleFieldRegion region = DEBUG_regionListByDrawLine[i];
                Gizmos.DrawLine(new Vector3(region.MinX, region.MinY), new Vector3(region.MaxX, region.MinY));
                Gizmos.DrawLine(new Vector3(region.MinX, region.MinY), new Vector3(region.MinX, region.MaxY));
                Gizmos.DrawLine(new Vector3(region.MinX, region.MaxY), new Vector3(region.MaxX, region.MaxY));
                Gizmos.DrawLine(new Vector3(region.MaxX, region.MinY), new Vector3(region.MaxX, region.MaxY));
            }
    }
    #endregion
}
