public class RevolverGunController : GunController
{
	protected override void InitWeaponType()
	{
		weaponType = WeaponType.RevolverGun;
	}
}
