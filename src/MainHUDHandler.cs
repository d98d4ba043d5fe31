/*
 * Drives the in-game menus. One VersionedMenu is switched on at start. Menu choices then move two
 * cameras: the navigation camera goes to a section's anchor, and the HUD camera goes to
 * full-screen panels. DidClickShowSelection is the central path; it records the menu being left on
 * a scene stack, the escape key pops that stack to go back, and returning to play clears it. Paged
 * sections are stepped by sliding the navigation camera sideways, and Update shows the page
 * buttons from the current page count. Adverts, purchases and store pages are passed on to shared
 * singletons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TorriRo;

[ExecuteInEditMode]
public class MainHUDHandler : MonoBehaviour
{
    private VersionedMenu previousGameVersion;

	public VersionedMenu gameVersion;

	/// <summary>
	/// ActivateVersion reads a VersionedMenu component from every entry, so each entry needs one.
	/// </summary>
	public GameObject[] allVersions;

    public WeaponGenerator generator;

    public Camera hudCamera;
    public Camera menuNavigationCamera;

    /// <summary>
    /// Targets for the HUD camera: normal play, the purchase store, the spin wheel and the two
    /// Facebook panels.
    /// </summary>
    public GameObject normalPositionAnchor, inAppPositionAnchor, spinWheelAnchor, facebookPrizesAnchor, facebookFriendsAnchor;

    /// <summary>
    /// Navigation camera x taken in Start, after the reset to the main menu anchor. Every section
    /// change returns to this x, which is page 0.
    /// </summary>
    private float defaultMenuXPosition;

	/// <summary>
	/// Zero-based page within the current section. Each page sits 10 units to the right of the one
	/// before it.
	/// </summary>
	private int currentPageNumber;

    private MenuSelection currentSelection;

	public GameObject menu;
	public TweenPosition menuOpen;
	/// <summary>
	/// True from opening the main menu until HideMenu. DidClickToggleMenu and MenuDidOpenOrClose
	/// read it.
	/// </summary>
	private bool isMenuOpen;
	public GameObject[] objectsToTween;

	public GameObject previousButton;
	public GameObject nextButton;

	public FacebookLoginController fbLoginDialog;

	/// <summary>
	/// Selections to go back to on escape. The top is the menu that was open before the current
	/// one, and None on top means going back leaves the menus.
	/// </summary>
	private Stack<MenuSelection> sceneStack;
    public WeaponGenerator weaponGenerator;
	public AudioClip[] exitSounds;

	/// <summary>
	/// Set from outside through SetIgnoreMenus. While it is true, selection changes, panels and the
	/// close tween are skipped.
	/// </summary>
	private bool ignoreMenus;

	private void Start()
	{
        Application.targetFrameRate = 60;

		sceneStack = new Stack<MenuSelection>(5);

        // The version must be active before the camera reset, which reads that version's main menu
        // anchor, and the default x must be read after the reset.
        ActivateVersion();
		ResetMenuNavigationCamera();
		defaultMenuXPosition = menuNavigationCamera.transform.localPosition.x;
	}

	private void PrintSceneStack()
	{
	}

	/// <summary>
	/// Places the navigation camera on the main menu anchor in x and y and keeps its z.
	/// </summary>
	private void ResetMenuNavigationCamera()
	{
		Vector3 pos = menuNavigationCamera.transform.localPosition;
		pos.x = gameVersion.mainMenuAnchor.transform.position.x;
		pos.y = gameVersion.mainMenuAnchor.transform.position.y;
		menuNavigationCamera.transform.localPosition = pos;
	}

	public void SetIgnoreMenus(bool b)
	{
		this.ignoreMenus = b;
	}

	private void ActivateVersion()
	{
		foreach (GameObject go in this.allVersions)
		{
			// Only the chosen version stays active. Every version's own enable and disable lists
			// are first put back to their inactive state.
			go.SetActive(go == this.gameVersion.gameObject);

			VersionedMenu vm = go.GetComponent<VersionedMenu>();

			foreach (GameObject inChild in vm.itemsToEnableWhenActive)
				inChild.SetActive(false);

			foreach (GameObject inChild in vm.itemsToDisableWhenActive)
				inChild.SetActive(true);
		}

		// Now activate all of the children under the selected game object
		foreach (Transform t in this.gameVersion.GetComponentsInChildren<Transform>())
		{
			if (t.gameObject != null)
			{
				t.gameObject.SetActive(true);
			}
		}

		// These lists are applied after the loop over all versions, so the chosen version's
		// settings override the reset done there.
		foreach (GameObject inChild in this.gameVersion.itemsToEnableWhenActive)
			inChild.SetActive(true);

		foreach (GameObject inChild in this.gameVersion.itemsToDisableWhenActive)
			inChild.SetActive(false);
	}

	public AudioClip PlayRandomSoundFromSet(AudioClip[] sounds)
	{
		// With integer bounds the upper value is excluded, so any index from 0 to Length - 1 can
		// come up. An empty array would fail on the indexing.
		int val = UnityEngine.Random.Range(0, sounds.Length);

		AudioClip sound = sounds[val];
		audio.PlayOneShot(sound);

		return sound;
	}

	private void Update()
	{
        if (Input.GetKeyDown(KeyCode.Escape))
        {
			PrintSceneStack();

			// If a dialog is up and taking input, don't let esc key do anything
			if (AVMsgBox.IsShowingDialog() || fbLoginDialog.gameObject.activeInHierarchy)
			{
			}
			else if (sceneStack.Count == 0 && !AVMsgBox.IsShowingDialog())
			{
				AVMsgBox.Show("Quit", "Are you sure you'd like to quit?", AVMsgBoxType.YES_NO, delegate(AVMsgBoxResponse response) {
					if (response == AVMsgBoxResponse.YES)
					{
						PlayRandomSoundFromSet(this.exitSounds);
						Application.Quit();
					}
				}, "Yes", "No", "Ok");
			}
			// If we're at the main menu, escape will close the menu
			else if (sceneStack.Peek() == MenuSelection.None)
			{
				// Trace from [None] while in a panel: pop leaves the stack empty, DidClickHideMenu
				// resets it to [None], and the second pop empties it again, so the next escape
				// offers to quit.
				sceneStack.Pop();
				DidClickHideMenu();
				sceneStack.Pop();
			}
			// Escape will take you to the previous scene
			else
			{
				// Going back through DidClickShowSelection pushes the menu being left, and the
				// second pop removes that push again, so the step back is not recorded.
				MenuSelection prevSelection = sceneStack.Pop();
				DidClickShowSelection(prevSelection);
				sceneStack.Pop();
			}

			PrintSceneStack();
		}

		// If we're not on a paged menu (no menu or the main menu), hide both navigation buttons
		if (this.currentSelection == MenuSelection.None || this.currentSelection == MenuSelection.MainMenu)
		{
			this.previousButton.SetActive(false);
			this.nextButton.SetActive(false);
		}
		else
		{
			this.previousButton.SetActive(this.currentPageNumber > 0);
			// PagesForMenuSelection returns 0 for sections it doesn't list, so the next button
			// stays hidden for them.
			this.nextButton.SetActive(this.currentPageNumber < this.gameVersion.PagesForMenuSelection(this.currentSelection) - 1);
		}
	}

	/// <summary>
	/// Hides the +1 button only in versions that define one.
	/// </summary>
	private void HidePlusOne()
	{
		if (this.gameVersion.googlePlusButton != null)
			AVAndroidInterface.PlusOne.Hide();
	}

	/// <summary>
	/// Closing goes through the None selection. Opening first turns on the navigation camera, which
	/// MenuDidOpenOrClose turns off after a close.
	/// </summary>
	public void DidClickToggleMenu()
	{
		if (isMenuOpen)
		{
			DidClickShowSelection(MenuSelection.None);
		}
		else
		{
			menuNavigationCamera.enabled = true;
			DidClickShowSelection(MenuSelection.MainMenu);
		}
    }

    public void DidClickShowTimeLockedWeapons()
    {
        DidClickShowSelection(MenuSelection.TimeLocked);
    }

	/// <summary>
	/// Runs when the menu tween has finished. After a close it restores the banner, parks the
	/// navigation camera on the main menu anchor and disables it.
	/// </summary>
	public void MenuDidOpenOrClose()
    {
		if (!isMenuOpen)
        {
            ShowBanner();
			ResetMenuNavigationCamera();
			menuNavigationCamera.enabled = false;
		}
    }

	public void ShowBanner()
    {
		if (gameVersion.hasAdverts)
		{
			AVAdMobManager.Instance.ShowBanner();
		}
	}

	public void DidClickNextPage()
    {
		Vector3 pos = menuNavigationCamera.transform.localPosition;

        // Example with 3 pages: the page goes 0, 1, 2 and x rises by 10 each time. At page 2 this
        // returns, because 2 >= 3 - 1.
        if (currentPageNumber >= gameVersion.PagesForMenuSelection(this.currentSelection) - 1)
            return;

        pos.x += 10f;
        currentPageNumber++;

        menuNavigationCamera.transform.localPosition = pos;
    }

    public void DidClickPreviousPage()
    {
        Vector3 pos = menuNavigationCamera.transform.localPosition;
        
        // Page 0 is the left end; the camera never moves left of the default x.
        if (currentPageNumber <= 0)
            return;

        pos.x -= 10f;
        currentPageNumber--;
        
        menuNavigationCamera.transform.localPosition = pos;
    }

	private void ShowMainMenu()
	{
		DidClickShowSelection(MenuSelection.MainMenu);
	}

    public void DidClickShowSelection(MenuSelection selection)
    {
		Debug.Log("Selection: " + selection);

		// Choosing the current selection again does nothing, which also keeps duplicates off the
		// stack.
		if (selection == this.currentSelection)
			return;

		if (this.ignoreMenus)
			return;
 
        if (selection == MenuSelection.None)
        {
            // Going back to play is logged as the "Play" page; other selections are logged under
            // their enum name.
            GoogleAnalytics.Instance.LogPageView("Play");
        }
        else
        {
            GoogleAnalytics.Instance.LogPageView(selection.ToString());
        }

        HidePlusOne();

        // These three open HUD panels, not menu sections. Closing the menu first resets the stack
        // to [None], so escape from the panel returns to play.
        if (selection == MenuSelection.IAPStore)
        {
            DidClickHideMenu();
            DidClickShowInApps();
            return;
        }

        if (selection == MenuSelection.FacebookGifts)
        {
            DidClickHideMenu();
            DidClickShowFacebookPrizes();
            return;
        }

        if (selection == MenuSelection.FacebookFriends)
        {
            DidClickHideMenu();
            DidClickShowFacebookFriends();
            return;
        }

		// Pushes the menu being left, skipping it if it is already on top, before the portal
		// below changes the current selection.
		if (sceneStack.Count == 0 || sceneStack.Peek() != currentSelection)
			sceneStack.Push(currentSelection);

		// The portal anchor is not among the anchors VersionedMenu enumerates, so the loop below
		// leaves it on. The code after this branch still runs: it sets the current selection to
		// the portal and puts the navigation camera back at the default x.
		if (selection == MenuSelection.PlatformPortal)
		{
			gameVersion.platformPortalAnchor.gameObject.SetActive(true);
			DidClickShowPlatformPortal();
		}
		else if (selection == MenuSelection.None)
        {
            DidClickHideMenu();
            return;
        }

		PrintSceneStack ();
        // Every section opens on page 0, at the default x.
        currentSelection = selection;
		currentPageNumber = 0;

		Vector3 nextPosition = menuNavigationCamera.transform.localPosition;
		nextPosition.x = defaultMenuXPosition;

		// Deactivate all camera anchors (turns off rendering, they're still in the game)

		foreach (GameObject go in gameVersion)
		{
			if (go != null)
				go.SetActive(false);
		}

		if (selection == MenuSelection.MainMenu)
		{
			gameVersion.mainMenuAnchor.SetActive(true);
			nextPosition.y = gameVersion.mainMenuAnchor.transform.position.y;

			// Opening the main menu hides the banner; MenuDidOpenOrClose brings it back after the
			// close tween.
			AVAdMobManager.Instance.HideBanner();

			menuOpen.PlayForward();

			foreach (GameObject tweenableObject in this.objectsToTween)
			{
				tweenableObject.GetComponent<TweenPosition>().PlayForward();
			}
			
			isMenuOpen = true;
		}
        else if (selection == MenuSelection.WeaponCategories)
        {
            gameVersion.categoriesAnchor.SetActive(true);
            nextPosition.y = gameVersion.categoriesAnchor.transform.position.y;
        }
		else if (selection == MenuSelection.RandomWeapons)
        {
            gameVersion.randomWeaponsAnchor.SetActive(true);
			nextPosition.y = gameVersion.randomWeaponsAnchor.transform.position.y;
        }
		else if (selection == MenuSelection.FunWeapons)
        {
            gameVersion.funWeaponsAnchor.SetActive(true);
			nextPosition.y = gameVersion.funWeaponsAnchor.transform.position.y;
        }
		else if (selection == MenuSelection.Explosives)
        {
            gameVersion.explosiveWeaponsAnchor.SetActive(true);
			nextPosition.y = gameVersion.explosiveWeaponsAnchor.transform.position.y;
        }
		else if (selection == MenuSelection.Melee)
        {
            gameVersion.meleeWeaponsAnchor.SetActive(true);
			nextPosition.y = gameVersion.meleeWeaponsAnchor.transform.position.y;
        }
		else if (selection == MenuSelection.Guns)
        {
            gameVersion.gunsWeaponAnchor.SetActive(true);
			nextPosition.y = gameVersion.gunsWeaponAnchor.transform.position.y;
        }
        else if (selection == MenuSelection.TimeLocked)
        {
            gameVersion.lockedWeaponsAnchor.SetActive(true);
			nextPosition.y = gameVersion.lockedWeaponsAnchor.transform.position.y;
        }
        else if (selection == MenuSelection.WeaponSelect)
        {
            gameVersion.allWeaponsAnchor.SetActive(true);
			nextPosition.y = gameVersion.allWeaponsAnchor.transform.position.y;
        }
		else if (selection == MenuSelection.Statistics)
		{
			gameVersion.statisticsAnchor.SetActive(true);
			nextPosition.y = gameVersion.statisticsAnchor.transform.position.y;
		}
		else if (selection == MenuSelection.Settings)
		{
			gameVersion.settingsAnchor.SetActive(true);
			nextPosition.y = gameVersion.settingsAnchor.transform.position.y;

			// The camera is moved before WorldToScreenPoint, so the +1 button's screen position is
			// worked out from the settings view.
			this.menuNavigationCamera.transform.localPosition = nextPosition;

			if (this.gameVersion.googlePlusButton != null)
			{
				Vector3 onScreen = this.menuNavigationCamera.WorldToScreenPoint(this.gameVersion.googlePlusButton.transform.position);

                AVAndroidInterface.PlusOne.Show();
				AVAndroidInterface.PlusOne.SetPosition(onScreen.x, onScreen.y);
			}
		}

		this.menuNavigationCamera.transform.localPosition = nextPosition;
    }

	/// <summary>
	/// Opens the menu and then the fun weapons section, or the full weapon list in versions without
	/// that anchor.
	/// </summary>
	public void ShowHammerOnMenuForTutorial()
	{
		DidClickToggleMenu();

		if (this.gameVersion.funWeaponsAnchor != null)
			DidClickShowSelection(MenuSelection.FunWeapons);
		else
			DidClickShowSelection(MenuSelection.WeaponSelect);
	}

	public void BuyTutorialWeapon()
	{
		this.gameVersion.weaponButtonForTutorial.AttemptToPurchaseWeapon();
    }

    /// <summary>
    /// Pushes the current selection unless it is already on top, then centres the HUD camera on the
    /// anchor in x and y. Callers set currentSelection after this call, so the stack gets the menu
    /// being left.
    /// </summary>
    private void MoveHUDCameraToAnchor(GameObject anchor)
    {
		if (sceneStack.Count == 0 || sceneStack.Peek() != currentSelection)
			sceneStack.Push(currentSelection);

		PrintSceneStack();

		Vector3 nextPosition = hudCamera.transform.localPosition;
		nextPosition.x = anchor.transform.position.x;
		nextPosition.y = anchor.transform.position.y;
		hudCamera.transform.localPosition = nextPosition;
    }

    public void DidClickWheel()
    {
		if (this.ignoreMenus)
			return;

        // Video interstitials are created before the slow-motion check, so they are prepared even
        // when the wheel is refused.
        AVAdMobManager.Instance.CreateAdMobVideoInterstitials();
		if (Singleton<SlowMotionController>.Instance.isSlowMotionOn)
			return;
        HideMenu();
		this.MoveHUDCameraToAnchor(spinWheelAnchor);
        currentSelection = MenuSelection.SpinWheel;
    }

    public void DidClickFreeSpins()
    {
        Singleton<AdvertHandler>.Instance.ShowVideoInterstitial();
    }

    public void DidClickShowInApps()
    {
		// Versions without purchases, or a generator that is blocking touches, leave the store
		// closed.
		if (!gameVersion.offersPurchases || this.weaponGenerator.BlockTouches())
			return;
		if (this.ignoreMenus)
			return;

        DidClickHideMenu();
        this.MoveHUDCameraToAnchor(inAppPositionAnchor);
        currentSelection = MenuSelection.IAPStore;
    }

    public void DidClickShowFacebookPrizes()
    {
		if (this.ignoreMenus)
			return;

		// A login is started if needed, but the panel opens either way.
		if (!TorriRo.AVFacebook.Instance.IsLoggedIn())
			TorriRo.AVFacebook.Instance.Login();

		Debug.Log("Facebook prizes anchor: " + this.facebookPrizesAnchor);
        this.MoveHUDCameraToAnchor(facebookPrizesAnchor);
        currentSelection = MenuSelection.FacebookGifts;
    }

    public void DidClickShowFacebookFriends()
    {
		if (this.ignoreMenus)
			return;

        this.MoveHUDCameraToAnchor(facebookFriendsAnchor);
        currentSelection = MenuSelection.FacebookFriends;
    }

    public void DidClickShowPlatformPortal()
    {
        HideMenu();
		MoveHUDCameraToAnchor(this.gameVersion.platformPortalAnchor);
		currentSelection = MenuSelection.PlatformPortal;
    }

    /// <summary>
    /// Reverses the open tweens. It returns early while menus are ignored, and then isMenuOpen
    /// stays as it was.
    /// </summary>
    private void HideMenu()
    {
		if (this.ignoreMenus)
			return;
		menuOpen.PlayReverse();
		
		foreach (GameObject tweenableObject in this.objectsToTween)
		{
			tweenableObject.GetComponent<TweenPosition>().PlayReverse();
		}
		
		HidePlusOne();
		
		isMenuOpen = false;
    }

    public void DidClickHideMenu()
    {
        // The push made while moving the camera is thrown away by the Clear below. Afterwards the
        // stack is exactly [None].
        MoveHUDCameraToAnchor(normalPositionAnchor);
        currentSelection = MenuSelection.None;

		// We jump into a new navigation sequence when we return
		sceneStack.Clear();
		sceneStack.Push(MenuSelection.None);

		HideMenu();
    }

    public void DidClickHUDAdvert()
    {
        // The computed point is only logged; this handler and the pulsing one open the same store
        // page.
        Vector3 onScreen = menuNavigationCamera.WorldToViewportPoint(Input.mousePosition);

        Debug.Log(onScreen);

        Application.OpenURL("https://itunes.apple.com/app/id886163765");
    }

	public void DidClickHUDPulsingAdvert()
	{
		Application.OpenURL("https://itunes.apple.com/app/id886163765");
	}

	public void DidClickHUDAdvertForWeb()
	{
		// Opens the platform portal section instead of a link.
		DidClickShowSelection(MenuSelection.PlatformPortal);
	}

    public void DidClickCoins1()
    {
        // Coin packs use entries 0 to 3 of the purchase list, and gem packs use entries 4 to 7.
        AVInAppUnity.Instance.RequestPurchase(AVAppConstants.InAppPurchases[0]);
    }

    public void DidClickCoins2()
    {
		AVInAppUnity.Instance.RequestPurchase(AVAppConstants.InAppPurchases[1]);
    }

    public void DidClickCoins3()
    {
		AVInAppUnity.Instance.RequestPurchase(AVAppConstants.InAppPurchases[2]);
    }

    public void DidClickCoins4()
    {
		AVInAppUnity.Instance.RequestPurchase(AVAppConstants.InAppPurchases[3]);
    }

    public void DidClickGems1()
    {
		AVInAppUnity.Instance.RequestPurchase(AVAppConstants.InAppPurchases[4]);
    }

    public void DidClickGems2()
    {
		AVInAppUnity.Instance.RequestPurchase(AVAppConstants.InAppPurchases[5]);
    }

    public void DidClickGems3()
    {
		AVInAppUnity.Instance.RequestPurchase(AVAppConstants.InAppPurchases[6]);
    }

    public void DidClickGems4()
    {
		AVInAppUnity.Instance.RequestPurchase(AVAppConstants.InAppPurchases[7]);
    }

    public void DidClickMoreGames()
    {
		Singleton<CustomAppStorePage>.Instance.ShowMoreGamesAppStore();
    }

    public void DidClickReset()
    {
        // Resets the weapon generator and also turns slow motion off.
        this.weaponGenerator.Reset();
        
        Singleton<SlowMotionController>.Instance.ToggleSlowMotion(false);
    }

	public void ShowInterstitial()
	{
		StartCoroutine(ShowInterstialAdvert());
	}

	private IEnumerator ShowInterstialAdvert()
	{
		// WaitForSeconds counts scaled time. While a store page has set Time.timeScale to 0, the
		// advert waits until time resumes. Versions without adverts show nothing.
		yield return new WaitForSeconds(2f);

		if (gameVersion.hasAdverts)
		{
			AVAdMobManager.Instance.ShowAbMobIntersitial();
		}
	}
}
