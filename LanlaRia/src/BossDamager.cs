/*
 * Component whose Start and Update methods are empty; it has no behaviour.
 */
using UnityEngine;

public class BossDamager : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
