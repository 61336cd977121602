/*
 * Spawn state for a new lobby zombie: Enter places it at the start point with a random target and
 * a decaying launch speed, Doing rolls it there, then plays the wake-up animation and switches to
 * Lobby_Stroll once that animation reports finishing. The collider stays off until it rises past
 * the block height or wakes.
 */
using UnityEngine;

public class ZombieStateLobby_Create : FSMState
{
	enum Phase
	{
		Roll,
		Wakeup,
		WaitForWake,
	}

	Zombie		zom;
	Vector3		targetPos = new Vector3(0, 6, 0);
	Vector3		moveDir;
	Phase		phase;
	float		allowPickHeight;
	float		moveForce;

	const float targetRange = 2f;
	const float launchForce = 7f;
	const float breakForce = 2f;
	const float wakeupSpeed = 0.1f;
	const float recoverRotSpeed = 0.5f;

	public ZombieStateLobby_Create(Zombie _owner)
	{
		owner = _owner;
		zom = _owner;
	}

	public override void Enter()
	{
		// Drawn above the others while rolling in; undone once it passes the pick height, or when it
		// wakes below it.
		zom.GetComponent<UnityEngine.Rendering.SortingGroup>().sortingOrder += 2;

		// Each axis moves up to targetRange either way, so on a first Enter x lands in [-2, 2] and
		// y in [4, 8].
		targetPos.x += (UnityEngine.Random.value - 0.5f) * 2 * targetRange;
		targetPos.y += (UnityEngine.Random.value - 0.5f) * 2 * targetRange;

		Vector3 pos			= App.Instance.NewbieStartTransform.position;
		pos.z				= 0f;
		allowPickHeight		= App.Instance.NewbieBlockTransform.position.y;
		zom.transform.position	= pos;

		moveDir = (targetPos - pos).normalized;
		zom.SetFaceDir(new Vector3((UnityEngine.Random.value - 0.5f) * 0.7f, -1, 0).normalized);

		// Speed is 7 to 10.5; overload doubles it and scales sideways drift to 0.66.
		moveForce = (1f + UnityEngine.Random.value * 0.5f) * launchForce;
		if (CommonResources.IsInOverloadProcess)
		{
			moveForce *= 2.0f;
			moveDir.x *= 0.66f;
		}
		owner.Animator.Play("Roll", 0);
		zom.transform.rotation = Quaternion.Euler(0f, 0f, 0f);

		App.Instance.Sound.Fx.Play(eSFXType.UI, string.Format("UI_ZombieCreated{0}", UnityEngine.Random.Range(0, 3)));
		zom.ZomCollider.enabled = false;
		phase = Phase.Roll;
	}

	public override void Doing()
	{
		if (phase == Phase.Roll)
		{
			// Speed loses a 2·deltaTime share of itself per frame, about e^-2 per second, so 7
			// falls under wakeupSpeed 0.1 after roughly 2.1 seconds.
			moveForce -= Time.deltaTime * 2 * moveForce;
			zom.transform.position += (moveDir * moveForce * Time.deltaTime);

			const float rotForce = 400f;
			// Above 0.5 it spins in proportion to speed; below, it eases upright, faster as speed
			// drops.
			if (moveForce > breakForce * 0.25f)
			{
				float ang = moveForce * rotForce;
				ang *= Time.deltaTime;
				zom.transform.Rotate(Vector3.forward, ang);
			}
			else
			{
				float ang = (breakForce * 0.25f - moveForce) * rotForce * 0.25f;
				ang *= Time.deltaTime;
				zom.transform.rotation = Quaternion.Slerp(zom.transform.rotation, Quaternion.Euler(0f, 0f, 0f), ang);
			}

			if (moveForce <= wakeupSpeed)
			{
				moveForce = 0f;
				phase = Phase.Wakeup;
			}

			if(zom.ZomCollider.enabled == false)
			{
				if (zom.transform.position.y > allowPickHeight)
				{
					zom.ZomCollider.enabled = true;
					zom.GetComponent<UnityEngine.Rendering.SortingGroup>().sortingOrder -= 2;
				}
			}
		}
		else if (phase == Phase.Wakeup)
		{
			moveForce = 0f;
			zom.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
			owner.Animator.Play("WakeUp");
			// The sorting raise is removed here only if the pick-height branch has not removed it
			// already.
			if (zom.ZomCollider.enabled == false)
				zom.GetComponent<UnityEngine.Rendering.SortingGroup>().sortingOrder -= 2;
			zom.ZomCollider.enabled = true;

			System.Action canceler = null;
			// Waits for the Wakeup finish event, then switches to stroll and unsubscribes;
			// WaitForWake makes later Doing calls do nothing.
			canceler = owner.OnFinishAnimeState.Subscribe((state) => {
				if (state != ePawnState.Wakeup)
					return;

				owner.SetCurrentState(ePawnState.Lobby_Stroll, false);
				canceler();
			});

			phase = Phase.WaitForWake;
		}
	}

	public override void Exit()
	{
	}
}
