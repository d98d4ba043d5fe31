using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Message box shown to the player through the log. One box is open at a time; a box asked for
/// while another is open waits its turn. Answer closes the open box and runs its callback once.
/// </summary>
public class AVMsgBox
{
	private static bool showing = false;
	private static System.Action<AVMsgBoxResponse> openCallback;
	private static Queue<System.Action> waiting = new Queue<System.Action>();

	// Title and message of the box shown last.
	public static string Title { get; private set; }
	public static string Message { get; private set; }

	public static void Show(string title, string message, AVMsgBoxType type = AVMsgBoxType.OK, System.Action<AVMsgBoxResponse> callback = null, string yes = "Yes", string no = "No", string ok = "OK")
	{
		if (showing)
		{
			waiting.Enqueue(() => Show(title, message, type, callback, yes, no, ok));
			return;
		}
		showing = true;
		openCallback = callback;
		Title = title;
		Message = message;
		Debug.Log("[" + title + "] " + message + ((type == AVMsgBoxType.YES_NO) ? " [" + yes + "] [" + no + "]" : " [" + ok + "]"));
	}

	public static bool IsShowingDialog()
	{
		return showing;
	}

	/// <summary>
	/// The player's answer to the open box. Does nothing when no box is open.
	/// </summary>
	public static void Answer(AVMsgBoxResponse response)
	{
		if (!showing)
			return;

		System.Action<AVMsgBoxResponse> callback = openCallback;
		showing = false;
		openCallback = null;
		if (callback != null)
			callback(response);

		// The callback may have opened a box of its own; otherwise the next waiting box is shown.
		if (!showing && waiting.Count > 0)
			waiting.Dequeue()();
	}
}
