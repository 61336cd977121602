/*
 * While picked, the animator runs at 0.001 speed, nearly frozen; Exit restores the speed saved on
 * Enter.
 */
using UnityEngine;

public class ZombieStateLobby_Picked : FSMState
{
	float aniSpeed;

	public ZombieStateLobby_Picked(Zombie _owner)
	{
		owner = _owner;
	}

	public override void Enter()
	{
		aniSpeed = owner.Animator.speed;
		owner.Animator.speed = 0.001f;
	}

	public override void Doing()
	{
	}

	public override void Exit()
	{
		owner.Animator.speed = aniSpeed;
	}
}
