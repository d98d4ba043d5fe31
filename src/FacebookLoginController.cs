using UnityEngine;
using TorriRo;

/// <summary>
/// The login controller for the Facebook signup. 
/// </summary>
public class FacebookLoginController : Singleton<FacebookLoginController> 
{
	/// <summary>
	/// The main hud handler.
	/// </summary>
	public MainHUDHandler hud;

	void Start() 
	{
		AVFacebook facebook = AVFacebook.Instance;
		AVAdMobManager.Instance.HideBanner();
		
		// The login box appears only on the first launch. The flag is saved then, so later starts
		// hide it at once.
		if (AVPrefs.HasKey("HasShownFacebookLoginBox"))
		{
			Hide ();
		}
		else
		{
			AVPrefs.SetBool("HasShownFacebookLoginBox", true);
			AVPrefs.ScheduleSave();
		}
	}
	
	/// <summary>
	/// Hide this instance.
	/// </summary>
	public void Hide()
	{
		hud.ShowBanner();
		gameObject.SetActive(false);
	}
}
