using UnityEngine;

/// <summary>
/// A zombie whose attacks are spent: it stops and falls; after the death animation it is counted
/// dead (which may end the game) and hidden. The count waits for the animation, so a boss's loop
/// over the zombies may kill several at once.
/// </summary>
public class ZombieStateDeath : FSMState
{
	private const float deathAniTime = 1f;

	private Zombie zom;
	private float elapsedTime;
	private bool isCounted;

	public ZombieStateDeath(Zombie _owner)
	{
		owner = _owner;
		zom = _owner;
	}

	public override void Enter()
	{
		elapsedTime = 0f;
		isCounted = false;
		zom.Rb.velocity = Vector2.zero;
		zom.ZomCollider.enabled = false;
		owner.transform.rotation = Quaternion.identity;
		owner.Animator.SetBool("IsMove", false);
		owner.Animator.SetBool("Alive", false);
	}

	public override void Doing()
	{
		elapsedTime += Time.deltaTime;
		if (elapsedTime < deathAniTime || isCounted)
		{
			return;
		}
		isCounted = true;
		owner.gameObject.SetActive(false);
		CommonResources.DeadZombie(zom);
	}

	public override void Exit()
	{
	}
}
