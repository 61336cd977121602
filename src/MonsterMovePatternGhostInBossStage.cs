using UnityEngine;

/// <summary>
/// The ghost's move: one step of aah straight down, stopping 0.5 above the fence's lower edge,
/// then Idle.
/// </summary>
public class MonsterMovePatternGhostInBossStage : MonsterMovePattern
{
	public MonsterMovePatternGhostInBossStage()
	{
	}

	public override void EnterAction()
	{
		currPos = owner.transform.position;
		targetPos = currPos;
		// fence.z is the lower edge of the play area.
		targetPos.y = Mathf.Max(currPos.y - aah, fence.z + 0.5f);

		owner.SetFaceDir(Vector3.down);
	}

	public override void DoingAction()
	{
		currPos = owner.transform.position;
		currPos.y = Mathf.Max(currPos.y - owner.MoveSpeed * Time.deltaTime, targetPos.y);
		owner.transform.position = currPos;

		if (currPos.y <= targetPos.y)
		{
			owner.SetCurrentState(ePawnState.Idle, false);
		}
	}

	public override void ExitAction()
	{
	}
}
