/*
 * A button that starts the remove-ads purchase when clicked. Each frame it hides itself if no Ads
 * object was found or ads are already removed.
 */
using UnityEngine;

public class RemoveAdsBTN : MonoBehaviour {
   private dfControl control;
   private Ads ads;
   // Use this for initialization
   void Start () {
      ads = FindObjectOfType<Ads>();
      control = GetComponent<dfControl>();
      if(control){
         control.Click += control_Click;
      }
   }

   /// <summary>
   /// Raised by the dfControl Click event hooked in Start.
   /// </summary>
   void control_Click (dfControl control, dfMouseEventArgs mouseEvent) {
      Unibiller.initiatePurchase("com.fenmevia.removeads");
   }

   // Update is called once per frame
   void Update () {
      if(!ads || ads.adsRemoved){
         gameObject.SetActive(false);
      }
   }
   void OnDisable(){
      if(control){
         control.Click -= control_Click;
      }
   }
}
