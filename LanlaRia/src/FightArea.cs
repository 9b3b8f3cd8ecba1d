/*
 * Holds the camera still until nearby enemies are gone. Start records each collider on the Enemy
 * mask within radiusCheck that has a HunterBase, and the first collider to enter the trigger
 * freezes SmoothFollow. A coroutine polls every 0.3 seconds and drops dead or destroyed enemies;
 * once none are left it unfreezes the camera, activates objToEnable and destroys this object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(CircleCollider2D))]
public class FightArea : MonoBehaviour {

	public float radiusCheck = 8f;
	public GameObject objToEnable;
	public bool IsBossFight;

	private SmoothFollow smoothFollow;

	private ArrayList eList;

	void Start(){
		eList = new ArrayList();

		Collider2D[] cols = Physics2D.OverlapCircleAll(transform.position, radiusCheck, Mask.Enemy);
		if(cols != null && cols.Length > 0){
			for(int i=cols.Length-1; i>= 0; --i){
				Collider2D col = cols[i];
				if (col.gameObject.GetComponent<LanlaRia.HunterBase>()) {
					eList.Add(col.gameObject);
				}
			}
		}

		smoothFollow = FindObjectOfType<SmoothFollow>();

		if (!collider2D) {
			CircleCollider2D c = gameObject.AddComponent<CircleCollider2D>();
			c.radius = 4;
			c.isTrigger = true;
		}

		StartCoroutine("UpdateFreq");
	}

	IEnumerator UpdateFreq () {
		while(true){
			yield return new WaitForSeconds(0.3f);

			for(int i= eList.Count-1; i>=0; --i){
				GameObject g = eList[i] as GameObject;
				if (!g || g.GetComponent<LanlaRia.HunterBase>( ).GetHP( ) <= 0) {
					eList.RemoveAt (i);
				}
			}

			// If Start found no enemy, the list is already empty and the area clears on the first
			// poll, 0.3 seconds in.
			if(eList.Count == 0){
				smoothFollow.Freeze = false;
				if(objToEnable){
					objToEnable.SetActive(true);
				}
				Destroy(gameObject);
			}
		}
	}

	void OnTriggerEnter2D(Collider2D col) {
		// Turning the trigger off makes the freeze happen only once.
		collider2D.enabled = false;
		smoothFollow.Freeze = true;
	}

}
