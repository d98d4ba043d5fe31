/*
 * Tests for the first-run tutorial, which moves through three step objects as the player taps its
 * hint: shoot, open the shop, then buy the tutorial weapon. Start wires the tutorial weapon button
 * and an inactive TutorialController with its steps and hint, activates it and runs two frames.
 * The TutorialCompleted preference decides whether the tutorial stays or removes itself.
 */
using UnityEngine;
using Xunit;

public class TutorialTests : GameTest
{
	MainScene s;
	TutorialController tutorial;
	TutorialElement hint;

	static GameObject Child(string name, GameObject parent, bool active)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.SetActive(active);
		return go;
	}

	// The scene with the tutorial overlay and the fun weapons page's tutorial weapon (the gun, 40 coins).
	void Start()
	{
		AVPrefs.SetBool("HasShownFacebookLoginBox", true);
		s = MainScene.Build();
		GameObject b = Child("TutorialWeapon", s.versionMenu.funWeaponsAnchor, false);
		WeaponButton buy = b.AddComponent<WeaponButton>();
		buy.hudHandler = s.hud;
		buy.weaponGenerator = s.generator;
		buy.weaponPrefab = s.gunPrefab;
		buy.priceLabel = b.AddComponent<tk2dTextMesh>();
		buy.weaponCost = "40";
		b.SetActive(true);
		s.versionMenu.weaponButtonForTutorial = buy;
		GameObject t = new GameObject("Tutorial");
		// Inactive so every field is set before the controller's own start-up runs on activation.
		t.SetActive(false);
		tutorial = t.AddComponent<TutorialController>();
		tutorial.generator = s.generator;
		tutorial.hud = s.hud;
		tutorial.tapToShoot = Child("TapToShoot", t, true);
		tutorial.goToShop = Child("GoToShop", t, false);
		tutorial.buyBoomerang = Child("BuyBoomerang", t, false);
		hint = Child("Hint", t, true).AddComponent<TutorialElement>();
		hint.controller = tutorial;
		t.SetActive(true);
		EngineHost.RunFrames(2);
	}

	void Tap() { hint.gameObject.SendMessage("OnMouseUp"); EngineHost.RunFrame(); }
	/// <summary>
	/// Waits half a second so the menu's slide settles; the tests read -10 as closed and 0 as open.
	/// </summary>
	float MenuY { get { EngineHost.RunFor(0.5f); return s.hud.menu.transform.localPosition.y; } }

	[Fact]
	public void TutorialLeadsFromTapsToTheShopAndABoughtWeapon()
	{
		Start();
		EngineHost.SetInput(new Vector3(3f, 0f, 0f));
		Tap();
		Assert.Single(s.generator.weapons);
		// The shop step is expected once coins pass 50; 60 coins are given here.
		s.currency.AddCoins(60f);
		EngineHost.RunFrame();
		Assert.True(tutorial.goToShop.activeSelf);
		Assert.True(tutorial.tapToShoot == null);
		Tap();
		Assert.Equal(0f, MenuY);
		// Opening the shop also moves the menu camera to 160.
		Assert.Equal(160f, s.menuCamera.transform.localPosition.y);
		Assert.True(tutorial.goToShop == null);
		Assert.True(tutorial.buyBoomerang.activeSelf);
		Tap();
		Assert.Same(s.gunPrefab, s.generator.currentWeapon);
		// 60 coins less the 40 for the gun leaves 20.
		Assert.Equal("20", s.coinLabel.text);
		Assert.Equal(-10f, MenuY);
		Assert.True(AVPrefs.GetBool("TutorialCompleted"));
		Assert.True(tutorial == null);
		s.hud.DidClickToggleMenu();
		Assert.Equal(0f, MenuY);
	}

	[Fact]
	public void MenusStayLockedUntilCoinsPassFifty()
	{
		Start();
		s.currency.AddCoins(50f);
		EngineHost.RunFrame();
		s.hud.DidClickToggleMenu();
		s.hud.DidClickWheel();
		// At exactly 50 coins neither the menu toggle nor the wheel responds, and the HUD camera
		// stays at 0.
		Assert.Equal(-10f, MenuY);
		Assert.Equal(0f, s.hudCamera.transform.localPosition.y);
		Assert.False(tutorial.goToShop.activeSelf);
		s.currency.AddCoins(1f);
		EngineHost.RunFrame();
		Assert.True(tutorial.goToShop.activeSelf);
		s.hud.DidClickToggleMenu();
		Assert.Equal(0f, MenuY);
	}

	[Fact]
	public void AFinishedTutorialRemovesItselfAndLeavesTheMenusOpen()
	{
		AVPrefs.SetBool("TutorialCompleted", true);
		Start();
		// With the tutorial already completed, the controller destroys itself before spawning
		// anything, and the menu opens freely.
		Assert.True(tutorial == null);
		Assert.Empty(s.generator.weapons);
		s.hud.DidClickToggleMenu();
		Assert.Equal(0f, MenuY);
	}
}
