/*
 * Ground stab attack. GroundSwords raises its swords one after another, yieldTime apart, playing
 * the clip for each. Each GroundSword shows itself, arms, plays Appear, and hides and disarms
 * after 0.8 seconds. Every sword hurts the player at most once per appearance and cannot be
 * blocked.
 */
using UnityEngine;
using System.Collections;

public class GroundSword : MonoBehaviour, IDamager
{
    public bool canDamagePlayer;
    public int Damage = 20;

    public bool IsBlockable
    {
        get { return false; }
    }

    public int GetDamage()
    {
        return Damage;
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col && col.gameObject.layer == Layers.Player && canDamagePlayer)
        {
            PlayerStatus pStatus = col.GetComponent<PlayerStatus>();
            pStatus.RecieveDamage(this);
            canDamagePlayer = false;
        }
    }

    public void Activate()
    {
        gameObject.SetActive(true);
        canDamagePlayer = true;
        GetComponent<Animator>().Play("Appear");
        StartCoroutine(YieldDeactivate(0.8f));
    }

    IEnumerator YieldDeactivate(float t)
    {
        yield return new WaitForSeconds(t);
        Deactivate();
    }

    void Deactivate()
    {
        gameObject.SetActive(false);
        canDamagePlayer = false;
    }
}

public class GroundSwords : MonoBehaviour {

    public GroundSword[] swords;
    public AudioClip swordClip;
    public float yieldTime = 0.8f;

    /// <summary>
    /// The coroutine is started by name, so stopping it by name restarts the sequence cleanly if
    /// called again mid-run.
    /// </summary>
    public void Activate ()
    {
        StopCoroutine("YieldShow");
        StartCoroutine("YieldShow");
    }
    IEnumerator YieldShow ()
    {
        if (swordClip)
        {
            DXSoundManager.instance.PlaySound(swordClip, priority: DXSoundManager.AudioPriority.Effect);
        }        
        // The array needs at least one sword. With four swords and yieldTime 0.8, the last appears
        // at 2.4 seconds.
        swords[0].Activate();
        for (int i = 1; i < swords.Length; i++)
        {
            yield return new WaitForSeconds(yieldTime);
            swords[i].Activate();
            if (swordClip)
            {
                DXSoundManager.instance.PlaySound(swordClip, priority: DXSoundManager.AudioPriority.Effect);
            }
        }
        yield return 0;
    }
}
