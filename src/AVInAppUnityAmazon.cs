/*
 * Connects the shared purchase list to Amazon billing through AVAndroidInterface: products are
 * registered and bought by their AmazonID, and string callbacks from the native side are matched
 * back to entries in AVInAppUnity.PurchaseList by that ID, either running the product's OnBought,
 * reporting a failure, or storing a price.
 */
using UnityEngine;

public class AVInAppUnityAmazon : AVInAppUnity
{
    public void Awake()
	{
		gameObject.name = "AVInAppUnity";
	}
	public override void PostProcessPurchaseInformation(AVInAppID id)
    {
        AVAndroidInterface.InAppBilling.AddSkuKey(id.AmazonID, id.isConsumable);
    }
	public override void RequestPurchase (AVInAppID id)
    {
        AVAndroidInterface.InAppBilling.RequestPurchase(id.AmazonID);
	}
	public override void RestorePurchases()
	{
		Debug.LogError("Amazon restore purchases method empty");
	}
	#region Payment Response Callbacks
	
	public void PurchaseNotification(string message)
	{
		foreach (AVInAppID id in AVInAppUnity.PurchaseList)
		{
			if (id.AmazonID == message)
			{
				if (id.Managed)
				{
					// Managed products record delivery in PlayerPrefs under a scrambled key; a
					// stored 1 means OnBought already ran, so a repeated notification for the same
					// ID shows nothing and grants nothing again.
					string cryptedString = TorriRo.Utility.ScrambleString(message);
					
					if (PlayerPrefs.GetInt(cryptedString, 0) == 0)
					{
						AVDialogBox.showConfirmBox("In App Purchases", "Congratulations! Your purchase of " + id.Name + " was successful!");
						id.OnBought();
						PlayerPrefs.SetInt(cryptedString, 1);
					}
				}
				else
				{
					AVDialogBox.showConfirmBox("In App Purchases", "Congratulations! Your purchase of " + id.Name + " was successful!");
					id.OnBought();
				}
				break;
			}
		}
	}
    public override void PurchaseFailed(string message)
    {
		foreach (AVInAppID id in AVInAppUnity.PurchaseList)
		{
			if (id.AmazonID == message)
			{
				OnPurchaseFailed(id);
				break;
			}
		}
	}
	public override void OnPurchaseDataReceived (string data)
	{
		// Data is expected as SKU#price, e.g. "coins#0.99" gives SKU "coins" and price "0.99";
		// text without a '#' makes index 1 throw.
		string SKU = data.Split('#')[0];			
		string price = data.Split('#')[1];
		
		foreach (AVInAppID id in AVInAppUnity.PurchaseList)
        {
            if (SKU == id.AmazonID)
		    {
			    id.Price = price;
				break;
			}
		}
	}
	public override void RequestPurchasePrices()
	{
        AVAndroidInterface.InAppBilling.RequestPurchasePrices();
	}
	#endregion
}
