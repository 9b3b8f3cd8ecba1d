/*
 * Flag that plays its "Check" animation once a layer-8 object enters it, or when another script
 * calls FinishLevelChecked.
 */
using UnityEngine;

public class GoalFlag:MonoBehaviour {

	Animator animator;

	// Use this for initialization
	void Start () {
		animator = GetComponent<Animator>();
	}
	
	void OnTriggerEnter2D( Collider2D col )
	{
		if( col.gameObject.layer == Layers.Player )
		{
			collider2D.enabled = false;
			FinishLevelChecked();
		}
	}

	public void FinishLevelChecked()
	{
		animator.Play("Check");
	}
}
