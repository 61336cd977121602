/*
 * Ends the getaway immediately: entering requests the Idle state, so the monster does not move,
 * and the other hooks do nothing.
 */
using UnityEngine;

/// <summary>
/// その場に立つだけ
/// </summary>
public class MonsterGetawayPatternStand :MonsterGetawayPattern {

    //---------------------------------
    //ステート共通

    public MonsterGetawayPatternStand() { }
	
	public override void EnterAction(){
		owner.SetCurrentState( ePawnState.Idle , false );
	}
	
	public override void DoingAction(){
	}
	
	
	public override void ExitAction(){
	}

    //---------------------------------
}
