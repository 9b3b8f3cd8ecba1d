/*
 * Picks its sprite by matching ItemName against the sprites loaded from Resources at
 * Sprites/ConsumableItemsSprite before the base Start runs, and turns on its Animator once
 * grounded.
 */
using UnityEngine;

public class ValuableItem : ConsumableItems {
	
	// Use this for initialization
	protected override void Start() {
		
		// Initialise sprite 
		Sprite[] sprtItem = Resources.LoadAll<Sprite>("Sprites/ConsumableItemsSprite");
		if (sprtItem != null && sprtItem.Length > 0) {
			string name = ItemName;
			for (int i = 0; i < sprtItem.Length; i++) {
				
				// it is like GetChild but on the texture
				if (sprtItem[i].name == name) {
					// The first sprite with the exact name wins; if none matches, itemSprite keeps
					// whatever value it already had.
					itemSprite = sprtItem[i];
					break;
				}
			}
		}
		
		// Do the parent start after
		base.Start();
		
	}
	
	protected override void OnCollidedWithPlayer (GameObject player)
	{
		base.OnCollidedWithPlayer (player);
	}
	
	
	protected override void OnGrounded ()
	{
		base.OnGrounded ();
		
		// Play effect
		GetComponent<Animator>().enabled = true;
	}
}
