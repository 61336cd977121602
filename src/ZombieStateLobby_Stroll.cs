/*
 * Lobby wandering: Doing runs the current pattern, idling for a random time or lerping toward a
 * point, and when it finishes picks the next one. Points lie within 0.33 of the spawn point,
 * unless that point is outside LobbyFence, where the zombie walks toward LobbyCenter in steps
 * until back inside.
 */
using UnityEngine;
using System;

public class ZombieStateLobby_Stroll : FSMState
{
	float			elapedTime;
	const float		aroundRange = 0.33f;
	Vector2			aroundPos;
	Vector3			spawnedPos;
	float			idleTime = 3f;

	Func<bool>	strollPattern;
	Func<bool>	strollPattern_Move;
	Func<bool>	strollPattern_Idle;

	bool			outOfFence;

	public ZombieStateLobby_Stroll(Zombie _owner)
	{
		owner = _owner;
	}

	public override void Enter()
	{
		elapedTime = 0f;
		spawnedPos = owner.transform.position;
		
		owner.transform.rotation = Quaternion.Euler(Vector3.zero);
		owner.SetFaceDir(new Vector3(UnityEngine.Random.value - 0.5f, -1f, 0f).normalized);
		// idleTime is a field, so each Enter scales the previous value, and each idle choice below
		// can add up to its own size again.
		idleTime = UnityEngine.Random.value * idleTime;

		strollPattern_Move = () => 
		{
			// Out of the fence the lerp uses 1.2·deltaTime, quicker than the 0.33·deltaTime
			// wander; a move ends within 0.1 of the point.
			float lerpT = outOfFence ? Time.deltaTime * 1.2f : Time.deltaTime * aroundRange;
			owner.transform.position = Vector3.Lerp(owner.transform.position, aroundPos, lerpT);
			Vector2 curPos = owner.transform.position;
			if ((aroundPos - curPos).magnitude < 0.1f)
			{
				owner.Animator.speed = CommonResources.GetTotalSpeedBuff();
				return true;
			}

			return false;
		};

		strollPattern_Idle = () =>
		{
			elapedTime += Time.deltaTime;
			if (elapedTime > idleTime && UnityEngine.Random.value > 0.5f)
			{
				elapedTime = 0f;
				owner.Animator.speed = CommonResources.GetTotalSpeedBuff();
				return true;
			}

			return false;
		};

		owner.Animator.Play("Idle");
		owner.Animator.speed = 0.75f * CommonResources.GetTotalSpeedBuff();

		calcNewAroundPos();
		strollPattern = outOfFence ? strollPattern_Move : strollPattern_Idle;
	}

	public override void Doing()
	{
		if (strollPattern())
		{
			owner.Animator.speed = 0.75f * CommonResources.GetTotalSpeedBuff();

			// Inside the fence a finished pattern moves next with 30% chance, else idles; outside
			// it moves unless Random.value is exactly 0.
			float rate = outOfFence ? 0f : 0.7f;

			if (UnityEngine.Random.value > rate)
			{
				owner.Animator.Play("Move");
				calcNewAroundPos();
				strollPattern = strollPattern_Move;
			}
			else
			{
				owner.SetFaceDir(new Vector3(UnityEngine.Random.value - 0.5f, -1f, 0f).normalized);
				owner.Animator.Play("Idle");
				idleTime = idleTime + UnityEngine.Random.value * idleTime;
				strollPattern = strollPattern_Idle;
			}
		}
	}

	public override void Exit()
	{
		owner.Animator.speed = CommonResources.GetTotalSpeedBuff();
	}

	void calcNewAroundPos()
	{
		Vector2 curPos = owner.transform.position;
		// LobbyFence packs the bounds as x = min x, y = max x, z = min y, w = max y.
		if (spawnedPos.x < CommonResources.LobbyFence.x ||
			spawnedPos.x > CommonResources.LobbyFence.y ||
			spawnedPos.y < CommonResources.LobbyFence.z ||
			spawnedPos.y > CommonResources.LobbyFence.w)
		{
			// Steps 0.495 toward LobbyCenter and makes that the spawn point, so the next check
			// tests the new position.
			aroundPos = curPos + (CommonResources.LobbyCenter - curPos).normalized * aroundRange * 1.5f;
			spawnedPos = aroundPos;
			outOfFence = true;
		}
		else
		{
			outOfFence = false;
			float aroundX = (UnityEngine.Random.value - 0.5f) * 2 * aroundRange;
			float aroundY = (UnityEngine.Random.value - 0.5f) * 2 * aroundRange;
			aroundPos = spawnedPos + new Vector3(aroundX, aroundY, 0f);
		}

		Vector2 moveDir = aroundPos - curPos;
		owner.SetFaceDir(moveDir);
	}
}
