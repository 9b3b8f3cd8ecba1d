/*
 * Respawns disabled enemies at a run of positions. Each EnemyDisabled event places the enemy at
 * the generator's current spot and moves the generator to the next stored position. Once the
 * positions run out, further enemies are destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EGenerator : MonoBehaviour {
   public List<Vector3> Positions = new List<Vector3>();
   int pIndex = 0;
   void OnEnable(){
      EventManager<GameObject>.AddListener("EnemyDisabled", OnEnemyDisabled);
   }
   void OnDisable(){
      EventManager<GameObject>.RemoveListener("EnemyDisabled", OnEnemyDisabled);
   }
   public void AddCurrentPosition(){
      if (!Positions.Contains(this.transform.position)) {
         Positions.Add(this.transform.position);
      }
   }
   // Use this for initialization
   void Start () {
    
   }
   
   void OnEnemyDisabled(GameObject obj){
      // With 3 positions, three enemies respawn (pIndex 0, 1, 2) and the fourth is destroyed.
      if(pIndex >= Positions.Count){
         Destroy(obj);
         return;
      }
      StartCoroutine(YieldEnable(obj));
   }
   
   IEnumerator YieldEnable(GameObject obj){
      obj.transform.position = transform.position;
      pIndex++;
      if(pIndex < Positions.Count){
         transform.position = Positions[pIndex];
      }
      yield return new WaitForEndOfFrame();
      obj.SetActive(true);
   }
}
