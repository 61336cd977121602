using UnityEngine;

/// <summary>
/// The plain wander: the BossSlow walk at full speed, which also ends once it has lasted as long as
/// the straight way would take, since the downward tilt can make it pass beside the target.
/// </summary>
public class MonsterMovePatternNormal : MonsterStateMove.MonsterMovePatternBossSlow
{
	private float moveTime;

	public MonsterMovePatternNormal()
	{
		speedDecrese = 1f;
	}

	public override void EnterAction()
	{
		base.EnterAction();
		moveTime = (targetPos - currPos).magnitude / Mathf.Max(owner.MoveSpeed, 0.01f);
	}

	public override void DoingAction()
	{
		base.DoingAction();
		if (elapsedTime >= moveTime && owner.CurrentState == ePawnState.Move)
		{
			owner.SetCurrentState(ePawnState.Idle, false);
		}
	}
}
