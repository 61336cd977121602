using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// A zombie thrown from the launcher: it flies on the UI layer, rolling, with its rocket trail,
/// until it hits a monster or a wall (see Zombie).
/// </summary>
public class ZombieStateLaunch : FSMState
{
	private Zombie zom;
	private FXDeactiveSelf rocketFX;

	public ZombieStateLaunch(Zombie _owner)
	{
		owner = _owner;
		zom = _owner;
	}

	public override void Enter()
	{
		owner.GetComponent<SortingGroup>().sortingLayerName = "UI";
		zom.ZomCollider.enabled = true;
		owner.Animator.Play("Roll");
		owner.Animator.speed = CommonResources.GetTotalSpeedBuff();

		if (rocketFX == null)
		{
			rocketFX = Object.Instantiate(App.Instance.FXElements.ZomRocketFX);
			rocketFX.transform.SetParent(owner.transform, false);
		}
		rocketFX.Play();
	}

	public override void Doing()
	{
	}

	public override void Exit()
	{
		rocketFX.Stop();
	}
}
