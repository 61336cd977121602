namespace NorvonexData
{
	/// <summary>
	/// A row of the info table that LobbyPage.InfoTableData wraps; nothing reads its contents.
	/// </summary>
	public class InfoData
	{
	}
}
