/*
 * Entering this state deactivates the zombie's game object; Doing and Exit do nothing.
 */
using UnityEngine;

public class ZombieStateLobby_Sacrif : FSMState
{
	public ZombieStateLobby_Sacrif(Zombie _owner)
	{
		owner = _owner;
	}

	public override void Enter()
	{
		owner.gameObject.SetActive(false);
	}

	public override void Doing()
	{
	}

	public override void Exit()
	{
	}
}
