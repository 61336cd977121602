using UnityEngine;

using Random = UnityEngine.Random;

/// <summary>
/// The plain wander: a short walk toward a random point near the monster (back toward the centre
/// when that point lies outside the fence), tilted down by the stage speed, then Idle. It is the
/// BossSlow walk at full speed.
/// </summary>
public class MonsterMovePatternNormal : MonsterMovePattern
{
	private float moveTime;

	public MonsterMovePatternNormal()
	{
	}

	public override void EnterAction()
	{
		currPos = owner.transform.position;
		targetPos = owner.transform.position;

		targetPos.x += (Random.value - 0.5f) * 2 * aah;
		targetPos.y += (Random.value - 0.25f) * 1 * aah;

		float nearFence = 0.5f;
		if (CommonResources.IsPositionInFence(targetPos, nearFence) == false)
		{
			targetPos = centerPos;

			targetPos.x += (Random.value - 0.5f) * 2 * 2;
			targetPos.y += (Random.value - 0.5f) * 2 * 3;

			Vector2 dir = (targetPos - currPos).normalized;

			targetPos = currPos + dir * aah;
		}

		elapsedTime = 0;
		// The downward tilt can make the walk pass beside the target, so the walk also ends once it
		// has lasted as long as the straight way would take.
		moveTime = (targetPos - currPos).magnitude / Mathf.Max(owner.MoveSpeed, 0.01f);

		Vector3 moveDir = (targetPos - currPos).normalized;
		owner.SetFaceDir(moveDir);
	}

	public override void DoingAction()
	{
		elapsedTime += Time.deltaTime;

		Vector3 dirVec = owner.FaceDir;
		float yWeight = CommonResources.StageSpeed * 0.25f;

		dirVec.y -= yWeight;
		dirVec.Normalize();

		Vector3 offset = dirVec * Time.deltaTime * owner.MoveSpeed;
		Vector2 nextPos = owner.transform.position + offset;

		owner.transform.position = nextPos;

		currPos = owner.transform.position;

		float dist = (targetPos - currPos).magnitude;
		if (dist < 0.5f || elapsedTime >= moveTime)
		{
			owner.SetCurrentState(ePawnState.Idle, false);
		}
	}

	public override void ExitAction()
	{
	}
}
