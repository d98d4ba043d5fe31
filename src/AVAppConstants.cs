/// <summary>
/// Settings shared by the store code. InAppPurchases is filled by IAPOverrideController.Start.
/// </summary>
public class AVAppConstants
{
	public static AVInAppID[] InAppPurchases;

	// The store code the game has is Amazon's.
	public const bool CompileForAmazonAppStore = true;

	/// <summary>
	/// Positions in InAppPurchases, in IAPOverrideController's order.
	/// </summary>
	public enum InAppPurchaseIndices
	{
		Coins1,
		Coins2,
		Coins3,
		Coins4,
		Gems1,
		Gems2,
		Gems3,
		Gems4
	}
}
