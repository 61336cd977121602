/// <summary>
/// Holds one gold-bought battle bonus: attack, critical chance/ratio, money, cost.
/// </summary>
public class BattleFactorDB
{
	public float AddAttackPowerRatio;
	public float CriticalChance;
	public float CriticalRatio;
	public float AddMoney;
	public long Cost;
} // class BattleFactorDB
