using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Every test starts from an empty scene and cleared settings, with the phone's services idle.
/// </summary>
public abstract class GameTest
{
	protected GameTest()
	{
		EngineHost.Clear();
		while (AVMsgBox.IsShowingDialog())
			AVMsgBox.Answer(AVMsgBoxResponse.OK);
		AVPrefs.DeleteAll();
		TouchAbsorber.TouchWasAbsorbed = false;
		FB.Logout();
		FB.PlayerId = null;
		FB.Responses.Clear();
		AVAndroidInterface.InAppBilling.Prices.Clear();
		AVAndroidInterface.CustomAppStore.ShownPage = null;
		AVAndroidInterface.PlusOne.Shown = false;
		AVAndroidInterface.Notifications.Scheduled.Clear();
		AVAdMobManager.BannerShown = false;
		AVRateMe.ShownCount = 0;
		GoogleAnalyticsAndroid.Events.Clear();
	}

	// What the scripts log while the action runs.
	protected static string Logged(Action action)
	{
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try { action(); }
		finally { Console.SetOut(console); }
		return log.ToString();
	}

	/// <summary>
	/// The main scene after its first frames: Awake and Start have run and the bad guy stands.
	/// </summary>
	protected static MainScene Play()
	{
		MainScene scene = MainScene.Build();
		EngineHost.RunFrames(2);
		return scene;
	}
}
