// Stand-in for the game's Android bridge: billing, the cross-promotion store page, the +1 button and local notifications, answering by message as the native side does.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AVAndroidInterface
{
	public static class InAppBilling
	{
		// Recorded products (sku to consumable), and the prices the host gives the store.
		public static readonly Dictionary<string, bool> Skus = new Dictionary<string, bool>();
		public static readonly Dictionary<string, string> Prices = new Dictionary<string, string>();

		public static void AddSkuKey(string sku, bool consumable)
		{
			Skus[sku] = consumable;
		}

		// Nobody pays here: every request comes back failed.
		public static void RequestPurchase(string sku)
		{
			Send("PurchaseFailed", sku);
		}

		public static void RequestPurchasePrices()
		{
			foreach (string sku in new List<string>(Skus.Keys))
			{
				string price;
				if (Prices.TryGetValue(sku, out price))
					Send("OnPurchaseDataReceived", sku + "#" + price);
			}
		}

		// Called by a test only: the store reports sku as bought.
		public static void DeliverPurchase(string sku)
		{
			Send("PurchaseNotification", sku);
		}

		private static void Send(string method, string message)
		{
			GameObject receiver = GameObject.Find("AVInAppUnity");
			if (receiver != null)
				receiver.SendMessage(method, message);
		}
	}

	public static class CustomAppStore
	{
		// "MoreGames" or "Quit" while a page is shown, else null.
		public static string ShownPage;

		public static void ShowMoreGamesAppStore(string packageName, bool amazonStore) { ShownPage = "MoreGames"; }
		public static void ShowQuitAppStore(string packageName, bool amazonStore) { ShownPage = "Quit"; }
		public static void HideAppStore() { ShownPage = null; }
	}

	public static class PlusOne
	{
		public static bool Shown;

		public static void Show() { Shown = true; }
		public static void Hide() { Shown = false; }
		public static void SetPosition(float x, float y) { }
	}

	public static class Notifications
	{
		public class ScheduledNotification
		{
			public int handle;
			public string action;
			public string body;
			public DateTime time;
		}

		public static readonly List<ScheduledNotification> Scheduled = new List<ScheduledNotification>();
		private static int lastHandle;

		public static int ScheduleNotification(string action, string body, DateTime time)
		{
			ScheduledNotification n = new ScheduledNotification();
			n.handle = ++lastHandle;
			n.action = action;
			n.body = body;
			n.time = time;
			Scheduled.Add(n);
			return n.handle;
		}

		public static void CancelNotification(int handle)
		{
			Scheduled.RemoveAll(n => n.handle == handle);
		}

		public static void CancelAllLocalNotifications()
		{
			Scheduled.Clear();
		}
	}
}
