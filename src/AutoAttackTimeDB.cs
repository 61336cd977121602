/// <summary>
/// Auto attack time row: the interval reduction ratio bought for a gem cost.
/// </summary>
public class AutoAttackTimeDB
{
	public float ReduceRatio;
	public int GemCost;
} // class AutoAttackTimeDB
