/*
 * Sets up the AdMob banner and interstitials when the HUD's game version has adverts, and
 * re-applies the bottom-centre banner position every 15 seconds. It also handles the AdMob
 * callbacks. askedToShowVideo links a player's video request to a later load failure. Closing a
 * video gives a free spin once the player confirms a message box.
 */
using System.Collections;
using UnityEngine;

public class AdvertHandler : Singleton<AdvertHandler>
{
    private bool askedToShowVideo;
    public MainHUDHandler hud;

    // Use this for initialization
	void Start ()
    {
        if (hud.gameVersion.hasAdverts)
        {
            AVAdMobManager.Instance.CreateAdMobInterstitials();
            AVAdMobManager.Instance.ShowBannerWithConfiguration(AVAdPositionConfiguration.eAdConfigBottomCenter);
		}

        // This starts even when the version has no adverts, so the banner position is reset every
        // 15 s either way.
        StartCoroutine(ChangeAdvert());
	}

    private IEnumerator ChangeAdvert()
    {
        while (true)
        {
            yield return new WaitForSeconds(15);
            AVAdMobManager.Instance.SetBannerConfiguration(AVAdPositionConfiguration.eAdConfigBottomCenter);
        }
    }

	private IEnumerator ShowInterstitial()
	{
		while (true) 
		{
			yield return new WaitForSeconds (120);

			AVAdMobManager.Instance.ShowAbMobIntersitial ();
		}
	}

	public void ShowVideoInterstitial()
	{
		askedToShowVideo = true;

        AVAdMobManager.Instance.ShowAbMobVideoIntersitial();
	}

    public void ReceivedAdvertAward(string reward)
    {
        // The spin is added only in the OK callback, after the player closes the box. The reward
        // string is never read.
        AVMsgBox.Show("Video", "You earned 1 free spin", AVMsgBoxType.OK, delegate(AVMsgBoxResponse response)
                {
                    SpinCountController.Instance.spins++;
                });
    }

	public void InterstitialDidFailToLoad(string error)
	{
		// The message appears only when ShowVideoInterstitial started the request. The flag is
		// cleared either way.
		if(askedToShowVideo)
		{
            AVMsgBox.Show("Video", "There are no videos to show. Please try again later.");
		}

		askedToShowVideo = false;
	}

	public void VideoInterstitialIsNotReady()
	{
	}

	public void VideoInterstitialIsLoading()
	{
	}

	public void VideoInterstitialHasNoFill()
	{
        AVMsgBox.Show("Video", "There are no videos to show. Please try again later.");
        askedToShowVideo = false;
	}

	public void VideoInterstitialWillDismiss()
	{
        // Every dismissal counts as a reward and passes an empty reward string.
        ReceivedAdvertAward("");
	}

	public void VideoInterstitialWillPresentScreen()
	{
	}

	public void InterstitialWillPresentScreen()
	{
    }
}
