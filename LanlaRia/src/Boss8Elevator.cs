/*
 * A lift that takes the player up to the eighth boss and back down. The first Player-layer entry
 * starts a ride to skyPosition, and on arrival the ride turns on the boss and starts its music.
 * Boss8AI calls GoBack when its death animation ends, and that ride returns to the starting
 * position. FixedUpdate steps each ride by hand. Every ride plays a looping sound, pauses the
 * player's control and toggles BulletSpawnPoint when it arrives.
 */
using UnityEngine;
using System.Collections;

public class Boss8Elevator : MonoBehaviour
{
    private Vector3 landPosition;
    private IEnumerator trans;
    /// <summary>
    /// Cleared on the first Player entry so the ride up happens only once.
    /// </summary>
    private bool checkCollision = true;
    private int elevatorSoundID = -1;

    public Vector3 skyPosition;


    public GameObject boss8;
    public AudioClip bossClip;
    public AudioClip elevatorClip;
    public float speed = 3;

    public GameObject BulletSpawnPoint;


    void Start()
    {
        landPosition = transform.position;
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (checkCollision && col.gameObject.layer == Layers.Player)
        {
            checkCollision = false;

            trans = MoveToPosition(skyPosition, () =>
            {
                if (boss8)
                {
                    boss8.SetActive(true);
                }

                if (bossClip)
                {
                    DXSoundManager soundMan = DXSoundManager.instance;

                    if (soundMan)
                    {
                        soundMan.PlayMusic(bossClip);
                    }
                }
            });
        }
    }

    private void FixedUpdate()
    {
        if (trans != null)
        {
            if (!trans.MoveNext())
                trans = null;
        }
    }

    public void GoBack()
    {
        // Replaces any ride in progress, and no callback runs on arrival.
        trans = MoveToPosition(landPosition);
    }

    IEnumerator MoveToPosition(Vector3 desiredPos, Callback c = null)
    {
        elevatorSoundID = DXSoundManager.instance.PlaySound(elevatorClip, true, DXSoundManager.AudioPriority.Effect);
        // The platform child is on the Vehicle layer during travel and back on Ground on arrival.
        transform.GetChild(0).gameObject.layer = Layers.Vehicle;

        PlayerStatus pStatus = FindObjectOfType<PlayerStatus>();

        if (pStatus)
        {
            pStatus.TempDisable();
        }

        float dirY = (desiredPos.y - transform.position.y);
        // Only the sign of the height difference is kept, so the ride moves at a steady speed.
        dirY = (dirY < 0 ? -1 : 1);

        // Arrival means within 1 unit vertically. For example, rising from y 0 to 20 stops once
        // past y 19.
        while (Mathf.Abs(desiredPos.y - transform.position.y) > 1.0f)
        {
            transform.Translate(Vector3.up * dirY * Time.deltaTime * speed);

            yield return null;
        }

        // Flips the spawn point each arrival, so the up and down rides switch it opposite ways.
        BulletSpawnPoint.SetActive(!BulletSpawnPoint.activeInHierarchy);

        if (pStatus)
        {
            pStatus.ResumeBack();
        }

        transform.GetChild(0).gameObject.layer = Layers.Ground;
        elevatorSoundID = DXSoundManager.instance.StopAudio(elevatorSoundID, elevatorClip);

        if (c != null)
            c();

        yield return 0;
    }
}
