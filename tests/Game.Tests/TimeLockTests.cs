/*
 * Tests for a weapon button that stays locked until a set number of days after a first launch.
 * Launch and AddLock build the locked button and its TimeLockedWeaponController while both are
 * inactive, then wire them. They activate the button, can backdate the stored first launch, and
 * activate the controller last, so it starts with every field already set. Times are counted in
 * seconds since the default DateTime, in UTC. The lock key is stored on that scale, and the tests
 * rebuild unlock and notification times from it.
 */
using System;
using System.Globalization;
using UnityEngine;
using Xunit;

public class TimeLockTests : GameTest
{
	MainScene s;
	TimeLockedWeaponController locker;
	WeaponButton button;
	tk2dSprite sprite;

	/// <summary>
	/// Same seconds scale as the value stored under the lock key.
	/// </summary>
	static double Now { get { return (DateTime.UtcNow - new DateTime()).TotalSeconds; } }

	// A locked gun button (10 coins) on the time-locked page, with 100 coins to spend; firstLaunchAgo in seconds, 0 for a first launch.
	void Launch(int days, double firstLaunchAgo = 0)
	{
		AVPrefs.SetBool("HasShownFacebookLoginBox", true);
		s = Play();
		s.currency.AddCoins(100f);
		AddLock("TimeLock", days, firstLaunchAgo);
		EngineHost.RunFrame();
	}

	void AddLock(string key, int days, double firstLaunchAgo)
	{
		GameObject page = s.versionMenu.lockedWeaponsAnchor;
		GameObject b = new GameObject("LockedWeapon");
		// Inactive so the components' fields are all assigned before Unity starts them on
		// activation.
		b.SetActive(false);
		b.transform.parent = page.transform;
		button = b.AddComponent<WeaponButton>();
		button.hudHandler = s.hud;
		button.weaponGenerator = s.generator;
		button.weaponPrefab = s.gunPrefab;
		button.priceLabel = b.AddComponent<tk2dTextMesh>();
		button.weaponCost = "10";
		sprite = b.AddComponent<tk2dSprite>();
		sprite.color = Color.grey;
		GameObject l = new GameObject("TimeLock");
		l.SetActive(false);
		l.transform.parent = page.transform;
		locker = l.AddComponent<TimeLockedWeaponController>();
		locker.label = new GameObject("Countdown").AddComponent<tk2dTextMesh>();
		locker.label.transform.parent = b.transform;
		locker.key = key;
		locker.daysToDelay = days;
		locker.sprites = new[] { sprite };
		locker.button = button;
		b.SetActive(true);
		// Written before l is activated, so the controller finds a first launch firstLaunchAgo
		// seconds back; with 0 nothing is stored, and the first test expects the controller to
		// store the current time itself.
		if (firstLaunchAgo > 0) AVPrefs.SetString(key, (Now - firstLaunchAgo).ToString(CultureInfo.InvariantCulture));
		l.SetActive(true);
	}

	/// <summary>
	/// OnMouseUp is what a click delivers; the frame lets the purchase and labels update.
	/// </summary>
	void TapButton() { button.gameObject.SendMessage("OnMouseUp"); EngineHost.RunFrame(); }

	[Fact]
	public void ALockedWeaponCountsDownFromTheFirstLaunch()
	{
		double before = Now;
		Launch(2);
		double first = double.Parse(AVPrefs.GetString("TimeLock"), CultureInfo.InvariantCulture);
		// The stored first launch must fall between the clock readings taken before and after
		// Launch.
		Assert.InRange(first, before, Now);
		Assert.Equal("Available in \n 2 days", locker.label.text);
		var note = Assert.Single(AVAndroidInterface.Notifications.Scheduled);
		// The single notification is due at the first launch plus daysToDelay.
		Assert.Equal(new DateTime().AddSeconds(first).AddDays(2), note.time);
		TapButton();
		// A locked button takes no coins and leaves the hammer selected.
		Assert.Equal("100", s.coinLabel.text);
		Assert.Same(s.hammerPrefab, s.generator.currentWeapon);

		EngineHost.Clear();
		Launch(2);
		// After Clear, the kept preference is read back instead of being replaced by the new
		// launch time.
		Assert.Equal(first, double.Parse(AVPrefs.GetString("TimeLock"), CultureInfo.InvariantCulture));
	}

	[Fact]
	public void UnderADayTheLabelShowsHoursMinutesAndSeconds()
	{
		// Unlock is 3*3600 + 5*60 + 10.9 = 11110.9 s away; the label drops the fraction and shows
		// 10s.
		Launch(1, 86400 - (3 * 3600 + 5 * 60 + 10.9));
		Assert.Equal("Available in \n 3h 5m 10s", locker.label.text);
		Assert.False(button.buttonIsEnabled);
	}

	[Fact]
	public void AWeaponUnlockingInPlayShowsAndCanBeBought()
	{
		Launch(1, 86400 - 2);
		Assert.False(button.buttonIsEnabled);
		System.Threading.Thread.Sleep(1200);
		EngineHost.RunFrame();
		Assert.False(locker.label.enabled);
		Assert.Equal(Color.white, sprite.color);
		// Unity's == reports a destroyed component as null, so this checks that the controller
		// removed itself once open.
		Assert.True(locker == null);
		Assert.Empty(AVAndroidInterface.Notifications.Scheduled);
		TapButton();
		// The unlocked gun costs 10 of the 100 coins.
		Assert.Equal("90", s.coinLabel.text);
		Assert.Same(s.gunPrefab, s.generator.currentWeapon);
	}

	// East of UTC, a lock an hour from its unlock still schedules, for the unlock moment; a second lock, open at launch, leaves that note alone.
	[Fact]
	public void EachLockCancelsOnlyTheNotificationItScheduled()
	{
		string zone = Environment.GetEnvironmentVariable("TZ");
		Environment.SetEnvironmentVariable("TZ", "Asia/Tokyo");
		// ClearCachedData makes TimeZoneInfo.Local pick up the changed TZ; the finally block
		// restores the zone the same way.
		TimeZoneInfo.ClearCachedData();
		try
		{
			Launch(1, 86400 - 3600);
			// This lock opened a day before this launch, so its controller has nothing to
			// schedule. It is expected to remove itself without cancelling the first lock's note.
			AddLock("OpenLock", 1, 2 * 86400);
			EngineHost.RunFrame();
			DateTime unlock = new DateTime().AddSeconds(double.Parse(AVPrefs.GetString("TimeLock"), CultureInfo.InvariantCulture)).AddDays(1);
			// The note's time is converted to UTC so the Tokyo offset drops out of the comparison.
			Assert.Equal(unlock, AVAndroidInterface.Notifications.Scheduled[0].time.ToUniversalTime());
		}
		finally
		{
			Environment.SetEnvironmentVariable("TZ", zone);
			TimeZoneInfo.ClearCachedData();
		}
		Assert.True(locker == null);
		Assert.Single(AVAndroidInterface.Notifications.Scheduled);
	}
}
