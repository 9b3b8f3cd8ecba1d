/*
 * A cloud that, while visible, waits yieldShootDuration seconds, then shows a warning effect,
 * plays thunder and sets the Animator's Shoot flag. LateUpdate creates and steps the ShootRoutine
 * enumerator, and starts a new one on the next visible frame after it ends, so the cloud keeps
 * repeating while on screen. OnActivateLightning clears Shoot and fires the bolt at the ground
 * straight below.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
public class ThunderCloud : MonoBehaviour {

	private Animator animator;
	public float yieldShootDuration = 3f;
	private IEnumerator Routine;
	public AudioClip thunderClip;
	public LightningBolt bolt;
	public Renderer rend;
	public GameObject beforeShootFX;

	// Use this for initialization
	void Start () {
		// LateUpdate reads rend, so a cloud without one is switched off.
		if (!rend)
			gameObject.SetActive(false);

		animator = GetComponent<Animator>();

		if (!audio) {
			AudioSource s = gameObject.AddComponent<AudioSource>();

			// Store Data
			s.maxDistance = 2f;
			s.minDistance = 1f;
			s.volume = PlayerPrefs.GetFloat("SFX", .5f);
			s.playOnAwake = false;
            // A source added here is also registered with the sound manager.
            DXSoundManager.instance.RegisterAudioToList(s);
		}
	}

	IEnumerator ShootRoutine() {
		float t = yieldShootDuration;

		// The countdown advances by frame time, once per LateUpdate step.
		while (t > 0) {
			t -= Time.deltaTime;
			yield return null;
		}

		Shoot();
		yield return 0;
	}

	void Shoot() {
		if (beforeShootFX)
			beforeShootFX.SetActive (true);

		if (thunderClip) {
			audio.clip = thunderClip;
			audio.Play();
		}

		animator.SetBool ("Shoot", true);
	}

	// Update is called once per frame
	void LateUpdate () {
		if(rend.isVisible && Routine == null)
			Routine = ShootRoutine ();

	    if (Routine != null && !Routine.MoveNext())
			Routine = null;
	}

	void OnActivateLightning() {
		animator.SetBool ("Shoot", false);

		if (bolt) {
			// The ray only hits the Ground mask, so with no ground below no bolt fires.
			RaycastHit2D hit = Physics2D.Raycast (transform.position, -Vector2.up, Mathf.Infinity, (int)Mask.Ground);
			
			if (hit.collider) {
				bolt.Activate(hit.point);
			}
		}
	}
}
