/*
 * Defines the game's in-app purchase catalogue when the scene starts and hands it to the purchase
 * system. Start replaces AVAppConstants.InAppPurchases with eight consumable products, four coin
 * packs and four gem packs. Each product carries a product ID for each store and an OnBought
 * callback. AVInAppUnity's purchase list is then rebuilt as a new List from that array, and store
 * prices are requested after the list is in place. Every callback follows the same order: log an
 * analytics event, credit the currency, then save preferences.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Unity calls Start once, on the first frame the component is enabled, so the catalogue is set
/// when this component's object first becomes active.
/// </summary>
public class IAPOverrideController : MonoBehaviour
{
    #region Methods

    // Use this for initialization
    private void Start()
    {
        // Assigning a new array replaces whatever catalogue was there before, and the product
        // order here is the order copied into the purchase list. A new product needs an ID in each
        // store field it will be sold through.
        AVAppConstants.InAppPurchases = new[] { 
			new AVInAppID{ 
				// Name states the amount credited, and Display holds the tier label that is also
				// passed to analytics. Both must be kept in step by hand with the number used in
				// OnBought.
				Name="1000 Coins", 
				AndroidID = "beatthebadguy.coins1",
				iOSID = "com.torriro.beatthebadguyfree.store.coins1", 
				AmazonID = "beatthebadguyfree.coins1", 
				WindowsPhoneID = "beatthebadguyfree.coins1", 
				Display = "Coins 1", 
				isConsumable = true,
                OnBought = () =>
                {
                    // The fourth argument repeats the amount credited, 1000 here, so the logged
                    // value matches what AddCoins grants just after.
                    GoogleAnalytics.Instance.LogEvent("Purchases", "Coins 1", null, 1000);
                    Singleton<CurrencyController>.Instance.AddCoins(1000);
                    // Saving comes after crediting, so the stored preferences include the new
                    // balance.
                    AVPrefs.Save();
                }
            },
			new AVInAppID{ 
				Name="3500 Coins", 
				AndroidID = "beatthebadguy.coins2",
				iOSID = "com.torriro.beatthebadguyfree.store.coins2", 
				AmazonID = "beatthebadguyfree.coins2", 
				WindowsPhoneID = "beatthebadguyfree.coins2", 
				Display = "Coins 2", 
				isConsumable = true,
                OnBought = () =>
                {
                    GoogleAnalytics.Instance.LogEvent("Purchases", "Coins 2", null, 3500);
                    Singleton<CurrencyController>.Instance.AddCoins(3500);
                    AVPrefs.Save();
                },
            },
			new AVInAppID{ 
				Name="6000 Coins", 
				AndroidID = "beatthebadguy.coins3",
				iOSID = "com.torriro.beatthebadguyfree.store.coins3", 
				AmazonID = "beatthebadguyfree.coins3", 
				WindowsPhoneID = "beatthebadguyfree.coins3", 
				Display = "Coins 3", 
				isConsumable = true,
                OnBought = () =>
                {
                    GoogleAnalytics.Instance.LogEvent("Purchases", "Coins 3", null, 6000);
                    Singleton<CurrencyController>.Instance.AddCoins(6000);
                    AVPrefs.Save();
                },
			},
			new AVInAppID{ 
				Name="12500 Coins",
				AndroidID = "beatthebadguy.coins4",
				iOSID = "com.torriro.beatthebadguyfree.store.coins4", 
				AmazonID = "beatthebadguyfree.coins4", 
				WindowsPhoneID = "beatthebadguyfree.coins4", 
				Display = "Coins 4", 
				isConsumable = true,
                OnBought = () =>
                {
                    GoogleAnalytics.Instance.LogEvent("Purchases", "Coins 4", null, 12500);
                    Singleton<CurrencyController>.Instance.AddCoins(12500);
                    AVPrefs.Save();
                },
			},
			
			new AVInAppID{ 
				Name="100 Gems", 
				AndroidID = "beatthebadguy.gems1",
				iOSID = "com.torriro.beatthebadguyfree.store.gems1", 
				AmazonID = "beatthebadguyfree.gems1", 
				WindowsPhoneID = "beatthebadguyfree.gems1", 
				Display = "Gems 1", 
				isConsumable = true,
                OnBought = () =>
                {
                    // Gem packs use the same three steps but credit through AddGems. For example,
                    // the "Gems 1" pack logs 100 and then adds 100 gems.
                    GoogleAnalytics.Instance.LogEvent("Purchases", "Gems 1", null, 100);
                    Singleton<CurrencyController>.Instance.AddGems(100);
                    AVPrefs.Save();
                },
			},
			new AVInAppID{ 
				Name="350 Gems", 
				AndroidID = "beatthebadguy.gems2",
				iOSID = "com.torriro.beatthebadguyfree.store.gems2", 
				AmazonID = "beatthebadguyfree.gems2", 
				WindowsPhoneID = "beatthebadguyfree.gems2", 
				Display = "Gems 2", 
				isConsumable = true,
                OnBought = () =>
                {
                    GoogleAnalytics.Instance.LogEvent("Purchases", "Gems 2", null, 350);
                    Singleton<CurrencyController>.Instance.AddGems(350);
                    AVPrefs.Save();
                },
			},
			new AVInAppID{ 
				Name="600 Gems", 
				AndroidID = "beatthebadguy.gems3",
				iOSID = "com.torriro.beatthebadguyfree.store.gems3", 
				AmazonID = "beatthebadguyfree.gems3", 
				WindowsPhoneID = "beatthebadguyfree.gems3", 
				Display = "Gems 3", 
				isConsumable = true,
                OnBought = () =>
                {
                    GoogleAnalytics.Instance.LogEvent("Purchases", "Gems 3", null, 600);
                    Singleton<CurrencyController>.Instance.AddGems(600);
                    AVPrefs.Save();
                },
			},
			new AVInAppID{ 
				Name="1250 Gems", 
				AndroidID = "beatthebadguy.gems4",
				iOSID = "com.torriro.beatthebadguyfree.store.gems4", 
				AmazonID = "beatthebadguyfree.gems4", 
				WindowsPhoneID = "beatthebadguyfree.gems4", 
				Display = "Gems 4", 
				isConsumable = true,
                OnBought = () =>
                {
                    GoogleAnalytics.Instance.LogEvent("Purchases", "Gems 4", null, 1250);
                    Singleton<CurrencyController>.Instance.AddGems(1250);
                    // This is the last product in the array. The list copy and the price request
                    // below run once for each call to Start.
                    AVPrefs.Save();
                },
			}};

        // Create the purchase list from the above constants.
        AVInAppUnity.m_PurchaseList = new System.Collections.Generic.List<AVInAppID>(AVAppConstants.InAppPurchases);

        // Request the current purchase prices from the store.
        AVInAppUnity.Instance.RequestPurchasePrices();

    }
    #endregion
}
