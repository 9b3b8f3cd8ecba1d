/*
 * Drops spears one at a time in turn. Every elapseTime seconds Drop arms the next spear and lets
 * gravity at scale 10 pull it down. Its RaiseSpear step, advanced by hand in LateUpdate, waits
 * delayLift, disarms the spear, turns gravity off and lerps it back to its start. Culling runs
 * every second and deactivates the object once the player is more than 20 units to the right.
 */
using UnityEngine;
using System.Collections;

public class WoodenSpearsVertical : MonoBehaviour 
{
	public WoodenSpear[] Spears;
	private Vector3[] StoredSpearPositions;
	private IEnumerator[] SpearTransitions;
	
	public float elapseTime = 0.5f;
	public float delayLift = 0.8f;
	public float liftSpeed = 2.0f;
	
	/// <summary>
	/// True from the first step of RaiseSpear until the spear is back; Drop skips a spear while it
	/// is busy.
	/// </summary>
	private bool[] IsBusy;
	
	private Transform player;
	private int sIndex = -1;
	
// Use this for initialization
	void Start () {
		if (Spears == null || Spears.Length == 0) 
		{
			gameObject.SetActive(false);
		}
		
		StoredSpearPositions = new Vector3[Spears.Length];
		SpearTransitions = new IEnumerator[Spears.Length];
		IsBusy = new bool[Spears.Length];

		for (int i = 0; i < Spears.Length; i++) 
		{
			StoredSpearPositions[i] = Spears[i].transform.position;
		}
		
		player = GameObject.FindWithTag ("Player").transform;
		
		InvokeRepeating("Drop",elapseTime, elapseTime);
		InvokeRepeating("Culling", 1.0f, 1.0f);
	}
	
	void Culling()
	{
		if (transform.position.x + 20 < player.position.x) 
		{
			gameObject.SetActive (false);
		}
	}
	
	void Drop()
	{
		// Round robin: with 3 spears sIndex runs 0, 1, 2, 0. If the chosen spear is busy, sIndex
		// resets to 0 and this tick drops nothing.
		sIndex = ++sIndex > Spears.Length - 1 ? 0 : sIndex;

		if (IsBusy[sIndex]) {
			sIndex = 0;
			return;
		}
		
		Spears[sIndex].rigidbody2D.gravityScale = 10.0f;
		Spears[sIndex].canDamagePlayer = true;
		SpearTransitions[sIndex] = RaiseSpear(sIndex);
	}
	
	IEnumerator RaiseSpear(int index)
	{
		IsBusy[index] = true;
		float timeLeft = delayLift;
		
		while(timeLeft > 0)
		{
			timeLeft -= Time.deltaTime;
			yield return null;
		}
		
		Spears[index].canDamagePlayer = false;
		
		Vector3 desiredPos = StoredSpearPositions[index];
		Transform target = Spears[index].transform;
		Vector3 beginPos = target.position;
		
		target.rigidbody2D.gravityScale = 0;
		float d = (beginPos - desiredPos).sqrMagnitude;
		
		float step = 0.0f;
		// Stops within one unit of the start (squared distance 1), and with gravity off the spear
		// rests there until its next drop.
		while(d > 1.0f)
		{
			target.position = Vector3.Lerp(beginPos, desiredPos, step);
			step += Time.deltaTime * liftSpeed;		
			d = (target.position - desiredPos).sqrMagnitude;
			yield return null;
		}
		
		IsBusy[index] = false;
		yield return 0;
	}
	
	// Update is called once per frame
	void LateUpdate () {
		for (int i = 0; i < SpearTransitions.Length; i++) 
		{
			if(SpearTransitions[i] != null)
			{
				if(SpearTransitions[i].MoveNext() == false)
				{
					SpearTransitions[i] = null;
				}
			}
		}
	}
}
