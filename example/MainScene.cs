/*
 * Creates every object of a round in code and wires them together. BuildBaddie and BuildWeapons
 * make the baddie, blood, hammer, bullet and gun prefabs first, because the generator and the HUD
 * then take references to them. The cameras, generator, advert handler, HUD tree and the
 * statistics, slow-motion and store-override controllers come next, each hung under an object made
 * by Root. Load ends by turning on the roots in the order they were made. Build is the way in, and
 * the public fields let the host drive and read the parts.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The objects the main scene holds for a round of play, built as the scene file would load them:
/// every object starts inactive, its fields are set, then all are activated so Awake sees them set.
/// Art and sound are blank.
/// </summary>
public class MainScene
{
	/// <summary>
	/// These prefabs come from EngineHost.CreatePrefab, not from Root, so they are never in roots
	/// and the last loop of Load does not activate them.
	/// </summary>
	public GameObject baddiePrefab, hammerPrefab, gunPrefab, bulletPrefab, bloodPrefab;
	public WeaponGenerator generator;
	public MainHUDHandler hud;
	public VersionedMenu versionMenu;
	public CurrencyController currency;
	public StatisticsController statistics;
	public SpinCountController spinCount;
	public SlowMotionController slowMotion;
	public IAPOverrideController iapOverride;
	public AdvertHandler advertHandler;
	public FacebookLoginController fbLogin;
	public Camera mainCamera, hudCamera, menuCamera;
	public tk2dTextMesh coinLabel, gemsLabel, spinLabel, nextSpinLabel;

	/// <summary>
	/// Top-level objects in creation order; Load's final loop activates them in this same order.
	/// </summary>
	readonly List<GameObject> roots = new List<GameObject>();

	public static MainScene Build()
	{
		MainScene s = new MainScene();
		s.Load();
		return s;
	}

	void Load()
	{
		// The "MainCamera" tag is what Unity's Camera.main looks up; z -10 keeps it off the z 0
		// plane that Obj puts everything on.
		mainCamera = Root("Main Camera", 0f, 0f).AddComponent<Camera>();
		mainCamera.tag = "MainCamera";
		mainCamera.transform.position = new Vector3(0f, 0f, -10f);
		hudCamera = Root("HUD Camera", 0f, 0f).AddComponent<Camera>();
		// At y 100 it matches MainMenuAnchor, since HUD and Version both sit at the origin.
		menuCamera = Root("Menu Camera", 0f, 100f).AddComponent<Camera>();

		// Must run before the generator is wired, because the generator later reads baddiePrefab
		// and hammerPrefab.
		BuildBaddie();
		BuildWeapons();

		GameObject g = Root("WeaponGenerator", 0f, 0f);
		// The 20 by 14 area is the collider that the host's floor taps are sent to.
		g.AddComponent<Collider2D>().size = new Vector2(20f, 14f);
		generator = g.AddComponent<WeaponGenerator>();

		// Before the HUD, so the login box's Start hides the banner that AdvertHandler's Start shows.
		advertHandler = Root("AdvertHandler", 0f, 0f).AddComponent<AdvertHandler>();

		GameObject h = Root("HUD", 0f, 0f);
		h.AddComponent<AudioSource>();
		hud = h.AddComponent<MainHUDHandler>();
		// Both fields point to the same generator.
		hud.generator = hud.weaponGenerator = generator;
		hud.hudCamera = hudCamera;
		hud.menuNavigationCamera = menuCamera;
		// The HUD anchors are spaced 20 units apart in y, from 0 to 80.
		hud.normalPositionAnchor = Obj("NormalAnchor", h, 0f, 0f);
		hud.inAppPositionAnchor = Obj("InAppAnchor", h, 0f, 20f);
		hud.spinWheelAnchor = Obj("SpinWheelAnchor", h, 0f, 40f);
		hud.facebookPrizesAnchor = Obj("FacebookPrizesAnchor", h, 0f, 60f);
		hud.facebookFriendsAnchor = Obj("FacebookFriendsAnchor", h, 0f, 80f);
		hud.previousButton = Obj("PreviousButton", h, -4f, 0f);
		hud.nextButton = Obj("NextButton", h, 4f, 0f);
		// Empty arrays rather than null.
		hud.objectsToTween = new GameObject[0];
		hud.exitSounds = new[] { Clip("Exit") };
		hud.menu = Obj("Menu", h, 0f, -10f);
		// The menu tween starts disabled, moving from y -10 over 0.3 s; when it finishes it calls
		// MenuDidOpenOrClose on the HUD, found by name.
		hud.menuOpen = hud.menu.AddComponent<TweenPosition>();
		hud.menuOpen.from = new Vector3(0f, -10f, 0f);
		hud.menuOpen.duration = 0.3f;
		hud.menuOpen.enabled = false;
		hud.menuOpen.onFinished.Add(new EventDelegate(hud, "MenuDidOpenOrClose"));
		generator.hud = hud;
		generator.baddiePrefab = baddiePrefab;
		generator.currentWeapon = hammerPrefab;

		GameObject v = Obj("Version", h, 0f, 0f);
		versionMenu = v.AddComponent<VersionedMenu>();
		VersionedMenu m = versionMenu;
		// The menu anchors run 10 apart, from y 100 to 210.
		m.mainMenuAnchor = Obj("MainMenuAnchor", v, 0f, 100f);
		m.categoriesAnchor = Obj("CategoriesAnchor", v, 0f, 110f);
		m.randomWeaponsAnchor = Obj("RandomWeaponsAnchor", v, 0f, 120f);
		m.explosiveWeaponsAnchor = Obj("ExplosivesAnchor", v, 0f, 130f);
		m.meleeWeaponsAnchor = Obj("MeleeAnchor", v, 0f, 140f);
		m.gunsWeaponAnchor = Obj("GunsAnchor", v, 0f, 150f);
		m.funWeaponsAnchor = Obj("FunAnchor", v, 0f, 160f);
		m.lockedWeaponsAnchor = Obj("TimeLockedAnchor", v, 0f, 170f);
		m.allWeaponsAnchor = Obj("AllWeaponsAnchor", v, 0f, 180f);
		m.settingsAnchor = Obj("SettingsAnchor", v, 0f, 190f);
		m.statisticsAnchor = Obj("StatisticsAnchor", v, 0f, 200f);
		m.platformPortalAnchor = Obj("PlatformPortalAnchor", v, 0f, 210f);
		m.pagesInWeaponSelect = 4; m.pagesInFacebook = 1; m.pagesInWeaponCategories = 1; m.pagesInTimeLockedWeapons = 1;
		m.pagesInExplosives = 2; m.pagesInGuns = 2; m.pagesInMelee = 2; m.pagesInFun = 1; m.pagesInRandomWeapons = 2;
		// Empty arrays rather than null.
		m.itemsToEnableWhenActive = new GameObject[0];
		m.itemsToDisableWhenActive = new GameObject[0];
		m.hasAdverts = true;
		m.asksToRate = true;
		m.offersFreeSpins = true;
		// This is the only version: allVersions holds just its object.
		hud.gameVersion = m;
		hud.allVersions = new[] { v };

		GameObject fb = Obj("FacebookLoginDialog", h, 0f, 0f);
		fbLogin = fb.AddComponent<FacebookLoginController>();
		fbLogin.hud = hud;
		// The HUD and the login dialog hold references to each other.
		hud.fbLoginDialog = fbLogin;

		GameObject c = Obj("Currency", h, 4f, 3f);
		currency = c.AddComponent<CurrencyController>();
		// A 3D BoxCollider, unlike the Collider2D used everywhere else.
		currency.buttonCollider = c.AddComponent<BoxCollider>();
		// The chained assignment also stores each label in a scene field, so the host can read the
		// text.
		currency.coinLabel = coinLabel = Label("CoinLabel", c);
		currency.gemsLabel = gemsLabel = Label("GemsLabel", c);

		GameObject sc = Obj("SpinCount", h, 0f, 40f);
		spinCount = sc.AddComponent<SpinCountController>();
		spinCount.spinLabel = spinLabel = Label("SpinLabel", sc);
		spinCount.nextSpinLabel = nextSpinLabel = Label("NextSpinLabel", sc);

		// These controllers are made after the HUD, so they are activated after it.
		statistics = Root("Statistics", 0f, 0f).AddComponent<StatisticsController>();
		slowMotion = Root("SlowMotion", 0f, 0f).AddComponent<SlowMotionController>();
		slowMotion.hud = hud;
		slowMotion.weaponGenerator = generator;
		iapOverride = Root("IAPOverride", 0f, 0f).AddComponent<IAPOverrideController>();
		// This is set late, but still before activation, so it is in place when AdvertHandler
		// wakes.
		advertHandler.hud = hud;

		foreach (GameObject root in roots) root.SetActive(true);
	}

	void BuildBaddie()
	{
		// Library gives each named clip the same frames; here that is 5 clips of 7 frames each,
		// with spriteIds 0 to 6.
		tk2dSpriteAnimation headClips = Library("HeadAnimation", 7, "Head1", "Head2", "Head3", "Head4", "HeadDead");
		// One clip, "Part", of 4 frames, shared by the body and all four limbs.
		tk2dSpriteAnimation partClips = Library("BodyAnimation", 4, "Part");
		tk2dSpriteAnimation stateClips = Library("StateAnimation", 3, "Elec", "Fire", "Ice");

		bloodPrefab = EngineHost.CreatePrefab("Blood");
		bloodPrefab.AddComponent<ParticleSystem>();
		// The blood prefab carries timeToDeath 1; the bullet prefab carries 2.
		bloodPrefab.AddComponent<AutoDestruct>().timeToDeath = 1f;

		baddiePrefab = EngineHost.CreatePrefab("Baddie");
		baddiePrefab.AddComponent<Animator>();
		AudioSource voice = baddiePrefab.AddComponent<AudioSource>();
		BaddieController b = baddiePrefab.AddComponent<BaddieController>();
		b.head = Part("Head", 0f, 1.5f, headClips);
		b.body = Part("Body", 0f, 0f, partClips);
		b.rightArm = Part("RightArm", 0.8f, 0.2f, partClips);
		b.leftArm = Part("LeftArm", -0.8f, 0.2f, partClips);
		b.rightLeg = Part("RightLeg", 0.3f, -1.2f, partClips);
		b.leftLeg = Part("LeftLeg", -0.3f, -1.2f, partClips);
		// The state overlay starts inactive and uses the Elec, Fire and Ice clips.
		b.state = Obj("state", baddiePrefab, 0f, 0f);
		b.state.AddComponent<tk2dSprite>();
		b.state.AddComponent<tk2dSpriteAnimator>().Library = stateClips;
		b.state.SetActive(false);
		b.blood = bloodPrefab;
		b.voicePlayer = voice;
		// Two tear particle systems sit on the head at x ±0.2, with emission off at the start.
		b.tears = new[] { Obj("TearLeft", b.head, -0.2f, 0f), Obj("TearRight", b.head, 0.2f, 0f) }
			.Select(t => { ParticleSystem p = t.AddComponent<ParticleSystem>(); p.enableEmission = false; return p; }).ToArray();
		// Clips numbers from 1, so this gives Hit1 and Hit2.
		b.hitSounds = Clips("Hit", 2);
		b.deathSound = Clip("Death");
		b.idleSounds = Clips("Idle", 2);
		b.reviveSounds = Clips("Revive", 1);
		b.health3_4Sounds = Clips("Health3_4", 1);
		b.health1_2Sounds = Clips("Health1_2", 1);
		b.health1_4Sounds = Clips("Health1_4", 1);
		b.deathSounds = Clips("Dying", 1);
	}

	/// <summary>
	/// Uses the baddiePrefab field, so it must only be called after that field is set. Each part is
	/// tagged "Player" and its drag controller points back at the prefab root.
	/// </summary>
	GameObject Part(string name, float x, float y, tk2dSpriteAnimation clips)
	{
		GameObject part = Obj(name, baddiePrefab, x, y);
		part.tag = "Player";
		part.AddComponent<Rigidbody2D>();
		part.AddComponent<Collider2D>();
		part.AddComponent<tk2dSprite>();
		part.AddComponent<tk2dSpriteAnimator>().Library = clips;
		part.AddComponent<DragCharacterController>().baddie = baddiePrefab;
		return part;
	}

	void BuildWeapons()
	{
		hammerPrefab = Weapon("Hammer");
		hammerPrefab.AddComponent<Animator>();
		HammerController hammer = hammerPrefab.AddComponent<HammerController>();
		// The Animator added on the line before, and the tk2dSprite added in Weapon, are what
		// these GetComponent calls find.
		hammer.animator = hammerPrefab.GetComponent<Animator>();
		hammer.sprite = hammerPrefab.GetComponent<tk2dSprite>();
		hammer.soundOnHit = Clip("HammerSwing");
		hammer.squeakSound = Clip("Squeak");
		hammer.weaponDamage = 10f;
		hammer.maxWeaponsOfThisType = 3;

		bulletPrefab = EngineHost.CreatePrefab("Bullet");
		// The bullet has no gravity and a trigger collider.
		bulletPrefab.AddComponent<Rigidbody2D>().gravityScale = 0f;
		bulletPrefab.AddComponent<Collider2D>().isTrigger = true;
		bulletPrefab.AddComponent<tk2dSprite>();
		bulletPrefab.AddComponent<BulletController>();
		bulletPrefab.AddComponent<AutoDestruct>().timeToDeath = 2f;

		gunPrefab = Weapon("DesertEagle");
		// The gun adds its own animator, with a "Fire" clip of 3 frames.
		tk2dSpriteAnimator fire = gunPrefab.AddComponent<tk2dSpriteAnimator>();
		fire.Library = Library("GunAnimation", 3, "Fire");
		MagnumGunController gun = gunPrefab.AddComponent<MagnumGunController>();
		gun.sprite = gunPrefab.GetComponent<tk2dSprite>();
		gun.fireAnimator = fire;
		gun.bulletPrefab = bulletPrefab;
		// The target sits one unit to the gun's left.
		gun.target = Obj("Target", gunPrefab, -1f, 0f);
		gun.soundOnFire = Clip("GunShot");
		gun.soundOnHit = Clip("BulletHit");
		gun.weaponDamage = 4f;
		gun.delayBetweenShots = 0.3f;
		gun.maxWeaponsOfThisType = 1;
	}

	/// <summary>
	/// The setup both weapons share: tag "Weapon", a body, a collider and a sprite.
	/// </summary>
	static GameObject Weapon(string name)
	{
		GameObject w = EngineHost.CreatePrefab(name);
		w.tag = "Weapon";
		w.AddComponent<Rigidbody2D>();
		w.AddComponent<Collider2D>();
		w.AddComponent<tk2dSprite>();
		return w;
	}

	/// <summary>
	/// Starts inactive and is recorded, so Load can activate it once wiring is done.
	/// </summary>
	GameObject Root(string name, float x, float y)
	{
		GameObject go = Obj(name, null, x, y);
		go.SetActive(false);
		roots.Add(go);
		return go;
	}

	static GameObject Obj(string name, GameObject parent, float x, float y)
	{
		GameObject go = new GameObject(name);
		// With a null parent the object stays at the scene root.
		if (parent != null) go.transform.parent = parent.transform;
		// This is set after parenting, so x and y are relative to the parent; z is always 0.
		go.transform.localPosition = new Vector3(x, y, 0f);
		return go;
	}

	static tk2dTextMesh Label(string name, GameObject parent)
	{
		return Obj(name, parent, 0f, 0f).AddComponent<tk2dTextMesh>();
	}

	static tk2dSpriteAnimation Library(string name, int frames, params string[] clips)
	{
		tk2dSpriteAnimation library = EngineHost.CreatePrefab(name).AddComponent<tk2dSpriteAnimation>();
		library.clips = clips.Select(c => new tk2dSpriteAnimationClip { name = c,
			frames = Enumerable.Range(0, frames).Select(i => new tk2dSpriteAnimationFrame { spriteId = i }).ToArray() }).ToArray();
		return library;
	}

	/// <summary>
	/// 22050 samples at 44100 Hz in one channel makes a half-second clip.
	/// </summary>
	static AudioClip Clip(string name) { return AudioClip.Create(name, 22050, 1, 44100, false, false); }
	static AudioClip[] Clips(string name, int count) { return Enumerable.Range(1, count).Select(i => Clip(name + i)).ToArray(); }
}
