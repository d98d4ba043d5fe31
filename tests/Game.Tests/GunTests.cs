/*
 * Tests every gun type in a built main scene. Gun builds a prefab with a target, a fire animator,
 * a shot sound and a bullet prefab whose body has no gravity and whose collider is a trigger. Fire
 * spawns that prefab and puts the finger beside it, and Shots collects only the bullets that this
 * gun fired. Each test then runs frames, or sleeps and runs frames, and checks shot counts, bullet
 * direction and speed, the baddie's health, knockback and sound.
 */
using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;
using static TestWeapons;

public class GunTests : GameTest
{
	/// <summary>
	/// bullet picks the bullet script; null gives a plain BulletController. The 5 s delay between
	/// shots keeps each gun to a single shot in its first frames, so Single() holds in the first
	/// test. Tests that want more shots lower this delay.
	/// </summary>
	static T Gun<T>(Type bullet = null) where T : GunController
	{
		// Later asserts depend on the 2 damage set here: one hit takes the baddie from 100 to 98,
		// and two hits take him to 96.
		T g = Prefab<T>(2f, held: true);
		g.target = Child(g, "Target");
		g.fireAnimator = g.gameObject.AddComponent<tk2dSpriteAnimator>();
		g.soundOnFire = Clip("Shot", 0.5f);
		g.delayBetweenShots = 5f;
		GameObject b = g.bulletPrefab = EngineHost.CreatePrefab("Bullet");
		b.AddComponent<Rigidbody2D>().gravityScale = 0f;
		b.AddComponent<Collider2D>().isTrigger = true;
		b.AddComponent(bullet ?? typeof(BulletController));
		// The bullet has a two-second lifetime. That is longer than the 1.5 s the cannon test
		// waits after its ball appears, so its last count still finds the ball.
		b.AddComponent<AutoDestruct>().timeToDeath = 2f;
		return g;
	}

	// A tap drops the gun at (x, 0); the finger then sits behind it, so it aims left at him.
	static T Fire<T>(MainScene s, T prefab, float x = 3f, float aimY = 0f) where T : GunController
	{
		T g = Spawn(s, prefab, x);
		// With aimY 1 the finger is one unit right and one unit up from the gun. That is where the
		// shotgun test's 45° angle comes from.
		EngineHost.SetInput(new Vector3(x + 1f, aimY, 0f));
		// Two frames are enough for a gun with no delay before firing to fire its first shot,
		// which the first test expects right after Fire.
		EngineHost.RunFrames(2);
		return g;
	}

	static BulletController[] Shots(GunController g)
	{
		// Filtering on weapon keeps bullets from other guns out of the count, such as the second
		// gun in the burst test.
		return UnityEngine.Object.FindObjectsOfType<BulletController>().Where(x => x.weapon == g).ToArray();
	}

	[Fact]
	public void GunsShootHimFromWhereTheyStand()
	{
		MainScene s = Play();
		BaddieController b = s.generator.baddie;
		foreach (GunController prefab in new GunController[] { s.gunPrefab.GetComponent<GunController>(), Gun<RevolverGunController>(), Gun<ShotgunController>(),
			Gun<SniperRifleGunController>(), Gun<SpasGunController>(), Gun<SubmachineGunController>(), Gun<GrachGunController>() })
		{
			// Each pass lifts the finger at the end, and both the gun and its shot must be gone
			// after one frame. That stops one gun's bullets from showing up in the next gun's
			// count.
			GunController g = Fire(s, prefab);
			BulletController shot = Shots(g).Single();
			Assert.True(shot.rigidbody2D.velocity.x < -5f, prefab.name);
			float health = b.health;
			Touch(shot, b.head);
			// Damage equals the prefab's weaponDamage exactly: 2 for the built guns, and the scene
			// prefab's own value for the first gun.
			Assert.Equal(health - prefab.weaponDamage, b.health);
			EngineHost.SetInput(Vector3.zero, true);
			EngineHost.RunFrame();
			Assert.True(g == null && shot == null, prefab.name);
		}
	}

	[Fact]
	public void GunFiresAfterItsDelayAndThenAtItsPace()
	{
		MainScene s = Play();
		RevolverGunController prefab = Gun<RevolverGunController>();
		prefab.delayBeforeFire = 0.25f;
		prefab.delayBetweenShots = 0.5f;
		RevolverGunController g = Fire(s, prefab);
		// Trace with a 0.25 s delay before firing and 0.5 s between shots: no shot at 0.2 s, one
		// at 0.3 s, and still one at 0.5 s. The second shot comes only after the sleep and another
		// 0.3 s.
		EngineHost.RunFor(0.2f);
		Assert.Empty(Shots(g));
		EngineHost.RunFor(0.1f);
		Assert.Single(Shots(g));
		EngineHost.RunFor(0.2f);
		Assert.Single(Shots(g));
		Thread.Sleep(500);
		EngineHost.RunFor(0.3f);
		Assert.Equal(2, Shots(g).Length);
	}

	[Fact]
	public void BulletsSpreadFromTheBarrelAndKnockHimBack()
	{
		MainScene s = Play();
		BaddieController b = s.generator.baddie;
		ShotgunController prefab = Gun<ShotgunController>();
		prefab.bulletsAtOnce = 5;
		prefab.accuracy = 10f;
		ShotgunController g = Fire(s, prefab, 3f, 1f);
		// The finger at (4, 1) and the gun at (3, 0) put the aim at 45°.
		Assert.Equal(45f, g.transform.localEulerAngles.z, 2);
		BulletController[] shots = Shots(g);
		Assert.Equal(5, shots.Length);
		foreach (BulletController shot in shots)
		{
			Vector2 v = shot.rigidbody2D.velocity;
			// Pellets fly opposite the aim, at about -135°. An accuracy of 10 widens this to the
			// ±10° band checked here.
			Assert.InRange(Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg, -145.01f, -124.99f);
			Assert.InRange(v.magnitude, 5.49f, 6.51f);
			Vector3 offset = shot.transform.position - g.transform.position;
			Assert.InRange(offset.x, 0f, 0.1f);
			Assert.True(((Vector2)offset).magnitude <= 0.1001f);
		}
		// More than one distinct velocity shows the pellets' directions differ from one another.
		Assert.True(shots.Select(x => x.rigidbody2D.velocity).Distinct().Count() > 1);
		Touch(shots[0], b.head);
		// Knockback on the head is along the pellet's line, (-1, -1) normalised, scaled by 100 and
		// by the fixed time step.
		Assert.True(b.head.rigidbody2D.velocity == new Vector2(-1f, -1f).normalized * 100f * Time.fixedDeltaTime);
		EngineHost.SetInput(new Vector3(2f, 1f, 0f));
		EngineHost.RunFrame();
		Assert.Equal(135f, g.transform.localEulerAngles.z, 2);
		// Aiming at 135° flips scale y to -1, so the sprite is not drawn upside down.
		Assert.Equal(-1f, g.transform.localScale.y);
	}

	[Fact]
	public void PhasarBoltsStayAfterHitting()
	{
		MainScene s = Play();
		BaddieController b = s.generator.baddie;
		AlienGunController g = Fire(s, Gun<AlienGunController>(typeof(AlienBoltController)));
		BulletController bolt = Shots(g).Single();
		Touch(bolt, b.head);
		EngineHost.RunFrame();
		Touch(bolt, b.body);
		EngineHost.RunFrame();
		// Hitting the head and then the body takes two hits of 2 each, 100 to 96, and the bolt is
		// not removed.
		Assert.Equal(96f, b.health);
		Assert.True(bolt != null);
	}

	[Fact]
	public void MinigunSoundLoopsWhileItFires()
	{
		MainScene s = Play();
		MinigunController prefab = Gun<MinigunController>();
		prefab.delayBetweenShots = 0f;
		MinigunController g = Fire(s, prefab);
		EngineHost.RunFor(1f);
		// The last AudioSource on the gun is the one checked. It must loop the fire clip while a
		// zero delay produces more than ten shots in a second.
		AudioSource fire = g.GetComponents<AudioSource>().Last();
		Assert.True(fire.loop && fire.isPlaying);
		Assert.Same(prefab.soundOnFire, fire.clip);
		Assert.True(Shots(g).Length > 10);
	}

	[Fact]
	public void M4AndM16FireBurstsOfThreeAndFour()
	{
		MainScene s = Play();
		M4GunController m4 = Gun<M4GunController>();
		M16A4GunController m16 = Gun<M16A4GunController>();
		m4.delayBetweenShots = m16.delayBetweenShots = 0.1f;
		m4.delayBetweenBursts = m16.delayBetweenBursts = 0.6f;
		M4GunController a = Fire(s, m4);
		M16A4GunController c = Fire(s, m16, 6f);
		// After 0.4 s at 0.1 s per shot, the M4 stops at 3 and the M16 at 4. Waiting past the 0.6
		// s burst delay adds exactly one shot to each, the start of their next burst.
		EngineHost.RunFor(0.4f);
		Assert.Equal(3, Shots(a).Length);
		Assert.Equal(4, Shots(c).Length);
		Thread.Sleep(650);
		EngineHost.RunFrames(2);
		Assert.Equal(4, Shots(a).Length);
		Assert.Equal(5, Shots(c).Length);
	}

	[Fact]
	public void CannonFiresABallAfterASecondThatHitsOnce()
	{
		MainScene s = Play();
		BaddieController b = s.generator.baddie;
		CannonController prefab = Gun<CannonController>(typeof(CannonballController));
		prefab.cannon = Child(prefab, "Barrel");
		prefab.cannonBase = Child(prefab, "Base");
		prefab.barrelAnimator = prefab.cannon.AddComponent<tk2dSpriteAnimator>();
		prefab.baseAnimator = prefab.cannonBase.AddComponent<tk2dSpriteAnimator>();
		prefab.cannonBallSpawnPoint = Child(prefab.cannon.transform, "Muzzle").transform;
		// A muzzle at local (-1, 0.5) puts the ball at y 0.5, since the gun stands at y 0.
		prefab.cannonBallSpawnPoint.localPosition = new Vector3(-1f, 0.5f, 0f);
		prefab.delayBetweenShots = 3f;
		prefab.bulletPrefab.GetComponent<CannonballController>().collisionSound = prefab.bulletPrefab.AddComponent<AudioSource>();
		CannonController g = Fire(s, prefab);
		EngineHost.RunFor(0.9f);
		Assert.Empty(Shots(g));
		EngineHost.RunFor(0.2f);
		BulletController ball = Shots(g).Single();
		Assert.True(ball.rigidbody2D.velocity.x < -5f);
		Assert.InRange(ball.transform.position.y, 0.49f, 0.51f);
		Bump(ball.gameObject, b.body);
		Bump(ball.gameObject, b.head);
		// The ball bumps the body and then the head but costs only 2 health: only one hit counts.
		Assert.Equal(98f, b.health);
		EngineHost.RunFor(1.5f);
		Assert.Single(Shots(g));
	}

	[Fact]
	public void StaplesStickInHimAndHurtOnce()
	{
		MainScene s = Play();
		BaddieController b = s.generator.baddie;
		StaplerController g = Fire(s, Gun<StaplerController>(typeof(StapleController)));
		BulletController staple = Shots(g).Single();
		Touch(staple, b.leftArm);
		Touch(staple, b.leftArm);
		// Two touches on the same arm count once. The arm is pushed left, and the staple becomes
		// its kinematic child with zero velocity.
		Assert.Equal(98f, b.health);
		Assert.True(b.leftArm.rigidbody2D.velocity == new Vector2(-40f * Time.fixedDeltaTime, 0f));
		Assert.Same(b.leftArm.transform, staple.transform.parent);
		Assert.True(staple.rigidbody2D.isKinematic && staple.rigidbody2D.velocity == Vector2.zero);
		Vector3 offset = staple.transform.position - b.leftArm.transform.position;
		b.leftArm.transform.position += new Vector3(1f, 1f, 0f);
		EngineHost.RunFrames(3);
		// After the arm moves by (1, 1), the staple's offset from the arm is unchanged, so it
		// rides along as a child.
		Assert.True(staple.transform.position - b.leftArm.transform.position == offset);
	}
}
