/// <summary>
/// Holds max stack count and product-time reduction, each with its gem cost.
/// </summary>
public class ProductTableDB
{
	public int MaxStackCount;
	public int MSCGemCost;
	public float ReduceProductTime;
	public int RPTGemCost;
} // class ProductTableDB
