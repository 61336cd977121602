/*
 * Steers a zombie toward the closest monster. Every 0.75 s it retargets with a random offset and
 * sets its facing. Each step it eases the travel direction toward that facing and moves the
 * transform directly.
 */
using UnityEngine;

public class ZombieStateMove : FSMState
{
    #region Variables and Constructor
    private Zombie zom;
    private Monster targetMonster;

    private const float searchFreq = 0.75f;
    private float elapsedTime;

    private Vector2 moveDir;
    private float drunkenRange = 3.0f;
    private float speedBuff = 1f;
    private Vector2 moveForceApplyStageMove = Vector2.zero;

    public ZombieStateMove( Zombie _owner )
    {
        owner = _owner;
        zom = _owner;
    }
    #endregion


    public override void Enter()
    {
        // Starting at searchFreq makes the first Doing retarget immediately.
        elapsedTime = searchFreq;
        moveDir = zom.FaceDir;
        zom.Rb.velocity = Vector3.zero;

        zom.Animator.SetBool("IsMove", true);
        zom.Animator.speed = CommonResources.GetTotalSpeedBuff();
    }

    public override void Doing()
    {
        if( owner.CurrentState == ePawnState.Death )
            return;

        elapsedTime += Time.deltaTime;
        if( elapsedTime >= searchFreq )
        {
            elapsedTime = 0.0f;

            targetMonster = CommonResources.GetClosestMonster( zom.transform.position );
            // With no monster this step also skips moving, and the next search waits another 0.75
            // s.
            if( targetMonster == null )
                return;

            Vector2 targetPos = targetMonster.transform.position;
            Vector2 myPos = owner.transform.position;

            // The wobble grows with distance up to 4. At distance 6 the range is 3, so each axis
            // shifts by up to ±1.5.
            drunkenRange = Mathf.Min(4.0f, (targetPos-myPos).magnitude * 0.5f); 
            targetPos.x += ( Random.value - 0.5f ) * drunkenRange;
            targetPos.y += ( Random.value - 0.5f ) * drunkenRange;
            zom.SetFaceDir( (targetPos - myPos).normalized );
        }

        speedBuff = CommonResources.GetTotalSpeedBuff();
        // With dt 0.02 and buff 1 the blend factor is 0.4, so turns settle over a few steps.
        moveDir = Vector2.Lerp( moveDir, zom.FaceDir, Time.deltaTime * 20 * speedBuff );
        moveForceApplyStageMove.x = moveDir.x;
        moveForceApplyStageMove.y = moveDir.y;
        moveForceApplyStageMove.Normalize();

        Vector3 tempVector = moveForceApplyStageMove * Time.deltaTime * owner.MoveSpeed * speedBuff;
        // Converting to Vector2 drops z, so the position is written back with z 0.
        Vector2 targetPoint = owner.transform.position + tempVector;
        owner.transform.position = targetPoint;
    }

    public override void Exit()
    {
        zom.Animator.speed = CommonResources.GetTotalSpeedBuff();
    }
}
