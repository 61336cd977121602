/*
 * Reports to the animated GameObject when an animator state ends, tagging the report with the pawn
 * state set on this behaviour.
 */
using UnityEngine;

public class AniStateBehaviour : StateMachineBehaviour
{
    public ePawnState StateType;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {

    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {        
        // SendMessage calls OnFinishAniState on every component of the animator's GameObject,
        // passing StateType so a receiver can tell which state ended.
        animator.gameObject.SendMessage("OnFinishAniState", StateType);
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {

    }
}
