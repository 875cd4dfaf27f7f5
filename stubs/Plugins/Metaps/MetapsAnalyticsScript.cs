// Stand-in for the Metaps analytics SDK script: there is no tracking service here, calls do nothing.
public static class MetapsAnalyticsScript
{
	public static void SetUserProfile(string key, string value) { }
	public static void TrackEvent(string category, string name) { }
	public static void TrackPurchase(string productId, double price, string currencyCode) { }
}
