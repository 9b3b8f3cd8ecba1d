/*
 * Starts AdColony with two video zones and handles its video callbacks. When a video starts, sound
 * stops and the game pauses. When it finishes, both resume. A successful rewarded view plays the
 * purchase sound and adds the reward to the coins.
 */
using UnityEngine;
using LanlaRia;

public class AdColonyMono : MonoBehaviour {

	void OnVideoAdStarted() 
	{
		DXSoundManager.instance.StopAudios(true);
		DXGameManager.instance.Pause();
	}
	
	void OnVideoAdStopped(bool adShowed) {
		DXSoundManager.instance.SetMuteAudios(false);
		DXGameManager.instance.Resume();
		DXSoundManager.instance.ResumeAudios();
	}
	
	void OnV4VCResult(bool success, string vName, int reward) {
		
		if(success) 
		{
			DXSoundManager.instance.PlayPurchasedSound();
			// The reward is added only when success is true, whatever its value.
			DXGameManager.instance.AllCoins += reward;
		}
	}
	
	string[] videoZones = {
		"VIDEO_ZONE_ID_1",
		"VIDEO_ZONE_ID_2"
	};
	
	void Start () {
		AdColony.Configure("1.1","ADCOLONY_APP_ID",videoZones);
		
		//Notification Handlers req: a gameObject with this class in the scene
		AdColony.OnVideoStarted = OnVideoAdStarted;
		AdColony.OnVideoFinished = OnVideoAdStopped;
		AdColony.OnV4VCResult = OnV4VCResult;
    }
}
