/*
 * Starts the AppFlood SDK with all ad types enabled when the object starts.
 */
using UnityEngine;

public class AdFloodMono : MonoBehaviour {

	void Start () {
		
		//Initialize
		AppFlood.Initialize("APPFLOOD_APP_KEY", "APPFLOOD_SECRET_KEY", AppFlood.AD_ALL);
	}
}
