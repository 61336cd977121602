using UnityEngine;

/// <summary>
/// ラジオ波TVボス用Idleパターン
/// </summary>
public class MonsterIdlePatternBossRadiowaveTV : MonsterIdlePattern {
    /// <summary>
    /// Not used.
    /// </summary>
    private const float FREEZE_ATTACK_PER = 0.1f;

    public MonsterIdlePatternBossRadiowaveTV() { }

    public override void EnterAction() {
        // The cast gives null if the owner is not a BossRadiowaveTV, and the next line would then
        // throw.
        BossRadiowaveTV boss = ( owner as BossRadiowaveTV );
        elapsedTime = 0;
        boss.Animator.SetBool( "IsMove" , false );
    }

    public override void DoingAction() {
        elapsedTime += Time.deltaTime;
        // Once the wait is over, a coin flip picks Move or Idle again.
        if (elapsedTime > owner.StateDuration) {
            float randVal = Random.value;
            if (randVal > 0.5f) {
                owner.SetCurrentState(ePawnState.Move, false);
            } else {
                // Choosing Idle again re-enters through EnterAction, which resets the
                // timer, so the wait starts over.
                owner.SetCurrentState(ePawnState.Idle, false);
            }
        }
    }

    public override void ExitAction() {
    }
}
