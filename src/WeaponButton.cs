/*
 * A shop button that buys or equips the weapon prefab it holds. On press it checks the saved
 * purchase flag for the weapon's key. Owned weapons load straight into the WeaponGenerator. Other
 * weapons are priced from the weaponCost text and paid for in coins or gems through
 * CurrencyController, and the in-app store opens when funds are short. A successful purchase saves
 * the flag and relabels every WeaponButton found in the scene.
 */
using UnityEngine;
using System.Globalization;

[ExecuteInEditMode]
public class WeaponButton : MonoBehaviour {
	[HideInInspector]
	public MainHUDHandler hudHandler;
	[HideInInspector]
	public WeaponGenerator weaponGenerator;
	public GameObject weaponPrefab;
	[HideInInspector]
	public tk2dTextMesh priceLabel;
	public string weaponCost;
	public CostType currency;
	[HideInInspector]
	public tk2dTextMesh titleLabel;
	public string title;

	/// <summary>
	/// Stays false unless Awake finds a weaponPrefab, and while false AttemptToPurchaseWeapon does
	/// nothing.
	/// </summary>
	public bool buttonIsEnabled { get; set; }

	/// <summary>
	/// Looks for the controller on the prefab root first, then falls back to the
	/// NestedWeaponController's weaponController.
	/// </summary>
	WeaponController GetWeaponController () {
		if (weaponPrefab == null) {
			return null;
		}
		WeaponController controller = weaponPrefab.GetComponent<WeaponController>();
		if (controller == null) {
			controller = weaponPrefab.GetComponent<NestedWeaponController>().weaponController;
		}
		return controller;
	}

	// Use this for initialization
	void Awake () {
		if (weaponPrefab != null) {
			buttonIsEnabled = true;
			// The cost text is shown first and replaced by "Owned" when the weapon's purchase flag
			// is already saved.
			priceLabel.text = weaponCost;
			SetPriceLabelToOwned();
		}
	}

	void OnMouseDown () {
		if (TouchAbsorber.TouchWasAbsorbed) {
			return;
		}
	}

	public void SetPriceLabelToOwned () {
		WeaponController weapon = GetWeaponController();
		if (!weapon) {
			return;
		}
		string key = weapon.GetKeyForWeaponType();
		if (AVPrefs.HasKey(key) && AVPrefs.GetString(key, string.Empty) == "Purchased") {
			priceLabel.text = "Owned";
			priceLabel.scale = new Vector3(0.12f, 0.12f, 1);
		}
	}

	public void PurchaseAndLoadWeapon (string key) {
		LoadWeapon();
		Statistic stat = Statistic.WeaponsUnlocked;
		Singleton<StatisticsController>.Instance.AddToStat(stat, 1);
		AVPrefs.SetString(key, "Purchased");
		AVPrefs.Save();
		// Refreshes every active WeaponButton so their labels match the newly saved flag.
		foreach (WeaponButton weaponButton in (WeaponButton[])FindObjectsOfType(typeof(WeaponButton))) {
			weaponButton.SetPriceLabelToOwned();
		}
		SetPriceLabelToOwned();
	}

	void OnMouseUp () {
		if (TouchAbsorber.TouchWasAbsorbed) {
			return;
		}
		AttemptToPurchaseWeapon();
	}

	public void AttemptToPurchaseWeapon () {
		if (!buttonIsEnabled) {
			return;
		}
		if (weaponPrefab != null) {
			string key = GetWeaponController().GetKeyForWeaponType();
			if (AVPrefs.HasKey(key) && AVPrefs.GetString(key, string.Empty) == "Purchased") {
				LoadWeapon();
				GoogleAnalytics.Instance.LogEvent("Weapons", "Loaded " + key, null, 0);
			}
			else {
				NumberFormatInfo nfi = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
				nfi.NumberGroupSeparator = " ";
				int cost = 0;
				// A cost of "free" in any letter case means 0. Otherwise spaces may group
				// thousands, so "1 500" parses as 1500, and text that is not a number throws.
				if (weaponCost.ToLower() != "free") {
					cost = int.Parse(weaponCost, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowThousands, nfi);
				}
				// A currency other than Coins or Gems leads to no purchase and no message.
				if (currency == CostType.Coins) {
					if (Singleton<CurrencyController>.Instance.Spend(cost)) {
						PurchaseAndLoadWeapon(key);
						GoogleAnalytics.Instance.LogEvent("Weapons", "Purchased " + key, null, 0);
					}
					else {
						hudHandler.DidClickShowInApps();
						GoogleAnalytics.Instance.LogEvent("Weapons", "Couldn't afford " + key, null, 0);
					}
				}
				else if (currency == CostType.Gems) {
					if (Singleton<CurrencyController>.Instance.SpendGems(cost)) {
						PurchaseAndLoadWeapon(key);
						GoogleAnalytics.Instance.LogEvent("Weapons", "Purchased " + key, null, 0);
					}
					else {
						hudHandler.DidClickShowInApps();
						GoogleAnalytics.Instance.LogEvent("Weapons", "Couldn't afford " + key, null, 0);
					}
				}
			}
		}
	}

	void LoadWeapon () {
		weaponGenerator.currentWeapon = weaponPrefab;
		hudHandler.DidClickHideMenu();
	}
	
	// Update is called once per frame
	void Update () {
	}
}
