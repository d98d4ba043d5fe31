// Stand-in for the Android Twitter plugin: sign-in succeeds at once and posted messages are kept.
using System.Collections.Generic;

public class AVTwitterUnityAndroid : AVTwitterUnity
{
	public static readonly List<string> PostedMessages = new List<string>();
	private bool loggedIn;

	public override void Login()
	{
		loggedIn = true;
	}

	public override bool IsLoggedIn()
	{
		return loggedIn;
	}

	// Not signed in, nothing is posted.
	public override void PostMessage(string msg)
	{
		if (loggedIn)
			PostedMessages.Add(msg);
	}
}
