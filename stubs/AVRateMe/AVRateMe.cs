// Stand-in for the store-rating plugin: counts the times the rating popup was asked for.
public static class AVRateMe
{
	public static int ShownCount;

	public static void ShowRateMePopup(string message)
	{
		ShownCount++;
	}
}
