/// <summary>
/// Video zone kinds, with None at 0 as the default value.
/// </summary>
public enum ADCVideoZoneType
{
	None = 0,
	Interstitial,
	V4VC
}
