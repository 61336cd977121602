using UnityEngine;

/// <summary>
/// A monster's death. A boss first tells its listeners (they kill its summons), so the boss is the
/// last one taken off the monster list. The monster is then counted dead and its gold pops out as a
/// coin that flies to the gold counter, its gems (where it has them) as a candy, and with the Candy
/// Pockets' chance one candy more; the death effect plays, the bars and colliders go off, and after
/// the death animation the object is hidden.
/// </summary>
public class MonsterStateDeath : FSMState
{
	private const float deathAniTime = 1f;

	private Monster mon;
	private Broadcaster.MIC onEnterDeath;
	private float elapsedTime;

	public MonsterStateDeath(Monster _owner) : this(_owner, eMonsterDeathType.Normal, null)
	{
	}

	/// <summary>
	/// Every kind of death plays out the same here; a boss's kind comes with the broadcaster its
	/// OnEnterDeathState listens to.
	/// </summary>
	public MonsterStateDeath(Monster _owner, eMonsterDeathType _type, Broadcaster.MIC _onEnterDeath)
	{
		owner = _owner;
		mon = _owner;
		onEnterDeath = _onEnterDeath;
	}

	public override void Enter()
	{
		elapsedTime = 0f;

		if (onEnterDeath != null)
		{
			onEnterDeath.Say();
		}

		Vector3 pos = owner.transform.position;

		long bonusReward;
		CommonResources.DeadMonster(mon, mon.KillReward, out bonusReward);
		CommonResources.DelActiveDotDamage(mon);

		if (bonusReward > 0)
		{
			// The pool starts the coin's bounce.
			UIGoldCoin coin = App.Instance.BattleGoldCoin.PopBattleObj(pos);
			coin.Gold = bonusReward;
			App.Instance.Sound.Fx.Play(eSFXType.Battle, "Battle_CoinDrop");
		}
		int gem = App.Instance.GameData.MonsterDic[mon.MonsterID].GemReward;
		if (gem > 0)
		{
			CommonResources.PopupGemReward.Value += gem;
			App.Instance.BattleCandy.PopBattleObj(pos).Gem = gem;
		}
		// Candy Pockets: now and then one candy more.
		if (Random.value < App.Instance.GameData.BattleStatusDic[eBattleStatus.DeathCandy])
		{
			CommonResources.PopupGemReward.Value += 1;
			App.Instance.BattleCandy.PopBattleObj(pos).Gem = 1;
		}

		GameObject fxObj = Object.Instantiate(App.Instance.FXElements.MonDeathFX.gameObject);
		fxObj.transform.position = pos;
		float fxTime = fxObj.GetComponent<FXDeactiveSelf>().Play();
		// Destroyed after the effect has hidden itself (it does so 0.5 s after its time).
		Object.Destroy(fxObj, fxTime + 1f);

		owner.Animator.SetBool("IsMove", false);
		owner.Animator.SetBool("Alive", false);

		foreach (Collider2D coll in owner.GetComponentsInChildren<Collider2D>())
		{
			coll.enabled = false;
		}

		mon.HPBar.gameObject.SetActive(false);
		if (mon.ShHPBar != null)
		{
			mon.ShHPBar.gameObject.SetActive(false);
		}
	}

	public override void Doing()
	{
		elapsedTime += Time.deltaTime;
		if (elapsedTime >= deathAniTime)
		{
			owner.gameObject.SetActive(false);
		}
	}

	public override void Exit()
	{
	}
}
