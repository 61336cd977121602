/*
 * Holds two zombie states. Roll spins a pushed zombie while its rigidbody velocity decays and
 * wakes it once it is nearly still. Spawn shows the zombie upright and idle at the current speed
 * buff.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class ZombieStateRoll : FSMState
{
    #region Variables and Constructor
    private Zombie zom;
    private float recoverRotSpeed = 0.5f;
    private float wakeupSpeed = 0.1f;
    private float breakForce = 1.0f;

    public ZombieStateRoll( Zombie _owner )
    {
        owner = _owner;
        zom = _owner;
    }
    #endregion


    public override void Enter()
    {
        owner.GetComponent<SortingGroup>().sortingLayerName = "Default";
        owner.Animator.Play("Roll");

        zom.transform.rotation = Quaternion.Euler( 0f, 0f, 0f );
        // Each roll gets its own damping between 2 and 4.
        breakForce = Random.value * 2.0f + 2.0f;
    }

    public override void Doing()
    {
        if( zom.CurrentState == ePawnState.Death )
            return;

        Vector3 tempV = owner.transform.position;
        // Doing runs in FixedUpdate, where Time.deltaTime is the fixed step. The zombie drifts
        // down at three quarters of stage speed.
        tempV.y -= CommonResources.StageSpeed * 0.75f * Time.deltaTime;
        owner.transform.position = tempV;

        // Velocity loses dt * breakForce * buff of itself per step. With dt 0.02, breakForce 3 and
        // buff 1, that is 6% per step.
        zom.Rb.velocity = zom.Rb.velocity - ( zom.Rb.velocity * Time.deltaTime * breakForce * CommonResources.GetTotalSpeedBuff() );

        float rotatePower = 400;
        if( zom.Rb.velocity.magnitude >= recoverRotSpeed )
        {
            float tempRotValue = zom.Rb.velocity.magnitude * rotatePower;
            tempRotValue *= Time.deltaTime;
            zom.transform.Rotate( Vector3.forward, tempRotValue );
        }
        else
        {
            // Below speed 0.5 the zombie eases upright, and it turns slower the closer its speed
            // is to 0.5. Speed 0.3 with dt 0.02 gives a slerp factor of 0.4.
            float rotateResult = ( recoverRotSpeed - zom.Rb.velocity.magnitude ) * rotatePower * 0.25f;
            rotateResult *= Time.deltaTime;
            zom.transform.rotation = Quaternion.Slerp( zom.transform.rotation, Quaternion.Euler( 0f, 0f, 0f ), rotateResult ); 
        }

        // At or below 0.1 the roll ends in Wakeup.
        if( zom.Rb.velocity.magnitude <= wakeupSpeed )
        {
            zom.Rb.velocity = Vector2.zero;
            zom.SetCurrentState( ePawnState.Wakeup );
        }
    }

    public override void Exit()
    {
        zom.Rb.velocity = Vector2.zero;
        zom.transform.rotation = Quaternion.Euler( 0f, 0f, 0f );
    }
}


public class ZombieStateSpawn : FSMState
{
    #region Constructor
    public ZombieStateSpawn( Pawn _owner )
    {
        owner = _owner;
    }
    #endregion


    public override void Enter()
    {
        owner.GetComponent<SortingGroup>().sortingLayerName = "UI";

        owner.transform.rotation = Quaternion.Euler( 0f, 0f, 0f );
        owner.SetFaceDir( new Vector3( 1.0f, -1.0f, 0.0f ).normalized );
        owner.gameObject.SetActive( true );

        owner.Animator.SetBool( "Alive", true );
        owner.Animator.Play( "Idle" );
        owner.Animator.speed = CommonResources.GetTotalSpeedBuff();
    }

    /// <summary>
    /// Nothing happens here; another caller must change the state.
    /// </summary>
    public override void Doing()
    {
    }

    public override void Exit()
    {
        owner.Animator.speed = CommonResources.GetTotalSpeedBuff();
    }
}
