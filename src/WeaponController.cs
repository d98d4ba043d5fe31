/*
 * Base behaviour for weapons built on DragController. Through the subclass's InitWeaponType it
 * sets the weapon type, which is then mapped to a save key, a shop category and a display name. It
 * can also add an AutoDestruct timer. Each frame it ends any drag the generator blocks and resets
 * the expiry timer while the weapon is held. FadeOut is the exit path: it calls WillFadeOut,
 * raises willDestroy to stop new grabs, fades the sprite's alpha to zero over the given time, then
 * destroys the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WeaponController : DragController {
	public WeaponGenerator generator { get; set; }
	public BaddieController baddie;
	public AudioClip soundOnHit;
	/// <summary>
	/// These colliders are disabled from press until release, so the held weapon does not collide
	/// through them.
	/// </summary>
	public Collider2D[] collidersToTurnOffWhenDragging = new Collider2D[0];
	public int maxWeaponsOfThisType = 20;
	public float weaponDamage = 1f;
	public bool autoDestructs = true;
	public float expiryTime = 10f;
	/// <summary>
	/// Null when autoDestructs is off; Update checks for that before resetting it.
	/// </summary>
	AutoDestruct destructor;
	public WeaponType weaponType { get; set; }
	public tk2dSprite sprite;
	public bool shouldFadeOut = true;
	protected bool willDestroy;
	/// <summary>
	/// Elapsed fade time, reset to 0 at the start of each FadeOut.
	/// </summary>
	float cumulativeFadeTime;
	public float coinMultiplierSpeed = 0.999f;

	/// <summary>
	/// Subclasses override this to assign weaponType; it runs from Awake and again from
	/// GetKeyForWeaponType.
	/// </summary>
	protected virtual void InitWeaponType () {
		Debug.LogError("InitWeaponType() should be overriden by :" + this);
	}

	protected override void Awake () {
		base.Awake();
		InitWeaponType();
		if (autoDestructs) {
			// The timer starts at expiryTime seconds; because Update resets it while dragging,
			// only a weapon that is not held counts down.
			destructor = gameObject.AddComponent("AutoDestruct") as AutoDestruct;
			destructor.timeToDeath = expiryTime;
		}
	}

	protected override void Update () {
		// Release runs before base.Update, so a drag the generator blocks ends in the same frame.
		if (generator.BlockTouches()) {
			Release();
		}
		base.Update();

		if (isDragging && destructor != null) {
			destructor.Reset();
		}
	}

	protected override void OnMouseDown () {
		if (TouchAbsorber.TouchWasAbsorbed) {
			return;
		}
		// A weapon that is fading out cannot be grabbed again.
		if (willDestroy) {
			return;
		}
		base.OnMouseDown();
		foreach (Collider2D col in collidersToTurnOffWhenDragging) {
			col.enabled = false;
		}
	}

	protected override void OnMouseUp () {
		if (TouchAbsorber.TouchWasAbsorbed) {
			return;
		}
		base.OnMouseUp ();
		foreach (Collider2D col in collidersToTurnOffWhenDragging) {
			col.enabled = true;
		}
	}

	/// <summary>
	/// Starts a drag from code, unless the weapon is already fading out.
	/// </summary>
	public virtual void PickUp () {
		if (willDestroy) {
			return;
		}
		isDragging = true;
	}

	public virtual void Release () {
		isDragging = false;
	}

	/// <summary>
	/// Calls InitWeaponType first because weaponType is an auto property with no serialized value:
	/// on a prefab whose Awake has not run, it would still hold the enum default. Example: a type
	/// with integer value 7 gives the key "Weapon7", under which WeaponButton stores purchases.
	/// </summary>
	public string GetKeyForWeaponType () {
		InitWeaponType();
		return "Weapon" + (int)weaponType;
	}

	/// <summary>
	/// Groups weapon types for the shop; any type not listed here, such as Crockery, maps to
	/// Unknown.
	/// </summary>
	public static WeaponCategory GetCategoryForType (WeaponType type) {
		switch (type) {
		case WeaponType.Snowball:
		case WeaponType.Dinosaur:
		case WeaponType.Cat:
		case WeaponType.Football:
		case WeaponType.Microphone:
		case WeaponType.Coconut:
		case WeaponType.Pineapple:
		case WeaponType.Burger:
			return WeaponCategory.Fun;
		case WeaponType.WalkingBomb:
		case WeaponType.Cannon:
		case WeaponType.PipeBomb:
		case WeaponType.CartoonBomb:
		case WeaponType.BananaBomb:
		case WeaponType.IED:
		case WeaponType.IncendiaryGrenade:
		case WeaponType.ClusterBomb:
		case WeaponType.PropaneTank:
		case WeaponType.SodaAndMentos:
		case WeaponType.HomingChicken:
			return WeaponCategory.Explosive;
		case WeaponType.CattleProd:
		case WeaponType.Boomerang:
		case WeaponType.Katana:
		case WeaponType.BaseballBat:
		case WeaponType.GolfClub:
		case WeaponType.Battleaxe:
		case WeaponType.RiotShield:
		case WeaponType.FlamingTorch:
		case WeaponType.Nunchucks:
		case WeaponType.Flail:
		case WeaponType.Sai:
			return WeaponCategory.Melee;
		case WeaponType.AlienGun:
		case WeaponType.GrachGun:
		case WeaponType.M4Gun:
		case WeaponType.M16A4Gun:
		case WeaponType.MagnumGun:
		case WeaponType.Minigun:
		case WeaponType.RevolverGun:
		case WeaponType.Shotgun:
		case WeaponType.SniperRifleGun:
		case WeaponType.SPASGun:
		case WeaponType.SubmachineGun:
		case WeaponType.FlintlockRifle:
			return WeaponCategory.Gun;
		case WeaponType.Hammer:
		case WeaponType.Lightning:
		case WeaponType.Chainsaw:
		case WeaponType.Chair:
		case WeaponType.Hose:
		case WeaponType.Table:
		case WeaponType.Ladder:
		case WeaponType.PepperSpray:
		case WeaponType.Trolley:
		case WeaponType.Stapler:
		case WeaponType.Lawnmower:
			return WeaponCategory.Random;
		default:
			return WeaponCategory.Unknown;
		}
	}

	/// <summary>
	/// Display name for a type: the first group uses the enum name as written, the others get a
	/// spaced or different label, and any type not listed returns "None".
	/// </summary>
	public static string GetStringForType (WeaponType type) {
		switch (type) {
		case WeaponType.Hammer:
		case WeaponType.Lightning:
		case WeaponType.Minigun:
		case WeaponType.Shotgun:
		case WeaponType.Chainsaw:
		case WeaponType.Cannon:
		case WeaponType.Chair:
		case WeaponType.Snowball:
		case WeaponType.Boomerang:
		case WeaponType.Dinosaur:
		case WeaponType.Hose:
		case WeaponType.Football:
		case WeaponType.Microphone:
		case WeaponType.Katana:
		case WeaponType.Battleaxe:
		case WeaponType.Table:
		case WeaponType.Ladder:
		case WeaponType.Crockery:
		case WeaponType.Coconut:
		case WeaponType.Pineapple:
		case WeaponType.Burger:
		case WeaponType.Trolley:
		case WeaponType.Stapler:
		case WeaponType.Lawnmower:
		case WeaponType.Nunchucks:
		case WeaponType.Flail:
		case WeaponType.IED:
		case WeaponType.Sai:
			return type.ToString();
		case WeaponType.Cat:
			return "Angry Cat";
		case WeaponType.PipeBomb:
			return "Pipe Bomb";
		case WeaponType.IncendiaryGrenade:
			return "Incendiary Grenade";
		case WeaponType.ClusterBomb:
			return "Cluster Bomb";
		case WeaponType.PropaneTank:
			return "Propane Tank";
		case WeaponType.CartoonBomb:
			return "Cartoon Bomb";
		case WeaponType.WalkingBomb:
			return "Clockwork Bomb";
		case WeaponType.SodaAndMentos:
			return "Soda and Mints";
		case WeaponType.BananaBomb:
			return "Banana Bomb";
		case WeaponType.HomingChicken:
			return "Homing Chicken";
		case WeaponType.FlamingTorch:
			return "Torch";
		case WeaponType.CattleProd:
			return "Cattle Prod";
		case WeaponType.RiotShield:
			return "Riot Shield";
		case WeaponType.BaseballBat:
			return "Baseball Bat";
		case WeaponType.GolfClub:
			return "Golf Club";
		case WeaponType.M4Gun:
			return "M4";
		case WeaponType.SubmachineGun:
			return "Submachine Gun";
		case WeaponType.SPASGun:
			return "SPAS";
		case WeaponType.SniperRifleGun:
			return "Sniper";
		case WeaponType.M16A4Gun:
			return "M16";
		case WeaponType.GrachGun:
			return "GRACH";
		case WeaponType.RevolverGun:
			return "Revolver";
		case WeaponType.MagnumGun:
			return "Desert Eagle";
		case WeaponType.AlienGun:
			return "Phasar";
		case WeaponType.FlintlockRifle:
			return "Flintlock";
		case WeaponType.PepperSpray:
			return "Pepper Spray";
		default:
			return "None";
		}
	}

	protected virtual void WillFadeOut() {
	}

	public virtual IEnumerator FadeOut (float time) {
		// Without a sprite, or with shouldFadeOut off, the object is destroyed at once, with no
		// fade and no WillFadeOut call.
		if (sprite == null || !shouldFadeOut) {
			Destroy(gameObject);
			yield break;
		}

		WillFadeOut();
		willDestroy = true;
		cumulativeFadeTime = 0;
		do {
			Color color = sprite.color;
			cumulativeFadeTime += Time.deltaTime;
			// Alpha is the elapsed share of the fade time, capped at 1. With time 2 and 0.5
			// seconds elapsed the sprite is at 0.75 opacity; at 2 seconds it reaches 0, which ends
			// the loop.
			float alpha = Mathf.Min(time, cumulativeFadeTime)/time;
			color.a = 1-alpha;
			sprite.color = color;
			yield return new WaitForSeconds(0.01f);
		} while (sprite.color.a > 0);
		Destroy(gameObject);
	}
}
