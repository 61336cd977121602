using UnityEngine;

/// <summary>
/// A zombie stopped on the field (bosses stop zombies before shoving them): it stands, drifts
/// down with the stage and walks on after StateDuration.
/// </summary>
public class ZombieStateIdle : FSMState
{
	private Zombie zom;
	private float elapsedTime;

	public ZombieStateIdle(Zombie _owner)
	{
		owner = _owner;
		zom = _owner;
	}

	public override void Enter()
	{
		elapsedTime = 0f;
		zom.Rb.velocity = Vector2.zero;
		owner.Animator.SetBool("IsMove", false);
		owner.Animator.Play("Idle");
	}

	public override void Doing()
	{
		Vector3 pos = owner.transform.position;
		pos.y -= CommonResources.StageSpeed * Time.deltaTime;
		owner.transform.position = pos;

		elapsedTime += Time.deltaTime;
		if (elapsedTime >= owner.StateDuration)
		{
			owner.SetCurrentState(ePawnState.Move);
		}
	}

	public override void Exit()
	{
	}
}
