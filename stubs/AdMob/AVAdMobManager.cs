// Stand-in for the AdMob plugin's manager: the banner's shown state; interstitials come back with no fill, by message as the native side sends them.
using UnityEngine;

public enum AVAdPositionConfiguration { eAdConfigBottomCenter }

public class AVAdMobManager
{
	public static readonly AVAdMobManager Instance = new AVAdMobManager();

	// Readable by the host.
	public static bool BannerShown;

	public void ShowBanner() { BannerShown = true; }
	public void HideBanner() { BannerShown = false; }
	public bool IsAdvertShowing() { return BannerShown; }
	public void SetBannerConfiguration(AVAdPositionConfiguration configuration) { }

	public void ShowBannerWithConfiguration(AVAdPositionConfiguration configuration)
	{
		SetBannerConfiguration(configuration);
		ShowBanner();
	}

	// There is no ad network to load from.
	public void CreateAdMobInterstitials() { }
	public void CreateAdMobVideoInterstitials() { }

	public void ShowAbMobIntersitial() { Send("InterstitialDidFailToLoad", "No fill"); }
	public void ShowAbMobVideoIntersitial() { Send("VideoInterstitialHasNoFill", null); }

	private static void Send(string method, string message)
	{
		GameObject receiver = GameObject.Find("AdvertHandler");
		if (receiver != null)
			receiver.SendMessage(method, message);
	}
}
