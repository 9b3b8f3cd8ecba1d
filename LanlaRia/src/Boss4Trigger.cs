/*
 * When any collider enters, starts the boss fight. It shows the boss, upper floor and bullet
 * spawner, raises the camera offset by offsetIncrease, hides the camera's first child, turns off
 * useInfo and plays the boss music.
 */
using UnityEngine;

public class Boss4Trigger : MonoBehaviour
{
	public GameObject Boss4, UpperFloor, BulletRandomSpawn;

	public AudioClip boss4Clip;

	public float offsetIncrease = 3;

	bool offsetRaised;

	void OnTriggerEnter2D(Collider2D col)
	{
		// An active boss means the fight has already started, so entering again changes nothing.
		if (Boss4 && Boss4.activeInHierarchy)
			return;

		UpperFloor.SetActive(true);
		Boss4.SetActive(true);

		SmoothFollow follow = Camera.main.GetComponent<SmoothFollow>();
		Camera.main.transform.GetChild(0).gameObject.SetActive(false);
		follow.offset += Vector3.up * offsetIncrease;
		offsetRaised = true;
		follow.useInfo = false;

		BulletRandomSpawn.SetActive(true);

		if (boss4Clip)
		{
			DXSoundManager soundManager = DXSoundManager.instance;

			if (soundManager)
				soundManager.PlayMusic(boss4Clip);
		}
	}

	/// <summary>
	/// Undoes the camera offset and child toggle from entering, once for each enter that raised it.
	/// </summary>
	void OnTriggerExit2D(Collider2D col)
	{
		if (!offsetRaised)
			return;
		offsetRaised = false;
		SmoothFollow follow = Camera.main.GetComponent<SmoothFollow>();
		Camera.main.transform.GetChild(0).gameObject.SetActive(true);
		follow.offset -= Vector3.up * offsetIncrease;
		follow.useInfo = true;
	}
}
