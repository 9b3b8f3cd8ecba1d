/*
 * Boss intro: when a layer-8 object enters the trigger, it starts the boss music, suspends the
 * player, and freezes and zooms the camera. The zoom's callback walks the boss to endPos.
 * BossStatus stays disabled until OnReachedPosition re-enables it along with the player and the
 * ammo spawner.
 */
using UnityEngine;
using System.Collections;

public class BossCutscene : MonoBehaviour 
{
	public GameObject Boss;
	public PlayerStatus pStatus;
	public GameObject sceneCamera;
	public Vector3 endPos;
	public AudioClip bossClip;
	public GameObject BulletRandomSpawn;

	void Start () 
	{
		pStatus = GameObject.FindWithTag("Player").GetComponent<PlayerStatus>();
		Boss.GetComponent<BossStatus>().enabled = false;
	}
	
	void OnTriggerEnter2D( Collider2D col )
	{
		if( col.gameObject.layer != Layers.Player)
		{
			return;
		}

		if( bossClip )
		{
			var mgr = DXSoundManager.instance;
			if( mgr )
			{
				mgr.PlayMusic( bossClip );
			}
		}
	
		pStatus.TempDisable();
		var camera = sceneCamera.GetComponent<SmoothFollow>();
		camera.Freeze = true;
		camera.Zoom( 87 , OnZoomOutEnded );
		// Disabling the trigger keeps the cutscene from starting a second time.
		collider2D.enabled = false;
	}

	void OnZoomOutEnded()
	{
		StartCoroutine( "Walk" );	
	}

	IEnumerator Walk()
	{
		float d = Mathf.Abs( Boss.transform.position.x - endPos.x );
		float dirX = Boss.transform.position.x > endPos.x ? -1 : +1;
		var bAnimator = Boss.GetComponent<Animator>();
		bAnimator.SetFloat( "Speed" , 1f );

		
		// Only x changes, at the boss's walkSpeed, so only x is measured: the walk ends once the boss
		// is within 1 unit of endPos.x.
		while( d > 1 )
		{
			Boss.transform.position += dirX * Time.deltaTime * Boss.GetComponent<BossStatus>().walkSpeed * Vector3.right;
			d = Mathf.Abs( Boss.transform.position.x - endPos.x );
			yield return null;
		}
		bAnimator.SetFloat( "Speed" , 0f );

		OnReachedPosition();
		yield return 0;
	}

	void OnStepTheGround()
	{
		Thinksquirrel.Utilities.CameraShake.ShakeAll();
	}

	void OnReachedPosition()
	{
		BulletRandomSpawn.SetActive( true );
		pStatus.ResumeBack();
		sceneCamera.transform.GetChild(0).gameObject.SetActive( false );
		Boss.GetComponent<BossStatus>().enabled = true;
		this.enabled = false;
		Boss.rigidbody2D.gravityScale = 1f;

	}
}
