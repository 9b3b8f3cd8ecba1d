/*
 * Adds DF-GUI child controls by generic type, by runtime Type, as an existing instance or from a
 * prefab.
 */
using UnityEngine;

public interface IDFControlHost {
	
	T AddControl<T>() where T : dfControl;
	
	dfControl AddControl( System.Type controlType );
	
	void AddControl( dfControl child );
	
	dfControl AddPrefab( GameObject prefab );
	
}
