/// <summary>
/// Holds the same battle bonuses as BattleFactorDB, priced in gems instead.
/// </summary>
public class BattleFactorGemDB
{
	public float AddAttackPowerRatio;
	public float CriticalChance;
	public float CriticalRatio;
	public float AddMoney;
	public int GemCost;
} // class BattleFactorGemDB
