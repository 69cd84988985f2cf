// Own code: Log, the game's debug log (its Comment lines, built only with DEBUG).
using UnityEngine;

/// <summary>
/// A debug comment goes to the log.
/// </summary>
public static class Log
{
	public static void Comment(string text)
	{
		Debug.Log(text);
	}
}
