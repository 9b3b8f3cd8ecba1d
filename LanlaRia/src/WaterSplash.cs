/*
 * Plays the splash clip each time the object is activated, but only while its renderer is visible.
 */
using UnityEngine;

public class WaterSplash : MonoBehaviour {
   private Renderer rend;
   public AudioClip splashClip;
   void OnEnable(){
      if(!rend)rend = GetComponentInChildren<Renderer>();
      if(rend && rend.isVisible){
         DXSoundManager.instance.PlaySound(splashClip, false, DXSoundManager.AudioPriority.Effect);
      }
   }
}
