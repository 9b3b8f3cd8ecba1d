/*
 * Pairs a video zone identifier with its zone type, both set by the constructor.
 */
using UnityEngine;

public class ADCVideoZone
{
	public ADCVideoZoneType zoneType;
	public string zoneId = string.Empty;

	public ADCVideoZone (string newZoneId, ADCVideoZoneType newVideoZoneType)
	{
		zoneId = newZoneId;
		zoneType = newVideoZoneType;
	}
}
