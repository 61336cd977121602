/// <summary>
/// Lobby upgrade row: the maximum count reached for a gem cost.
/// </summary>
public class LobbyUpgradeDB
{
	public int MaxCount;
	public int GemCost;
} // class LobbyUpgradeDB
