/*
 * Background enemy that changes layer when it acts and plays Run after its surprise animation.
 */
using UnityEngine;

public class Tiger :  BackgroundEnemies {

	protected override void Action ()
	{
		gameObject.layer = Layers.CollideGroundOnly;
		base.Action ();
	}

	protected override void OnSurpriseAnimationEnded ()
	{
		base.OnSurpriseAnimationEnded ();

		GetComponent<Animator>().Play("Run");
	}
}
