/// <summary>
/// Factor value for a single invention level.
/// </summary>
public class InventionLvDB
{
	public float Factor;
} // class InventionLvDB
