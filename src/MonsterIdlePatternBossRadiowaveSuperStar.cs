/*
 * Idles with the move animation off and counts elapsed time each frame. Once the time exceeds the
 * owner's StateDuration, it picks Move or Idle with roughly equal odds.
 */
using UnityEngine;

/// <summary>
/// ラジオ波スーパースターボス用Idleパターン
/// </summary>
public class MonsterIdlePatternBossRadiowaveSuperStar : MonsterIdlePattern {

    public MonsterIdlePatternBossRadiowaveSuperStar() { }

    public override void EnterAction() {
        elapsedTime = 0;
        owner.Animator.SetBool( "IsMove" , false );
    }

    public override void DoingAction() {
        elapsedTime += Time.deltaTime;
        if(elapsedTime > owner.StateDuration){
            float randVal = Random.value;
            // Random.value lies in [0,1], so values above 0.5 choose Move and the rest choose
            // Idle.
            if (randVal > 0.5f) {
                owner.SetCurrentState( ePawnState.Move , false );
            } else {
                owner.SetCurrentState( ePawnState.Idle , false );
            }
        }
    }

    public override void ExitAction() {
    }
}
