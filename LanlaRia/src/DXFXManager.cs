/*
 * Keeps one shared instance, found in the scene or created on a new object on first access, that
 * pools effect objects by name. Load instantiates a fixed number of copies of a prefab under a
 * name, GetAvailableFX hands out one of them for reuse, and Unload or UnloadAll remove them again.
 * A pooled object counts as free whenever it is inactive in the hierarchy, so callers return an
 * effect to the pool just by deactivating it. A single picked-item effect is kept apart from the
 * pools and created on first request.
 */
using UnityEngine;
using System.Collections.Generic;

public class DXFXManager : MonoBehaviour
{
	private static DXFXManager _instance ; 
	static public DXFXManager instance
	{
		get 
		{
			if( _instance == null)
			{
				_instance = FindObjectOfType<DXFXManager>();
				if( _instance == null)
				{
					GameObject obj = new GameObject("_DXFXManager");
					_instance      = obj.AddComponent<DXFXManager>();
				}
			}
			
			return _instance;
		}
	}
	
	
	
	Dictionary<string , GameObject[]> FXDictionary = new Dictionary<string , GameObject[]>();
	GameObject PickedItemFX;
	
	public void Load( string fxName, GameObject prefab, int amount = 5 )
	{
		// no duplicate specified name		
		if( FXDictionary.ContainsKey(fxName) )
		{
			return;
		}
		
		
		GameObject[] fxObjects = new GameObject[amount];
		for( int i = 0 ; i < amount ; i++ )
		{
			fxObjects[i] = GameObject.Instantiate(prefab) as GameObject;
		}

		FXDictionary.Add( fxName , fxObjects  );
	}
	
	public void Unload( string fxName )
	{
		if( !FXDictionary.ContainsKey( fxName ) )
		{
			return;
		}
		
		foreach( GameObject fx in FXDictionary[fxName] )
		{
			// Inactive instances are idle and can be destroyed at once.
			if ( !fx.activeInHierarchy ) 
			{
				GameObject.Destroy( fx );
			}
			else
			{
				// some fx are still playing, so let them destroy themselves when done
				fx.GetComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = false;
			}
		}
		
		
		FXDictionary.Remove( fxName );
	}
	
	public void UnloadAll()
	{
		if( FXDictionary.Count == 0 ) return;
	
		foreach( string fx in FXDictionary.Keys)
		{
			foreach(GameObject f in FXDictionary[fx] )
			{
				GameObject.Destroy(f);
			}
		}
		
		FXDictionary.Clear();
	}
	
	public GameObject GetAvailableFX( string fxName )
	{
		if( !FXDictionary.ContainsKey( fxName ) )
		{
			return null;
		}
		

		
		// The first inactive instance is free and is returned as it is.
		foreach( GameObject fx in FXDictionary[fxName] )
		{
			if ( !fx.activeInHierarchy ) 
			{
				return fx;
			}
		}
		
		// When every instance is busy, the first one is taken over and deactivated, so the caller
		// gets it in the same inactive state as a free one and the effect it was playing is cut
		// off.
		GameObject pick = FXDictionary[fxName][0];
		pick.SetActive(false);
		return pick;
	}	
	
	public GameObject GetPickedItemFX()
	{
		if( !PickedItemFX )
		{
			// Loaded from Resources only when no instance exists yet or the old one has been
			// destroyed.
			PickedItemFX = GameObject.Instantiate( Resources.Load<GameObject>("Prefab/PickedItemFX") ) as GameObject;
		}
		
		return PickedItemFX;
	}
}
