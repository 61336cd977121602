using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The game's tables, read from Resources/Data/&lt;eTable&gt;.csv when made, and the values derived
/// from them and the player's research levels. Level tables are keyed 0..Count-1 without gaps.
/// Must be made before UserProperty, whose constructor reads ZombieDic, MonsterDic and
/// ShowdownDic.
/// </summary>
public class GameData
{
	#region Tables

	public Dictionary<int, ZombieStatusDB> ZombieDic { get; private set; }
	public Dictionary<int, MonsterStatusDB> MonsterDic { get; private set; }
	public Dictionary<int, StageInfoLevelDB> StageDic { get; private set; }
	public Dictionary<int, StageInfoLevelDB> ShowdownDic { get; private set; }
	public Dictionary<int, AccountDB> AccountDic { get; private set; }
	public Dictionary<int, DispatchDB> DispatchDic { get; private set; }
	public Dictionary<string, CandyShopDB> CandyShopDic { get; private set; }
	public Dictionary<eAchieveItem, AchievementDB> AchieveDic { get; private set; }
	public Dictionary<eTraitType, TraitDB> TraitDic { get; private set; }
	public Dictionary<int, TraitGemCostDB> TraitGemCostDic { get; private set; }
	public Dictionary<eInvention, InventionDB> InventionDic { get; private set; }
	public Dictionary<eInvention, int> InventionPickBasePercentDic { get; private set; }
	public Dictionary<int, BattleFactorDB> BattleFactorDic { get; private set; }
	public Dictionary<int, BattleFactorGemDB> BattleFactorGemDic { get; private set; }
	public Dictionary<int, AutoAttackTimeDB> AutoAttackTimeDic { get; private set; }
	public Dictionary<int, ProductTableDB> ProductDic { get; private set; }
	public Dictionary<int, ProductAutoDB> ProductAutoDic { get; private set; }
	public Dictionary<int, LobbyUpgradeDB> LobbyUpgradeDic { get; private set; }
	public Dictionary<int, DMUpgradeDB> DMUpgradeDic { get; private set; }
	public Dictionary<int, UpgradeChanceDB> UpgradeChanceDic { get; private set; }
	/// <summary>
	/// Candy for completing a library set of five zombies, keyed by the set's last ID (105, 110, ...).
	/// </summary>
	public Dictionary<int, int> ZombieSetReward { get; private set; }

	#endregion Tables

	#region Constants

	public int ZombieMaxLevel { get; private set; }
	/// <summary>
	/// The last zombie of the Zombie table.
	/// </summary>
	public int MaxZombieID { get; private set; }
	/// <summary>
	/// Normal stages run from 1 to this, one row each in the Stage table.
	/// </summary>
	public int MaxNormalStage { get; private set; }
	public Vector3 ExtendLobbyFloorPosition { get; private set; }
	public Dictionary<eCoolTime, TimeSpan> CoolTimeADBuff { get; private set; }
	public TimeSpan ShowdownOpenDuration { get; private set; }
	public TimeSpan WorkTimeOverload { get; private set; }
	public long OverloadGemCost { get; private set; }
	public float OverloadProductTime { get; private set; }
	public float OverloadComposite { get; private set; }
	public int InventionPickGemCost { get; private set; }
	public float DispatchGetCandyDefaultChance { get; private set; }

	// Newbie production time before research, the showdown period before inventions, and the
	// lobby level from which the lobby is extended.
	float baseNewbieProductTime;
	TimeSpan baseShowdownCoolTime;
	int extendLobbyLevel;

	#endregion Constants

	#region Derived values (RefreshStatusValues)

	/// <summary>
	/// Battle totals as fractions (0.25 = +25%); CriRatio is the critical multiplier, ReduceMonHP
	/// the monster HP multiplier and AtkCount extra attacks.
	/// </summary>
	public Dictionary<eBattleStatus, float> BattleStatusDic { get; } = new Dictionary<eBattleStatus, float>();
	/// <summary>
	/// Lobby totals as fractions; DiscountComposite is the merge cost multiplier.
	/// </summary>
	public Dictionary<eLobbyStatus, float> LobbyStatusDic { get; } = new Dictionary<eLobbyStatus, float>();
	public int MaxZombieInvenCount { get; private set; }
	public int MaxZombieStackCount { get; private set; }
	public float NewbieProductTime { get; private set; }
	public float AutoProductTime { get; private set; }
	public float AutoCompositeTime { get; private set; }
	public int NewbieID { get; private set; }
	public float HighGradeNewbieChance { get; private set; }
	public bool IsAllowLobbyScroll { get; private set; }
	/// <summary>
	/// Period between showdown openings.
	/// </summary>
	public TimeSpan ShowdownCoolTime { get; private set; }

	#endregion Derived values (RefreshStatusValues)

	/// <summary>
	/// The stage the lobby picked, for the battle page.
	/// </summary>
	public int RequestStartStage { get; set; }
	/// <summary>
	/// The first stage of the picked showdown, for the showdown page.
	/// </summary>
	public int RequestStartShowdownStage { get; set; }

	public GameData()
	{
		loadIndex();
		loadZombies();
		loadMonsters();
		StageDic = loadStages(eTable.Stage);
		MaxNormalStage = StageDic.Count;
		ShowdownDic = loadStages(eTable.Showdown);
		loadLevelTables();
		loadAccountTables();
		loadTraits();
		loadInventions();
		RefreshStatusValues();
	}

	/// <summary>
	/// Recomputes the derived values from the player's research and invention levels (level 0
	/// for all while there is no UserProperty). Call after the save has loaded and after each
	/// upgrade.
	/// </summary>
	public void RefreshStatusValues()
	{
		UserProperty up = App.Instance == null ? null : App.Instance.UserProperty;

		Func<eBattleFirmType, BattleFactorDB> gold = type => BattleFactorDic[battleLevel(up, type)];
		Func<eBattleFirmType, BattleFactorGemDB> gem = type => BattleFactorGemDic[battleLevel(up, type)];

		BattleStatusDic[eBattleStatus.AtkPower] = (gold(eBattleFirmType.AttackPowerGold).AddAttackPowerRatio + gem(eBattleFirmType.AttackPowerGem).AddAttackPowerRatio
			+ inventionFactor(up, eInvention.AddAttPower)) / 100f;
		BattleStatusDic[eBattleStatus.AtkCount] = inventionFactor(up, eInvention.AddAttCount);
		// No research or invention raises move or stage speed; only the battle's own buffs do.
		BattleStatusDic[eBattleStatus.MoveSpeed] = 0f;
		BattleStatusDic[eBattleStatus.CriChance] = (gold(eBattleFirmType.CriticalChanceGold).CriticalChance + gem(eBattleFirmType.CriticalChanceGem).CriticalChance) / 100f;
		BattleStatusDic[eBattleStatus.CriRatio] = (gold(eBattleFirmType.CriticalRatioGold).CriticalRatio + gem(eBattleFirmType.CriticalRatioGem).CriticalRatio
			+ inventionFactor(up, eInvention.AddCriticalRatio)) / 100f;
		BattleStatusDic[eBattleStatus.AutoAttackTime] = AutoAttackTimeDic[battleLevel(up, eBattleFirmType.ReduceAutoAttackGem)].ReduceRatio / 100f;
		BattleStatusDic[eBattleStatus.GoldReward] = (gold(eBattleFirmType.AddGoldGold).AddMoney + gem(eBattleFirmType.AddGoldGem).AddMoney
			+ inventionFactor(up, eInvention.AddGold)) / 100f;
		BattleStatusDic[eBattleStatus.StageSpeed] = 0f;
		BattleStatusDic[eBattleStatus.BonusBoxPercent] = inventionFactor(up, eInvention.BonusBoxPercent) / 100f;
		BattleStatusDic[eBattleStatus.ReduceMonHP] = 1f - inventionFactor(up, eInvention.ReduceMonsterHP) / 100f;
		BattleStatusDic[eBattleStatus.DeriveChance] = inventionFactor(up, eInvention.LaunchDerive) / 100f;
		BattleStatusDic[eBattleStatus.DeathCandy] = inventionFactor(up, eInvention.DeathCandy) / 100f;

		LobbyStatusDic[eLobbyStatus.DiscountComposite] = 1f - inventionFactor(up, eInvention.DiscountComposite) / 100f;
		LobbyStatusDic[eLobbyStatus.CompUpgradeChance] = (UpgradeChanceDic[productLevel(up, eProductFirmType.UpgradeChance)].UpgradeChance + inventionFactor(up, eInvention.AddUpgradeComp)) / 100f;
		LobbyStatusDic[eLobbyStatus.AddAccountLvReward] = inventionFactor(up, eInvention.AddAccountLvReward) / 100f;
		LobbyStatusDic[eLobbyStatus.AddAccountLvExp] = inventionFactor(up, eInvention.AddAccountLvExp) / 100f;
		LobbyStatusDic[eLobbyStatus.ReduceShowdownCool] = inventionFactor(up, eInvention.ReduceShowdownCool) / 100f;
		LobbyStatusDic[eLobbyStatus.NewbieProductTime] = inventionFactor(up, eInvention.Faster) / 100f;
		LobbyStatusDic[eLobbyStatus.AddDispatchReward] = inventionFactor(up, eInvention.AddDispatchReward) / 100f;

		int lobbyLevel = productLevel(up, eProductFirmType.MaxZombieInven);
		MaxZombieInvenCount = LobbyUpgradeDic[lobbyLevel].MaxCount;
		IsAllowLobbyScroll = lobbyLevel >= extendLobbyLevel;

		MaxZombieStackCount = ProductDic[productLevel(up, eProductFirmType.MaxNewbieStack)].MaxStackCount;
		float reduceRatio = ProductDic[productLevel(up, eProductFirmType.NewbieReduceProductTime)].ReduceProductTime / 100f;
		NewbieProductTime = baseNewbieProductTime * (1f - reduceRatio) * (1f - LobbyStatusDic[eLobbyStatus.NewbieProductTime]);

		AutoCompositeTime = ProductAutoDic[productLevel(up, eProductFirmType.AutoCompositeTime)].AutoCompositeTime;
		AutoProductTime = ProductAutoDic[productLevel(up, eProductFirmType.AutoProductTime)].AutoProductTime;

		// The machine's first level adds 2.0% and each later level 0.1% (see the research text).
		int machineLevel = productLevel(up, eProductFirmType.DeadlyMachineUpgrade);
		NewbieID = DMUpgradeDic[machineLevel].NewbieID;
		HighGradeNewbieChance = machineLevel == 0 ? 0f : 0.02f + 0.001f * (machineLevel - 1);

		ShowdownCoolTime = TimeSpan.FromSeconds(baseShowdownCoolTime.TotalSeconds * (1d - LobbyStatusDic[eLobbyStatus.ReduceShowdownCool]));
	}

	/// <summary>
	/// Sum of the trait pick weights of every trait but None and except; the weight of scaled is
	/// multiplied by scale.
	/// </summary>
	public float TraitChanceSum(eTraitType except, eTraitType scaled, float scale)
	{
		float sum = 0f;
		foreach (KeyValuePair<eTraitType, TraitDB> kv in TraitDic)
		{
			if (kv.Key == eTraitType.None || kv.Key == except)
			{
				continue;
			}
			sum += kv.Key == scaled ? kv.Value.PickChance * scale : kv.Value.PickChance;
		}
		return sum;
	}

	/// <summary>
	/// A monster's battle status with its prefab: from the normal monster list, else the boss list
	/// of App's MonsterElements.
	/// </summary>
	public MonsterStatus GetMonsterStatus(int id)
	{
		MonsterStatusDB db = MonsterDic[id];
		if (db.Prefab == null)
		{
			MonsterElements elements = App.Instance.MonsterElements;
			db.Prefab = elements.GetPrefab(id);
			if (db.Prefab == null)
			{
				db.Prefab = elements.GetBossPrefab(id);
			}
		}

		return new MonsterStatus()
		{
			ID = id,
			Prefab = db.Prefab,
			MaxHP = db.MaxHP,
			MaxShield = db.MaxShield,
			Reward = db.Reward,
		};
	}

	#region Loader

	/// <summary>
	/// Reads Resources/Data/&lt;table&gt;.csv: a header row of column names, then one row per key.
	/// Fields may be quoted ("a, b", "say ""hi""", line breaks inside quotes).
	/// </summary>
	public static List<Dictionary<string, string>> LoadTable(eTable table)
	{
		TextAsset asset = Resources.Load<TextAsset>("Data/" + table);
		if (asset == null)
		{
			throw new InvalidOperationException("Missing data table Resources/Data/" + table + ".csv");
		}

		List<List<string>> lines = parseCsv(asset.text);
		List<Dictionary<string, string>> rows = new List<Dictionary<string, string>>();
		List<string> header = lines[0];
		for (int i = 1; i < lines.Count; i++)
		{
			Dictionary<string, string> row = new Dictionary<string, string>();
			for (int c = 0; c < header.Count; c++)
			{
				row[header[c]] = c < lines[i].Count ? lines[i][c] : string.Empty;
			}
			rows.Add(row);
		}
		return rows;
	}

	static List<List<string>> parseCsv(string text)
	{
		List<List<string>> lines = new List<List<string>>();
		List<string> fields = new List<string>();
		System.Text.StringBuilder field = new System.Text.StringBuilder();
		bool quoted = false;

		for (int i = 0; i < text.Length; i++)
		{
			char ch = text[i];
			if (quoted)
			{
				if (ch != '"')
				{
					field.Append(ch);
				}
				else if (i + 1 < text.Length && text[i + 1] == '"')
				{
					field.Append('"');
					i++;
				}
				else
				{
					quoted = false;
				}
			}
			else if (ch == '"')
			{
				quoted = true;
			}
			else if (ch == ',')
			{
				fields.Add(field.ToString());
				field.Length = 0;
			}
			else if (ch == '\n' || ch == '\r')
			{
				if (ch == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
				{
					i++;
				}
				fields.Add(field.ToString());
				field.Length = 0;
				addLine(lines, fields);
				fields = new List<string>();
			}
			else
			{
				field.Append(ch);
			}
		}
		fields.Add(field.ToString());
		addLine(lines, fields);
		return lines;
	}

	// Blank lines are skipped.
	static void addLine(List<List<string>> lines, List<string> fields)
	{
		if (fields.Count > 1 || fields[0].Length > 0)
		{
			lines.Add(fields);
		}
	}

	void loadIndex()
	{
		Dictionary<string, string> index = loadRows(eTable.Index, row => row["Key"], row => row["Value"]);

		ZombieMaxLevel = toInt(index["ZombieMaxLevel"]);
		baseNewbieProductTime = toFloat(index["NewbieProductTime"]);
		extendLobbyLevel = toInt(index["ExtendLobbyLevel"]);
		ExtendLobbyFloorPosition = new Vector3(toFloat(index["ExtendLobbyFloorX"]), toFloat(index["ExtendLobbyFloorY"]), toFloat(index["ExtendLobbyFloorZ"]));
		baseShowdownCoolTime = TimeSpan.FromSeconds(toFloat(index["ShowdownCoolTime"]));
		ShowdownOpenDuration = TimeSpan.FromSeconds(toFloat(index["ShowdownOpenDuration"]));
		WorkTimeOverload = TimeSpan.FromSeconds(toFloat(index["WorkTimeOverload"]));
		OverloadGemCost = toLong(index["OverloadGemCost"]);
		OverloadProductTime = toFloat(index["OverloadProductTime"]);
		OverloadComposite = toFloat(index["OverloadComposite"]);
		InventionPickGemCost = toInt(index["InventionPickGemCost"]);
		DispatchGetCandyDefaultChance = toFloat(index["DispatchGetCandyDefaultChance"]);

		CoolTimeADBuff = new Dictionary<eCoolTime, TimeSpan>();
		foreach (eCoolTime key in Enum.GetValues(typeof(eCoolTime)))
		{
			CoolTimeADBuff.Add(key, TimeSpan.FromSeconds(toFloat(index["CoolTime" + key])));
		}
	}

	/// <summary>
	/// Builds each zombie's level table and its prefab from App's ZombieElements.
	/// </summary>
	void loadZombies()
	{
		ZombieElements elements = App.Instance == null ? null : App.Instance.ZomElements;
		ZombieDic = new Dictionary<int, ZombieStatusDB>();
		ZombieSetReward = new Dictionary<int, int>();

		foreach (Dictionary<string, string> row in LoadTable(eTable.Zombie))
		{
			int id = toInt(row["ID"]);
			ZombieStatusDB db = new ZombieStatusDB()
			{
				NameID = toInt(row["NameID"]),
				MoveSpeed = toFloat(row["MoveSpeed"]),
				BaseAttackPower = toFloat(row["BaseAttackPower"]),
				AttackPowerPerLv = toFloat(row["AttackPowerPerLv"]),
				MoneySeedCost = toLong(row["MoneySeedCost"]),
				CompositeCost = toLong(row["CompositeCost"]),
				Dispatch1mReward = toInt(row["Dispatch1mReward"]),
				FirstCompositeReward = toInt(row["FirstCompositeReward"]),
				// Read by MakeZombieLevelDB, so it is set first.
				LvRewardSeed = toInt(row["LvRewardSeed"]),
			};
			db.MakeZombieLevelDB(ZombieMaxLevel, db.BaseAttackPower, db.AttackPowerPerLv, db.MoneySeedCost);

			if (elements != null)
			{
				Zombie prefab = elements.GetPrefab(id);
				db.Prefab = prefab == null ? null : prefab.gameObject;
			}

			if (row["SetReward"].Length > 0)
			{
				ZombieSetReward.Add(id, toInt(row["SetReward"]));
			}
			ZombieDic.Add(id, db);
			MaxZombieID = Math.Max(MaxZombieID, id);
		}
	}

	/// <summary>
	/// One entry per row of a table: the key and the value are made from the row.
	/// </summary>
	static Dictionary<TKey, TValue> loadRows<TKey, TValue>(eTable table, Func<Dictionary<string, string>, TKey> key, Func<Dictionary<string, string>, TValue> value)
	{
		Dictionary<TKey, TValue> result = new Dictionary<TKey, TValue>();
		foreach (Dictionary<string, string> row in LoadTable(table))
		{
			result.Add(key(row), value(row));
		}
		return result;
	}

	static int level(Dictionary<string, string> row)
	{
		return toInt(row["Level"]);
	}

	/// <summary>
	/// Prefabs are looked up when GetMonsterStatus first asks for a monster.
	/// </summary>
	void loadMonsters()
	{
		MonsterDic = loadRows(eTable.Monster, row => toInt(row["ID"]), row => new MonsterStatusDB()
		{
			NameID = toInt(row["NameID"]),
			MaxHP = toFloat(row["MaxHP"]),
			MaxShield = toFloat(row["MaxShield"]),
			Reward = toLong(row["Reward"]),
			GemReward = toInt(row["GemReward"]),
			LibKillReward = toLong(row["LibKillReward"]),
		});
	}

	/// <summary>
	/// MonsterList holds the monster IDs separated by '|'.
	/// </summary>
	Dictionary<int, StageInfoLevelDB> loadStages(eTable table)
	{
		return loadRows(table, row => toInt(row["Stage"]), row =>
		{
			List<int> monsters = new List<int>();
			foreach (string id in row["MonsterList"].Split('|'))
			{
				monsters.Add(toInt(id));
			}
			return new StageInfoLevelDB()
			{
				StageSpeed = toFloat(row["StageSpeed"]),
				MonsterList = monsters,
			};
		});
	}

	void loadLevelTables()
	{
		BattleFactorDic = loadRows(eTable.BattleFactor, level, row => new BattleFactorDB()
		{
			AddAttackPowerRatio = toFloat(row["AddAttackPowerRatio"]),
			CriticalChance = toFloat(row["CriticalChance"]),
			CriticalRatio = toFloat(row["CriticalRatio"]),
			AddMoney = toFloat(row["AddMoney"]),
			Cost = toLong(row["Cost"]),
		});
		BattleFactorGemDic = loadRows(eTable.BattleFactorGem, level, row => new BattleFactorGemDB()
		{
			AddAttackPowerRatio = toFloat(row["AddAttackPowerRatio"]),
			CriticalChance = toFloat(row["CriticalChance"]),
			CriticalRatio = toFloat(row["CriticalRatio"]),
			AddMoney = toFloat(row["AddMoney"]),
			GemCost = toInt(row["GemCost"]),
		});
		AutoAttackTimeDic = loadRows(eTable.AutoAttackTime, level, row => new AutoAttackTimeDB()
		{
			ReduceRatio = toFloat(row["ReduceRatio"]),
			GemCost = toInt(row["GemCost"]),
		});
		ProductDic = loadRows(eTable.ProductFactor, level, row => new ProductTableDB()
		{
			MaxStackCount = toInt(row["MaxStackCount"]),
			MSCGemCost = toInt(row["MSCGemCost"]),
			ReduceProductTime = toFloat(row["ReduceProductTime"]),
			RPTGemCost = toInt(row["RPTGemCost"]),
		});
		ProductAutoDic = loadRows(eTable.ProductAutoFactor, level, row => new ProductAutoDB()
		{
			AutoCompositeTime = toFloat(row["AutoCompositeTime"]),
			AutoProductTime = toFloat(row["AutoProductTime"]),
			GemCost = toInt(row["GemCost"]),
		});
		LobbyUpgradeDic = loadRows(eTable.LobbyUpgrade, level, row => new LobbyUpgradeDB()
		{
			MaxCount = toInt(row["MaxCount"]),
			GemCost = toInt(row["GemCost"]),
		});
		DMUpgradeDic = loadRows(eTable.DMUpgrade, level, row => new DMUpgradeDB()
		{
			NewbieID = toInt(row["NewbieID"]),
			GemCost = toInt(row["GemCost"]),
		});
		UpgradeChanceDic = loadRows(eTable.UpgradeChance, level, row => new UpgradeChanceDB()
		{
			UpgradeChance = toFloat(row["UpgradeChance"]),
			GemCost = toInt(row["GemCost"]),
		});
	}

	void loadAccountTables()
	{
		AccountDic = loadRows(eTable.AccountLevel, level, row => new AccountDB()
		{
			EXP = toDouble(row["EXP"]),
			Gold = toLong(row["Gold"]),
			Gem = toInt(row["Gem"]),
		});
		DispatchDic = loadRows(eTable.Dispatch, level, row => new DispatchDB()
		{
			MaxAllowZombieID = toInt(row["MaxAllowZombieID"]),
			Minutes = toInt(row["Minutes"]),
			AllowCount = toInt(row["AllowCount"]),
		});
		CandyShopDic = loadRows(eTable.CandyShop, row => row["ProductID"], row => new CandyShopDB()
		{
			GoodsCount = toInt(row["GoodsCount"]),
			GoodsBonusCount = toInt(row["GoodsBonusCount"]),
			GoldBonusCount = toLong(row["GoldBonusCount"]),
		});
		AchieveDic = loadRows(eTable.Achievement, row => (eAchieveItem)Enum.Parse(typeof(eAchieveItem), row["Item"]), row => new AchievementDB()
		{
			DiscriptStringID = toInt(row["DiscriptStringID"]),
			Count = toLong(row["Count"]),
			GemReward = toInt(row["GemReward"]),
		});
	}

	/// <summary>
	/// One row per trait with its pick weight and the factor per tier (zombie level / 100, 0 to
	/// 10); the row named GemCost holds the gem price of a trait change per tier.
	/// </summary>
	void loadTraits()
	{
		TraitDic = new Dictionary<eTraitType, TraitDB>();
		TraitGemCostDic = new Dictionary<int, TraitGemCostDB>();
		foreach (Dictionary<string, string> row in LoadTable(eTable.Trait))
		{
			if (row["Type"] == "GemCost")
			{
				for (int tier = 0; tier <= 10; tier++)
				{
					TraitGemCostDic.Add(tier, new TraitGemCostDB() { GemCost = toInt(row["Tier" + tier]) });
				}
				continue;
			}

			TraitDB db = new TraitDB() { PickChance = toInt(row["PickChance"]) };
			for (int tier = 0; tier <= 10; tier++)
			{
				db.LevelFactor.Add(toFloat(row["Tier" + tier]));
			}
			TraitDic.Add((eTraitType)Enum.Parse(typeof(eTraitType), row["Type"]), db);
		}
	}

	/// <summary>
	/// One row per invention: its pick weight and its factor per level (Lv1, Lv2, ...); an empty
	/// cell ends the invention's levels.
	/// </summary>
	void loadInventions()
	{
		InventionDic = new Dictionary<eInvention, InventionDB>();
		InventionPickBasePercentDic = new Dictionary<eInvention, int>();
		foreach (Dictionary<string, string> row in LoadTable(eTable.Invention))
		{
			eInvention type = (eInvention)Enum.Parse(typeof(eInvention), row["Invention"]);
			InventionDB db = new InventionDB();
			string factor;
			for (int lv = 1; row.TryGetValue("Lv" + lv, out factor) && factor.Length > 0; lv++)
			{
				db.Value.Add(lv, new InventionLvDB() { Factor = toFloat(factor) });
			}
			InventionDic.Add(type, db);
			InventionPickBasePercentDic.Add(type, toInt(row["PickBasePercent"]));
		}
	}

	#endregion Loader

	static int battleLevel(UserProperty up, eBattleFirmType type)
	{
		return up == null ? 0 : up.BattleLevelDic[type];
	}

	static int productLevel(UserProperty up, eProductFirmType type)
	{
		return up == null ? 0 : up.ProductLevelDic[type];
	}

	/// <summary>
	/// The invention's factor at the player's level, 0 when not owned.
	/// </summary>
	float inventionFactor(UserProperty up, eInvention type)
	{
		int lv = up == null ? 0 : up.InventionLevelDic[type];
		return lv > 0 ? InventionDic[type].Value[lv].Factor : 0f;
	}

	static int toInt(string s)
	{
		return int.Parse(s, CultureInfo.InvariantCulture);
	}

	static long toLong(string s)
	{
		return long.Parse(s, CultureInfo.InvariantCulture);
	}

	static float toFloat(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	static double toDouble(string s)
	{
		return double.Parse(s, CultureInfo.InvariantCulture);
	}
}
