/// <summary>
/// Holds automatic composite and product times plus their gem cost.
/// </summary>
public class ProductAutoDB
{
	public float AutoCompositeTime;
	public float AutoProductTime;
	public int GemCost;
} // class ProductAutoDB
