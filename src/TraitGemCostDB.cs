/// <summary>
/// Holds a single gem cost value for a trait purchase.
/// </summary>
public class TraitGemCostDB
{
	public int GemCost;
}
