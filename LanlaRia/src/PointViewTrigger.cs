/*
 * A trigger zone that zooms the main camera's SmoothFollow to FOW and adds additionOffset while a
 * collider is inside. On exit it zooms back to the field of view recorded at Start and restores
 * the original offset. When disableCameraBanner is set, it also hides the camera's first child and
 * sets manipulatingBanner while inside.
 */
using UnityEngine;

public class PointViewTrigger : MonoBehaviour
{

    public float FOW = 80;

    private float prevFOW = -1;

    public Vector3 additionOffset;

    public bool disableCameraBanner = false;

    void Start()
    {
        // The field of view is read once at Start, so exit restores the scene's starting value
        // rather than the value at entry time.
        prevFOW = Camera.main.fieldOfView;
    }

    private bool triggered = false;

    void OnTriggerEnter2D(Collider2D col)
    {
        // Entry does nothing while an earlier zoom cycle is still pending or when the camera is
        // already at FOW.
        if (!triggered && Camera.main.fieldOfView != FOW)
            PlayerCollided(col);
    }

    void PlayerCollided(Collider2D col)
    {
        triggered = true;
        SmoothFollow smf = Camera.main.GetComponent<SmoothFollow>();
        smf.Zoom(FOW);
        smf.offset = smf.OriginalOffset + additionOffset;

        if (disableCameraBanner)
        {
            smf.SetOffsetLocked(false);
            smf.manipulatingBanner = true;
            smf.GetComponent<Camera>().transform.GetChild(0).gameObject.SetActive(false);
        }
    }

    void OnTriggerExit2D(Collider2D col)
    {
        SmoothFollow smf = Camera.main.GetComponent<SmoothFollow>();
        smf.SetOffsetLocked(true);
        smf.Zoom(prevFOW, OnZoomOutCallBack);
        smf.offset = smf.OriginalOffset;


        if (disableCameraBanner)
        {
            smf.GetComponent<Camera>().transform.GetChild(0).gameObject.SetActive(true);
            smf.manipulatingBanner = false;
        }

    }

    void OnZoomOutCallBack()
    {
        // triggered is reset only when the zoom back finishes, so entering again during the
        // zoom-out has no effect.
        triggered = false;
    }

}
