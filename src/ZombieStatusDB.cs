/*
 * Stores one zombie's base stats, costs and rewards, and builds its per-level attack, attack count
 * and level-up cost table. MakeZombieLevelDB also fills LibraryLvRewardDic, so LvRewardSeed must
 * be set before it runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class ZombieStatusDB
{
	public int NameID;

	public struct LevelInfo
	{
		public float AttackPower;
		public int AttackCount;
		public long LevelUpCost; // 레벨업 하기 위해 필요한 돈
	}
	public LevelInfo[] LevelProperty;
	private const int baseAttackCount = 3;

	public float MoveSpeed;
	public float BaseAttackPower;
	public float AttackPowerPerLv;

	public long MoneySeedCost; // 개당 가격의 씨앗
	public long CompositeCost; // 합성 비용

	public int Dispatch1mReward;

	public int FirstCompositeReward;
	public int LvRewardSeed;
	public Dictionary<int, int> LibraryLvRewardDic = new Dictionary<int, int>(); // 100레벨 돌파때마다 주는 보상


	public GameObject Prefab;

	public void MakeZombieLevelDB(int maxLevel, float baseAP, float apPerLv, long seedMoney)
	{
		// Indexes 0 through maxLevel, so the array holds maxLevel + 1 entries.
		LevelProperty = new LevelInfo[maxLevel + 1];

		for (int i = 0; i < LevelProperty.Length; ++i)
		{
			// Below level 100 the bonus grows one per 25 levels (level 60 gives 2, level 99 gives
			// 3); from 100 it is fixed at 4.
			int bonusAC = i >= 100 ? 4 : (int)(i * 0.04);
			// Level 1 gets exactly baseAP; level 0 gets baseAP minus apPerLv.
			LevelProperty[i].AttackPower = baseAP + (apPerLv * (i - 1));
			LevelProperty[i].AttackCount = baseAttackCount + bonusAC;

			if (i >= 100) // 백렙 이후 축복 진행
			{
				int bless = i / 100;
				long blessSeedMoney = bless * 100;
				// Example: level 250 gives bless 2, so the cost is seedMoney times 450.
				LevelProperty[i].LevelUpCost = seedMoney * (i + blessSeedMoney);

				if (i % 100 == 0) // 100 단위로만 돈 별 환산
				{
					// Dictionary.Add throws if this method runs twice on one instance with
					// maxLevel at least 100.
					LibraryLvRewardDic.Add(i, bless * LvRewardSeed);
				}
			}
			else
			{
				LevelProperty[i].LevelUpCost = seedMoney * i;
			}
		}
	}

} // class ZombieStatusDB
