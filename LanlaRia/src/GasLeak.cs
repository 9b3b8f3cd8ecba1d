/*
 * A gas vent that repeatedly activates its gas child and hurts what stands in its trigger.
 * GasUpdate polls every updateFreq seconds and, when the gas is inactive, schedules EnableGas
 * after delayLeak seconds. EnableGas activates the gas and opens a window of activeTime seconds
 * that allows one player hit. Enemies in the trigger are damaged on every stay call.
 */
using UnityEngine;
using System.Collections;
using LanlaRia;

public class GasLeak : MonoBehaviour, IDamager {
    public GameObject gas;
    public float updateFreq = .3f;
    public float delayLeak = 1f;
    public float activeTime = 2.5f;
    public int damage = 10;
    
    private bool canDamagePlayer = false;
    private bool isActivating = false;
    // Use this for initialization
    void Start () {
        if (!gas)
            gas = transform.GetChild(0).gameObject;
    }

    void OnEnable() {
        StopCoroutine("GasUpdate");
        // Unity stops coroutines when the object is disabled, so the polling restarts on each
        // enable.
        StartCoroutine("GasUpdate");
    }
    
    IEnumerator GasUpdate() {
        while(true) {
            yield return new WaitForSeconds(updateFreq);

            // isActivating keeps a second Invoke from being queued while one is pending.
            if (!isActivating && !gas.activeInHierarchy) {
                isActivating = true;
                Invoke("EnableGas", delayLeak);
            }
        }
    }

    IEnumerator CanDamagePlayerTime() {
        yield return new WaitForSeconds(activeTime);
        canDamagePlayer = false;
    }

    void EnableGas() {
        gas.SetActive(true);
        canDamagePlayer = true;
        isActivating = false;
        StopCoroutine("CanDamagePlayerTime");

        // A coroutine cannot start on an inactive object, so the window is opened only while
        // active.
        if (gameObject.activeInHierarchy)
            StartCoroutine("CanDamagePlayerTime");
    }

    public bool IsBlockable { get { return false; } }

    public int GetDamage() {
        return damage;
    }

    void OnTriggerStay2D(Collider2D col) {
        if (col != null) {
            if (col.gameObject.layer == Layers.Player && canDamagePlayer) {
                PlayerStatus ps = col.GetComponent<PlayerStatus>();

                if (ps) {
                    ps.RecieveDamage(this);
                }

                // The window closes after one player contact, even without a PlayerStatus.
                canDamagePlayer = false;
            }
            else if (col.gameObject.layer == Layers.Enemy) {
                HunterBase enemy = col.GetComponent<HunterBase>();

                if (enemy) {
                    enemy.RecieveDamage(this);
                }
            }
        }
    }
}
