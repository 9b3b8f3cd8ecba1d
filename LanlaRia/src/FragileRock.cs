/*
 * A platform that breaks delayBreak seconds after its first collision, then, if delayReturn is
 * positive, reappears 60 units above its start and slides back. Break hides the renderer and
 * disables the collider; ReturnBackToPos turns the renderer back on at once and the collider only
 * after the slide. The playerOn flag stops further collisions from scheduling another break while
 * one is pending.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Collider2D), typeof(AudioSource))]
public class FragileRock : MonoBehaviour {

    public float delayBreak = 1;
    public float delayReturn = 1;
    public GameObject breakFXPrefab;
    public AudioClip breakClip;
    GameObject breakFX;
    Vector3 originPos;

    bool playerOn;


    // Use this for initialization
    void Start()
    {
        originPos = transform.position;
        if(breakFXPrefab)
        {
            breakFX = Instantiate(breakFXPrefab) as GameObject;
        }
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        if (!playerOn)
        {
            playerOn = true;
            // Invoke finds Break by its string name, so renaming the method stops the break
            // without a compile error.
            Invoke("Break", delayBreak);
        }
    }

    void Break()
    {
        if(breakFX)
        {
            breakFX.transform.position = transform.position;
            breakFX.SetActive(true);
        }
        DXSoundManager.instance.PlaySound(breakClip, false, DXSoundManager.AudioPriority.InteractiveObject);
        collider2D.enabled = false;
        playerOn = false;

        if (renderer)
            renderer.enabled = false;
        else
        {
            GetComponentInChildren<Renderer>().enabled = false;
        }

        if(delayReturn > 0)
        {
            // Stopping by name first keeps only one return coroutine running if Break fires again
            // before the previous return finishes.
            StopCoroutine("ReturnBackToPos");
            StartCoroutine("ReturnBackToPos", delayReturn);
        }
    }

    IEnumerator ReturnBackToPos(float t = 1)
    {
        yield return new WaitForSeconds(t);
        transform.position += Vector3.up * 60;
        float ti = 0;

        if (renderer)
            renderer.enabled = true;
        else
        {
            GetComponentInChildren<Renderer>().enabled = true;
        }

        while (ti < 1)
        {
            // ti grows by three per second, so the slide lasts about a third of a second; lerping
            // from the current position each frame makes it ease out toward originPos.
            transform.position = Vector3.Lerp(transform.position, originPos, ti);
            ti += Time.deltaTime * 3f;
            yield return 0;
        }
        collider2D.enabled = true;


        yield return 0;
    }
 
}
