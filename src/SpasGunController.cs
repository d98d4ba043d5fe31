/*
 * Uses inherited gun behaviour, tagged with the SPASGun weapon type.
 */
using UnityEngine;

public class SpasGunController : GunController
{
	protected override void InitWeaponType()
	{
		weaponType = WeaponType.SPASGun;
	}
}
