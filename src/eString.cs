/// <summary>
/// Named texts. Each value is a word ID of the Localize table.
/// </summary>
public enum eString
{
	STR_CommonSplash01	= 120001,
	STR_CommonSplash07	= 120007,

	STR_Lobby12			= 121012,
	STR_Lobby14			= 121014,
	STR_Lobby32			= 121032,
	STR_Lobby34			= 121034,
	STR_Lobby40			= 121040,
	STR_Lobby42			= 121042,
	STR_Lobby43			= 121043,
	STR_Lobby44			= 121044,
	STR_Lobby45			= 121045,
	STR_Lobby46			= 121046,
	STR_Lobby47			= 121047,
	STR_Lobby50			= 121050,
	STR_Lobby52			= 121052,
	STR_Lobby53			= 121053,
	STR_Lobby54			= 121054,
	STR_Lobby55			= 121055,
	STR_Lobby56			= 121056,
	STR_Lobby57			= 121057,
	STR_Lobby78			= 121078,

	Reward				= 122001,
	Upgrade_Status_10	= 122010,
}
