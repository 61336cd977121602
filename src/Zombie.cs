using System;
using System.Collections.Generic;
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
	/// A lobby zombie that may merge: strolling, not held, locked or dispatched, and below the top
	/// grade.
	/// </summary>
	public bool CanComposite
	{
		get
		{
			return gameObject.activeInHierarchy && CurrentState == ePawnState.Lobby_Stroll && ZomCollider.enabled
				&& !LobbyData.IsLock && !LobbyData.IsDispatched && ZombieID < App.Instance.GameData.MaxZombieID;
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
			setBattleStatus(status);
			return;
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
	/// True while the zombie flies as a launch's extra one (Twin Launcher).
	/// </summary>
	public bool IsDerived { get; private set; }

	/// <summary>
	/// Throws the zombie from the launcher along direction.
	/// </summary>
	public void Launch(Vector3 direction, bool isDerived = false)
	{
		IsDerived = isDerived;
		SetCurrentState(ePawnState.Launch);
		Rb.velocity = (Vector2)direction.normalized * launchSpeed * CommonResources.GetTotalSpeedBuff();
	}

	/// <summary>
	/// A monster's shove by force; with noDamage it costs no attack.
	/// </summary>
	public void pushZombie(Vector3 force, bool noDamage)
	{
		if (CurrentState == ePawnState.Death)
		{
			return;
		}
		if (!noDamage)
		{
			decreaseAttackCount();
			if (RemainAttCount <= 0)
			{
				SetCurrentState(ePawnState.Death);
				return;
			}
		}
		// Roll's Exit stops the body, so the shove is given after the change.
		SetCurrentState(ePawnState.Roll);
		Rb.velocity = force;
	}

	/// <summary>
	/// A shove by force that the zombie brakes with breakForce; with noDamage it costs no attack.
	/// </summary>
	public void PushSlowZombie(Vector2 force, float breakForce, bool noDamage)
	{
		pushZombie(force, noDamage);
		if (CurrentState == ePawnState.Roll)
		{
			StartCoroutine(brake(breakForce));
		}
	}

	System.Collections.IEnumerator brake(float breakForce)
	{
		while (CurrentState == ePawnState.Roll)
		{
			Rb.velocity -= Rb.velocity * Time.deltaTime * breakForce;
			yield return null;
		}
	}

	/// <summary>
	/// Sends the zombie toward targetPos, below the screen's bottom edge.
	/// </summary>
	public void pushZombieToScreenBottom(Vector3 targetPos)
	{
		Vector3 dir = targetPos - transform.position;
		dir.z = 0f;
		pushZombie(dir.normalized * pushSpeed, true);
	}

	/// <summary>
	/// Spends one attack.
	/// </summary>
	public void decreaseAttackCount()
	{
		if (RemainAttCount <= 0)
		{
			return;
		}
		RemainAttCount--;
		AttackCountIcon.Attacked();
	}

	public void InstantDeath()
	{
		RemainAttCount = 0;
		SetCurrentState(ePawnState.Death);
	}

	#region Battle

	// Speed of a launched zombie, of a shove and of the rebound from a hit.
	private const float launchSpeed = 15f;
	private const float pushSpeed = 25f;
	private const float reboundSpeed = 6f;
	// Reach of the splash traits and the death blast, and the half width of the cross.
	private const float splashRange = 1.5f;
	private const float crossHalfWidth = 0.4f;
	private const float crossLength = 3f;
	// The infection hurts every dotTic seconds dotTicCount times.
	private const float dotTic = 0.5f;
	private const int dotTicCount = 6;

	float critChance;
	float critRatio;
	eTraitType traitType;
	float traitFactor;

	public eTraitType TraitType { get { return traitType; } }

	/// <summary>
	/// The battle side: attack power and count with the research, the states of a battle and the
	/// attack count icon, shown once the zombie wakes up.
	/// </summary>
	void setBattleStatus(ZombieStatus status)
	{
		var battle = App.Instance.GameData.BattleStatusDic;
		attackPower = status.AttackPower * (1f + battle[eBattleStatus.AtkPower]);
		attackCount = status.AttackCount + (int)battle[eBattleStatus.AtkCount];
		moveSpeed = status.MoveSpeed * (1f + battle[eBattleStatus.MoveSpeed]);
		critChance = battle[eBattleStatus.CriChance];
		critRatio = battle[eBattleStatus.CriRatio];
		traitType = status.TraitType;
		traitFactor = status.TraitFactor / 100f;
		RemainAttCount = attackCount;

		StateList.Add(ePawnState.Spawn, new ZombieStateSpawn(this));
		StateList.Add(ePawnState.Launch, new ZombieStateLaunch(this));
		StateList.Add(ePawnState.Roll, new ZombieStateRoll(this));
		StateList.Add(ePawnState.Wakeup, new ZombieStateWakeup(this));
		StateList.Add(ePawnState.Move, new ZombieStateMove(this));
		StateList.Add(ePawnState.Idle, new ZombieStateIdle(this));
		StateList.Add(ePawnState.Death, new ZombieStateDeath(this));
		StateList.Add(ePawnState.StageClose, new ZombieStateStageClose(this));

		AttackCountIcon = Instantiate(App.Instance.FXElements.AttackCount);
		AttackCountIcon.transform.SetParent(transform, false);
		AttackCountIcon.transform.localPosition = new Vector3(0f, -0.5f, 0f);
		AttackCountIcon.SetAttackCount(attackCount, this);
		AttackCountIcon.Reset();
		AttackCountIcon.gameObject.SetActive(false);
	}

	/// <summary>
	/// The field's walls: a flying or rolling zombie bounces back into the play fence, and one
	/// shoved down stops above the screen's bottom.
	/// </summary>
	void Update()
	{
		if (currentScene != eScene.Battle || (CurrentState != ePawnState.Launch && CurrentState != ePawnState.Roll))
		{
			return;
		}
		Vector4 fence = CommonResources.PlayFence;
		Vector2 v = Rb.velocity;
		Vector3 pos = transform.position;
		bool hitWall = false;
		if ((pos.x <= fence.x && v.x < 0f) || (pos.x >= fence.y && v.x > 0f))
		{
			v.x = -v.x;
			hitWall = true;
		}
		if (pos.y >= fence.w && v.y > 0f)
		{
			v.y = -v.y;
			hitWall = true;
		}
		if (pos.y <= CommonResources.ZombieSpawnArea.z && v.y < 0f)
		{
			v.y = 0f;
		}
		Rb.velocity = v;
		if (hitWall && CurrentState == ePawnState.Launch)
		{
			SetCurrentState(ePawnState.Roll);
		}
	}

	/// <summary>
	/// A flying or walking zombie that runs into a monster hits it: one attack spent, damage with
	/// the chance of a critical, its trait, then it rebounds and rolls, or dies on its last attack.
	/// </summary>
	void OnCollisionEnter2D(Collision2D collision)
	{
		if (currentScene != eScene.Battle || (CurrentState != ePawnState.Launch && CurrentState != ePawnState.Move))
		{
			return;
		}
		Monster monster = collision.gameObject.GetComponent<Monster>();
		if (monster == null || monster.CurrentState == ePawnState.Death)
		{
			return;
		}

		bool isCri = UnityEngine.Random.value < critChance;
		float damage = attackPower * CommonResources.GetTotalAttackBuff() * (isCri ? critRatio : 1f);
		Vector3 hitPos = (transform.position + monster.transform.position) * 0.5f;

		decreaseAttackCount();
		if (RemainAttCount <= 0)
		{
			SetCurrentState(ePawnState.Death);
		}
		else
		{
			Vector3 away = transform.position - monster.transform.position;
			away.z = 0f;
			SetCurrentState(ePawnState.Roll);
			Rb.velocity = away.normalized * reboundSpeed;
		}

		if (traitType == eTraitType.Death && !CommonResources.IsBossID(monster.MonsterID) && UnityEngine.Random.value < traitFactor)
		{
			monster.InstantDeath(true);
			return;
		}
		monster.SetDamage(damage, isCri, hitPos, this, false);
		playTrait(monster, damage, hitPos);
	}

	void playTrait(Monster target, float damage, Vector3 hitPos)
	{
		FXElements fx = App.Instance.FXElements;
		float traitDamage = damage * traitFactor;
		switch (traitType)
		{
			case eTraitType.Splash:
				playTraitFX(fx.ZombieSplashFX, hitPos, hurt(CommonResources.GetInRangeMonster(hitPos, splashRange), target, traitDamage));
				break;
			case eTraitType.CrossSplash:
				List<Monster> cross = CommonResources.GetInBoxMonster(hitPos - new Vector3(crossLength, crossHalfWidth), hitPos + new Vector3(crossLength, crossHalfWidth));
				cross.AddRange(CommonResources.GetInBoxMonster(hitPos - new Vector3(crossHalfWidth, crossLength), hitPos + new Vector3(crossHalfWidth, crossLength)));
				playTraitFX(fx.ZombieCrossSplashFX, hitPos, hurt(cross, target, traitDamage));
				break;
			case eTraitType.DotDamage:
				if (target.CurrentState != ePawnState.Death)
				{
					CommonResources.AddActiveDotDamage(target);
					ZombieTraitAffect dot = playTraitFX(fx.ZombieDotDamageFX, target.transform.position, infect(target, traitDamage / dotTicCount),
						() => CommonResources.DelActiveDotDamage(target));
					dot.transform.SetParent(target.transform, true);
				}
				break;
			case eTraitType.ExploDeath:
				if (target.CurrentState == ePawnState.Death)
				{
					playTraitFX(fx.ZombieExploDeathFX, target.transform.position, hurt(CommonResources.GetInRangeMonster(target.transform.position, splashRange), target, traitDamage));
				}
				break;
		}
	}

	ZombieTraitAffect playTraitFX(ZombieTraitAffect prefab, Vector3 pos, System.Collections.IEnumerator affect, Action onDisable = null)
	{
		ZombieTraitAffect trait = Instantiate(prefab);
		trait.transform.position = pos;
		trait.Play(affect, onDisable ?? (() => { }));
		return trait;
	}

	System.Collections.IEnumerator hurt(List<Monster> monsters, Monster except, float damage)
	{
		yield return null;
		foreach (Monster monster in new HashSet<Monster>(monsters))
		{
			if (monster != except && monster != null && monster.CurrentState != ePawnState.Death)
			{
				monster.SetDamage(damage, false, monster.transform.position, null, true);
			}
		}
	}

	System.Collections.IEnumerator infect(Monster monster, float ticDamage)
	{
		for (int i = 0; i < dotTicCount && monster.CurrentState != ePawnState.Death; i++)
		{
			yield return new WaitForSeconds(dotTic);
			monster.InfectionDotDamage(ticDamage);
		}
		CommonResources.DelActiveDotDamage(monster);
	}

	#endregion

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
		if (lockChanged || DragedDist <= lockDragThreshold || !CanComposite)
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
