/*
 * Entry and exit are tracked with isInWater, so only a change of state shows the one shared splash
 * object. Start turns the component off when the level has no water or there is no Rigidbody2D.
 */
using UnityEngine;

/// <summary>
/// Shows one splash object each time this object enters or leaves a Water layer trigger.
/// </summary>
public class WaterDivable : MonoBehaviour {
   public GameObject SplashPrefab;
   private GameObject waterSplash;
   public Vector3 SplashScale = new Vector3(1,1,1);
   public bool levelHasWater;
   public bool isInWater;
   
   // Use this for initialization
   void Start () {
      if(!levelHasWater){
         enabled = false;
         return;
      }
      if(!rigidbody2D){
         enabled = false;
      }
      waterSplash = Instantiate(SplashPrefab) as GameObject;
      waterSplash.transform.localScale = SplashScale;
   }
   
   void OnTriggerEnter2D(Collider2D col){
      if(col && col.gameObject.layer == Layers.Water && !isInWater){
         isInWater = true;
         waterSplash.transform.position = transform.position;
         // A splash still active from the last crossing is only moved, since SetActive(true) on an
         // active object does not rerun its OnEnable.
         waterSplash.SetActive(true);
      }
   }
   void OnTriggerExit2D(Collider2D col){
      if(col && col.gameObject.layer == Layers.Water && isInWater){
         isInWater = false;
         waterSplash.transform.position = transform.position;
         waterSplash.SetActive(true);
      }
   }
   void OnDisable(){
      isInWater = false;
   }
}
