/*
 * Three-step tutorial that removes itself once its completion key is saved. Menus stay locked
 * while coins are 50 or fewer. Taps spawn weapons until coins pass 50, which swaps the tap hint
 * for a shop arrow. After that, one tap opens the weapon menu, and the next buys the tutorial
 * weapon and saves completion.
 */
using UnityEngine;

public class TutorialController : MonoBehaviour
{
	public WeaponGenerator generator;
	public MainHUDHandler hud;
	public Transform[] textLocations;
	private int currentLocation;
	public GameObject tapToShoot;
	public GameObject goToShop;
	public GameObject buyBoomerang;
	private bool showedArrow;
	private bool showedBoomerang;

	private void Start()
	{
		if (AVPrefs.HasKey("TutorialCompleted"))
			Destroy(gameObject);
	}

	private void Update()
	{
		// A finished tutorial leaves the menus alone in the frame before its destroy is carried out.
		if (AVPrefs.HasKey("TutorialCompleted"))
			return;

		if (Singleton<CurrencyController>.Instance.coins > 50f)
		{
			if (!showedArrow)
			{
				showedArrow = true;
				goToShop.SetActive(true);
				Destroy(tapToShoot);
			}

			hud.SetIgnoreMenus(false);
		}
		else
		{
			hud.SetIgnoreMenus(true);
		}
	}

	public void GoToNextTutorialStep()
	{
		if (!showedArrow)
			generator.SpawnWeapon();
		else if (!showedBoomerang)
		{
			hud.ShowHammerOnMenuForTutorial();
			Destroy(goToShop);
			buyBoomerang.SetActive(true);
			showedBoomerang = true;
		}
		else
		{
			hud.BuyTutorialWeapon();
			Destroy(buyBoomerang);
			AVPrefs.SetBool("TutorialCompleted", true);
			AVPrefs.Save();
			Destroy(gameObject);
		}
	}
}
