/*
 * Tests for the spin wheel, its spin count, countdown and paddle, and the adverts around it. Build
 * opens a wheel page with 18 prizes and a 20-entry prize order, wiring it while inactive. Flick
 * drags the wheel by hand, and ForceSpin spins it without input. Spin counts, the prize-order
 * position and the next free spin time live in AVPrefs under Spins, NextIndex and
 * NextSpinAvailableAt. Tests set these before Build to start from a known state and read them
 * afterwards.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class WheelTests : GameTest
{
	/// <summary>
	/// Holds the next free spin time as seconds since the default DateTime, in local time.
	/// </summary>
	const string NextSpin = "NextSpinAvailableAt";
	WheelController wheel;
	PaddleController paddle;
	MainScene s;

	static GameObject Child(string name, GameObject parent)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		return go;
	}

	/// <summary>
	/// 441 samples at 44100 Hz make a 0.01 s mono clip.
	/// </summary>
	static AudioClip Clip(string name) { return AudioClip.Create(name, 441, 1, 44100, false, false); }

	// The spin wheel page: 18 prizes of 20 degrees (coins, gems at segment 5, the gun at 18), its paddle and win panel.
	void Build(params int[] firstPrizes)
	{
		s = Play();
		GameObject page = Child("SpinWheel", s.hud.spinWheelAnchor);
		page.SetActive(false);
		GameObject w = Child("Wheel", page);
		wheel = w.AddComponent<WheelController>();
		wheel.hud = s.hud;
		wheel.hudCamera = s.hudCamera;
		wheel.wheelSprite = w.AddComponent<tk2dSprite>();
		wheel.prizes = Enumerable.Range(0, 18).Select(i =>
		{
			SpinPrize p = Child("Prize" + i, w).AddComponent<SpinPrize>();
			p.type = i == 4 ? SpinPrize.PrizeType.Gems : i == 17 ? SpinPrize.PrizeType.Weapon : SpinPrize.PrizeType.Coins;
			// Prize i pays 10 * (i + 1): index 2 gives 30 coins and index 4 gives 50 gems.
			p.amount = 10 * (i + 1);
			p.weaponPrize = s.gunPrefab;
			return p;
		}).ToArray();
		// Entries are one-based segment numbers, used in turn. Build(3) makes the first spin pay
		// segment 3, which is index 2 and 30 coins; unlisted entries fall back to segment 1.
		wheel.prizeOrder = Enumerable.Range(0, 20).Select(i => i < firstPrizes.Length ? firstPrizes[i] : 1).ToArray();
		wheel.freeSpinsButton = Child("FreeSpinsButton", page);
		wheel.winPanel = Child("WinPanel", page);
		wheel.winPanel.SetActive(false);
		wheel.prizeIcon = Child("Icon", wheel.winPanel).AddComponent<tk2dSprite>();
		wheel.prizeIcon2 = Child("Icon2", wheel.winPanel).AddComponent<tk2dSprite>();
		wheel.prizeLabel = Child("PrizeLabel", wheel.winPanel).AddComponent<tk2dTextMesh>();
		wheel.prizeSound = Clip("Prize");
		GameObject p = Child("Paddle", page);
		p.AddComponent<AudioSource>();
		paddle = p.AddComponent<PaddleController>();
		paddle.wheel = w;
		paddle.sound1 = Clip("Tick");
		paddle.sound2 = Clip("Tock");
		page.SetActive(true);
		s.hud.DidClickWheel();
		EngineHost.RunFrame();
	}

	// Drags the wheel from 0 to 10 degrees, then lets go at 10 + degrees.
	void Flick(float degrees)
	{
		Vector3 c = wheel.transform.position;
		// Gives the point on a unit circle round the wheel centre at the given angle in degrees.
		Func<float, Vector3> at = a => c + new Vector3(Mathf.Cos(a * Mathf.Deg2Rad), Mathf.Sin(a * Mathf.Deg2Rad), 0f);
		EngineHost.SetInput(at(0f));
		wheel.gameObject.SendMessage("OnMouseDown");
		EngineHost.SetInput(at(10f));
		wheel.gameObject.SendMessage("OnMouseDrag");
		EngineHost.RunFrame();
		EngineHost.SetInput(at(10f + degrees));
		wheel.gameObject.SendMessage("OnMouseUp");
	}

	static void SetNextFreeSpin(DateTime when)
	{
		// Same seconds scale as the key, formatted with the current culture.
		AVPrefs.SetString(NextSpin, (when - new DateTime()).TotalSeconds.ToString());
	}

	[Fact]
	public void AFlickUsesTheDailySpinAndAwardsThePrize()
	{
		Build(3);
		Assert.Equal("1 Spin", s.spinLabel.text);
		Flick(20f);
		Assert.Equal("No Spins", s.spinLabel.text);
		EngineHost.RunFor(5f);
		Assert.False(wheel.winPanel.activeSelf);
		// The prize shows between 5 and 7 s after the flick.
		EngineHost.RunFor(2f);
		Assert.True(wheel.winPanel.activeSelf);
		Assert.Equal("30 Coins", wheel.prizeLabel.text);
		Assert.Equal("coin", wheel.prizeIcon.spriteName);
		Assert.Equal("30", s.coinLabel.text);
		Assert.Equal(1, AVPrefs.GetInt("NextIndex"));
		// With the daily spin used and none bought, the wheel greys and offers free spins.
		Assert.Equal(Color.gray, wheel.wheelSprite.color);
		Assert.True(wheel.freeSpinsButton.activeSelf);
		Assert.StartsWith("Free spin in \n ", s.nextSpinLabel.text);
		wheel.gameObject.SendMessage("DidClickDismissWinPanel");
		Assert.False(wheel.winPanel.activeSelf);
	}

	[Fact]
	public void PaidSpinsFollowThePrizeOrderRoundAndASlowDragOnlyCoasts()
	{
		AVPrefs.SetFloat("Spins", 2);
		SetNextFreeSpin(DateTime.Now.AddHours(1));
		AVPrefs.SetInt("NextIndex", 19);
		int[] order = Enumerable.Repeat(1, 20).ToArray();
		order[0] = 3;
		order[19] = 5;
		Build(order);
		Assert.Equal("2 Spins", s.spinLabel.text);

		// A 5 degree release after the drag only coasts: no spin is used and the order stays at
		// 19.
		Flick(5f);
		EngineHost.RunFor(7f);
		Assert.Equal("2 Spins", s.spinLabel.text);
		Assert.False(wheel.winPanel.activeSelf);
		Assert.Equal(19, AVPrefs.GetInt("NextIndex"));

		wheel.ForceSpin();
		EngineHost.RunFor(7f);
		Assert.Equal("50 Gems", wheel.prizeLabel.text);
		Assert.Equal("gem", wheel.prizeIcon2.spriteName);
		Assert.Equal("50", s.gemsLabel.text);
		// Entry 19 paid segment 5, the gems, and the order wrapped round to 0.
		Assert.Equal(0, AVPrefs.GetInt("NextIndex"));
		// One spin remains, so the wheel stays white.
		Assert.Equal(Color.white, wheel.wheelSprite.color);

		wheel.ForceSpin();
		EngineHost.RunFor(7f);
		Assert.Equal("30 Coins", wheel.prizeLabel.text);
		Assert.Equal("30", s.coinLabel.text);
		Assert.Equal(1, AVPrefs.GetInt("NextIndex"));
		Assert.Equal("No Spins", s.spinLabel.text);
		Assert.Equal(0f, AVPrefs.GetFloat("Spins"));
	}

	[Fact]
	public void AWeaponPrizeUnlocksTheWeaponAndAnOwnedOneGivesASpinBack()
	{
		AVPrefs.SetFloat("Spins", 1);
		Build(18, 18);
		string key = s.gunPrefab.GetComponent<WeaponController>().GetKeyForWeaponType();
		wheel.ForceSpin();
		EngineHost.RunFor(7f);
		Assert.Equal("DesertEagle", wheel.prizeLabel.text);
		// Winning the gun records it as purchased under its weapon key.
		Assert.Equal("Purchased", AVPrefs.GetString(key, ""));

		string spinsBefore = s.spinLabel.text;
		wheel.ForceSpin();
		EngineHost.RunFor(7f);
		Assert.Equal("Free Spin", wheel.prizeLabel.text);
		Assert.Equal("dino", wheel.prizeIcon.spriteName);
		// Winning a weapon that is already owned shows Free Spin with the dino icon and gives the
		// used spin back.
		Assert.Equal(spinsBefore, s.spinLabel.text);
	}

	[Fact]
	public void AWheelRestingJustPastZeroPaysTheFirstSegment()
	{
		AVPrefs.SetFloat("Spins", 1);
		Build(1, 1);
		// A backward flick, released at -10 degrees.
		Flick(-20f);
		EngineHost.RunFor(7f);
		Assert.Equal("10 Coins", wheel.prizeLabel.text);
		wheel.ForceSpin();
		// The second spin runs with 1f / 120f passed to RunFor and must still pay segment 1, for
		// 20 coins in all.
		EngineHost.RunFor(7f, 1f / 120f);
		Assert.Equal("20", s.coinLabel.text);
	}

	[Fact]
	public void WithoutSpinsTheWheelIsGreyUntilAWatchedVideoGivesOne()
	{
		SetNextFreeSpin(DateTime.Now.AddHours(1));
		Build(3);
		Assert.Equal("No Spins", s.spinLabel.text);
		Assert.Equal(Color.gray, wheel.wheelSprite.color);
		Assert.True(wheel.freeSpinsButton.activeSelf);
		// ForceSpin without spins gives no prize. A flick still turns the wheel, but it pays
		// nothing and never writes NextIndex.
		wheel.ForceSpin();
		EngineHost.RunFor(2f);
		Flick(40f);
		float flicked = wheel.transform.localEulerAngles.z;
		EngineHost.RunFrame();
		Assert.NotEqual(flicked, wheel.transform.localEulerAngles.z);
		EngineHost.RunFor(7f);
		Assert.False(wheel.winPanel.activeSelf);
		Assert.Equal("0", s.coinLabel.text);
		Assert.False(AVPrefs.HasKey("NextIndex"));

		s.hud.DidClickFreeSpins();
		Assert.Equal("There are no videos to show. Please try again later.", AVMsgBox.Message);
		AVMsgBox.Answer(AVMsgBoxResponse.OK);
		// The advert handler receives the dismissal as a message. The spin is credited, and the
		// wheel turns white, only after the player answers OK and a frame runs.
		s.advertHandler.gameObject.SendMessage("VideoInterstitialWillDismiss");
		Assert.Equal("You earned 1 free spin", AVMsgBox.Message);
		Assert.Equal("No Spins", s.spinLabel.text);
		AVMsgBox.Answer(AVMsgBoxResponse.OK);
		EngineHost.RunFrame();
		Assert.Equal("1 Spin", s.spinLabel.text);
		Assert.Equal(Color.white, wheel.wheelSprite.color);
		Assert.False(wheel.freeSpinsButton.activeSelf);
	}

	[Fact]
	public void TheFreeSpinComesBackAtLocalMidnightWithACountdown()
	{
		Build();
		Assert.True(s.spinCount.Spin());
		Assert.False(s.spinCount.Spin());
		Assert.Equal("No Spins", s.spinLabel.text);
		// The used free spin comes back at the next local midnight.
		Assert.Equal((DateTime.Now.Date.AddDays(1) - new DateTime()).TotalSeconds, double.Parse(AVPrefs.GetString(NextSpin, "")));

		SetNextFreeSpin(DateTime.Now.AddSeconds(3605.5));
		EngineHost.RunFrame();
		// 3605.5 s shows as 1h 5s: the half second is dropped and zero minutes are left out.
		Assert.Equal("Free spin in \n 1h 5s", s.nextSpinLabel.text);
		SetNextFreeSpin(DateTime.Now.AddSeconds(-1));
		EngineHost.RunFrame();
		Assert.Equal("Free spin now!", s.nextSpinLabel.text);
		Assert.Equal("1 Spin", s.spinLabel.text);
	}

	[Fact]
	public void PaidSpinsAreSavedAndTheFreeOneIsUsedFirst()
	{
		AVPrefs.SetFloat("Spins", 12344);
		SetNextFreeSpin(DateTime.Now.AddDays(-1));
		Build();
		// 12344 bought spins plus the due free one make 12345, grouped with a space.
		Assert.Equal("12 345 Spins", s.spinLabel.text);
		s.spinCount.Spin();
		// The free spin is used first, then the bought ones.
		Assert.Equal("12 344 Spins", s.spinLabel.text);
		s.spinCount.Spin();
		Assert.Equal("12 343 Spins", s.spinLabel.text);
		// AVPrefs keeps its values under the PlayerPrefs key Preferences through a reversible
		// cipher. Running the stored text back through the same function shows Spins as 12343.
		Assert.Contains("\"Spins\":\"12343\"", TorriRo.Utility.SimpleReversibleStringCipher(PlayerPrefs.GetString("Preferences")));
		EngineHost.Clear();
		s = Play();
		// A fresh scene reads the saved count back.
		Assert.Equal("12 343 Spins", s.spinLabel.text);
	}

	[Fact]
	public void ThePaddleClicksOnceEachTimeItSwingsFromLowToHigh()
	{
		Build();
		AudioSource sound = paddle.GetComponent<AudioSource>();
		float[] angles = { 4.5f, 13.5f, 4.5f, 4.5f };
		bool[] clicks = { false, false, true, false };
		for (int i = 0; i < angles.Length; i++)
		{
			wheel.transform.localEulerAngles = new Vector3(0f, 0f, angles[i]);
			EngineHost.RunFrame();
			// The paddle rests at 20 degrees, and at 340 while the wheel stands at 13.5.
			Assert.Equal(i == 1 ? 340f : 20f, paddle.transform.localEulerAngles.z, 1);
			// Only the swing back from 340 to 20 plays the sound; staying at 4.5 does not.
			Assert.Equal(clicks[i], sound.isPlaying);
		}
	}

	class InterstitialProbe : MonoBehaviour
	{
		/// <summary>
		/// Counts InterstitialDidFailToLoad messages reaching the advert handler's object, which
		/// these tests treat as interstitial requests.
		/// </summary>
		public int requests;
		void InterstitialDidFailToLoad(string error) { requests++; }
	}

	[Fact]
	public void BannerFollowsTheMenuAndTheLoginBox()
	{
		s = Play();
		Assert.True(s.fbLogin.gameObject.activeSelf);
		Assert.False(AVAdMobManager.BannerShown);
		s.fbLogin.Hide();
		Assert.True(AVAdMobManager.BannerShown);
		s.hud.DidClickToggleMenu();
		EngineHost.RunFor(0.5f);
		Assert.False(AVAdMobManager.BannerShown);
		s.hud.DidClickToggleMenu();
		EngineHost.RunFor(0.5f);
		Assert.True(AVAdMobManager.BannerShown);
		Transform ad = new GameObject("Advert").AddComponent<AdvertChanger>().transform;
		// The advert keeps unit scale for the first 14.5 s.
		EngineHost.RunFor(14.5f);
		Assert.Equal(Vector3.one, ad.localScale);
		// Triples of x scale, y scale and y position, changing every 15 s from 15.5 s on and
		// returning to the first triple.
		float[] sizes = { 4.8f, 0.32f, -2.24f, 3.2f, 0.5f, -2.15f, 7.28f, 0.9f, -1.95f, 4.8f, 0.32f, -2.24f };
		for (int i = 0; i < 12; i += 3)
		{
			EngineHost.RunFor(i == 0 ? 1f : 15f);
			Assert.Equal(new Vector3(sizes[i], sizes[i + 1], 1f), ad.localScale);
			Assert.Equal(new Vector3(0f, sizes[i + 2], -2f), ad.localPosition);
		}
	}

	[Fact]
	public void AnInterstitialComesTwoSecondsAfterADeathOnceRatedWithoutAnEarlierVideoMessage()
	{
		AVPrefs.SetBool("UserHasRated", true);
		s = Play();
		s.hud.DidClickFreeSpins();
		// Answers the no-videos message before the death, so no dialog is up when the interstitial
		// is due.
		AVMsgBox.Answer(AVMsgBoxResponse.OK);
		InterstitialProbe probe = s.advertHandler.gameObject.AddComponent<InterstitialProbe>();
		s.generator.baddie.Hit(s.generator.baddie.body, Vector2.zero, 200f, null, null);
		float died = Time.time;
		while (Time.time < died + 1.9f) EngineHost.RunFrame();
		Assert.Equal(0, probe.requests);
		EngineHost.RunFor(0.5f);
		Assert.Equal(1, probe.requests);
		Assert.False(AVMsgBox.IsShowingDialog());
	}

	[Fact]
	public void AVersionWithoutAdvertsShowsNone()
	{
		AVPrefs.SetBool("UserHasRated", true);
		s = MainScene.Build();
		// Set before the first frames run, so this version starts without adverts.
		s.versionMenu.hasAdverts = false;
		EngineHost.RunFrames(2);
		InterstitialProbe probe = s.advertHandler.gameObject.AddComponent<InterstitialProbe>();
		s.fbLogin.Hide();
		s.hud.DidClickToggleMenu();
		s.hud.DidClickToggleMenu();
		s.generator.baddie.Hit(s.generator.baddie.body, Vector2.zero, 200f, null, null);
		EngineHost.RunFor(6f);
		Assert.False(AVAdMobManager.BannerShown);
		Assert.Equal(0, probe.requests);
	}
}
