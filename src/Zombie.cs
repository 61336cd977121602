using System;
using UnityEngine;

/// <summary>
/// The player's creature. The lobby shows it through the Lobby_* states; in battle it is launched
/// at the monsters and hits them until its attacks are spent.
/// </summary>
public class Zombie : Pawn
{
	// Farther than this the finger counts as dragging, not holding still to lock.
	private const float lockDragThreshold = 0.5f;

	public int ZombieID { get; set; }
	public ZombieLobbyData LobbyData { get; set; }

	public Rigidbody2D Rb { get; private set; }
	public CircleCollider2D ZomCollider { get; private set; }
	public UIAttackCount AttackCountIcon { get; private set; }

	/// <summary>
	/// Attacks left in this battle.
	/// </summary>
	public int RemainAttCount { get; private set; }

	public bool IsOnTouched { get; private set; }
	public float DragedDist { get; private set; }
	public float TouchTime { get; private set; }
	public float LockDragThreshold { get { return lockDragThreshold; } }

	protected override void Initialize()
	{
		base.Initialize();

		Rb = GetComponent<Rigidbody2D>();
		ZomCollider = GetComponent<CircleCollider2D>();
	}

	/// <summary>
	/// Takes the zombie's data and sets it up with the states of the given scene.
	/// </summary>
	public void SetZombieStatus(ZombieStatus status, eScene scene)
	{
		ZombieID = status.ID;
		LobbyData = status.LobbyData;
		moveSpeed = status.MoveSpeed;
		attackPower = status.AttackPower;
		attackCount = status.AttackCount;
		currentScene = scene;

		Initialize();

		StateList.Clear();
		if (scene != eScene.Lobby)
		{
			throw new NotImplementedException();
		}

		StateList.Add(ePawnState.Lobby_Create, new ZombieStateLobby_Create(this));
		StateList.Add(ePawnState.Lobby_Stroll, new ZombieStateLobby_Stroll(this));
		StateList.Add(ePawnState.Lobby_Picked, new ZombieStateLobby_Picked(this));
		StateList.Add(ePawnState.Lobby_Sacrif, new ZombieStateLobby_Sacrif(this));
	}

	/// <summary>
	/// Throws the zombie from the launcher along direction.
	/// </summary>
	public void Launch(Vector3 direction)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// A monster's shove by force; with noDamage it costs no attack.
	/// </summary>
	public void pushZombie(Vector3 force, bool noDamage)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// A shove by force that the zombie brakes with breakForce; with noDamage it costs no attack.
	/// </summary>
	public void PushSlowZombie(Vector2 force, float breakForce, bool noDamage)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// Sends the zombie toward targetPos, below the screen's bottom edge.
	/// </summary>
	public void pushZombieToScreenBottom(Vector3 targetPos)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// Spends one attack.
	/// </summary>
	public void decreaseAttackCount()
	{
		throw new NotImplementedException();
	}

	public void InstantDeath()
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// Release of a touch on the zombie (lobby drag, merge and lock).
	/// </summary>
	void OnMouseUp()
	{
		throw new NotImplementedException();
	}
}
