/*
 * Stage-close freezes a zombie by zeroing its velocity and disabling its collider, and its Exit
 * restores neither. Wakeup plays the WakeUp animation while the zombie drifts with the stage, then
 * moves it to Move when that animation reports finishing.
 */
using UnityEngine;

public class ZombieStateStageClose : FSMState
{
    #region Variables and Constructor
    private Zombie zom;

    public ZombieStateStageClose( Zombie _owner )
    {
        owner = _owner;
        zom = _owner;
    }
    #endregion


    public override void Enter()
    {
        zom.Rb.velocity = Vector3.zero;
        zom.ZomCollider.enabled = false;
    }

    public override void Doing()
    {
    }

    public override void Exit()
    {
    }
}

public class ZombieStateWakeup : FSMState
{
    #region Variables and Constructor
    private Zombie zom;
    private System.Action canceler;

    public ZombieStateWakeup( Zombie _owner )
    {
        owner = _owner;
        zom = _owner;
    }
    #endregion


    public override void Enter()
    {
        // The subscription removes itself after the Wakeup animation ends or after death, and Exit
        // removes it when another state comes first, so it never fires on a later cycle.
        canceler = owner.OnFinishAnimeState.Subscribe( ( ePawnState state ) =>
        {
            if( owner.CurrentState == ePawnState.Death )
            {
                canceler();
                return;
            }

            // Finish notices for other states are ignored, and the subscription stays in place.
            if( state != ePawnState.Wakeup )
                return;

            owner.SetCurrentState( ePawnState.Move );
            canceler();
        } );

        owner.Animator.Play( "WakeUp" );
        owner.Animator.speed = CommonResources.GetTotalSpeedBuff();
    }

    public override void Doing()
    {
        if( owner.CurrentState == ePawnState.Death )
            return;

        Vector3 temp = owner.transform.position;
        // Drifts at full stage speed, unlike Roll's three quarters.
        temp.y -= CommonResources.StageSpeed * Time.deltaTime;
        owner.transform.position = temp;
    }

    public override void Exit()
    {
        // Leaving Wakeup by any path shows the attack count icon.
        canceler();
        zom.AttackCountIcon.gameObject.SetActive( true );
        owner.Animator.speed = CommonResources.GetTotalSpeedBuff();
    }
}
