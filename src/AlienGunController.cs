/*
 * Gun that differs from its base only by reporting the AlienGun weapon type.
 */
using UnityEngine;

public class AlienGunController : GunController {

	protected override void InitWeaponType() {
		weaponType = WeaponType.AlienGun;
	}

}
