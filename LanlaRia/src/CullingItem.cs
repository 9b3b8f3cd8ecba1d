/*
 * Shows or hides scene objects tagged CullingLeft by their horizontal distance from a reference
 * object, which is the Player-tagged object unless one is assigned. Every cullingFreq seconds it
 * walks the list gathered once in Start and drops entries that were destroyed or are now Untagged.
 */
using UnityEngine;
using System.Collections;

public class CullingItem : MonoBehaviour {

    public GameObject objectToCompareDistance;
    public float cullingFreq = 1f;
    public float leftCullingDistance = 30f;
    public float leftCullingDistanceLong = 40f;
    public bool disableFurtherObjects = true;
    ArrayList leftCullingObjects;
    public float estimateLengthToEnableObject = 50f;

    // Use this for initialization
    void Start () {
        // Starting before the fields are set is harmless because the coroutine's first action is
        // to wait cullingFreq seconds.
        StartCoroutine("Culling");

        if (!objectToCompareDistance)
            objectToCompareDistance = GameObject.FindWithTag("Player");

        leftCullingObjects = new ArrayList(GameObject.FindGameObjectsWithTag("CullingLeft"));
    }

    IEnumerator Culling() {
        while(true) {
            yield return new WaitForSeconds(cullingFreq);

            if (leftCullingObjects != null && leftCullingObjects.Count > 0) {
                // Walking backwards keeps RemoveAt from skipping the next entry.
                for (int i = leftCullingObjects.Count - 1; i >= 0; i--) {
                    GameObject gobj = leftCullingObjects[i] as GameObject;

                    if (gobj && gobj.tag != "Untagged") {
                        float gX = gobj.transform.position.x;
                        float oX = objectToCompareDistance.transform.position.x;
                     
                        // With reference x 100, leftCullingDistance 30 and
                        // estimateLengthToEnableObject 50: an object at x 60 is hidden
                        // (60+30<100), one at x 160 is hidden (150<160), and one at x 120 is
                        // shown.
                        if (gX + leftCullingDistance < oX || oX + estimateLengthToEnableObject < gX)
                            gobj.SetActive(false);
                        else if(oX + estimateLengthToEnableObject >= gX)
                            gobj.SetActive(true);
                    }
                    else {
                        leftCullingObjects.RemoveAt(i);
                    }
                }
            }
        }
    }
}
