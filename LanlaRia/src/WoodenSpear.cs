/*
 * A spear that damages the first trigger it touches, but only while its controller has set
 * canDamagePlayer. It reports Damage as unblockable through IDamager and plays hitClip when it
 * strikes Ground.
 */
using UnityEngine;

public class WoodenSpear : MonoBehaviour,IDamager {

	public AudioClip hitClip;
	public bool canDamagePlayer = false;
	public int Damage = 30;
	public bool IsBlockable { get { return false; } }

	public int GetDamage() 
	{
		return Damage;
	}

	void Start(){
		// This AudioSource is the one that audio.Play uses, here and in the spear controllers.
		AudioSource source = gameObject.AddComponent<AudioSource>();
		source.priority = (int)DXSoundManager.AudioPriority.InteractiveObject;
		source.clip = hitClip;
		source.playOnAwake = false;
		source.minDistance = 4.0f;
		source.maxDistance = 6.0f;
		DXSoundManager.instance.RegisterAudioToList(source);
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		if (canDamagePlayer && col)
		{
			// The flag is cleared before the lookup, so one armed drop deals damage at most once,
			// even if the collider has no PlayerStatus.
			canDamagePlayer = false;
			PlayerStatus status = col.GetComponent<PlayerStatus>();
			if(status) 
			{
				status.RecieveDamage(this);
			}
		}
	}

	void OnCollisionEnter2D(Collision2D col){
		if (col.gameObject.layer == Layers.Ground)
			audio.Play();
	}
}
