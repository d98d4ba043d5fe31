/*
 * A GunController whose only addition is setting the flintlock rifle weapon type.
 */
using UnityEngine;

public class FlintlockRifleController : GunController
{
	protected override void InitWeaponType()
	{
		weaponType = WeaponType.FlintlockRifle;
	}
}
