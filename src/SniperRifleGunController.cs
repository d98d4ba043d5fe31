public class SniperRifleGunController : GunController
{
	protected override void InitWeaponType()
	{
		weaponType = WeaponType.SniperRifleGun;
	}
}
