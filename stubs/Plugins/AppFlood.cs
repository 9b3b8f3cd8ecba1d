/*
 * Stand-in for the AppFlood SDK (ads, not rebuilt): it starts and never serves an ad.
 */
public static class AppFlood
{
	public const int AD_ALL = 0xFF;

	public static void Initialize (string appKey, string secretKey, int adType) { }
}
