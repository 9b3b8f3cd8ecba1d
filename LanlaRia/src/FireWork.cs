/*
 * Plays numberOfExplosion sounds spaced yieldTime seconds apart, then deactivates its object.
 * Update steps the coroutine by hand, so the sequence runs only while the component is enabled. A
 * game pause clears isPlaying, so the next OnEnable restarts the sequence from the beginning.
 */
using UnityEngine;
using System.Collections;

public class FireWork : MonoBehaviour
{
    bool isPlaying;

    public float yieldTime = 0.5f;

    public int numberOfExplosion = 8;

	public AudioClip clip;

    DXGameManager manager;
    IEnumerator trans;
    void OnEnable()
    {
        // A new sequence is created only when none is playing, so a run that is still marked as
        // playing keeps its old enumerator.
        if (!isPlaying)
        trans = FireWorkPlayer();
        // Start subscribes first; enabled again, it subscribes again.
        if (manager)
            manager.OnGamePaused += manager_OnGamePaused;
    }

    void Start()
    {
        manager = DXGameManager.instance;
        manager.OnGamePaused += manager_OnGamePaused;
    }

    void manager_OnGamePaused(bool paused)
    {
        if (paused)
            isPlaying = false;
    }

	void Update ()
	{
        if (trans != null && !trans.MoveNext())
        {
            trans = null;
        }
	}

    public void Stop()
    {
        // Clearing trans stops Update from stepping the sequence.
        trans = null;
        isPlaying = false;
        gameObject.SetActive(false);
    }

    IEnumerator FireWorkPlayer()
    {
        isPlaying = true;
        var i = numberOfExplosion;
        while (i > 0)
        {
            // Each explosion waits yieldTime first. With 0.5 and 8 explosions, the last sound
            // comes after about 4 seconds.
            var t = yieldTime;
            while (t > 0)
            {
                t -= Time.deltaTime;
                yield return null;
            }
			DXSoundManager.instance.PlaySound(clip,false,DXSoundManager.AudioPriority.Effect);
            i--;
        }

        isPlaying = false;
        gameObject.SetActive(false);
    }

    void OnDisable()
    {
        if (manager)
            manager.OnGamePaused -= manager_OnGamePaused;
    }
}
