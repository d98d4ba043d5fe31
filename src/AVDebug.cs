using UnityEngine;

public class AVDebug
{
	/// <summary>
	/// Writes the exception, with its type, message and stack trace, to the log as an error.
	/// </summary>
	public static void DumpException(System.Exception e)
	{
		Debug.LogError(e.ToString());
	}
}
