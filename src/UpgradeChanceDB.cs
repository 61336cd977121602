/// <summary>
/// Upgrade chance row: the success chance bought for a gem cost.
/// </summary>
public class UpgradeChanceDB
{
	public float UpgradeChance;
	public int GemCost;
} // class UpgradeChanceDB
