/*
 * Sets its sound to the saved SFX volume and registers it with DXSoundManager.
 */
using UnityEngine;

public class Lake : MonoBehaviour {
   
   // Use this for initialization
   void Start () {
      if(audio){
         audio.volume = PlayerPrefs.GetFloat("SFX", 0.5f);
         DXSoundManager.instance.RegisterAudioToList(audio);
      }
   }
}
