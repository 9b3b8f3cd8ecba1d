/*
 * One-shot trigger: when a layer-8 collider enters, it disables that PlayerStatus, has the main
 * camera's SmoothFollow pan to CutsceneTarget and back, and then destroys itself.
 */
using UnityEngine;

public class CutsceneSwitch : MonoBehaviour 
{
    public Transform CutsceneTarget;
    public float delayReturnBack = 0.4f;
    public float camSpeed = 13;

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.layer == Layers.Player)
        {
            col.GetComponent<PlayerStatus>().TempDisable();
            Camera.main.GetComponent<SmoothFollow>().BeginCutscene(CutsceneTarget.position, delayReturnBack ,camSpeed);

            Destroy(gameObject);
        }
    }
}
