/*
 * Default idle: stops the move animation, then, after the owner's StateDuration has passed,
 * chooses randomly between moving and idling again.
 */
using UnityEngine;

//通常時のIdleパターン
public class MonsterIdlePatternNormal : MonsterIdlePattern {

    //---------------------------------
    //ステート共通

    public MonsterIdlePatternNormal() { }
	
	public override void EnterAction(){
		elapsedTime = 0f;
		owner.Animator.SetBool( "IsMove" , false );
	}
	
	public override void DoingAction(){
		elapsedTime += Time.deltaTime;
		// The check is a strict greater-than, so the choice is made on the first frame after the
		// duration is exceeded, not on a frame where it is exactly met.
		if( elapsedTime > owner.StateDuration ){
			float randVal = UnityEngine.Random.value;
			if( randVal > 0.5f ){
				owner.SetCurrentState( ePawnState.Move , false );
			}else{
				owner.SetCurrentState( ePawnState.Idle , false );
			}
		}
	}

    //	退場時の処理
    public override void ExitAction(){
	}

    //---------------------------------
}
