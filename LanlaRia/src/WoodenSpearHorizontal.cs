/*
 * Cycles a row of spears. Once none is moving, Drop runs elapseTime seconds later and arms every
 * spear; each spear lerps to its dropPositions entry, plays its sound, waits delayLift, disarms
 * and lerps back home. Each spear's current step is held in SpearTransitions and advanced by hand
 * in LateUpdate, and a null entry means idle.
 */
using UnityEngine;
using System.Collections;

public class WoodenSpearHorizontal : MonoBehaviour {

	public WoodenSpear[] Spears;
	private Vector3[] StoredSpearPositions;
	public Vector3[] dropPositions;
	private IEnumerator[] SpearTransitions;

	public float elapseTime = 1.0f;
	public float delayLift = 0.8f;
	public float liftSpeed = 2.0f;
	public float dropSpeed = 4.0f;

	private Transform player;

	private bool _readyToDrop = false;
	/// <summary>
	/// Only a change from false to true schedules Drop, so the true written on every idle frame
	/// queues a single drop.
	/// </summary>
	public bool IsReadyToDrop{
		set{
			if(value != _readyToDrop)
			{
				_readyToDrop = value;
				if (value)
				{
					Invoke ("Drop", elapseTime);
				}
			}
		}
	}

	// Use this for initialization
	void Start () {
		if (Spears == null || Spears.Length == 0) 
		{
			gameObject.SetActive(false);
		}
		StoredSpearPositions = new Vector3[Spears.Length];
		SpearTransitions = new IEnumerator[Spears.Length];
		for (int i = 0; i < Spears.Length; i++) 
		{
			// Home positions are recorded only here. dropPositions is read with the same index, so
			// it needs an entry for every spear.
			StoredSpearPositions[i] = Spears[i].transform.position;
		}

		player = GameObject.FindWithTag ("Player").transform;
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
		for(int i = 0 ; i < Spears.Length; i++)
		{
			Spears[i].canDamagePlayer = true;
			SpearTransitions[i] = DropSpear(i);
		}
	}

	IEnumerator ReturnSpear(int index)
	{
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
		
		float d = (beginPos - desiredPos).sqrMagnitude;
		
		float step = 0.0f;
		while(d > 1.0f)
		{
			target.position = Vector3.Lerp(beginPos, desiredPos, step);
			step += Time.deltaTime * liftSpeed;		
			d = (target.position - desiredPos).sqrMagnitude;
			yield return null;
		}
		
		yield return 0;
	}

	IEnumerator DropSpear(int index)
	{
		
		Vector3 desiredPos = dropPositions[index];
		Transform target = Spears[index].transform;
		Vector3 beginPos = target.position;
		
		float d = (beginPos - desiredPos).sqrMagnitude;
		
		float step = 0.0f;
		// Movement stops once the spear is within one unit (squared distance 1). With dropSpeed 4
		// the full path would take a quarter second.
		while(d > 1.0f)
		{
			target.position = Vector3.Lerp(beginPos, desiredPos, step);
			step += Time.deltaTime * dropSpeed;		
			d = (target.position - desiredPos).sqrMagnitude;
			yield return null;
		}
		
		Spears[index].audio.Play();
		
		// The slot now holds ReturnSpear and this enumerator still yields, so LateUpdate keeps the
		// new enumerator and steps it next frame instead of nulling the slot.
		SpearTransitions[index] = ReturnSpear(index);
		
		yield return 0;
	}

	private bool ReadyToDrop()
	{
		for (int i = 0; i < SpearTransitions.Length; i++) 
		{
			if(SpearTransitions[i] != null) return false;
		}
		return true;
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
		
		// This runs after stepping, so Drop is scheduled on the same frame the last spear
		// finishes.
		IsReadyToDrop = ReadyToDrop();
	}

}
