/// <summary>
/// DM upgrade row pairing a newbie ID with its gem cost.
/// </summary>
public class DMUpgradeDB
{
	public int NewbieID;
	public int GemCost;
} // class DMUpgradeDB
