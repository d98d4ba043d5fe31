using UnityEngine;

/// <summary>
/// Pauses the game and hides the ad banner while a native cross-promotion store page is shown, and
/// restores both when it closes.
/// </summary>
public class CustomAppStorePage : Singleton<CustomAppStorePage>
{
	private bool adNeedsShowing;
	private bool isStoreShowing;

	public void Update()
	{
		// The back key closes a shown store page. With none shown it is left to the menus and
		// their quit dialog, and the game's time scale and banner are left alone.
		if (Input.GetKeyDown(KeyCode.Escape) && isStoreShowing)
		{
			if (gameObject.activeInHierarchy)
			{
				HideStore();
			}
			else
			{
				ShowQuitAppStore();
			}
		}
	}

	public void ShowMoreGamesAppStore()
	{
		Time.timeScale = 0f;
		isStoreShowing = true;

		// Remembers whether a banner was up so HideStore only brings it back if it was hidden
		// here.
		adNeedsShowing = AVAdMobManager.Instance.IsAdvertShowing();

		if (adNeedsShowing)
		{
			AVAdMobManager.Instance.HideBanner();
		}

		AVAndroidInterface
			.CustomAppStore
			.ShowMoreGamesAppStore
			(
			"com.torriro.beatthebadguy",
			AVAppConstants.CompileForAmazonAppStore
			);
	}

	public void ShowQuitAppStore()
	{
		Time.timeScale = 0f;
		isStoreShowing = true;

		adNeedsShowing = AVAdMobManager.Instance.IsAdvertShowing();

		if (adNeedsShowing)
		{
			AVAdMobManager.Instance.HideBanner();
		}

		AVAndroidInterface
			.CustomAppStore
			.ShowQuitAppStore
			(
			"com.torriro.beatthebadguy",
			AVAppConstants.CompileForAmazonAppStore
			);
	}

	public void HideStore()
	{
		Time.timeScale = 1f;
		isStoreShowing = false;

		if (adNeedsShowing)
		{
			AVAdMobManager.Instance.ShowBanner();
		}

		AVAndroidInterface
			.CustomAppStore
			.HideAppStore();
	}

	/// <summary>
	/// Any reply from the native store page closes it and resumes the game.
	/// </summary>
	public void PageResponse(string response)
	{
		HideStore();
	}
}
