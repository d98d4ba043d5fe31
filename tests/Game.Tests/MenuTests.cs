/*
 * Drives the HUD and menus of a built main scene through the hud's click methods, OnMouseUp
 * messages and an Escape input. Tests tell which screen is showing by the menu camera's position,
 * the HUD camera's height and the menu's y. Most tests call Start first. Start marks the login box
 * as already shown before Play builds the scene into s. EscapeWalksBackThenAsksToQuit plays
 * without that flag and hides the box itself. In the readings, menu camera y 100 is the main menu
 * and other values are categories, HUD y 0 is play, and menu y 0 is open while -10 is closed.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	MainScene s;

	void Start()
	{
		AVPrefs.SetBool("HasShownFacebookLoginBox", true);
		s = Play();
	}

	static T Add<T>(string name, GameObject parent, Action<T> set) where T : Component
	{
		// The object is built inactive so that set can fill its fields before activation. In
		// Unity, a component added to an inactive object does not run Awake or OnEnable until the
		// object is activated.
		GameObject go = new GameObject(name);
		go.SetActive(false);
		if (parent != null) go.transform.parent = parent.transform;
		T c = go.AddComponent<T>();
		set(c);
		go.SetActive(true);
		return c;
	}

	MenuButton Button(MenuSelection selection)
	{
		// The button goes under the main menu anchor and opens the given selection.
		return Add<MenuButton>(selection + "Button", s.versionMenu.mainMenuAnchor, b => { b.hudHandler = s.hud; b.representativeSelection = selection; });
	}

	void Press(Component c) { c.gameObject.SendMessage("OnMouseUp"); EngineHost.RunFrame(); }
	void Show(MenuSelection selection) { s.hud.DidClickShowSelection(selection); EngineHost.RunFrame(); }
	/// <summary>
	/// The third input flag is the Escape key. One frame lets the HUD handle it.
	/// </summary>
	static void Esc() { EngineHost.SetInput(Vector3.zero, false, true); EngineHost.RunFrame(); }
	Vector3 Cam { get { return s.menuCamera.transform.localPosition; } }
	float HudY { get { return s.hudCamera.transform.localPosition.y; } }
	/// <summary>
	/// Running 0.5 s first lets the menu finish sliding before its y is read.
	/// </summary>
	float MenuY { get { EngineHost.RunFor(0.5f); return s.hud.menu.transform.localPosition.y; } }

	[Fact]
	public void MenuOpensACategoryGoesBackAndCloses()
	{
		Start();
		Assert.True(AVAdMobManager.BannerShown);
		s.hud.DidClickToggleMenu();
		Assert.Equal(0f, MenuY);
		// Opening the menu hides the banner, and closing it shows the banner again and turns off
		// the menu camera.
		Assert.False(AVAdMobManager.BannerShown);
		Press(Button(MenuSelection.Guns));
		Assert.Equal(150f, Cam.y);
		Assert.True(s.versionMenu.gunsWeaponAnchor.activeSelf);
		Assert.False(s.versionMenu.mainMenuAnchor.activeSelf);
		Esc();
		Assert.Equal(100f, Cam.y);
		Assert.True(s.versionMenu.mainMenuAnchor.activeSelf);
		Esc();
		Assert.Equal(-10f, MenuY);
		Assert.True(AVAdMobManager.BannerShown);
		Assert.False(s.menuCamera.enabled);
	}

	[Fact]
	public void PagesStopAtTheirEndsAndResetOnANewCategory()
	{
		Start();
		s.hud.DidClickToggleMenu();
		EngineHost.RunFrame();
		Assert.False(s.hud.nextButton.activeSelf);
		Show(MenuSelection.Guns);
		Assert.False(s.hud.previousButton.activeSelf);
		Assert.True(s.hud.nextButton.activeSelf);
		s.hud.DidClickNextPage();
		s.hud.DidClickNextPage();
		EngineHost.RunFrame();
		// Two Next presses move the camera to x 10. There Next hides and Previous shows.
		Assert.Equal(10f, Cam.x);
		Assert.True(s.hud.previousButton.activeSelf);
		Assert.False(s.hud.nextButton.activeSelf);
		s.hud.DidClickPreviousPage();
		s.hud.DidClickPreviousPage();
		Assert.Equal(0f, Cam.x);
		s.hud.DidClickNextPage();
		Show(MenuSelection.Explosives);
		// Opening a new category resets x to 0 even after a Next press.
		Assert.Equal(new Vector3(0f, 130f, 0f), Cam);
		Assert.False(s.hud.previousButton.activeSelf);
		Show(MenuSelection.Settings);
		Assert.False(s.hud.nextButton.activeSelf);
	}

	[Fact]
	public void EscapeWalksBackThenAsksToQuit()
	{
		s = Play();
		Esc();
		// The first Escape opens no dialog while the login box is still up.
		Assert.False(AVMsgBox.IsShowingDialog());
		s.fbLogin.gameObject.SendMessage("Hide");
		s.hud.DidClickToggleMenu();
		Show(MenuSelection.WeaponCategories);
		Show(MenuSelection.Melee);
		Esc();
		// Escape steps back one level at a time: Melee at 110, the main menu at 100, then the menu
		// closes.
		Assert.Equal(110f, Cam.y);
		Esc();
		Assert.Equal(100f, Cam.y);
		Esc();
		Assert.Equal(-10f, MenuY);
		Assert.False(AVMsgBox.IsShowingDialog());
		Esc();
		// Only from play with the menu closed does Escape ask to quit.
		Assert.Equal("Quit", AVMsgBox.Title);
		Esc();
		AVMsgBox.Answer(AVMsgBoxResponse.NO);
		Assert.False(AVMsgBox.IsShowingDialog());
		Assert.False(EngineHost.QuitRequested);
		Esc();
		AVMsgBox.Answer(AVMsgBoxResponse.YES);
		// Answering NO keeps the game running, and YES requests quit.
		Assert.True(EngineHost.QuitRequested);
	}

	[Fact]
	public void StoreFacebookAndWheelScreensMoveTheHudAndEscapeReturnsToPlay()
	{
		Start();
		s.hud.DidClickToggleMenu();
		Show(MenuSelection.IAPStore);
		// The store lifts the HUD to 20 and closes the menu. Escape returns the HUD to 0.
		Assert.Equal(20f, HudY);
		Assert.Equal(-10f, MenuY);
		Esc();
		Assert.Equal(0f, HudY);
		Assert.False(AVMsgBox.IsShowingDialog());
		s.hud.DidClickWheel();
		Assert.Equal(40f, HudY);
		Esc();
		s.slowMotion.ToggleSlowMotion(true);
		s.hud.DidClickWheel();
		// In slow motion the wheel does not move the HUD.
		Assert.Equal(0f, HudY);
		s.slowMotion.ToggleSlowMotion(false);
		FB.PlayerId = "42";
		Show(MenuSelection.FacebookGifts);
		Assert.Equal(60f, HudY);
		// Opening gifts with a player id set counts as logged in.
		Assert.True(FB.IsLoggedIn);
		Esc();
		Show(MenuSelection.FacebookFriends);
		Assert.Equal(80f, HudY);
		Esc();
		s.versionMenu.offersPurchases = false;
		s.hud.DidClickShowInApps();
		// With no purchases offered, showing in-app items leaves the HUD at 0.
		Assert.Equal(0f, HudY);
	}

	[Fact]
	public void PortalShowsPlatformButtonsThatOpenTheirStoreAndEscapeReturnsToPlay()
	{
		Start();
		PlatformButton android = Add<PlatformButton>("Android", s.versionMenu.platformPortalAnchor, b =>
		{
			// PlatformButton's sprite field is private, so reflection sets it before activation.
			typeof(PlatformButton).GetField("sprite", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(b, b.gameObject.AddComponent<tk2dSprite>());
			b.platform = PlatformButton.Platform.Android;
		});
		s.versionMenu.platformPortalAnchor.SetActive(false);
		s.hud.DidClickHUDAdvertForWeb();
		Assert.True(android.gameObject.activeInHierarchy);
		Assert.Equal(210f, HudY);
		tk2dSprite sprite = android.GetComponent<tk2dSprite>();
		android.gameObject.SendMessage("OnMouseEnter");
		// Hovering tints the sprite to a red of 0.5, and leaving restores white.
		Assert.Equal(0.5f, sprite.color.r);
		android.gameObject.SendMessage("OnMouseExit");
		Assert.Equal(Color.white, sprite.color);
		android.gameObject.SendMessage("OnMouseUp");
		// A tap opens exactly one URL, which ends with "-Android".
		Assert.EndsWith("-Android", Assert.Single(EngineHost.OpenedUrls));
		Esc();
		Assert.Equal(0f, HudY);
		Assert.False(AVMsgBox.IsShowingDialog());

		s.hud.DidClickToggleMenu();
		Show(MenuSelection.Guns);
		Show(MenuSelection.PlatformPortal);
		Esc();
		// Escape from a portal opened from the menu goes back to the last category, Guns at 150.
		Assert.Equal(150f, Cam.y);
	}

	[Fact]
	public void SettingsShowThePlusOneButtonUntilLeft()
	{
		Start();
		s.versionMenu.googlePlusButton = new GameObject("PlusOne");
		s.hud.DidClickToggleMenu();
		Show(MenuSelection.Settings);
		Assert.Equal(190f, Cam.y);
		Assert.True(AVAndroidInterface.PlusOne.Shown);
		Esc();
		// Leaving settings hides the +1 button again.
		Assert.False(AVAndroidInterface.PlusOne.Shown);
	}

	[Fact]
	public void ResetClearsWeaponsAndSlowMotion()
	{
		Start();
		BaddieController old = s.generator.baddie;
		EngineHost.SetInput(new Vector3(3f, 0f, 0f));
		s.generator.SpawnWeapon();
		s.slowMotion.ToggleSlowMotion(true);
		s.hud.DidClickReset();
		EngineHost.RunFrame();
		Assert.Empty(GameObject.FindGameObjectsWithTag("Weapon"));
		Assert.NotSame(old, s.generator.baddie);
		Assert.False(s.slowMotion.isSlowMotionOn);
		// Reset removes all Weapon-tagged objects, brings a new baddie, and turns slow motion off
		// with the time scale back at 1.
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void MoreGamesPausesAndBringsBackOnlyABannerItHid()
	{
		Start();
		CustomAppStorePage store = Add<CustomAppStorePage>("CustomAppStorePage", null, p => { });
		s.hud.DidClickMoreGames();
		Assert.Equal("MoreGames", AVAndroidInterface.CustomAppStore.ShownPage);
		// Opening more games pauses the game and hides the banner. A "closed" response restores
		// both.
		Assert.Equal(0f, Time.timeScale);
		Assert.False(AVAdMobManager.BannerShown);
		store.gameObject.SendMessage("PageResponse", "closed");
		Assert.Null(AVAndroidInterface.CustomAppStore.ShownPage);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(AVAdMobManager.BannerShown);
		s.hud.DidClickToggleMenu();
		s.hud.DidClickMoreGames();
		store.gameObject.SendMessage("PageResponse", "closed");
		// When opened from the menu, with the banner already hidden, closing the page leaves the
		// banner hidden.
		Assert.False(AVAdMobManager.BannerShown);
		s.slowMotion.ToggleSlowMotion(true);
		Esc();
		// With slow motion on, Escape leaves the time scale at 0.5.
		Assert.Equal(0.5f, Time.timeScale);
	}

	[Fact]
	public void AbsorbedTouchesAreIgnoredAndTheBlockerClosesOnlyOnItsCollider()
	{
		Start();
		GameObject focus = new GameObject("Dialog"), grey = new GameObject("Grey");
		TouchAbsorber absorber = Add<TouchAbsorber>("TouchAbsorber", null, t =>
		{
			t.focusObject = focus;
			t.greyLayer = grey;
			t.absorbCollider = t.gameObject.AddComponent<BoxCollider>();
		});
		MenuButton stats = Button(MenuSelection.Statistics);
		s.hud.DidClickToggleMenu();
		absorber.gameObject.SendMessage("OnMouseDown");
		stats.gameObject.SendMessage("OnMouseUp");
		// A release that follows a press on the absorber is ignored, so the camera stays at 100.
		// After a frame, the next press opens statistics at 200.
		Assert.Equal(100f, Cam.y);
		EngineHost.RunFrame();
		Press(stats);
		Assert.Equal(200f, Cam.y);
		focus.SetActive(false);
		EngineHost.RunFrame();
		Assert.False(grey.activeSelf);
		// Once the focus object is inactive, the grey layer hides and the absorber stops taking
		// touches.
		Assert.False(absorber.absorbCollider.enabled);
		absorber.gameObject.SendMessage("OnMouseDown");
		Assert.False(TouchAbsorber.TouchWasAbsorbed);

		Collider2D close = Add<Collider2D>("Close", null, c => c.transform.position = new Vector3(15f, 9f, 0f));
		MenuTouchAbsorber blocker = Add<MenuTouchAbsorber>("MenuTouchAbsorber", null, m =>
		{
			m.sprite = m.gameObject.AddComponent<tk2dSprite>();
			m.gameObject.AddComponent<Collider2D>().size = new Vector2(40f, 30f);
			m.hudCamera = s.hudCamera;
			m.closeMenuCollider = close;
			m.hudController = s.hud;
		});
		EngineHost.RunFrame();
		// The blocker's sprite is fully transparent.
		Assert.Equal(0f, blocker.sprite.color.a);
		EngineHost.SetInput(new Vector3(-15f, 9f, 0f));
		blocker.gameObject.SendMessage("OnMouseUp");
		// A tap inside the blocker but away from the close collider keeps the menu open. A tap at
		// the collider's position closes it.
		Assert.Equal(0f, MenuY);
		EngineHost.SetInput(new Vector3(15f, 9f, 0f));
		blocker.gameObject.SendMessage("OnMouseUp");
		Assert.Equal(-10f, MenuY);
	}

	[Fact]
	public void OnlyTheChosenVersionAndItsItemsShow()
	{
		s = MainScene.Build();
		GameObject other = new GameObject("OtherVersion");
		GameObject shown = new GameObject("Shown"), hidden = new GameObject("Hidden"), otherItem = new GameObject("OtherItem");
		shown.SetActive(false);
		VersionedMenu v = other.AddComponent<VersionedMenu>();
		v.itemsToEnableWhenActive = new[] { otherItem };
		v.itemsToDisableWhenActive = new[] { shown };
		s.versionMenu.itemsToEnableWhenActive = new[] { shown };
		s.versionMenu.itemsToDisableWhenActive = new[] { hidden };
		s.hud.allVersions = new[] { other, s.versionMenu.gameObject };
		// The versions and their items are set up after Build and before the first two frames run,
		// the point at which Play would run them. Then only the chosen version and its enabled
		// items stay active.
		EngineHost.RunFrames(2);
		Assert.False(other.activeSelf);
		Assert.False(otherItem.activeSelf);
		Assert.True(shown.activeSelf);
		Assert.False(hidden.activeSelf);
	}
}
