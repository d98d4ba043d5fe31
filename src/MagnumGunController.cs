/// <summary>
/// GunController variant that only sets its weapon type to MagnumGun.
/// </summary>
public class MagnumGunController : GunController
{
	protected override void InitWeaponType()
	{
		weaponType = WeaponType.MagnumGun;
	}
}
