/*
 * Tests for the weapon generator, driven by sending it the mouse messages Unity would, with the
 * input position set through EngineHost. Tap returns the last entry of the generator's weapons
 * list, or null when the list is empty. The tests treat that entry as the weapon a tap just
 * spawned, so a tap that only picks up a weapon returns an older one.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class WeaponGeneratorTests : GameTest
{
	static GameObject Tap(MainScene s, float x, float y = 0f)
	{
		EngineHost.SetInput(new Vector3(x, y, 0f));
		s.generator.gameObject.SendMessage("OnMouseDown");
		List<GameObject> w = s.generator.weapons;
		return w.Count > 0 ? w[w.Count - 1] : null;
	}

	static void Up(MainScene s)
	{
		// Releases at the current mouse position, dropping whatever the last tap picked up.
		EngineHost.SetInput(Input.mousePosition, true);
		s.generator.gameObject.SendMessage("OnMouseUp");
	}

	static HammerController Hammer(GameObject w) { return w.GetComponent<HammerController>(); }

	[Fact]
	public void TapSpawnsAimedWeaponAndPicksUpNearOne()
	{
		MainScene s = Play();
		BaddieController b = s.generator.baddie;
		HammerController h = Hammer(Tap(s, 3f));
		EngineHost.RunFrame();
		Assert.Single(s.generator.weapons);
		// The spawned hammer sits at the tap's x and y with z -2, aimed at the baddie's body.
		Assert.Equal(new Vector3(3f, 0f, -2f), h.transform.position);
		Assert.Same(b.body, h.target);
		Assert.Same(b, h.baddie);
		Assert.Same(s.generator, h.generator);

		// A tap half a unit from the hammer picks it up instead of spawning a second one.
		Tap(s, 3.5f, 0.5f);
		Assert.Single(s.generator.weapons);
		Assert.True(h.isDragging);
		Up(s);
		Assert.False(h.isDragging);
		Tap(s, -3f);
		Assert.Equal(2, s.generator.weapons.Count);

		GameObject dino = EngineHost.CreatePrefab("Dinosaur");
		dino.tag = "Weapon";
		dino.AddComponent<Rigidbody2D>();
		dino.AddComponent<DinosaurController>();
		s.generator.currentWeapon = dino;
		// A dinosaur tapped at height 4 spawns at height 0.5, not at the tap.
		Assert.Equal(new Vector3(-1f, 0.5f, -2f), Tap(s, -1f, 4f).transform.position);
	}

	[Fact]
	public void TypeLimitRemovesOldestOfTypeBeforeOverallLimit()
	{
		MainScene s = Play();
		s.generator.currentWeapon = s.gunPrefab;
		GameObject gun = Tap(s, -8f);
		s.generator.currentWeapon = s.hammerPrefab;
		GameObject h1 = Tap(s, -6f), h2 = Tap(s, -4f), h3 = Tap(s, -2f), h4 = Tap(s, 0f);
		// Four hammers under the default limits leave three: the oldest hammer, h1, is dropped
		// while the older gun stays.
		Assert.Equal(new[] { gun, h2, h3, h4 }, s.generator.weapons);

		s.generator.maxWeapons = 4;
		// Changing the prefab's limit affects only hammers spawned after this line.
		s.hammerPrefab.GetComponent<HammerController>().maxWeaponsOfThisType = 10;
		GameObject h5 = Tap(s, 2f);
		// Five weapons against a total limit of 4 remove the oldest one overall, the gun.
		Assert.Equal(new[] { h2, h3, h4, h5 }, s.generator.weapons);
		EngineHost.RunFrame();
		// Removed weapons are only gone once the frame ends, because Unity's Destroy is deferred.
		Assert.True(h1 == null && gun == null);
		Assert.True(h2 != null && h5 != null);
	}

	[Fact]
	public void TapsIgnoredWhenAbsorbedUnarmedOrDead()
	{
		MainScene s = Play();
		TouchAbsorber.TouchWasAbsorbed = true;
		Tap(s, 3f);
		TouchAbsorber.TouchWasAbsorbed = false;
		s.generator.currentWeapon = null;
		Tap(s, 3f);
		Assert.Empty(s.generator.weapons);

		s.generator.currentWeapon = s.hammerPrefab;
		HammerController h = Hammer(Tap(s, 3f));
		Tap(s, 3f);
		TouchAbsorber.TouchWasAbsorbed = true;
		Up(s);
		Assert.True(h.isDragging);
		TouchAbsorber.TouchWasAbsorbed = false;

		// 100 damage kills the baddie; after that, taps spawn nothing and the held hammer is
		// released on the next frame.
		s.generator.baddie.Hit(null, Vector2.zero, 100f, null, null);
		Tap(s, -3f);
		Assert.Single(s.generator.weapons);
		EngineHost.RunFrame();
		Assert.False(h.isDragging);
	}

	[Fact]
	public void ResetBringsNewBaddieAndClearsWeapons()
	{
		MainScene s = Play();
		BaddieController old = s.generator.baddie;
		GameObject w = Tap(s, 3f);
		s.hud.DidClickReset();
		EngineHost.RunFrame();
		BaddieController b = s.generator.baddie;
		Assert.True(old == null && w == null);
		Assert.Single(Object.FindObjectsOfType<BaddieController>());
		Assert.Same(s.hud, b.hud);
		Assert.Same(b.head, s.generator.head);
		Assert.Same(b.body, Hammer(Tap(s, -3f)).target);
	}

	[Fact]
	public void SlowMotionDropsHeldWeaponsHalfASecondLater()
	{
		MainScene s = Play();
		HammerController h = Hammer(Tap(s, 3f));
		Tap(s, 3f);
		s.slowMotion.ToggleSlowMotion(true);
		// Under slow motion, the held hammer is still held after 0.9 s and dropped by 1.1 s.
		EngineHost.RunFor(0.9f);
		Assert.True(h.isDragging);
		EngineHost.RunFor(0.2f);
		Assert.False(h.isDragging);
	}

	[Fact]
	public void DroppedWeaponsExpireAndFadeOut()
	{
		MainScene s = Play();
		HammerController fading = Hammer(Tap(s, 3f)), plain = Hammer(Tap(s, 0f)), held = Hammer(Tap(s, -3f));
		plain.shouldFadeOut = false;
		Tap(s, -3f);
		s.generator.baddie.Hit(s.generator.baddie.body, Vector2.zero, 1f, null, null);
		// No Blood(Clone) object exists 1.1 s after a 1-damage hit.
		EngineHost.RunFor(1.1f);
		Assert.Null(GameObject.Find("Blood(Clone)"));

		EngineHost.RunFor(8.8f);
		Assert.Equal(1f, fading.sprite.color.a);
		EngineHost.RunFor(0.2f);
		Assert.True(plain == null);
		// Around 10 s, the weapon without fading is removed outright while the fading one is
		// partly transparent.
		Assert.InRange(fading.sprite.color.a, 0.01f, 0.99f);
		fading.gameObject.SendMessage("OnMouseDown");
		// A weapon that is fading can no longer be picked up.
		Assert.False(fading.isDragging);
		EngineHost.RunFor(2.2f);
		Assert.True(fading == null);
		Assert.Equal(1f, held.sprite.color.a);
		// A weapon that is held neither expires nor fades.
		Assert.True(held.isDragging);
	}
}
