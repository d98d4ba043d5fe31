using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Spawns a weapon where the player taps, keeps spawned weapons in drop order, and caps their count
/// per type and in total.
/// </summary>
public class WeaponGenerator : MonoBehaviour {
	
	public GameObject currentWeapon;
	private GameObject currentBadGuy;
	public GameObject baddiePrefab;
	public BaddieController baddie;
	
	public MainHUDHandler hud;
	
	public GameObject head;
	public GameObject body;
	
	public int maxWeapons = 20;
	private static System.Object Lock = new System.Object();
	
	/// <summary>
	/// Kept in drop order: index 0 is the oldest weapon, which the overall cap removes first.
	/// </summary>
	private List<GameObject> _weapons= new List<GameObject>(20);
	public List<GameObject> weapons {
		get {
			return _weapons;
		}
		
		protected set {
			_weapons = value;
		}
	}

	/// <summary>
	/// Used to cause weapon controllers to drop to their starting positions
	/// in the sack.
	/// </summary>
	public void DropWeapons() {
		foreach (GameObject weapon in _weapons) {
			if (weapon == null) {
				continue;
			}
			
			WeaponController controller = weapon.GetComponent<WeaponController>();
			if (controller == null) {
				continue;
			}
			
			controller.Release();
		}
	}
	
	/// <summary>
	/// Used to determine touch events for the weapon generator
	/// In this case it will return true if the baddie is dead.
	/// </summary>
	/// <returns>
	/// <c>true</c> if this instance block touches; otherwise, <c>false</c>.
	/// </returns>
	public bool BlockTouches() {
		// Touches are blocked only when health is exactly zero.
		return baddie.health == 0;
	}
	
	/// <summary>
	/// Resets the game level to the initial state of having a single baddy.
	/// </summary>
	public void Reset() {
		if (currentBadGuy != null) {
			// Called before Destroy, while the old baddie's controller still exists.
			baddie.SaveCoinMultiplier();
			Destroy(currentBadGuy);
		}
		
		// Finds weapons by tag, not through _weapons. The list is not cleared, so its entries
		// become destroyed objects that compare equal to null and are skipped by the loops.
		foreach (GameObject weapon in GameObject.FindGameObjectsWithTag("Weapon")) {
			if (weapon != null) {
				Destroy(weapon);
			}
		}
		
		currentBadGuy = Instantiate(baddiePrefab) as GameObject;
		baddie = currentBadGuy.GetComponent<BaddieController>();
		
		baddie.hud = hud;
		
		// These are references to the objects who can be hit for damages
		head = baddie.head;
		body = baddie.body;
	}
	
	
	// Use this for initialization
	public void Start () {
		Reset();
	}
	
	/// <summary>
	/// Distance in world units, measured in the XY plane only.
	/// </summary>
	public float PickupThreshold = 1;
	
	WeaponController pickedUpWeapon = null;
	
	/// <summary>
	/// Checks if the user is trying to interact with an already existing weapon
	/// based on 2D proximity.
	/// </summary>
	/// <returns>
	/// <c>true</c> if a weapon is within the pickup threshold; otherwise, <c>false</c>.
	/// </returns>
	private bool CheckProximity() {
		// Cleared on every tap so that OnMouseUp releases only a weapon picked up by this tap.
		pickedUpWeapon = null;
		foreach (GameObject weapon in _weapons) {
			if (weapon == null) {
				continue;
			}
			
			WeaponController controller = weapon.GetComponent<WeaponController>();
			if (controller == null) {
				continue;
			}
			
			// A weapon that is already being dragged takes the tap, and nothing new is picked up.
			if (controller.isDragging) {
				return true;
			}
			
			// Only the first weapon in range, in list order (the oldest), is picked. Later weapons
			// are still checked for dragging.
			if (pickedUpWeapon) {
				continue;
			}
			
			
			Vector3 mPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			Vector3 wPosition = weapon.transform.position;
			// Depth is zeroed so the camera's z does not count toward the distance.
			mPosition.z = 0;
			wPosition.z = 0;
			if ((wPosition - mPosition).magnitude < PickupThreshold) {
				pickedUpWeapon = controller;
			}
			
		}
		
		if (pickedUpWeapon) {
			pickedUpWeapon.PickUp();
		}
		
		return (pickedUpWeapon);
	}
	
	void OnMouseDown() {
		// The checks run in order: absorbed touch, dead baddie, pickup of an existing weapon. A
		// new weapon spawns only if all three pass.
		if (TouchAbsorber.TouchWasAbsorbed) {
			return;
		}
			
		if (BlockTouches()) {
			return;
		}
		
		bool isPickup = CheckProximity();
		if (isPickup) {
			return;
		}

		if (!currentWeapon) {
			return;
		}
		
		SpawnWeapon();
	}

	/// <summary>
	/// Instantiates a weapon and activates the behavior
	/// for the specified weapon.
	/// </summary>
	public void SpawnWeapon() {
		
		
		Vector3 mPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		// Spawn depth is fixed at -2. Some types override the position below.
		mPosition.z = -2;
		
		//spawned weapon will have the same rotation as the source
		GameObject droppedWeapon = (GameObject)Instantiate(currentWeapon, mPosition, currentWeapon.transform.localRotation);
		// Adds the new weapon to the list, which may destroy older weapons before this one's
		// targets are set.
		WeaponController controller = CheckWeaponLimits(droppedWeapon);
		
		
		controller.generator = this;
		if (controller) {
			controller.baddie = baddie;
			
			// Each controller is cast to its concrete class. A prefab whose weaponType does not
			// match its controller class throws InvalidCastException here.
			switch (controller.weaponType) {
			case WeaponType.WalkingBomb:
				WalkingBombController bombController = (WalkingBombController) controller;
				bombController.target = this.body;
				break;
			case WeaponType.Hammer:
				HammerController hammerController = (HammerController)controller;
				hammerController.target = this.body;
				break;
			case WeaponType.Lightning:
				// Lightning needs both the bolt effect and the controller aimed at the head.
				LightningBolt bolt = droppedWeapon.GetComponent<LightningBolt>();
				bolt.target = this.head.transform;
				LightningController lightningController = (LightningController)controller;
				lightningController.target = head;
				break;
			case WeaponType.Chainsaw:
				ChainsawController chainsawController = (ChainsawController)controller;
				chainsawController.target = this.body;
				break;
			case WeaponType.CattleProd:
				CattleProdController cattleProdController = (CattleProdController)controller;
				cattleProdController.target = this.body;
				break;
			case WeaponType.Chair:
				ChairController chairController = (ChairController)controller;
				chairController.target = this.head;
				break;
			case WeaponType.PipeBomb:
				PipeBombController pipeBombController = (PipeBombController)controller;
				pipeBombController.target = this.body;
				break;
			case WeaponType.Snowball:
				SnowballController snowballController = (SnowballController)controller;
				snowballController.target = this.body;
				break;
			case WeaponType.Boomerang:
				BoomerangController boomerangController = (BoomerangController) controller;
				boomerangController.target = this.body;
				break;
			case WeaponType.Dinosaur:
				// These types get a fixed position instead of a target: Dinosaur at y 0.5,
				// BananaBomb and ClusterBomb at y -1.5, Table and Sai at a fixed z.
				Vector3 dinoPos = droppedWeapon.transform.position;
				dinoPos.y = 0.5f;
				droppedWeapon.transform.position = dinoPos;
				break;
			case WeaponType.Hose:
				HoseController hoseController = (HoseController) controller;
				hoseController.target = this.body;
				break;
			case WeaponType.Cat:
				CatController catController = (CatController)controller;
				catController.target = this.head;
				break;
			case WeaponType.Katana:
				KatanaController katanaController = (KatanaController)controller;
				katanaController.target = this.head;
				break;
			case WeaponType.Battleaxe:
				BattleaxeController battleaxeController = (BattleaxeController) controller;
				battleaxeController.target = this.head;
				break;
			case WeaponType.RiotShield:
				RiotShieldController riotShieldController = (RiotShieldController) controller;
				riotShieldController.target = this.head;
				break;
			case WeaponType.Flail:
				FlailController flailController = (FlailController) controller;
				flailController.target = this.head;
				break;
			case WeaponType.Nunchucks:
				NunchucksController nunchuckController = (NunchucksController) controller;
				// The other end gets the baddie and the generator too, because controller.baddie
				// and controller.generator reach only this end.
				nunchuckController.otherEnd.baddie = baddie;
				nunchuckController.otherEnd.generator = this;
				break;
			case WeaponType.Coconut:
			case WeaponType.Pineapple:
			case WeaponType.Burger:
				FoodController foodController = (FoodController) controller;
				foodController.target = this.head;
				break;
			case WeaponType.Crockery:
				CrockeryController crockeryController = (CrockeryController) controller;
				crockeryController.target = this.head;
				break;
			case WeaponType.Trolley:
				TrolleyController trolleyController = (TrolleyController) controller;
				trolleyController.target = this.head;
				break;
			case WeaponType.Table:
				Vector3 tablePos = droppedWeapon.transform.position;
				tablePos.z = 0.4f;
				droppedWeapon.transform.position = tablePos;
				break;
			case WeaponType.PepperSpray:
				PepperSprayController sprayController = (PepperSprayController) controller;
				sprayController.target = this.head;
				break;
			case WeaponType.BananaBomb:
				Vector3 bananaPos = droppedWeapon.transform.position;
				bananaPos.y = -1.5f;
				droppedWeapon.transform.position = bananaPos;
				break;
			case WeaponType.Lawnmower:
				LawnmowerController lawnmowerController = (LawnmowerController) controller;
				lawnmowerController.target = this.head;
				break;
			case WeaponType.CartoonBomb:
				CartoonBombController cartoonBombController = (CartoonBombController) controller;
				cartoonBombController.target = this.body;
				break;
			case WeaponType.IncendiaryGrenade:
				IncendiaryGrenadeController grenadeController = (IncendiaryGrenadeController) controller;
				grenadeController.target = this.body;
				break;
			case WeaponType.IED:
				IEDController iedController = (IEDController) controller;
				iedController.target = this.body;
				break;
			case WeaponType.ClusterBomb:
				Vector3 clusterPos = droppedWeapon.transform.position;
				clusterPos.y = -1.5f;
				droppedWeapon.transform.position = clusterPos;
				break;
			case WeaponType.PropaneTank:
				PropaneTankController propaneTankController = (PropaneTankController) controller;
				propaneTankController.target = this.head;
				break;
			case WeaponType.HomingChicken:
				HomingChickenController chickenController = (HomingChickenController) controller;
				chickenController.target = this.head;
				break;
			case WeaponType.Sai:
				SaiController saiController = (SaiController) controller;
				saiController.target = this.body;
				Vector3 saiPos = droppedWeapon.transform.position;
				saiPos.z = .1f;
				droppedWeapon.transform.position = saiPos;
				break;
			}
		}
	}


	void OnMouseUp() {
		if (TouchAbsorber.TouchWasAbsorbed) {
			return;
		}
		// Releases the weapon picked up in OnMouseDown. The field stays set until the next tap
		// clears it.
		if (pickedUpWeapon) {
			pickedUpWeapon.Release();
		}
	}

	/// <summary>
	/// Switches out an oldest weapon from the game level if the
	/// total weapon count is above maxWeapons and removes it from the list.
	/// </summary>
	/// <param name='weapon'>
	/// Weapon.
	/// </param>
	private WeaponController CheckWeaponLimits(GameObject weapon) {
		// Adds the weapon, then applies at most one limit. First the per-type cap: with
		// maxWeaponsOfThisType 3 and four of that type listed, counting from the newest reaches 4
		// at the oldest, which is destroyed. Otherwise the overall cap applies.
		lock(Lock) {
			_weapons.Add(weapon);
			
			// The controller may sit on a child object. It is returned so the caller can configure
			// it.
			WeaponController controller = weapon.GetComponentInChildren<WeaponController>();
			var max = controller.maxWeaponsOfThisType;
			
			// Start from the end of the array so that we always destroy
			// the oldest dropped weapon.
			GameObject firstOfThisType = null;
			int numberOfThisType = 0;
			for (int i = _weapons.Count - 1; i >= 0; i--) {
				GameObject gobj = _weapons[i];
				// Destroyed weapons stay in the list and are skipped here, but they still count
				// toward maxWeapons.
				if (!gobj) {
					continue;
				}
				
				if (gobj.GetComponentInChildren<WeaponController>().GetType() == weapon.GetComponentInChildren<WeaponController>().GetType()) {
					numberOfThisType++;
					if (numberOfThisType > max)
					{
						firstOfThisType = gobj;
						break;
					}
				}
			}
			
			// After a per-type removal, the overall cap is not checked during this call.
			if (firstOfThisType)
			{
				_weapons.Remove(firstOfThisType);
				Destroy(firstOfThisType);
				return controller;
			}
			
			// With maxWeapons 20 and 21 entries, only entry 0 is removed.
			while (_weapons.Count > maxWeapons) {
				// Obtain the item from the front of the list (i.e. the oldest weapon last dropped).
				GameObject first = _weapons[0];
				_weapons.RemoveAt(0);
				Destroy(first);
			}
			
			return controller;
		}
	}
}
