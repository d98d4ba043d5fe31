/*
 * Tests thrown and one-off weapons. Each weapon is built with TestWeapons, spawned through a tap,
 * and then frames are run or contacts are faked with Knock and Bump. The tests check flight paths,
 * the baddie's health (95 after one 5-damage hit), whether the weapon has been destroyed, and how
 * many particle clones were spawned. The last test checks the static tables that map a WeaponType
 * to its category, its display name and its save key.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static TestWeapons;

public class ThrownWeaponTests : GameTest
{
	static T Thrown<T>(string name, float speed) where T : TargetedProjectileController
	{
		// Every thrown weapon here deals 5 damage. Only the speed differs.
		T t = Prefab<T>(5f, name);
		t.speed = speed;
		return t;
	}

	[Fact]
	public void ThrownSnowballFliesAtHimAndSplashes()
	{
		MainScene s = Play();
		SnowballController b = Thrown<SnowballController>("Snowball", 4f);
		b.splashParticles = Particles("Splash");
		b = Spawn(s, b, 4f);
		EngineHost.RunFor(0.5f);
		// Spawned at x 4 with speed 4, after 0.5 s the snowball has covered 2 units toward him and
		// is near x 2.
		Assert.InRange(b.transform.position.x, 1.9f, 2.1f);
		Knock(b, s.generator.baddie.body);
		EngineHost.RunFrame();
		Assert.Equal(95f, Health(s));
		Assert.True(b == null);
		ParticleSystem splash = Object.FindObjectsOfType<ParticleSystem>().Single(p => p.name == "Splash(Clone)");
		// The splash takes on the snowball's leftward speed of 4.
		Assert.Equal(-4f, splash.rigidbody2D.velocity.x, 3);
		CrockeryController c = Thrown<CrockeryController>("Crockery", 4f);
		Set(c, "animator", Animator(c.gameObject, Clip("Plates", 1f, tk2dSpriteAnimationClip.WrapMode.Single, Frames(2))));
		Set(c, "particlesForCrockery1", new[] { Particles("Shards") });
		Set(c, "particlesForCrockery2", new[] { Particles("Shards") });
		c = Spawn(s, c, -4f, 1.5f);
		// Crockery spawned left of him, at x -4, flies rightward at more than 3 units a second.
		Assert.True(c.rigidbody2D.velocity.x > 3f);
		Knock(c, s.generator.baddie.body);
		EngineHost.RunFrame();
		Assert.True(c == null);
		// Two shard sets are assigned, but only one clone is spawned.
		Assert.Equal(1, Count("Shards"));
		MicrophoneController mic = Prefab<MicrophoneController>(5f, "Microphone");
		mic.gameObject.AddComponent<AudioSource>().clip = Clip("Feedback");
		FootballController ball = Spawn(s, Prefab<FootballController>(5f, "Football"), 1f, 2f);
		mic = Spawn(s, mic, -1f, 2f);
		foreach (WeaponController w in new WeaponController[] { ball, mic })
		{
			// Each hit comes at least 110 ms of wall-clock time after the one before.
			System.Threading.Thread.Sleep(110);
			Bump(s.generator.baddie.head, w.gameObject);
			Knock(w, s.generator.baddie.head);
		}
		// The football and the microphone each get a bump and a knock against his head, which
		// together take health from 95 to 80.
		Assert.Equal(80f, Health(s));
		Assert.Single(Object.FindObjectsOfType<AudioSource>(), a => a.name == "One shot audio");
		// Only one one-shot audio object exists, and the microphone's own AudioSource is playing
		// its clip.
		Assert.True(mic.audio.isPlaying);
	}

	[Fact]
	public void BoomerangWrapsAcrossTheScreenAndSinksToHisHeight()
	{
		MainScene s = Play();
		BoomerangController b = Prefab<BoomerangController>(5f, "Boomerang");
		b.speed = 10f;
		b = Spawn(s, b, 4f, 2f);
		// Spawned right of him, the boomerang sets off leftward at its full speed of 10.
		Assert.Equal(new Vector2(-10f, 0f), b.rigidbody2D.velocity);
		EngineHost.RunFor(0.9f);
		Assert.True(b.transform.position.x < -4f);
		EngineHost.RunFor(0.1f);
		// Having passed x -4 by 0.9 s, it reappears on the right, between x 3.5 and 5, by 1.0 s.
		Assert.InRange(b.transform.position.x, 3.5f, 5f);
		// After wrapping it is still heading left but has dropped below y 1.
		Assert.True(b.rigidbody2D.velocity.x < 0f && b.transform.position.y < 1f);
		Knock(b, s.generator.baddie.head);
		EngineHost.RunFrame();
		Assert.Equal(95f, Health(s));
		Assert.True(b == null);
	}

	[Fact]
	public void FoodShowsItsOwnFrameAndCountsAsItsOwnWeapon()
	{
		MainScene s = Play();
		FoodType[] types = { FoodType.Burger, FoodType.Coconut, FoodType.Pineapple };
		WeaponType[] weapons = { WeaponType.Burger, WeaponType.Coconut, WeaponType.Pineapple };
		for (int i = 0; i < 3; i++)
		{
			FoodController f = Thrown<FoodController>("Food", 3f);
			f.foodType = types[i];
			f.splashParticles = new[] { Particles("Crumbs"), Particles("Juice") };
			Set(f, "animator", Animator(f.gameObject, Clip("Food", 1f, tk2dSpriteAnimationClip.WrapMode.Single,
				Enumerable.Range(0, 3).Select(n => new tk2dSpriteAnimationFrame { spriteId = 10 + n }).ToArray())));
			// Each food item is spawned 3 units higher than the one before, at y = 3 × i.
			f = Spawn(s, f, 3f, 3f * i);
			Assert.Equal(weapons[i], f.weaponType);
			// The food type picks both the weapon type and the animation frame: index i shows
			// sprite 10 + i.
			Assert.Equal(10 + i, f.sprite.spriteId);
			// Only the last item is knocked, so exactly one hit and one set of splash particles is
			// expected.
			if (i < 2) continue;
			Knock(f, s.generator.baddie.head);
			EngineHost.RunFrame();
			Assert.True(f == null);
		}
		Assert.Equal(95f, Health(s));
		// One knock spawns one clone of each splash prefab.
		Assert.True(Count("Crumbs") == 1 && Count("Juice") == 1);
	}

	[Fact]
	public void SaiSticksInHimOnceThenFadesAway()
	{
		MainScene s = Play();
		SaiController sai = Spawn(s, Thrown<SaiController>("Sai", 6f), 3f);
		GameObject body = s.generator.baddie.body;
		// Spawned at x 3, to his right, the sai is turned 180 degrees to face him.
		Assert.Equal(180f, sai.transform.localEulerAngles.z, 2);
		Knock(sai, body);
		Knock(sai, body);
		// The second knock deals no extra damage, and the sai's collider is turned off after the
		// first.
		Assert.Equal(95f, Health(s));
		Assert.False(sai.collider2D.enabled);
		Vector3 offset = sai.transform.position - body.transform.position;
		body.transform.position += new Vector3(0f, 2f, 0f);
		EngineHost.RunFor(1f);
		// When the body moves up 2 units, the sai keeps the same vertical offset from it.
		Assert.Equal(offset.y, sai.transform.position.y - body.transform.position.y, 3);
		// One second in, the sai is partly faded.
		Assert.InRange(sai.sprite.color.a, 0.3f, 0.7f);
		Tap(s, sai.transform.position.x, sai.transform.position.y);
		// A tap on the stuck sai does not start dragging it.
		Assert.False(sai.isDragging);
		EngineHost.RunFor(1.2f);
		// It is destroyed by 2.2 s after it struck.
		Assert.True(sai == null);
	}

	[Fact]
	public void DinosaurLandsAndStompsHimOnlyOnce()
	{
		MainScene s = Play();
		DinosaurController d = Prefab<DinosaurController>(30f, "Dinosaur");
		DinosaurAnimationController legs = Child(d, "Legs").AddComponent<DinosaurAnimationController>();
		legs.dinosaur = d.gameObject;
		Set(legs, "particles", Particles("Dust"));
		d = Spawn(s, d, 2f, 4f);
		// Spawned at y 4, the dinosaur is placed at y 0.5 straight away.
		Assert.Equal(0.5f, d.transform.position.y);
		legs = d.GetComponentInChildren<DinosaurAnimationController>();
		legs.gameObject.SendMessage("OnStompHitGround");
		ParticleSystem dust = Object.FindObjectsOfType<ParticleSystem>().Single(p => p.name == "Dust(Clone)");
		// The dust clone appears at (2, -2.5, -2.5).
		Assert.Equal(new Vector3(2f, -2.5f, -2.5f), dust.transform.position);
		Knock(legs, s.generator.baddie.body);
		Knock(legs, s.generator.baddie.head);
		// Knocks on both body and head deal the 30 damage only once.
		Assert.Equal(70f, Health(s));
		legs.gameObject.SendMessage("OnAnimFinish");
		EngineHost.RunFrame();
		// The dinosaur is destroyed one frame after its legs' animation finishes.
		Assert.True(d == null);
	}

	[Fact]
	public void WeaponTypesHaveCategoriesNamesAndSaveKeys()
	{
		Assert.Equal(WeaponCategory.Fun, WeaponController.GetCategoryForType(WeaponType.Pineapple));
		Assert.Equal(WeaponCategory.Explosive, WeaponController.GetCategoryForType(WeaponType.HomingChicken));
		Assert.Equal(WeaponCategory.Melee, WeaponController.GetCategoryForType(WeaponType.Sai));
		Assert.Equal(WeaponCategory.Gun, WeaponController.GetCategoryForType(WeaponType.FlintlockRifle));
		Assert.Equal(WeaponCategory.Random, WeaponController.GetCategoryForType(WeaponType.Lawnmower));
		Assert.Equal(WeaponCategory.Unknown, WeaponController.GetCategoryForType(WeaponType.None));
		Assert.Equal("Clockwork Bomb", WeaponController.GetStringForType(WeaponType.WalkingBomb));
		Assert.Equal("Soda and Mints", WeaponController.GetStringForType(WeaponType.SodaAndMentos));
		Assert.Equal("Desert Eagle", WeaponController.GetStringForType(WeaponType.MagnumGun));
		Assert.Equal("Sai", WeaponController.GetStringForType(WeaponType.Sai));
		Assert.Equal("None", WeaponController.GetStringForType(WeaponType.None));
		FoodController coconut = Thrown<FoodController>("Coconut", 1f);
		coconut.foodType = FoodType.Coconut;
		// For food, the save key depends on the food type that was set, not only on the
		// controller's class.
		Assert.Equal("Weapon37", coconut.GetKeyForWeaponType());
		Assert.Equal("Weapon54", Thrown<SaiController>("Sai", 1f).GetKeyForWeaponType());
	}
}
