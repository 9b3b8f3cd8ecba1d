/*
 * Chartboost impression failure reasons with fixed numbers; no member is assigned the number 7.
 */
namespace ChartboostSDK
{
	public enum CBImpressionError
	{
		Internal = 0,
		InternetUnavailable = 1,
		TooManyConnections = 2,
		WrongOrientation = 3,
		FirstSessionInterstitialsDisabled = 4,
		NetworkFailure = 5,
		NoAdFound = 6,
		ImpressionAlreadyVisible = 8,
		NoHostActivity = 9,
		UserCancellation = 10
	}
}
