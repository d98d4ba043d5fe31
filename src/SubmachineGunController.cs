/*
 * Uses inherited gun behaviour, tagged with the SubmachineGun weapon type.
 */
using UnityEngine;

public class SubmachineGunController : GunController
{
	protected override void InitWeaponType()
	{
		weaponType = WeaponType.SubmachineGun;
	}
}
