using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// A zombie thrown from the launcher: it flies on the UI layer, rolling, with its rocket trail,
/// until it hits a monster or a wall (see Zombie); a Twin Launcher's extra one with the derived trail.
/// </summary>
public class ZombieStateLaunch : FSMState
{
	private Zombie zom;
	// Each trail prefab's copy on this zombie, made on its first flight.
	private Dictionary<FXDeactiveSelf, FXDeactiveSelf> rocketFX = new Dictionary<FXDeactiveSelf, FXDeactiveSelf>();
	private FXDeactiveSelf flyingFX;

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

		FXDeactiveSelf prefab = zom.IsDerived ? App.Instance.FXElements.ZomDeriveRocketFX : App.Instance.FXElements.ZomRocketFX;
		if (!rocketFX.TryGetValue(prefab, out flyingFX))
		{
			flyingFX = Object.Instantiate(prefab);
			flyingFX.transform.SetParent(owner.transform, false);
			rocketFX.Add(prefab, flyingFX);
		}
		flyingFX.Play();
	}

	public override void Doing()
	{
	}

	public override void Exit()
	{
		flyingFX.Stop();
	}
}
