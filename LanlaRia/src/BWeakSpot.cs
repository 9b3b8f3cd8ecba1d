/*
 * Base for damageable parts. Start builds a white-to-red-to-white colour curve, and BlinkTrans
 * plays it on every child sprite. LateUpdate steps whatever enumerator sits in TransitionQue and
 * clears it when done. Subclasses override RecieveDamage.
 */
using UnityEngine;
using System.Collections;

public abstract class BWeakSpot : MonoBehaviour 
{
	[SerializeField]
	protected SpriteRenderer[] spr;
	public bool IsDamagable = true;
	public int damageReduceRate = 50;
	public float animationLength = 0.5f;
	protected AnimationCurve colorCurve;
	protected IEnumerator TransitionQue;

	protected virtual void Start () 
	{
		colorCurve = new AnimationCurve();
		colorCurve.AddKey( 0 , 0 );
		// Red peaks halfway: with animationLength 0.5 the colour is fully red at 0.25 s.
		colorCurve.AddKey( animationLength / 2 , 1 );
		colorCurve.AddKey( animationLength , 0 );

		if( spr == null || spr.Length == 0 )
		{
			spr = GetComponentsInChildren<SpriteRenderer>();
		}
	}

	public virtual void RecieveDamage( IDamager damager )
	{}

	protected IEnumerator BlinkTrans( int count = 2  )
	{
		if( spr != null && spr.Length > 0 )
		{
			float t = 0;
			int c = 0;
			// Each cycle lasts animationLength, so two blinks at 0.5 take about one second; the
			// colours are reset to white afterwards.
			while( c < count )
			{
				foreach( var o in spr )
				{
					o.color = Color.Lerp( Color.white , Color.red , colorCurve.Evaluate( t ) );
				}
				
				t += Time.deltaTime;
				if( t > animationLength )
				{
					c++;
					t = 0;
				}
				yield return null;
			}
			
			foreach( var o in spr )
			{
				o.color = Color.white;
			}
		}
		
		yield return 0;
	}

	protected virtual void LateUpdate()
	{
		if( TransitionQue != null )
		{
			if( !TransitionQue.MoveNext() )
			{
				TransitionQue = null;
			}
		}
	}

}
