using System;
using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// The player's creature. The lobby shows it through the Lobby_* states; in battle it is launched
/// at the monsters and hits them until its attacks are spent.
/// </summary>
[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(CircleCollider2D))]
[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(SortingGroup))]
public class Zombie : Pawn
{
	// Farther than this the finger counts as dragging, not holding still to lock.
	private const float lockDragThreshold = 0.5f;
	// Held still this long, the touch locks or unlocks the zombie.
	private const float lockHoldTime = 1f;

	Vector3 touchStartPos;
	Vector3 grabOffset;
	bool lockChanged;
	GameObject lockObject;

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

	/// <summary>
	/// A lobby zombie that may merge: strolling, not held, locked or dispatched.
	/// </summary>
	public bool CanComposite
	{
		get
		{
			return gameObject.activeInHierarchy && CurrentState == ePawnState.Lobby_Stroll && ZomCollider.enabled
				&& !LobbyData.IsLock && !LobbyData.IsDispatched;
		}
	}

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
		// It starts strolling, so one loaded while dispatched has a state to leave when it returns.
		InitializeState(ePawnState.Lobby_Stroll);
		setLock(LobbyData.IsLock);
	}

	void setLock(bool isLock)
	{
		LobbyData.IsLock = isLock;
		if (lockObject == null && isLock)
		{
			lockObject = Instantiate(App.Instance.FXElements.ZombieLockObject);
			lockObject.transform.SetParent(transform, false);
		}
		if (lockObject != null)
		{
			lockObject.SetActive(isLock);
		}
	}

	Vector3 pointerPosition()
	{
		Vector3 pos = App.Instance.MainCamera.ScreenToWorldPoint(Input.mousePosition);
		pos.z = 0f;
		return pos;
	}

	/// <summary>
	/// A strolling lobby zombie is picked up.
	/// </summary>
	void OnMouseDown()
	{
		if (currentScene != eScene.Lobby || CurrentState != ePawnState.Lobby_Stroll)
		{
			return;
		}
		IsOnTouched = true;
		DragedDist = 0f;
		TouchTime = 0f;
		lockChanged = false;
		touchStartPos = pointerPosition();
		grabOffset = transform.position - touchStartPos;
		SetCurrentState(ePawnState.Lobby_Picked);
	}

	/// <summary>
	/// Follows the finger; held still for lockHoldTime, it locks or unlocks.
	/// </summary>
	void OnMouseDrag()
	{
		if (!IsOnTouched)
		{
			return;
		}
		Vector3 pos = pointerPosition();
		DragedDist = Mathf.Max(DragedDist, (pos - touchStartPos).magnitude);
		transform.position = pos + grabOffset;
		if (lockChanged || DragedDist > lockDragThreshold || App.Instance.RequestDontLockZombie)
		{
			return;
		}
		TouchTime = Mathf.Min(1f, TouchTime + Time.deltaTime / lockHoldTime);
		if (TouchTime >= 1f)
		{
			lockChanged = true;
			setLock(!LobbyData.IsLock);
			FXDeactiveSelf fx = LobbyData.IsLock ? App.Instance.FXElements.ZombieLockFX : App.Instance.FXElements.ZombieUnLockFX;
			fx = Instantiate(fx);
			fx.transform.position = transform.position;
			fx.Play();
			App.Instance.Sound.Fx.Play(eSFXType.UI, LobbyData.IsLock ? "UI_ZombieLock" : "UI_ZombieUnlock");
		}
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
		if (!IsOnTouched)
		{
			return;
		}
		IsOnTouched = false;
		SetCurrentState(ePawnState.Lobby_Stroll);
		if (lockChanged || DragedDist <= lockDragThreshold || !CanComposite || ZombieID >= App.Instance.GameData.MaxZombieID)
		{
			return;
		}
		Zombie target = App.Instance.GetCurrentZombies().Find(z => z != this && z != null && z.ZombieID == ZombieID
			&& z.CanComposite && z.ZomCollider.OverlapPoint(transform.position));
		if (target == null)
		{
			return;
		}
		if (!App.Instance.CanAffordComposite(ZombieID))
		{
			App.Instance.ShowSplash(App.Instance.Lang.Word(10002));
			App.Instance.Sound.Fx.Play(eSFXType.UI, "UI_Error");
			return;
		}
		App.Instance.CompositeZombie(target, this);
	}
}
