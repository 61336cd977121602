using UnityEngine;

/// <summary>
/// The game's log calls, handed to the engine log.
/// </summary>
public static class Log
{
	public static void PrintWarning(string message)
	{
		Debug.LogWarning(message);
	}
}
