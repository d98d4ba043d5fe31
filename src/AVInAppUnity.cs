using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base of the store code. The store answers through messages sent to the "AVInAppUnity" object.
/// </summary>
public abstract class AVInAppUnity : MonoBehaviour
{
	public abstract void PostProcessPurchaseInformation(AVInAppID id);
	public abstract void RequestPurchase(AVInAppID id);
	public abstract void RestorePurchases();
	public abstract void PurchaseFailed(string message);
	public abstract void OnPurchaseDataReceived(string data);
	public abstract void RequestPurchasePrices();

	public static List<AVInAppID> m_PurchaseList = new List<AVInAppID>();

	public static List<AVInAppID> PurchaseList
	{
		get { return m_PurchaseList; }
	}

	static AVInAppUnity m_Instance = null;
	static HashSet<AVInAppID> m_Processed = new HashSet<AVInAppID>();

	public static AVInAppUnity Instance
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = new GameObject().AddComponent<AVInAppUnityAmazon>();
				m_Processed.Clear();
			}
			// Every product of PurchaseList passes once through PostProcessPurchaseInformation
			// before prices are asked or a purchase is made, so the store knows its products.
			foreach (AVInAppID id in m_PurchaseList)
			{
				if (m_Processed.Add(id))
					m_Instance.PostProcessPurchaseInformation(id);
			}
			return m_Instance;
		}
	}

	protected void OnPurchaseFailed(AVInAppID id)
	{
		AVDialogBox.showConfirmBox("In App Purchases", "Sorry, your purchase of " + id.Name + " did not go through.");
	}
}
