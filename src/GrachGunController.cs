/// <summary>
/// A GunController with the GrachGun weapon type.
/// </summary>
public class GrachGunController : GunController
{
	protected override void InitWeaponType()
	{
		weaponType = WeaponType.GrachGun;
	}
}
