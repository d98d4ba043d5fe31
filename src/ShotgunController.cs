public class ShotgunController : GunController
{
	protected override void InitWeaponType()
	{
		weaponType = WeaponType.Shotgun;
	}
}
