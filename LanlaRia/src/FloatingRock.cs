/*
 * Platform rock that plays its "On" animation when a layer-8 object lands on it, and passes its
 * index to a Boss2AI if one exists. Collapse hides the rock and disables its collider.
 * ReturnBackToPos then drops it from 60 units above its start back into place. The collider's
 * enabled flag marks a standing rock and guards Collapse.
 */
using UnityEngine;
using System.Collections;

public class FloatingRock : MonoBehaviour 
{
	Animator animator;
	Vector3 originPos;
	Renderer rend;
	public GameObject ExplodeFX;
	public AudioClip explosionClip;
	public float fallSpeed = 3f;

	void Start()
	{
		animator = GetComponent<Animator>();
		originPos = transform.position;
		rend = GetComponentInChildren<Renderer>();
	}

	void OnCollisionEnter2D( Collision2D col )
	{
		if( col.gameObject.layer == Layers.Player )
		{
			animator.Play("On");

			///weird code for the Boss Level 2...Trigger the golem spawner
			var spawner = FindObjectOfType<Boss2AI>();
			if( spawner )
			{
				// The last character of the object's name is parsed with ToInt, so rocks need
				// names ending in their index digit.
				spawner.stoneIndex = name.Substring( name.Length - 1 , 1 ).ToInt();
			}
		}
	}

	void OnCollisionExit2D( Collision2D col )
	{
		if( col.gameObject.layer == Layers.Player )
		{
			col.gameObject.transform.parent = null;
		}
	}

	public void Collapse()
	{
		if( collider2D.enabled )
		{
			if ( ExplodeFX )
			{
				ExplodeFX.SetActive( true );
			}

			DXSoundManager.instance.PlaySound( explosionClip , false , DXSoundManager.AudioPriority.InteractiveObject );

			// Restarting by name cancels any pending return, so only one coroutine moves the rock;
			// the argument 2 becomes the delay in seconds.
			StopCoroutine( "ReturnBackToPos" );
			StartCoroutine( "ReturnBackToPos" , 2 );
	
			if( rend )
			{
				rend.enabled = false;
			}

			collider2D.enabled = false;
		}
	}

	IEnumerator ReturnBackToPos( float t = 1 )
	{
		yield return new WaitForSeconds( t );
		transform.position += Vector3.up * 60f;
		float ti = 0;
		if( rend )
		{
			rend.enabled = true;
		}

		while( ti < 1f )
		{
			transform.position = Vector3.Lerp( transform.position , originPos , ti );
			// ti reaches 1 after 1/fallSpeed seconds; with fallSpeed 3 the drop lasts about a
			// third of a second.
			ti += Time.deltaTime * fallSpeed;
			yield return null;
		}
		collider2D.enabled = true;
		yield return 0;
	}

}
