/*
 * Drives the enemy through scripted play. Helpers feed pointer input and Unity messages
 * (OnMouseDown, OnTriggerEnter2D, OnCollisionEnter2D) straight to scene objects, then step the
 * engine by frames or seconds. Tests then check health, coins, statistics, stored prefs and the
 * head animation. The enemy is always read through s.generator.baddie, because a reset replaces it
 * with a new instance. Damage figures read as 100 minus the sum of hits.
 */
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using Xunit;

public class BaddieTests : GameTest
{
	/// <summary>
	/// Taps the generator at pointer x and runs one frame so the spawn happens, then takes the
	/// newest entry of weapons as a HammerController; tests that want another weapon change
	/// currentWeapon after this call.
	/// </summary>
	static HammerController Drop(MainScene s, float x)
	{
		EngineHost.SetInput(new Vector3(x, 0f, 0f));
		s.generator.gameObject.SendMessage("OnMouseDown");
		EngineHost.RunFrame();
		return s.generator.weapons[s.generator.weapons.Count - 1].GetComponent<HammerController>();
	}

	static HammerController Held(MainScene s)
	{
		// The second OnMouseDown, sent to the hammer itself, puts it into the held (isDragging)
		// state.
		HammerController h = Drop(s, 3f);
		h.gameObject.SendMessage("OnMouseDown");
		return h;
	}

	static void Swing(HammerController h, GameObject part) { h.gameObject.SendMessage("OnTriggerEnter2D", part.GetComponent<Collider2D>()); }
	static string Head(BaddieController b)
	{
		tk2dSpriteAnimationClip clip = b.head.GetComponent<tk2dSpriteAnimator>().CurrentClip;
		// Gives null when no clip plays, so a face comparison fails on its assert instead of
		// throwing.
		return clip == null ? null : clip.name;
	}
	static string Stat(MainScene s, Statistic st) { return s.statistics.GetStatValue(st); }

	static void Bump(GameObject part, float speed, float mass = 1f, GameObject other = null)
	{
		// With no other object, a throwaway Rock body supplies the mass. relativeVelocity points
		// down, so speed is the impact magnitude the collision handler sees.
		Rigidbody2D body = other != null ? other.GetComponent<Rigidbody2D>() : new GameObject("Rock").AddComponent<Rigidbody2D>();
		body.mass = mass;
		part.SendMessage("OnCollisionEnter2D", new Collision2D { rigidbody = body, relativeVelocity = new Vector2(0f, -speed) });
	}

	[Fact]
	public void HammerHitHurtsAndPays()
	{
		MainScene s = Play();
		BaddieController b = s.generator.baddie;
		HammerController h = Held(s);
		h.weaponDamage = 30f;
		Swing(h, b.body);
		EngineHost.RunFor(0.6f);
		Swing(h, b.head);
		// Two swings of 30 take 100 down to 40. The coin total shows in the label and in the
		// stored Coins pref at once.
		Assert.Equal(40f, b.health);
		Assert.Equal("10", s.coinLabel.text);
		Assert.Equal(10f, AVPrefs.GetFloat("Coins"));
		Assert.Equal("2", Stat(s, Statistic.TotalHits));
		Assert.NotNull(GameObject.Find("Blood(Clone)"));
		Assert.Equal("Head2", Head(b));
	}

	[Fact]
	public void CoinsClampAndComboDecaysWithSameWeapon()
	{
		MainScene s = Play();
		BaddieController b = s.generator.baddie;
		HammerController h = Drop(s, 3f);
		s.generator.currentWeapon = s.gunPrefab;
		s.generator.SpawnWeapon();
		WeaponController gun = s.generator.weapons[1].GetComponent<WeaponController>();
		// damageMultiplier 0 keeps health at 100 throughout, so only the coin rules act; even a
		// zero-damage hit with no weapon pays 0.01.
		b.damageMultiplier = 0f;
		b.coinCap = 1000f;
		b.Hit(b.body, Vector2.zero, 0f, null, null);
		Assert.Equal(0.01f, s.currency.coins, 4);
		b.Hit(b.body, Vector2.zero, 500f, null, h);
		Assert.Equal(100.01f, s.currency.coins, 3);
		// A second hammer hit in a row under a cap of 5 pays exactly the cap (105.01) and cuts
		// coinMultiplier to 0.999.
		b.coinCap = 5f;
		b.Hit(b.body, Vector2.zero, 50f, null, h);
		Assert.Equal(0.999f, b.coinMultiplier, 5);
		Assert.Equal(105.01f, s.currency.coins, 3);
		// With a larger coinMultiplierSpeed the same weapon drops the multiplier to 0.2, and a
		// 1-damage hit then pays 0.2.
		h.coinMultiplierSpeed = 0.1f;
		b.Hit(b.body, Vector2.zero, 1f, null, h);
		Assert.Equal(0.2f, b.coinMultiplier, 5);
		Assert.Equal(105.21f, s.currency.coins, 3);
		// A weaponless hit leaves the multiplier alone, while a hit from a different weapon (the
		// gun) puts it back to 1.
		b.Hit(b.body, Vector2.zero, 1f, null, null);
		Assert.Equal(0.2f, b.coinMultiplier, 5);
		b.Hit(b.body, Vector2.zero, 1f, null, gun);
		Assert.Equal(1f, b.coinMultiplier, 5);
		Assert.Equal(100f, b.health);
	}

	[Fact]
	public void VoiceLineAtEachQuarterDespiteCooldown()
	{
		BaddieController b = Play().generator.baddie;
		List<bool> heard = new List<bool>();
		// Eight hits of 10, a second apart, take health to 90, 80 … 20. The expected pattern
		// speaks on the first hit and on the hits to 70, 40 and 20, the first below 75, 50 and 25.
		for (int i = 0; i < 8; i++)
		{
			b.Hit(b.body, Vector2.zero, 10f, null, null);
			heard.Add(b.voicePlayer.isPlaying);
			EngineHost.RunFor(1f);
		}
		Assert.Equal(new[] { true, false, true, false, false, true, false, true }, heard);
	}

	[Fact]
	public void OverlayHidesBloodAndPain()
	{
		BaddieController b = Play().generator.baddie;
		// While he is alight, a 60 hit leaves no blood and keeps the face. Once the fire is out,
		// showBlood false still stops blood, but the pain face Head3 shows.
		b.SetAlight(true);
		string face = Head(b);
		b.Hit(b.body, Vector2.zero, 60f, null, null);
		Assert.Null(GameObject.Find("Blood(Clone)"));
		Assert.Equal(face, Head(b));
		b.SetAlight(false);
		b.showBlood = false;
		b.Hit(b.body, Vector2.zero, 1f, null, null);
		Assert.Null(GameObject.Find("Blood(Clone)"));
		Assert.Equal("Head3", Head(b));
	}

	[Fact]
	public void KillRateThenRevive()
	{
		// Starting from two deaths, this kill makes the third and opens the rating prompt once;
		// the fourth death later does not open it again.
		AVPrefs.SetInt("DeathCount", 2);
		MainScene s = Play();
		BaddieController b = s.generator.baddie;
		HammerController h = Held(s);
		h.weaponDamage = 60f;
		Swing(h, b.body);
		Swing(h, b.head);
		Assert.Equal(0f, b.health);
		Assert.Equal(3, AVPrefs.GetInt("DeathCount"));
		Assert.Equal(1, AVRateMe.ShownCount);
		Assert.Equal("1", Stat(s, Statistic.TotalKills));
		Assert.Equal("1", Stat(s, Statistic.RandomKills));
		Assert.Equal(1, AVPrefs.GetInt("Hammer_Kills"));
		Assert.Equal("HeadDead", Head(b));
		// A kill throws the body upward and turns on slow motion at half time scale.
		Assert.True(b.body.rigidbody2D.velocity.y > 0f);
		Assert.True(s.slowMotion.isSlowMotionOn);
		Assert.Equal(0.5f, Time.timeScale);
		// Hitting the corpse counts no second kill or death.
		Swing(h, b.body);
		Assert.Equal("1", Stat(s, Statistic.TotalKills));
		Assert.Equal(3, AVPrefs.GetInt("DeathCount"));
		// While he is dead, a tap at x = -3 spawns no weapon and lets go of the held hammer.
		EngineHost.SetInput(new Vector3(-3f, 0f, 0f));
		s.generator.gameObject.SendMessage("OnMouseDown");
		EngineHost.RunFrame();
		Assert.Single(s.generator.weapons);
		Assert.False(h.isDragging);

		// Records each change of face until health is back at 100. The 900-frame cap makes a
		// stalled revive fail instead of looping.
		List<string> faces = new List<string> { Head(b) };
		for (int i = 0; i < 900 && b.health < 100f; i++)
		{
			EngineHost.RunFrame();
			if (faces[faces.Count - 1] != Head(b)) faces.Add(Head(b));
		}
		Assert.Equal(new[] { "HeadDead", "Head4", "Head3", "Head2", "Head1" }, faces);
		Assert.Equal(100f, b.health);
		Assert.False(s.slowMotion.isSlowMotionOn);
		Assert.Equal(1f, Time.timeScale);

		// After the revive, a 100 hit kills again: deaths go to 4 and kills to 2, with no new
		// prompt.
		b.Hit(b.body, Vector2.zero, 100f, null, h);
		Assert.Equal(4, AVPrefs.GetInt("DeathCount"));
		Assert.Equal(1, AVRateMe.ShownCount);
		Assert.Equal("2", Stat(s, Statistic.TotalKills));
	}

	[Fact]
	public void NoRatePopupWhenVersionDoesNotAsk()
	{
		AVPrefs.SetInt("DeathCount", 5);
		MainScene s = Play();
		s.versionMenu.asksToRate = false;
		s.generator.baddie.Hit(null, Vector2.zero, 100f, null, null);
		Assert.Equal(6, AVPrefs.GetInt("DeathCount"));
		Assert.Equal(0, AVRateMe.ShownCount);
		Assert.False(AVPrefs.HasKey("UserHasRated"));
	}

	[Fact]
	public void ComboKeptAcrossResetAndRelaunch()
	{
		MainScene s = Play();
		BaddieController b = s.generator.baddie;
		HammerController h = Drop(s, 3f);
		b.Hit(null, Vector2.zero, 1f, null, h);
		b.Hit(null, Vector2.zero, 1f, null, h);
		s.hud.DidClickReset();
		EngineHost.RunFrame();
		Assert.NotSame(b, s.generator.baddie);
		Assert.Equal(0.999f, s.generator.baddie.coinMultiplier, 5);

		EngineHost.Clear();
		s = Play();
		Assert.Equal(0.999f, s.generator.baddie.coinMultiplier, 5);
		s.generator.baddie.Hit(null, Vector2.zero, 1f, null, Drop(s, 3f));
		Assert.Equal(0.999f * 0.999f, s.generator.baddie.coinMultiplier, 5);
	}

	[Fact]
	public void DraggedPartFollowsPointerWithLowGravity()
	{
		BaddieController b = Play().generator.baddie;
		GameObject[] parts = { b.head, b.body, b.leftArm, b.rightArm, b.leftLeg, b.rightLeg };
		// Pressing the left arm puts a Hook-LeftArm at the pointer with z = -2. Dragging right for
		// 300 frames must give the hook rightward velocity.
		EngineHost.SetInput(new Vector3(2f, 3f, 0f));
		b.leftArm.SendMessage("OnMouseDown");
		EngineHost.RunFrame();
		Assert.Equal(new Vector3(2f, 3f, -2f), GameObject.Find("Hook-LeftArm").transform.position);
		EngineHost.SetInput(new Vector3(4f, 3f, 0f));
		for (int i = 0; i < 300; i++)
		{
			b.leftArm.SendMessage("OnMouseDrag");
			EngineHost.RunFrame();
		}
		Assert.True(GameObject.Find("Hook-LeftArm").rigidbody2D.velocity.x > 0f);
		// Every limb has half gravity during the drag and full gravity after release. After 3.2 s
		// the head alone turns to negative gravity equal to headBuoyancy.
		Assert.All(parts, p => Assert.Equal(0.5f, p.rigidbody2D.gravityScale));
		b.leftArm.SendMessage("OnMouseUp");
		Assert.All(parts, p => Assert.Equal(1f, p.rigidbody2D.gravityScale));
		EngineHost.RunFor(3.2f);
		Assert.Equal(-b.headBuoyancy, b.head.rigidbody2D.gravityScale);
	}

	[Fact]
	public void CollisionsHurtAboveSpeedFiveOnceInACooldown()
	{
		MainScene s = Play();
		BaddieController b = s.generator.baddie;
		// Speed 5 does nothing, speed 10 with mass 1 takes 3, and the head bump right after falls
		// within the cooldown. The waits are real time (Thread.Sleep), not engine frames.
		Bump(b.leftLeg, 5f);
		Assert.Equal(100f, b.health);
		Bump(b.leftLeg, 10f);
		Assert.Equal(97f, b.health, 3);
		Bump(b.head, 10f);
		Assert.Equal(97f, b.health, 3);
		Thread.Sleep(150);
		// A mass of 10 at speed 10 takes 5. The hammer's own body at speed 6 takes 10.
		Bump(b.head, 10f, 10f);
		Assert.Equal(92f, b.health, 3);
		Thread.Sleep(150);
		Bump(b.body, 6f, 1f, Drop(s, 3f).gameObject);
		Assert.Equal(82f, b.health, 3);
		Thread.Sleep(150);
		// A collision with no rigidbody, here the floor, costs 3 times the body's own mass.
		b.body.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = new GameObject("Floor"), relativeVelocity = new Vector2(0f, -10f) });
		Assert.Equal(82f - 3f * b.body.rigidbody2D.mass, b.health, 3);
	}

	[Fact]
	public void FallenBodyIsPutBack()
	{
		BaddieController b = Play().generator.baddie;
		Vector3 start = b.body.transform.localPosition;
		// A body at y = -11 that is still falling must be back at its start position with zero
		// velocity within one frame.
		b.body.transform.position = new Vector3(1f, -11f, 0f);
		b.body.rigidbody2D.velocity = new Vector2(0f, -8f);
		EngineHost.RunFrame();
		Assert.Equal(start, b.body.transform.localPosition);
		Assert.Equal(Vector2.zero, b.body.rigidbody2D.velocity);
	}
}
