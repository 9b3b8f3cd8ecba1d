/*
 * A group of cannons, one per child transform. MakeObjectRelate places a projectile at a cannon's
 * muzzle pose. A "TriggerShoot" event plays the "Fire" animation on every Animator under this
 * object.
 */
using UnityEngine;

public class CannonInfo : MonoBehaviour
{
    public int cannonCount
    {
        get
        {
            // The count follows the number of child transforms, so valid values for cannonIndex
            // run from 0 to one less than this count.
            return transform.childCount;
        }
    }
    private Animator[] cannonAnimators;
    #region Cache
    void Start()
    {
        cannonAnimators = GetComponentsInChildren<Animator>();
    }

    void OnEnable()
    {
        EventManager.AddListener("TriggerShoot", OnFire);
    }

    void OnDisable()
    {
        EventManager.RemoveListener("TriggerShoot", OnFire);
    }
    #endregion

    public void MakeObjectRelate(GameObject target, int cannonIndex = 0)
    {
        Transform trans = transform.GetChild(cannonIndex);
        // The target needs a Rigidbody2D. Its velocity is cleared so that it leaves from rest at
        // the cannon's pose.
        target.rigidbody2D.velocity = Vector2.zero;
        target.transform.position = trans.position;
        target.transform.rotation = trans.rotation;
    }

    void OnFire()
    {
        foreach (Animator anim in cannonAnimators)
        {
            anim.Play("Fire");
        }
    }
}
