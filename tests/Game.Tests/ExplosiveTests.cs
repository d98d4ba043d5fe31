/*
 * Exercises the bomb-style weapons. Each test builds a prefab in code with the TestWeapons
 * helpers, wiring only the fields that weapon reads, and spawns it near the enemy. It then
 * advances engine time or sends collision and trigger messages. Finally it checks his health, the
 * count of blast particles and whether the weapon object is gone. Single blasts are set to 20, so
 * 80 means one blast reached him and 100 means none did.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static TestWeapons;

public class ExplosiveTests : GameTest
{
	/// <summary>
	/// Every bomb gets the shared Blast particle prefab, so Count("Blast") tallies explosions; the
	/// fuse defaults to 4 s.
	/// </summary>
	static T Bomb<T>(float fuse = 4f) where T : ExplosiveWeaponController
	{
		T b = Prefab<T>(20f);
		b.bombExplosion = Particles("Blast");
		b.fuseTime = fuse;
		return b;
	}

	static IEDController Ied()
	{
		// The IED reads a collisionSound source, so one is added before spawning.
		IEDController b = Bomb<IEDController>();
		b.collisionSound = b.gameObject.AddComponent<AudioSource>();
		return b;
	}

	[Fact]
	public void TappedIedBlowsUpOnAHardKnockAndFlingsHim()
	{
		MainScene s = Play();
		IEDController ied = Spawn(s, Ied(), 1f);
		EngineHost.RunFrame();
		// A knock at 10 leaves it whole and a knock at 12 sets it off. The blast pushes his body
		// toward negative x, hides the renderer at once and destroys the bomb within 0.2 s.
		Knock(ied, null, 10f);
		Assert.Equal(100f, Health(s));
		Knock(ied, null, 12f);
		Assert.Equal(80f, Health(s));
		Assert.True(s.generator.baddie.body.rigidbody2D.velocity.x < 0f);
		Assert.False(ied.renderer.enabled);
		Assert.Equal(1, Count("Blast"));
		EngineHost.RunFor(0.2f);
		Assert.True(ied == null);
	}

	[Fact]
	public void FuseWaitsWhileHeldThenRunsFromRelease()
	{
		MainScene s = Play();
		IEDController ied = Spawn(s, Ied(), 2f);
		// Tapping at x = 2 picks the IED up. Six seconds held burn no fuse; after release it goes
		// off between 3.8 and 4.2 s, in line with the 4 s fuse.
		Tap(s, 2f, 0f);
		Assert.True(ied.isDragging);
		EngineHost.RunFor(6f);
		Assert.False(ied.exploded);
		s.generator.gameObject.SendMessage("OnMouseUp");
		EngineHost.RunFor(3.8f);
		Assert.False(ied.exploded);
		EngineHost.RunFor(0.4f);
		Assert.True(ied.exploded);
		Assert.Equal(80f, Health(s));
	}

	[Fact]
	public void BlastPushesLessFurtherAwayAndNotAtAllBeyondRange()
	{
		MainScene s = Play();
		Rigidbody2D body = s.generator.baddie.body.rigidbody2D;
		float[] push = new float[3];
		// Bombs at 0.5, -1.5 and 3.5 go off in turn. The near one pushes him toward negative x,
		// the one on the other side pushes less toward positive x, and the far one does nothing;
		// two hits of 20 leave 60.
		float[] at = { 0.5f, -1.5f, 3.5f };
		for (int i = 0; i < 3; i++)
		{
			IEDController ied = Spawn(s, Ied(), at[i]);
			float before = body.velocity.x;
			Knock(ied, null, 20f);
			push[i] = body.velocity.x - before;
			EngineHost.RunFor(0.2f);
		}
		Assert.True(push[0] < 0f && push[1] > 0f && push[1] < -push[0]);
		Assert.Equal(0f, push[2]);
		Assert.Equal(60f, Health(s));
	}

	[Fact]
	public void BlastSetsOffBombsWithinReachInAChain()
	{
		MainScene s = Play();
		// Bombs at 5, 6.5 and 8.5 are 1.5 and 2 apart, and each sets off the next after about 0.12
		// s. The one at -6 is out of reach, and none is close enough to hurt him.
		IEDController[] b = new[] { 5f, 6.5f, 8.5f, -6f }.Select(x => Spawn(s, Ied(), x)).ToArray();
		EngineHost.RunFrame();
		Knock(b[0], null, 20f);
		Assert.False(b[1].exploded);
		EngineHost.RunFor(0.12f);
		Assert.True(b[1].exploded);
		Assert.False(b[2].exploded);
		EngineHost.RunFor(0.12f);
		Assert.True(b[2].exploded);
		Assert.False(b[3].exploded);
		Assert.Equal(100f, Health(s));
		Assert.Equal(3, Count("Blast"));
	}

	[Fact]
	public void PipeBombBlowsWhenItsClockRunsOut()
	{
		MainScene s = Play();
		PipeBombController p = Bomb<PipeBombController>(10f);
		p.fuseSound = Clip("Fuse");
		GameObject clock = Child(p, "Clock");
		clock.AddComponent<tk2dSprite>();
		// The clock clip has 3 frames at 1 fps and plays once, so it ends near 3 s, long before
		// the 10 s fuse. At 2.5 s only the Fuse sound plays, and by 3.2 s the bomb has gone off.
		p.clockAnimator = Animator(clock, Clip("ClockTick", 1f, tk2dSpriteAnimationClip.WrapMode.Once, Frames(3)));
		p = Spawn(s, p, 1.5f);
		EngineHost.RunFor(2.5f);
		Assert.False(p.exploded);
		Assert.True(p.audio.isPlaying && p.audio.clip.name == "Fuse");
		EngineHost.RunFor(0.7f);
		Assert.True(p.exploded);
		Assert.Equal(80f, Health(s));
	}

	[Fact]
	public void CartoonBombSparkStepsAlongThenBlows()
	{
		MainScene s = Play();
		CartoonBombController c = Bomb<CartoonBombController>(10f);
		c.spark = Child(c, "Spark");
		// Steps sit 0.5 apart. The clip's 4 event frames at 2 fps fire at 0, 0.5, 1 and 1.5 s, so
		// the spark is on step 1 at 0.6 s and on step 2 at 1.1 s, and the bomb has gone off by 1.6
		// s.
		c.steps = Enumerable.Range(0, 3).Select(i => Child(c, "Step", i * 0.5f, 1f).transform).ToArray();
		c.anim = Animator(c.gameObject, Clip("Fuse", 2f, tk2dSpriteAnimationClip.WrapMode.Once,
			Enumerable.Range(0, 4).Select(i => new tk2dSpriteAnimationFrame { triggerEvent = true, eventInt = i }).ToArray()));
		c.anim.playAutomatically = true;
		c = Spawn(s, c, 1.5f);
		EngineHost.RunFor(0.6f);
		Assert.Equal(c.steps[1].localPosition, c.spark.transform.localPosition);
		EngineHost.RunFor(0.5f);
		Assert.Equal(c.steps[2].localPosition, c.spark.transform.localPosition);
		Assert.False(c.exploded);
		EngineHost.RunFor(0.5f);
		Assert.True(c.exploded);
		Assert.Equal(80f, Health(s));
	}

	[Fact]
	public void ClockworkBombWalksToHimOnTheFloorAndBlowsOnTouch()
	{
		MainScene s = Play();
		WalkingBombController w = Bomb<WalkingBombController>(10f);
		w.rigidbody2D.mass = 10f;
		w.spark = Child(w, "Spark");
		w.spark.SetActive(false);
		w = Spawn(s, w, 2f);
		// Until it touches a Bounds-tagged object it stays at x = 2 with the spark off. After the
		// floor knock it walks toward him (x between 1 and 1.99), flips to face left and lights
		// the spark; touching his right leg sets it off.
		EngineHost.RunFor(0.5f);
		Assert.Equal(2f, w.transform.position.x);
		Assert.False(w.spark.activeSelf);
		GameObject floor = new GameObject("Floor") { tag = "Bounds" };
		Knock(w, floor);
		EngineHost.RunFor(0.5f);
		Assert.InRange(w.transform.position.x, 1f, 1.99f);
		Assert.Equal(-1f, w.transform.localScale.x);
		Assert.True(w.spark.activeSelf);
		Knock(w, s.generator.baddie.rightLeg);
		Assert.True(w.exploded);
		Assert.Equal(80f, Health(s));
	}

	[Fact]
	public void IncendiaryGrenadeLeavesAFireThatBurnsTenSeconds()
	{
		MainScene s = Play();
		IncendiaryGrenadeController g = Bomb<IncendiaryGrenadeController>(1f);
		GameObject firePrefab = EngineHost.CreatePrefab("Fire");
		// The fire prefab sits 2 below its origin. After the 1 s fuse it appears at the bomb's x
		// with that offset, (1, -2, 0).
		firePrefab.transform.localPosition = new Vector3(0f, -2f, 0f);
		IncendiaryFireController f = firePrefab.AddComponent<IncendiaryFireController>();
		Collider2D fc = firePrefab.AddComponent<Collider2D>();
		fc.isTrigger = true;
		Set(f, "fireCollider", fc);
		Set(f, "upForce", 50f);
		g.fire = firePrefab;
		Spawn(s, g, 1f);
		EngineHost.RunFor(1.1f);
		Assert.Equal(80f, Health(s));
		f = Object.FindObjectsOfType<IncendiaryFireController>().Single();
		Assert.Equal(new Vector3(1f, -2f, 0f), f.transform.position);
		// Each touch of the fire costs 1. Its collider is still on 8.6 s after it appears and off
		// by 10.3 s, when its sound is already fading.
		f.gameObject.SendMessage("OnTriggerEnter2D", s.generator.baddie.leftLeg.collider2D);
		Assert.Equal(79f, Health(s));
		EngineHost.RunFor(8.5f);
		Assert.True(f.collider2D.enabled);
		EngineHost.RunFor(1.7f);
		Assert.False(f.collider2D.enabled);
		Assert.True(f.audio.volume < 1f);
	}

	/// <summary>
	/// Fills fields named from field, so "grenade" sets grenadePrefab, grenadesProduced (3) and
	/// maxGrenadeSpeed. Each piece deals 5 and goes off after 2 s with 0.5 s variance, within reach
	/// only, so three pieces that reach him cost 15.
	/// </summary>
	static T Scatter<T, TBit>(string field, float maxSpeed, float reach) where T : WeaponController where TBit : MonoBehaviour
	{
		T bomb = Prefab<T>(10f);
		GameObject bit = EngineHost.CreatePrefab(typeof(TBit).Name);
		bit.AddComponent<Rigidbody2D>();
		bit.AddComponent<Collider2D>();
		TBit c = bit.AddComponent<TBit>();
		Set(c, "bombExplosion", Particles("Blast"));
		Set(c, "weaponDamage", 5f);
		Set(c, "explodeTime", 2f);
		Set(c, "explodeTimeVariance", 0.5f);
		Set(c, "explosionPower", 10f);
		Set(c, "maxDistanceOfEffect", reach);
		Set(c, "explodeVelocity", 1f);
		Set(bomb, field + "Prefab", bit);
		Set(bomb, field + "sProduced", 3);
		Set(bomb, "max" + char.ToUpper(field[0]) + field.Substring(1) + "Speed", maxSpeed);
		return bomb;
	}

	[Fact]
	public void ClusterBombScattersGrenadesThatBlowOnTheirFuseNotOnASlowKnock()
	{
		MainScene s = Play();
		ClusterBombController c = Scatter<ClusterBombController, GrenadeController>("grenade", 0.5f, 10f);
		c.explosion = Particles("Blast");
		c = Spawn(s, c, 1f, 3f);
		Assert.Equal(-1.5f, c.transform.position.y);
		// The animation event breaks the bomb into three grenades, all aimed at his body, and the
		// bomb is gone by the next frame.
		c.gameObject.SendMessage("OnAnimationEvent");
		EngineHost.RunFrame();
		Assert.True(c == null);
		GrenadeController[] g = Object.FindObjectsOfType<GrenadeController>();
		Assert.Equal(3, g.Length);
		Assert.All(g, x => Assert.Same(s.generator.baddie.body, x.target));
		// A hard knock at rest does not set a grenade off, but the same knock while it moves at 3
		// does and costs 5. The others go off on their fuses for 15 in all, with four Blast
		// particles in total.
		Knock(g[0], null, 20f);
		EngineHost.RunFrame();
		Assert.Equal(3, Object.FindObjectsOfType<GrenadeController>().Length);
		g[0].rigidbody2D.velocity = new Vector2(3f, 0f);
		Knock(g[0], null, 20f);
		EngineHost.RunFrame();
		Assert.Equal(95f, Health(s));
		EngineHost.RunFor(2.6f);
		Assert.Empty(Object.FindObjectsOfType<GrenadeController>());
		Assert.Equal(85f, Health(s));
		Assert.Equal(4, Count("Blast"));
	}

	[Fact]
	public void BananaBombBananasHurtOnlyWithinTheirReach()
	{
		MainScene s = Play();
		BananaBombController b = Scatter<BananaBombController, BananaController>("banana", 0.1f, 1f);
		// With reach 1 and the bomb at x = 4, the bananas go off without harm; with reach 3 from x
		// = 0.5, all three hit for 5 each.
		b = Spawn(s, b, 4f);
		b.gameObject.SendMessage("OnAnimationEvent");
		Assert.Equal(3, Object.FindObjectsOfType<BananaController>().Length);
		EngineHost.RunFor(2.6f);
		Assert.Empty(Object.FindObjectsOfType<BananaController>());
		Assert.Equal(100f, Health(s));
		b = Spawn(s, Scatter<BananaBombController, BananaController>("banana", 0.1f, 3f), 0.5f);
		b.gameObject.SendMessage("OnAnimationEvent");
		EngineHost.RunFor(2.6f);
		Assert.Equal(85f, Health(s));
	}

	[Fact]
	public void ASodaLeftAloneExpiresWithASingleFade()
	{
		MainScene s = Play();
		SodaAndMentosController m = Prefab<SodaAndMentosController>(2f, "Soda");
		m.anim = m.gameObject.AddComponent<tk2dSpriteAnimator>();
		m.forcePosition = Child(m, "Nozzle");
		m.spray = Child(m, "Spray").AddComponent<Collider2D>();
		m.expiryTime = 1f;
		m = Spawn(s, m, 2f);
		// Logged gathers the log output over 1.5 s. A soda with a 1 s expiry must write its fade
		// message exactly once.
		string log = Logged(() => EngineHost.RunFor(1.5f));
		Assert.Single(System.Text.RegularExpressions.Regex.Matches(log, "Soda will fade out"));
	}

	[Fact]
	public void PropaneTankLeaksOnTheFirstShotAndBlowsOnTheSecond()
	{
		MainScene s = Play();
		// A 1000 s fuse keeps time out of it. The first bullet is used up and starts the gas and
		// leak sound without a blast; the second bullet sets it off.
		PropaneTankController p = Bomb<PropaneTankController>(1000f);
		p.gameObject.AddComponent<AudioSource>().clip = Clip("Leak");
		p.hit = Child(p, "Clang").AddComponent<AudioSource>();
		p.particles = new[] { Child(p, "Gas").AddComponent<ParticleSystem>() };
		p.particles[0].enableEmission = false;
		p = Spawn(s, p, 1f, 1.5f);
		GameObject bullet = (GameObject)Object.Instantiate(s.bulletPrefab);
		p.gameObject.SendMessage("OnTriggerEnter2D", bullet.collider2D);
		EngineHost.RunFrame();
		Assert.True(bullet == null);
		Assert.True(p.particles[0].enableEmission && p.audio.isPlaying);
		Assert.False(p.exploded);
		p.gameObject.SendMessage("OnTriggerEnter2D", ((GameObject)Object.Instantiate(s.bulletPrefab)).collider2D);
		Assert.True(p.exploded);
		Assert.Equal(80f, Health(s));
	}

	[Fact]
	public void SodaSpraysHimWithoutBloodUntilEmptyThenFades()
	{
		MainScene s = Play();
		SodaAndMentosController m = Prefab<SodaAndMentosController>(2f, "Soda");
		m.gameObject.AddComponent<AudioSource>();
		m.rigidbody2D.mass = 1000f;
		// It is heavy and has life 2. The soda plays Start, then Loop until GotoEnd, then End.
		// Spray contact costs 2 with no blood and does not turn showBlood off.
		m.forcePosition = Child(m, "Nozzle", 0f, 1f);
		m.spray = Child(m, "Spray").AddComponent<Collider2D>();
		m.maxDistanceOfEffect = 5f;
		m.waterPower = 3f;
		m.life = 2;
		tk2dSpriteAnimationClip.WrapMode once = tk2dSpriteAnimationClip.WrapMode.Once;
		m.anim = Animator(m.gameObject,
			Clip("Start", 10f, once, new tk2dSpriteAnimationFrame(), new tk2dSpriteAnimationFrame { triggerEvent = true, eventInfo = "GotoLoop" }),
			Clip("Loop", 10f, tk2dSpriteAnimationClip.WrapMode.Loop, new tk2dSpriteAnimationFrame(), new tk2dSpriteAnimationFrame { triggerEvent = true, eventInfo = "GotoEnd" }),
			Clip("End", 10f, once, new tk2dSpriteAnimationFrame()));
		m.anim.playAutomatically = true;
		m = Spawn(s, m, 2f);
		Collider2D arm = s.generator.baddie.rightArm.collider2D;
		m.gameObject.SendMessage("OnTriggerEnter2D", arm);
		Assert.Equal(98f, Health(s));
		Assert.Equal(0, Count("Blood"));
		Assert.True(s.generator.baddie.showBlood);
		// By 0.35 s it loops and by 0.95 s it has ended. The spray collider is then off, sprite
		// and sound are fading and a later touch does nothing; it is destroyed within 2.1 s more.
		EngineHost.RunFor(0.35f);
		Assert.Equal("Loop", m.anim.CurrentClip.name);
		EngineHost.RunFor(0.6f);
		Assert.Equal("End", m.anim.CurrentClip.name);
		Assert.False(m.spray.enabled);
		Assert.True(m.sprite.color.a < 1f && m.audio.volume < 1f);
		m.gameObject.SendMessage("OnTriggerEnter2D", arm);
		Assert.Equal(98f, Health(s));
		EngineHost.RunFor(2.1f);
		Assert.True(m == null);
	}

	[Fact]
	public void HomingChickenHeadsForHimAndBurstsInFeathers()
	{
		MainScene s = Play();
		HomingChickenController c = Prefab<HomingChickenController>(5f, "Chicken");
		c.speed = 3f;
		c.featherParticles1 = c.featherParticles2 = Particles("Feathers");
		// Starting at (5, 4) with speed 3, it must close more than 2 units on his head in 1.5 s.
		// Hitting the head costs 5 and releases both feather prefabs before it is destroyed.
		c = Spawn(s, c, 5f, 4f);
		Vector3 head = s.generator.baddie.head.transform.position;
		float start = (c.transform.position - head).magnitude;
		EngineHost.RunFor(1.5f);
		Assert.True((c.transform.position - head).magnitude < start - 2f);
		Knock(c, s.generator.baddie.head);
		EngineHost.RunFrame();
		Assert.Equal(95f, Health(s));
		Assert.Equal(2, Count("Feathers"));
		Assert.True(c == null);
	}
}
