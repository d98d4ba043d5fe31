/*
 * Tests melee and held weapons in a built main scene. Held makes a held prefab with the given
 * damage, and Hold grips it the way a finger would, so the weapon is being dragged before any
 * contact is made. Tests then make contact with Touch and Bump, run frames or time, and check
 * health, break frames, blood and tears. The baddie's state object signals an effect: it is active
 * while he is electrocuted or burning, and the body or head renderer is hidden while it shows.
 * Lifting the finger, by OnMouseUp or a lifted input, ends each weapon's effect.
 */
using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;
using static TestWeapons;

public class HeldWeaponTests : GameTest
{
	/// <summary>
	/// The default damage of 5 matches the later sums: two prod touches take health from 100 to 90,
	/// and one lightning strike from 100 to 95.
	/// </summary>
	static T Held<T>(float damage = 5f) where T : WeaponController { return Prefab<T>(damage, held: true); }

	static void Hold(Component w)
	{
		// Putting the finger on the weapon before OnMouseDown starts the drag with no offset. The
		// frame lets the weapon respond to the press.
		EngineHost.SetInput(w.transform.position);
		w.gameObject.SendMessage("OnMouseDown");
		EngineHost.RunFrame();
	}

	/// <summary>
	/// Break wear is read as the animator's CurrentFrame. The clip loops over the frames from
	/// Frames(3), so a test can see how far a weapon has worn.
	/// </summary>
	static tk2dSpriteAnimator Breaks(WeaponController w, int hits)
	{
		Set(w, "hitsRequiredToDegrade", hits);
		return Animator(w.gameObject, Clip("Break", 30f, tk2dSpriteAnimationClip.WrapMode.Loop, Frames(3)));
	}

	static CattleProdController Prod()
	{
		CattleProdController prod = Held<CattleProdController>();
		prod.electricity = Child(prod, "Electricity");
		// The electricity starts inactive. The prod test checks that it turns on when the prod is
		// held and off when it is released.
		prod.electricity.SetActive(false);
		prod.animator = prod.gameObject.AddComponent<tk2dSpriteAnimator>();
		prod.soundOnIdle = Clip("Buzz", 0.5f);
		return prod;
	}

	static HoseController Hose()
	{
		HoseController hose = Held<HoseController>(1f);
		// waterParticles is set through Set rather than by direct assignment.
		Set(hose, "waterParticles", Child(hose, "Water").AddComponent<ParticleSystem>());
		hose.hoseSound = Clip("Water", 0.5f);
		return hose;
	}

	[Fact]
	public void HeldWeaponsHurtHim()
	{
		MainScene s = Play();
		BaddieController b = s.generator.baddie;
		KatanaController katana = Held<KatanaController>();
		katana.animator = katana.gameObject.AddComponent<Animator>();
		katana.collidersToMakeTriggerWhileDragging = new[] { katana.collider2D };
		ChainsawController saw = Held<ChainsawController>();
		saw.spriteAnimator = saw.sparksAnimator = saw.gameObject.AddComponent<tk2dSpriteAnimator>();
		saw.sparks = Child(saw, "Sparks");
		saw.collidersToMakeTriggersOnDrag = new Collider2D[0];
		FlailController flail = Held<FlailController>();
		flail.ball = Child(flail, "Ball");
		// The flail's ball reports its collisions to the flail through this relay, so bumping the
		// ball counts as a flail hit.
		ContactDelegator relay = flail.ball.AddComponent<ContactDelegator>();
		relay.collisionDelegate2D = flail;
		relay.ForwardOnCollisionEnter2D = true;
		BattleaxeController axe = Held<BattleaxeController>();
		Set(axe, "animator", axe.gameObject.AddComponent<Animator>());
		axe.collidersToMakeTriggerWhileDragging = new[] { axe.collider2D };
		NunchucksController chucks = Held<NunchucksController>();
		GameObject end = Child(chucks, "End");
		end.AddComponent<Rigidbody2D>();
		end.AddComponent<Collider2D>();
		end.AddComponent<AudioSource>();
		chucks.audio.clip = Clip("Clack", 0.5f);
		// Each end of the nunchucks points at the other, and both play hits on the first end's
		// AudioSource. The second end is added directly rather than built by Held, so its damage
		// is set by hand.
		chucks.otherEnd = end.AddComponent<NunchucksController>();
		chucks.otherEnd.otherEnd = chucks;
		chucks.hitSource = chucks.otherEnd.hitSource = chucks.audio;
		chucks.otherEnd.weaponDamage = 5f;
		// A swing waits 110 ms of real time and then bumps both ways, weapon to part and part to
		// weapon.
		Action<GameObject, GameObject> swing = (part, w) => { Thread.Sleep(110); Bump(part, w); Bump(w, part); };
		var cases = new (WeaponController, Action<WeaponController>)[]
		{
			(s.hammerPrefab.GetComponent<HammerController>(), w => Touch(w, b.head)),
			(katana, w => { Touch(w, b.head); Assert.True(w.collider2D.isTrigger); }),
			(saw, w => { Touch(w, b.body); Touch(w, b.body, "OnTriggerStay2D"); }),
			(Prod(), w => Touch(w, b.body)),
			(Held<LawnmowerController>(), w => Bump(w.gameObject, b.leftLeg)),
			(flail, w => Bump(((FlailController)w).ball, b.head)),
			(Held<BaseballBatController>(), w => swing(b.rightArm, w.gameObject)),
			(axe, w => { Touch(w, b.head); Assert.True(w.collider2D.isTrigger); }),
			(chucks, w => { Assert.Same(b, ((NunchucksController)w).otherEnd.baddie); Assert.Same(w.generator, ((NunchucksController)w).otherEnd.generator); swing(b.head, ((NunchucksController)w).otherEnd.gameObject); Assert.True(w.audio.isPlaying); }),
			(Held<GolfClubController>(), w => swing(b.rightArm, w.gameObject)),
			(Held<TrolleyController>(), w => { w.transform.position = new Vector3(-3f, 3f, -2f); EngineHost.RunFrame(); Assert.Equal(-1f, w.transform.localScale.x); swing(b.leftLeg, w.gameObject); }),
		};
		// x grows by 2 before each spawn, so the weapons stand apart at 4, 6, 8 and so on. Each
		// one is released before the next is gripped.
		float x = 2f;
		foreach (var (prefab, hit) in cases)
		{
			WeaponController w = Spawn(s, prefab, x += 2f, 3f, runFrame: true);
			Hold(w);
			float health = b.health;
			hit(w);
			Assert.True(b.health < health, prefab.name);
			w.gameObject.SendMessage("OnMouseUp");
			EngineHost.RunFrame();
		}
		// The state object is inactive at the end, so the prod's electrocution stopped when it was
		// released.
		Assert.False(b.state.activeSelf);
	}

	// Each two accepted hits wear one Break frame; a contact straight after a hit is not counted.
	[Fact]
	public void WornWeaponsStepThroughTheirBreakFramesThenFade()
	{
		MainScene s = Play();
		BaddieController b = s.generator.baddie;
		ChairController chair = Held<ChairController>(1f);
		chair.animator = chair.gameObject.AddComponent<Animator>();
		// Each of these weapons needs two hits per wear step.
		chair.chairStateAnimator = Breaks(chair, 2);
		LadderController ladder = Held<LadderController>(1f);
		ladder.ladderStateAnimator = Breaks(ladder, 2);
		RiotShieldController shield = Held<RiotShieldController>(1f);
		shield.riotShieldStateAnimator = Breaks(shield, 2);
		shield.hitAudioPlayer = shield.audio;
		TableController table = Held<TableController>(1f);
		table.tableStateAnimator = Breaks(table, 2);
		table.colliders = new[] { table.collider2D, table.gameObject.AddComponent<Collider2D>(), table.gameObject.AddComponent<Collider2D>() };
		Collider2D[] tableColliders = null;
		float x = 2f;
		foreach (WeaponController prefab in new WeaponController[] { chair, ladder, shield, table })
		{
			WeaponController w = Spawn(s, prefab, x += 2f, 3f, runFrame: true);
			Hold(w);
			Knock(w, new GameObject("Wall"), 10f);
			tk2dSpriteAnimator breaks = w.GetComponent<tk2dSpriteAnimator>();
			// The table takes four hits and the other weapons six. By the integer division i / 2,
			// all of them reach frame 2.
			int hits = w is TableController ? 4 : 6;
			for (int i = 0; i < hits; i++)
			{
				Assert.Equal(i / 2, breaks.CurrentFrame);
				for (int j = 0; j < 2; j++)
				{
					// The head gets the same speed before every bump, so each of the two bumps
					// meets the same conditions.
					b.head.rigidbody2D.velocity = new Vector2(5f, 0f);
					Bump(w.gameObject, b.head);
					EngineHost.RunFrame();
				}
				// Waiting 0.7 s after each pair lets the next pair count as a new hit.
				EngineHost.RunFor(0.7f);
			}
			Assert.True(w != null, prefab.name);
			Assert.Equal(2, breaks.CurrentFrame);
			if (w is TableController) tableColliders = ((TableController)w).colliders;
			// A worn weapon still exists on frame 2 but is gone 2.2 s later.
			EngineHost.RunFor(2.2f);
			Assert.True(w == null, prefab.name);
		}
		Assert.Equal(82f, b.health);
		// A worn table switches off its first two colliders and keeps the third one enabled.
		Assert.Equal(new[] { false, false, true }, tableColliders.Select(c => c.enabled));
	}

	[Fact]
	public void CattleProdElectrocutesWhileHeldUntilTheLastPartLeaves()
	{
		MainScene s = Play();
		BaddieController b = s.generator.baddie;
		CattleProdController prod = Spawn(s, Prod(), 4f, 3f, runFrame: true);
		Touch(prod, b.head);
		// A touch before the prod is held neither hurts him nor electrocutes him.
		Assert.Equal(100f, b.health);
		Assert.False(b.state.activeSelf);
		Hold(prod);
		Assert.True(prod.electricity.activeSelf);
		Touch(prod, b.head);
		Touch(prod, b.body);
		// Two touches while held take two hits of 5 each, 100 to 90.
		Assert.Equal(90f, b.health);
		Assert.True(b.state.activeSelf);
		Assert.Equal("Elec", b.state.GetComponent<tk2dSpriteAnimator>().CurrentClip.name);
		Assert.False(b.body.renderer.enabled);
		Touch(prod, b.head, "OnTriggerExit2D");
		// He stays electrocuted while any part still touches the prod. It ends only when the body,
		// the last part touching, leaves.
		Assert.True(b.state.activeSelf);
		Touch(prod, b.body, "OnTriggerExit2D");
		Assert.False(b.state.activeSelf);
		Assert.True(b.body.renderer.enabled);
		Touch(prod, b.head);
		prod.gameObject.SendMessage("OnMouseUp");
		// Releasing the prod while it touches the head ends the effect and turns the electricity
		// off.
		Assert.False(b.state.activeSelf);
		Assert.False(prod.electricity.activeSelf);
	}

	[Fact]
	public void PointerWeaponsFollowTheFingerAndHurtHimTillItLifts()
	{
		MainScene s = Play();
		BaddieController b = s.generator.baddie;
		Vector3 finger = new Vector3(0.5f, 0.5f, 0f);
		foreach (WeaponController prefab in new WeaponController[] { Held<CatController>(1f), Hose(), Held<PepperSprayController>(1f) })
		{
			WeaponController w = Spawn(s, prefab, 2f, runFrame: true);
			EngineHost.SetInput(finger);
			float health = b.health;
			Touch(w, b.head);
			for (int i = 0; i < 5; i++)
			{
				Touch(w, b.head, "OnTriggerStay2D");
				EngineHost.RunFrame();
			}
			// After the first Touch, five stay contacts, each followed by a frame, bring the
			// weapon to the finger and keep hurting him.
			Assert.True((Vector2)w.transform.position == (Vector2)finger, prefab.name);
			Assert.True(b.health < health, prefab.name);
			EngineHost.SetInput(finger, true);
			// Once the finger lifts, each weapon is gone within 0.7 s.
			EngineHost.RunFor(0.7f);
			Assert.True(w == null, prefab.name);
		}
		Assert.True(b.showBlood);
		// After the pepper spray is gone, blood shows again and no tears are emitting.
		Assert.False(b.tears.Any(t => t.enableEmission));
	}

	[Fact]
	public void LightningElectrocutesAndStrikesOnceASecond()
	{
		MainScene s = Play();
		BaddieController b = s.generator.baddie;
		LightningController bolt = Held<LightningController>();
		bolt.gameObject.AddComponent<LightningBolt>();
		bolt = Spawn(s, bolt, 2f, 2f, runFrame: true);
		// Spawning the lightning aims its bolt at the head and electrocutes him at once, but no
		// damage is done yet.
		Assert.Same(b.head.transform, bolt.GetComponent<LightningBolt>().target);
		Assert.True(b.state.activeSelf);
		Assert.Equal(100f, b.health);
		Thread.Sleep(1050);
		EngineHost.RunFrames(3);
		// A strike costs 5 once more than a second has passed: 100 to 95.
		Assert.Equal(95f, b.health);
		EngineHost.SetInput(new Vector3(2f, 2f, 0f), true);
		EngineHost.RunFrame();
		Assert.True(bolt == null);
		Assert.False(b.state.activeSelf);
		// Lifting the finger removes the bolt, ends the effect and shows the head again.
		Assert.True(b.head.renderer.enabled);
	}

	[Fact]
	public void HosePushesHimAwayWithoutBlood()
	{
		MainScene s = Play();
		BaddieController b = s.generator.baddie;
		HoseController hose = Spawn(s, Hose(), 1f, 5f, runFrame: true);
		// Spawned at height 5, the hose is placed at 2.3.
		Assert.Equal(2.3f, hose.transform.position.y);
		EngineHost.SetInput(new Vector3(1f, 0f, 0f));
		EngineHost.RunFrame();
		Touch(hose, b.body);
		Touch(hose, b.body, "OnTriggerStay2D");
		// One touch and one stay at damage 1 take 2 health. The spray pushes the body left and
		// draws no blood.
		Assert.Equal(98f, b.health);
		Assert.True(b.body.rigidbody2D.velocity.x < 0f);
		Assert.Equal(0, Count("Blood"));
		EngineHost.SetInput(new Vector3(2f, 0f, 0f));
		EngineHost.RunFrame();
		Touch(hose, b.body);
		// With the finger at (2, 0), another touch does no damage, and health stays at 98.
		Assert.Equal(98f, b.health);
		EngineHost.SetInput(new Vector3(2f, 0f, 0f), true);
		EngineHost.RunFor(0.7f);
		Assert.True(hose == null);
		// After the hose is removed, blood shows again.
		Assert.True(b.showBlood);
	}

	[Fact]
	public void PepperSprayMakesHimCryAndHurtsEveryFrame()
	{
		MainScene s = Play();
		BaddieController b = s.generator.baddie;
		PepperSprayController spray = Spawn(s, Held<PepperSprayController>(1f), 1f, 1.5f, runFrame: true);
		Touch(spray, b.head);
		Assert.True(b.tears.All(t => t.enableEmission));
		EngineHost.RunFrames(3);
		// Three frames of contact at damage 1 take 100 to 97, one per frame, and step the head's
		// animation to frame 2 with no blood.
		Assert.Equal(97f, b.health);
		Assert.Equal(2, b.head.GetComponent<tk2dSpriteAnimator>().CurrentFrame);
		Assert.Equal(0, Count("Blood"));
		Touch(spray, b.head, "OnTriggerExit2D");
		EngineHost.RunFrames(3);
		Assert.Equal(97f, b.health);
		// After the head leaves the spray, health stays at 97 and the tears stop.
		Assert.False(b.tears.Any(t => t.enableEmission));
		Touch(spray, b.head);
		EngineHost.SetInput(new Vector3(1f, 1.5f, 0f), true);
		EngineHost.RunFrame();
		Assert.True(spray == null);
		// Releasing the spray during contact removes it and leaves no tears running.
		Assert.False(b.tears.Any(t => t.enableEmission));
		Assert.True(b.showBlood);
	}

	[Fact]
	public void TorchSetsHimAlightUntilItBurnsOut()
	{
		MainScene s = Play();
		BaddieController b = s.generator.baddie;
		FlamingTorchController torch = Held<FlamingTorchController>();
		// With a one-second expiry, the test can check whether the burn outlasts the torch's own
		// time.
		torch.expiryTime = 1f;
		torch = Spawn(s, torch, 3f, 1f, runFrame: true);
		Touch(torch, b.body);
		Assert.True(b.state.activeSelf);
		Assert.Equal("Fire", b.state.GetComponent<tk2dSpriteAnimator>().CurrentClip.name);
		Assert.False(b.head.renderer.enabled);
		Assert.Equal(100f, b.health);
		// Setting him alight swaps his head for the Fire state and does no damage and draws no
		// blood.
		Assert.Equal(0, Count("Blood"));
		EngineHost.RunFor(1.5f);
		// He is still burning 1.5 s later.
		Assert.True(b.state.activeSelf);
		Touch(torch, b.body);
		EngineHost.RunFor(2.5f);
		Assert.True(torch == null);
		// After a second touch and 2.5 s more, the torch is gone, the state clears and the head
		// shows.
		Assert.False(b.state.activeSelf);
		Assert.True(b.head.renderer.enabled);
	}

	[Fact]
	public void FlippingWeaponsAimAtTheTargetAndStayUpright()
	{
		MainScene s = Play();
		PepperSprayController spray = Spawn(s, Held<PepperSprayController>(0f), 2f, 1.5f, runFrame: true);
		foreach ((float x, float y, float angle, float scaleY) in new[] { (-2f, 1.5f, 180f, -1f), (0f, 3.5f, 90f, 1f), (2f, 1.5f, 0f, 1f) })
		{
			EngineHost.SetInput(new Vector3(x, y, 0f));
			EngineHost.RunFrames(2);
			Assert.Equal(angle, spray.transform.localEulerAngles.z, 2);
			// For each finger position the spray's angle and y scale are checked. Scale y is -1
			// only at 180°, so the sprite stays upright.
			Assert.Equal(scaleY, spray.transform.localScale.y);
		}
		KatanaController katana = Held<KatanaController>();
		katana.animator = katana.gameObject.AddComponent<Animator>();
		katana.collidersToMakeTriggerWhileDragging = new Collider2D[0];
		katana = Spawn(s, katana, 4f, 3f, runFrame: true);
		Hold(katana);
		Assert.Equal(1f, katana.transform.localScale.x);
		katana.transform.position = new Vector3(-3f, 3f, -2f);
		EngineHost.RunFrame();
		// Once the held katana is moved left to x -3, it flips its x scale to -1.
		Assert.Equal(-1f, katana.transform.localScale.x);
	}
}
