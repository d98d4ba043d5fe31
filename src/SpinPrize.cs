/*
 * Grants a spin prize by its type: coins and gems are added through the CurrencyController
 * singleton, and a weapon is marked purchased in AVPrefs.
 */
using UnityEngine;

public class SpinPrize : MonoBehaviour
{
	public enum PrizeType
	{
		Coins,
		Gems,
		Weapon
	}
	
	public float amount;
	public PrizeType type;
	public GameObject weaponPrize;
	
	public void Award()
	{
		switch(type)
		{
		case PrizeType.Coins:
			Singleton<CurrencyController>.Instance.AddCoins(amount);
			break;
		case PrizeType.Gems:
			Singleton<CurrencyController>.Instance.AddGems(amount);
			break;
		case PrizeType.Weapon:
			// weaponPrize must carry a WeaponController, whose key names the stored purchase flag.
			string keyForPrize = weaponPrize.GetComponent<WeaponController>().GetKeyForWeaponType();
			AVPrefs.SetString(keyForPrize, "Purchased");
			AVPrefs.ScheduleSave();
			break;
		}
	}
}
