/// <summary>
/// The scene the game is in. Title is 0, so the value before the title page sets it is neither
/// Lobby nor Battle.
/// </summary>
public enum eScene
{
	Title,
	Lobby,
	Battle,
}
