/*
 * Base for animated units driven by a state machine. Each registered FSMState is entered, its
 * Doing runs every physics step from FixedUpdate, and it is exited on a switch. Every switch
 * broadcasts the new state, and animation-finish notices go out on a separate broadcaster, so
 * states can subscribe to both. Cancelers registered with RegistSubscribeCanceler run when the
 * object is destroyed.
 */
using UnityEngine;
using UnityEngine.Rendering;
using System;
using System.Collections.Generic;


public class Pawn : MonoBehaviour
{
    public Dictionary<ePawnState, FSMState> StateList = new Dictionary<ePawnState, FSMState>();

    private Broadcaster<ePawnState>.MIC onChangeStateMIC = new Broadcaster<ePawnState>.MIC();
    public Broadcaster<ePawnState> OnChangeState
    {
        get { return onChangeStateMIC.Broadcaster; }
    }

    private Broadcaster<ePawnState>.MIC onFinishAnimeMIC = new Broadcaster<ePawnState>.MIC();
    public Broadcaster<ePawnState> OnFinishAnimeState
    {
        get { return onFinishAnimeMIC.Broadcaster; }
    }
    public Animator Animator { get; set; }

    protected float stateDuration = 0.45f;
    public float StateDuration
    {
        get { return stateDuration; }
        set { stateDuration = value; }
    }

    private Transform bottomShadow;
    private const float backShadowDist = -0.05f;

    private Vector3 bottomPosAdjust = Vector3.zero;
    /// <summary>
    /// The offset from the BottomShadow child is cached on first read, so Initialize must have run.
    /// A pawn at (2,3,0) with its shadow at (2,2.5,-1) caches (0,0.5,0) and yields (2,2.5,0).
    /// </summary>
    public Vector3 BottomPos
    {
        get 
        {
            if (bottomPosAdjust == Vector3.zero)
            {
                bottomPosAdjust = transform.position - bottomShadow.transform.position;
                bottomPosAdjust.z = 0f;
            }
            return transform.position - bottomPosAdjust; 
        }
    }

    protected Dictionary<SpriteRenderer, SpriteRenderer> ShadowDic = new Dictionary<SpriteRenderer, SpriteRenderer>();

    private ePawnState currentState;
    public ePawnState CurrentState 
    { 
        get { return currentState; } 
    }

    protected eScene currentScene;

    protected float moveSpeed = 0.75f;
    public float MoveSpeed
    {
        get { return moveSpeed; }
        set { moveSpeed = value; }
    }

    protected float attackPower = 1.0f;
    public float AttackPower
    {
        get { return attackPower; }
    }

    protected int attackCount = 3;
    public int AttackCount
    {
        get { return attackCount; }
    }

    protected float boundRange;
    public float BoundRange
    {
        get { return boundRange; }
    }

    protected Vector3 faceDir;
    public Vector3 FaceDir
    {
        get { return faceDir; }
    }

    protected Vector3 pushDir;
    public Vector3 PushDir
    {
        get { return pushDir; }
    }

    private float pushDist = 2.0f;
    public float PushDist
    {
        get { return pushDist; }
    }



    protected virtual void Initialize()
    {
        bottomShadow = transform.Find("BottomShadow");

        Animator = gameObject.GetComponent<Animator>();
    }

    void FixedUpdate()
    {
        stateDoing();
    }

    /// <summary>
    /// Sets the starting state without calling Exit on the previous one and without the Death
    /// guard.
    /// </summary>
    public void InitializeState( ePawnState state )
    {
        currentState = state;
        StateList[currentState].Enter();
        onChangeStateMIC.Say(currentState);
        stateDoing = new Action(StateList[currentState].Doing);
    }


    #region State 컨트롤 및 Action 변경
    /// <summary>
    /// A no-op until a state is set, so FixedUpdate does nothing before initialisation.
    /// </summary>
    private Action stateDoing = () => { };

	/// <summary>
	/// Death is final unless forced. The old state exits, the new one enters, listeners hear the
	/// change, and only then does FixedUpdate run the new Doing. A state missing from StateList
	/// throws KeyNotFoundException.
	/// </summary>
	public void SetCurrentState (ePawnState state, bool forced = false){
		
        if( !forced && currentState == ePawnState.Death ){
			return;
		}
		
		StateList[currentState].Exit();
		currentState = state;
		StateList[currentState].Enter();
		onChangeStateMIC.Say(currentState);
        stateDoing = new Action(StateList[currentState].Doing);
	}
    
    protected List<Action> cancelSubscribeList = new List<Action>();
    public void RegistSubscribeCanceler(Action canceler)
    {
        cancelSubscribeList.Add(canceler);
    }


    public virtual void SetFaceDir( Vector3 _faceDir )
    {
        faceDir = _faceDir;

        // IsDown is set only for negative y, and IsRight for x of zero or more.
        if (faceDir.y >= 0)
        {
            Animator.SetBool("IsDown", false);
        }
        else
        {
            Animator.SetBool("IsDown", true);
        }

        if (faceDir.x >= 0)
        {
            Animator.SetBool("IsRight", true);
        }
        else
        {
            Animator.SetBool("IsRight", false);
        }
    }

    public virtual void OnFinishAniState(ePawnState _state)
    {
        onFinishAnimeMIC.Say(_state);
    }

    #endregion

    /// <summary>
    /// 애니, 이동속도
    /// </summary>
    public Action SetFreeze()
    {
        // Scales both speeds by 0.00001 and returns the inverse, so calling the returned action
        // once restores them: 0.75 becomes 0.0000075 and goes back. The animator stays frozen if
        // the pawn has died in the meantime.
        moveSpeed *= 0.00001f;
        Animator.speed *= 0.00001f;

        return () => { moveSpeed *= 100000; if( currentState != ePawnState.Death ) Animator.speed *= 100000; };
    }

    #region 리소스 관련
    /// <summary>
    /// Turns the pawn into a static display. Physics components are removed, sorting moves to the
    /// UI layer with its order raised by 1, or by 3 with addSortOrder, and the pawn faces
    /// down-right playing Idle.
    /// </summary>
    public virtual void SetIconMode( bool addSortOrder )
    {
        Initialize();
        gameObject.SetActive( true );

        Destroy( GetComponent<CircleCollider2D>() );
        Destroy( GetComponent<Rigidbody2D>() );
        GetComponent<SortingGroup>().sortingLayerName = "UI";
        GetComponent<SortingGroup>().sortingOrder += 1;
        if( addSortOrder )
        {
            GetComponent<SortingGroup>().sortingOrder += 2;
        }
        Animator = gameObject.GetComponent<Animator>();
        Animator.cullingMode = AnimatorCullingMode.CullUpdateTransforms;

        SetFaceDir( new Vector3( 1.0f, -1.0f, 0.0f ).normalized );
        Animator.Play( "Idle" );
    }

    /// <summary>
    /// Runs every canceler collected by RegistSubscribeCanceler.
    /// </summary>
    void OnDestroy()
    {
        foreach (var canceler in cancelSubscribeList)
        {
            canceler();
        }
    }
    #endregion
}
