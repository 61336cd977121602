/**
 * セーブファイル名.
 */
public enum eFile
{
	/// <summary>
	/// Implicit values run from Lobby at zero to Version at eight.
	/// </summary>
	Lobby,
	GroupInfo,
	Research,
	Time,
	Property,
	Send,
	Score,
	Option,
	Version,
}
