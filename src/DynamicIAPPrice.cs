using UnityEngine;
using System.Collections;

/// <summary>
/// Creates an in-app purchase price display. If the price for the provided AVInAppID can be found, it is shown in a 
/// tk2dTextMesh. Otherwise it periodically checks for an updated price.
/// </summary>
[RequireComponent(typeof(tk2dTextMesh))]
public class DynamicIAPPrice : MonoBehaviour 
{
	private tk2dTextMesh label;
	
	/// <summary>
	/// The product to track.
	/// </summary>
	public AVAppConstants.InAppPurchaseIndices productToTrack;
	
	/// <summary>
	/// The AVInAppID for this object to track
	/// </summary>
	private AVInAppID appToTrack;
	
	/// <summary>
	/// Starts this instance.
	/// </summary>
	void Start () 
	{
		label = GetComponent<tk2dTextMesh>();
		StartCoroutine(CheckIAPPrice());
		
		appToTrack = AVAppConstants.InAppPurchases[(int)productToTrack];
		AVInAppUnity.Instance.RequestPurchasePrices();
	}
	
	/// <summary>
	/// Checks for in-app purchase price information
	/// </summary>
	/// <returns>
	/// A <see cref="IEnumerator"/>
	/// </returns>
	IEnumerator CheckIAPPrice()
	{
		while (true)
		{
			// The first check waits 5 seconds so the price request sent in Start has time to
			// return. After a miss it waits a further 30 seconds, so later checks come 35 seconds
			// apart.
			yield return new WaitForSeconds(5f);
			foreach (AVInAppID appID in AVInAppUnity.PurchaseList)
			{
				// A product matches on either its Android or its iOS ID.
				if (appID.AndroidID == appToTrack.AndroidID || appID.iOSID == appToTrack.iOSID)
				{
					string price = appID.Price;
					
					// An empty price means it is not known yet. Break ends the scan and falls
					// through to the 30-second wait.
					if (price == string.Empty)
					{ 
						break; 
					}
					
					label.text = price;
					yield break;
				}
			}
			
			yield return new WaitForSeconds(30f);
		}
	}
}
