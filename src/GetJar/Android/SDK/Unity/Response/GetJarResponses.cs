/*
 * Response subclasses that carry only public fields: a blacklist type, or a purchase's product id,
 * name, amount and transaction id; the close and unsupported-device responses add nothing.
 */
using GetJar.Android.SDK.Unity.Response;

namespace GetJar.Android.SDK.Unity.Response
{
	public class BlacklistedResponse : Response {
		public string blacklistType;

	}

	public class CloseResponse : Response { }

	public class DeviceUnsupportedResponse : Response { }

	public class PurchaseSucceededResponse : Response {
		public string productId;
		public string productName;
		public int amount;
		public string transactionId;

	}
}
