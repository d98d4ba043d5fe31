/*
 * Tests the weapon shop and the in-app store. WeaponButton objects are built under the fun weapons
 * page and tapped with mouse down and up messages, then the test checks coins, gems, price labels,
 * saved ownership, the current weapon and camera or menu positions. Store purchases go through
 * AVAndroidInterface.InAppBilling, where DeliverPurchase stands for the store confirming a
 * product, and the outcome appears as an AVMsgBox message. Stored passes the raw Preferences
 * string through a utility call, and tests search the result for quoted key and value pairs.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StoreTests : GameTest
{
	// A shop button on the fun weapons page, set up before it wakes as the scene file would.
	static WeaponButton Button(MainScene s, GameObject weapon, string cost, CostType currency)
	{
		GameObject go = new GameObject("WeaponButton");
		// The button stays inactive until its HUD, generator, weapon, cost, currency and price
		// label are set, so on waking it shows either the cost or "Owned".
		go.SetActive(false);
		go.transform.parent = s.versionMenu.funWeaponsAnchor.transform;
		WeaponButton b = go.AddComponent<WeaponButton>();
		b.hudHandler = s.hud;
		b.weaponGenerator = s.generator;
		b.weaponPrefab = weapon;
		b.weaponCost = cost;
		b.currency = currency;
		b.priceLabel = new GameObject("Price").AddComponent<tk2dTextMesh>();
		b.priceLabel.transform.parent = go.transform;
		go.SetActive(true);
		return b;
	}

	static void OpenFunWeapons(MainScene s)
	{
		s.hud.DidClickToggleMenu();
		s.hud.DidClickShowSelection(MenuSelection.FunWeapons);
		// Half a second gives the menu time to reach the fun weapons page before any taps.
		EngineHost.RunFor(0.5f);
	}

	static void Tap(Component c)
	{
		c.gameObject.SendMessage("OnMouseDown");
		c.gameObject.SendMessage("OnMouseUp");
		// Each tap is followed by 0.5 s, so any menu or camera movement it starts has happened
		// before the test checks.
		EngineHost.RunFor(0.5f);
	}

	static string Key(GameObject weapon) { return weapon.GetComponent<WeaponController>().GetKeyForWeaponType(); }

	static string Stored() { return TorriRo.Utility.SimpleReversibleStringCipher(PlayerPrefs.GetString("Preferences")); }

	[Fact]
	public void BuyingAWeaponWithCoinsEquipsItAndClosesTheMenu()
	{
		MainScene s = Play();
		s.currency.AddCoins(2000);
		WeaponButton gun = Button(s, s.gunPrefab, "1 500", CostType.Coins);
		Assert.Equal("1 500", gun.priceLabel.text);
		OpenFunWeapons(s);
		Assert.False(AVAdMobManager.BannerShown);

		Tap(gun);
		// The cost string "1 500" counts as 1500, so 2000 coins leave 500. Labels group thousands
		// with a space, as in "1 499" and "3 500".
		Assert.Equal("500", s.coinLabel.text);
		Assert.Equal("Owned", gun.priceLabel.text);
		Assert.Equal("Purchased", AVPrefs.GetString(Key(s.gunPrefab), ""));
		Assert.Contains("\"" + Key(s.gunPrefab) + "\":\"Purchased\"", Stored());
		Assert.Equal("1", s.statistics.GetStatValue(Statistic.WeaponsUnlocked));
		Assert.Same(s.gunPrefab, s.generator.currentWeapon);
		// Buying closes the menu, which moves it to y -10. The banner is hidden while the menu is
		// open and shown again after the purchase.
		Assert.Equal(-10f, s.hud.menu.transform.localPosition.y);
		Assert.True(AVAdMobManager.BannerShown);
	}

	[Fact]
	public void GemsFreeAndOwnedWeapons()
	{
		MainScene s = Play();
		s.currency.AddGems(30);
		s.currency.AddCoins(100);
		WeaponButton gun = Button(s, s.gunPrefab, "25", CostType.Gems);
		WeaponButton sameGun = Button(s, s.gunPrefab, "900", CostType.Coins);
		OpenFunWeapons(s);
		Tap(gun);
		// 30 gems minus 25 leaves 5, and coins are untouched.
		Assert.Equal("5", s.gemsLabel.text);
		Assert.Equal("100", s.coinLabel.text);
		// Ownership is stored per weapon key, so a different button for the same gun, with a coin
		// price, also shows "Owned".
		Assert.Equal("Owned", sameGun.priceLabel.text);

		// An owned weapon is equipped again without paying.
		s.generator.currentWeapon = s.hammerPrefab;
		OpenFunWeapons(s);
		Tap(sameGun);
		Assert.Equal("100", s.coinLabel.text);
		Assert.Same(s.gunPrefab, s.generator.currentWeapon);
		// Equipping again neither adds a second unlock nor charges, but it does log a "Loaded"
		// event for the weapon's key.
		Assert.Equal("1", s.statistics.GetStatValue(Statistic.WeaponsUnlocked));
		Assert.Contains(GoogleAnalyticsAndroid.Events, e => e.action == "Loaded " + Key(s.gunPrefab));

		// "FREE" costs nothing, whatever the currency; a button made later shows the weapon as owned.
		WeaponButton hammer = Button(s, s.hammerPrefab, "FREE", CostType.Gems);
		Tap(hammer);
		Assert.Equal("5", s.gemsLabel.text);
		Assert.Equal("Owned", hammer.priceLabel.text);
		// A button created after the free purchase reads the saved ownership and shows "Owned"
		// instead of its price.
		Assert.Equal("Owned", Button(s, s.hammerPrefab, "10", CostType.Coins).priceLabel.text);
	}

	[Fact]
	public void ShortOfMoneyOpensTheInAppStore()
	{
		MainScene s = Play();
		s.currency.AddCoins(1499);
		WeaponButton gun = Button(s, s.gunPrefab, "1 500", CostType.Coins);
		WeaponButton gemGun = Button(s, s.gunPrefab, "1", CostType.Gems);
		OpenFunWeapons(s);
		Tap(gun);
		Assert.Equal("1 499", s.coinLabel.text);
		Assert.Equal("1 500", gun.priceLabel.text);
		// With 1499 coins and a 1500 price nothing is bought or saved, and the current weapon
		// stays the hammer.
		Assert.False(AVPrefs.HasKey(Key(s.gunPrefab)));
		Assert.Same(s.hammerPrefab, s.generator.currentWeapon);
		// Instead, the HUD camera moves to the in-app store anchor's height.
		Assert.Equal(s.hud.inAppPositionAnchor.transform.position.y, s.hudCamera.transform.localPosition.y);

		s.hud.DidClickHideMenu();
		Tap(gemGun);
		Assert.Equal("0", s.gemsLabel.text);
		Assert.False(AVPrefs.HasKey(Key(s.gunPrefab)));
		// With zero gems, a one-gem price fails the same way and opens the store as well.
		Assert.Equal(s.hud.inAppPositionAnchor.transform.position.y, s.hudCamera.transform.localPosition.y);
	}

	[Fact]
	public void StoreAnswersUnpaidAndADeliveredPurchaseGrantsOnce()
	{
		MainScene s = Play();
		Assert.Equal(8, AVInAppUnity.PurchaseList.Count);
		Assert.Contains("beatthebadguyfree.gems4", AVAndroidInterface.InAppBilling.Skus.Keys);

		s.hud.DidClickCoins2();
		Assert.True(AVMsgBox.IsShowingDialog());
		// Without a delivery, the purchase started from the HUD ends in the failure message and
		// grants nothing.
		Assert.Equal("Sorry, your purchase of 3500 Coins did not go through.", AVMsgBox.Message);
		AVMsgBox.Answer(AVMsgBoxResponse.OK);
		Assert.Equal("0", s.coinLabel.text);

		AVAndroidInterface.InAppBilling.DeliverPurchase("beatthebadguyfree.coins2");
		Assert.Equal("Congratulations! Your purchase of 3500 Coins was successful!", AVMsgBox.Message);
		AVMsgBox.Answer(AVMsgBoxResponse.OK);
		Assert.Equal("3 500", s.coinLabel.text);
		// A delivered product grants its coins and logs exactly one purchase event carrying the
		// amount.
		Assert.Equal(1, GoogleAnalyticsAndroid.Events.Count(e => e.category == "Purchases" && e.action == "Coins 2" && e.value == 3500));
		Assert.Contains("\"Coins\":\"3500\"", Stored());
	}

	[Fact]
	public void GemPacksAndUnknownProducts()
	{
		MainScene s = Play();
		s.hud.DidClickGems3();
		Assert.Equal("Sorry, your purchase of 600 Gems did not go through.", AVMsgBox.Message);
		AVMsgBox.Answer(AVMsgBoxResponse.OK);
		AVAndroidInterface.InAppBilling.DeliverPurchase("beatthebadguyfree.gems3");
		AVMsgBox.Answer(AVMsgBoxResponse.OK);
		AVAndroidInterface.InAppBilling.DeliverPurchase("beatthebadguyfree.unknown");
		// A product ID that is not in the list shows no dialog and grants neither coins nor gems.
		Assert.False(AVMsgBox.IsShowingDialog());
		Assert.Equal("600", s.gemsLabel.text);
		Assert.Equal("0", s.coinLabel.text);
		// Only the gem pack's 600 gems were granted and saved.
		Assert.Contains("\"Gems\":\"600\"", Stored());
	}

	static tk2dTextMesh PriceLabel(AVAppConstants.InAppPurchaseIndices product)
	{
		GameObject go = new GameObject("Price");
		go.SetActive(false);
		tk2dTextMesh label = go.AddComponent<tk2dTextMesh>();
		// The product is set while the object is inactive, so DynamicIAPPrice wakes already
		// tracking it.
		go.AddComponent<DynamicIAPPrice>().productToTrack = product;
		go.SetActive(true);
		return label;
	}

	[Fact]
	public void PriceLabelsShowTheStoresPrices()
	{
		// Prices are set before Play, so they are in place when the store first asks for them.
		AVAndroidInterface.InAppBilling.Prices["beatthebadguyfree.coins3"] = "$2.99";
		Play();
		tk2dTextMesh coins3 = PriceLabel(AVAppConstants.InAppPurchaseIndices.Coins3);
		tk2dTextMesh gems1 = PriceLabel(AVAppConstants.InAppPurchaseIndices.Gems1);
		EngineHost.RunFor(4.9f);
		// The first price check happens between 4.9 s and 5.1 s. Gems1 has no price yet, so its
		// label stays empty.
		Assert.Equal("", coins3.text);
		EngineHost.RunFor(0.2f);
		Assert.Equal("$2.99", coins3.text);
		Assert.Equal("", gems1.text);

		// A price the store sends late is shown at the next check, 35 s after the first (at 40 s).
		GameObject.Find("AVInAppUnity").SendMessage("OnPurchaseDataReceived", "beatthebadguyfree.gems1#$0.99");
		// 5.1 s plus 34.7 s is 39.8 s, just before the second check, so the label is still empty.
		// The extra 0.4 s brings the time to 40.2 s, past the check.
		EngineHost.RunFor(34.7f);
		Assert.Equal("", gems1.text);
		EngineHost.RunFor(0.4f);
		Assert.Equal("$0.99", gems1.text);
	}
}
