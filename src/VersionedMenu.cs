using System.Collections;
using UnityEngine;

/// <summary>
/// One game version's menu anchors and settings, used for page counts and enumerated so all anchors
/// can be hidden at once.
/// </summary>
public class VersionedMenu : MonoBehaviour, IEnumerable
{
    // This bool is used to show if adverts are shown in this version or not
    public bool hasAdverts;

    // These are all of the menu items that we want to be dynamically configurable between game versions
    public GameObject mainMenuAnchor;
    public GameObject categoriesAnchor;
    public GameObject randomWeaponsAnchor;
    public GameObject explosiveWeaponsAnchor;
    public GameObject meleeWeaponsAnchor;
    public GameObject gunsWeaponAnchor;
    public GameObject funWeaponsAnchor;
    public GameObject lockedWeaponsAnchor;
    public GameObject allWeaponsAnchor;
    public GameObject settingsAnchor;
    /// <summary>
    /// Optional; when unassigned the native +1 button is never shown or hidden.
    /// </summary>
    public GameObject googlePlusButton;
	public GameObject statisticsAnchor;
	public GameObject platformPortalAnchor;

    // These values indicate how many pages should be available in each section
    public int pagesInWeaponSelect;
    public int pagesInFacebook;
    public int pagesInWeaponCategories;
    public int pagesInTimeLockedWeapons;
    public int pagesInExplosives;
    public int pagesInGuns;
    public int pagesInMelee;
    public int pagesInFun;
    public int pagesInRandomWeapons;

    // This is the link for the more games button
    public string moreGamesLink;

    // Any objects in this list will be ENABLED when this version is enabled
    public GameObject[] itemsToEnableWhenActive;

    // Any objects in this list will be DISABLED when this version is enabled
    public GameObject[] itemsToDisableWhenActive;

    // Does this version offer in app purchases
    public bool offersPurchases = true;

    // Does this version offer free spins
    public bool offersFreeSpins;

	public bool asksToRate = true;

	public WeaponButton weaponButtonForTutorial;

    /// <summary>
    /// Single page menus return 1; selections not listed return 0, which also hides the next
    /// button.
    /// </summary>
    public int PagesForMenuSelection(MenuSelection selection)
    {
        switch (selection)
        {
            case MenuSelection.MainMenu:
				case MenuSelection.Statistics:
            case MenuSelection.Settings:
                return 1;

            case MenuSelection.WeaponSelect:
                return pagesInWeaponSelect;

            case MenuSelection.FacebookGifts:
                return pagesInFacebook;

            case MenuSelection.WeaponCategories:
                return pagesInWeaponCategories;

            case MenuSelection.Explosives:
                return pagesInExplosives;

            case MenuSelection.Guns:
                return pagesInGuns;

            case MenuSelection.FunWeapons:
                return pagesInFun;

            case MenuSelection.Melee:
                return pagesInMelee;

            case MenuSelection.RandomWeapons:
                return pagesInRandomWeapons;

            case MenuSelection.TimeLocked:
                return pagesInTimeLockedWeapons;
        }

        // Covers None, SpinWheel, store and portal selections, which have no paging.
        return 0;
    }

	/// <summary>
	/// Leaves out googlePlusButton and platformPortalAnchor, so hiding the anchors never touches
	/// those; entries may be null.
	/// </summary>
	public IEnumerator GetEnumerator()
	{
		yield return mainMenuAnchor;
		yield return categoriesAnchor;
		yield return randomWeaponsAnchor;
		yield return explosiveWeaponsAnchor;
		yield return meleeWeaponsAnchor;
		yield return gunsWeaponAnchor;
		yield return funWeaponsAnchor;
		yield return lockedWeaponsAnchor;
		yield return allWeaponsAnchor;
		yield return settingsAnchor;
		yield return statisticsAnchor;
	}
}
