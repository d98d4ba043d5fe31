/*
 * Static helpers for the weapon tests, imported with using static. Prefab and Particles build
 * prefab objects through EngineHost.CreatePrefab. Spawn and Tap produce weapons the way play does,
 * by sending OnMouseDown to the generator with the pointer set. Knock, Bump and Touch fake physics
 * contacts by sending collision and trigger messages with hand-built Collision2D or Collider2D
 * arguments. Set writes fields by reflection, including non-public ones, so tests can fill in
 * references the scene would normally supply.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;

// Weapon prefabs built as the scene holds them, and the tap and contacts the engine delivers.
static class TestWeapons
{
	// Tagged, with body, collider, sprite, hit sound and controller; a held one also has an AudioSource and a half-second hit sound.
	public static T Prefab<T>(float damage = 5f, string name = null, bool held = false) where T : WeaponController
	{
		// The name defaults to the type's name and is reused for the hit clip, so a
		// SnowballController prefab gets a clip named "SnowballHit".
		GameObject w = EngineHost.CreatePrefab(name = name ?? typeof(T).Name);
		w.tag = "Weapon";
		w.AddComponent<Rigidbody2D>();
		w.AddComponent<Collider2D>();
		if (held) w.AddComponent<AudioSource>();
		T c = w.AddComponent<T>();
		c.sprite = w.AddComponent<tk2dSprite>();
		c.soundOnHit = Clip(name + "Hit", held ? 0.5f : 0.1f);
		c.weaponDamage = damage;
		return c;
	}

	// A tap on the floor: the generator spawns its current weapon at the pointer.
	public static T Spawn<T>(MainScene s, T prefab, float x, float y = 0f, bool runFrame = false) where T : Component
	{
		s.generator.currentWeapon = prefab.gameObject;
		Tap(s, x, y);
		// The weapon just spawned is the last one in the generator's list. Pass runFrame when the
		// test needs the weapon's first frame to have run before it checks anything.
		T w = s.generator.weapons.Last().GetComponent<T>();
		if (runFrame) EngineHost.RunFrame();
		return w;
	}

	public static void Tap(MainScene s, float x, float y)
	{
		EngineHost.SetInput(new Vector3(x, y, 0f));
		s.generator.gameObject.SendMessage("OnMouseDown");
	}

	public static GameObject Child(Component parent, string name, float x = 0f, float y = 0f)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, 0f);
		return go;
	}

	public static ParticleSystem Particles(string name)
	{
		GameObject p = EngineHost.CreatePrefab(name);
		p.AddComponent<Rigidbody2D>();
		// The particle prefab has a body, so tests can read its velocity, and AutoDestruct with a
		// five-second life.
		p.AddComponent<AutoDestruct>().timeToDeath = 5f;
		return p.AddComponent<ParticleSystem>();
	}

	/// <summary>
	/// Counts instantiated copies by the "(Clone)" suffix Unity adds, so the prefab itself is not
	/// counted.
	/// </summary>
	public static int Count(string name) { return Object.FindObjectsOfType<Transform>().Count(t => t.name == name + "(Clone)"); }

	public static float Health(MainScene s) { return s.generator.baddie.health; }

	/// <summary>
	/// The sample count is the length times 44100, rounded: 0.1 s gives 4410 samples, and 0.5 s
	/// gives 22050. The clip is mono.
	/// </summary>
	public static AudioClip Clip(string name, float seconds = 0.1f) { return AudioClip.Create(name, (int)(seconds * 44100f + 0.5f), 1, 44100, false, false); }

	public static void Set(object o, string field, object value)
	{
		// GetField returns null when no public or non-public instance field has that name, so a
		// misspelled field fails here with a NullReferenceException.
		o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(o, value);
	}

	public static tk2dSpriteAnimator Animator(GameObject go, params tk2dSpriteAnimationClip[] clips)
	{
		tk2dSpriteAnimator a = go.AddComponent<tk2dSpriteAnimator>();
		// The clip library lives on its own prefab object, separate from the animated object.
		a.Library = EngineHost.CreatePrefab("Clips").AddComponent<tk2dSpriteAnimation>();
		a.Library.clips = clips;
		return a;
	}

	public static tk2dSpriteAnimationClip Clip(string name, float fps, tk2dSpriteAnimationClip.WrapMode wrap, params tk2dSpriteAnimationFrame[] frames)
	{
		return new tk2dSpriteAnimationClip { name = name, fps = fps, wrapMode = wrap, frames = frames };
	}

	public static tk2dSpriteAnimationFrame[] Frames(int count) { return Enumerable.Range(0, count).Select(i => new tk2dSpriteAnimationFrame()).ToArray(); }

	public static void Knock(Component c, GameObject other, float speed = 0f)
	{
		// Only the vertical relative speed is set, and it defaults to zero.
		c.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = other, relativeVelocity = new Vector2(0f, speed) });
	}

	public static void Bump(GameObject receiver, GameObject other)
	{
		// Unlike Knock, the other side is identified by its Rigidbody2D, and the relative velocity
		// is a fixed 10 along x.
		receiver.SendMessage("OnCollisionEnter2D", new Collision2D { rigidbody = other.rigidbody2D, relativeVelocity = new Vector2(10f, 0f) });
	}

	public static void Touch(Component w, GameObject part, string message = "OnTriggerEnter2D")
	{
		// Delivers a trigger message, enter by default, with the part's Collider2D as the
		// argument.
		w.gameObject.SendMessage(message, part.GetComponent<Collider2D>());
	}
}
