/*
 * Camera follow for the selected hero. Awake activates one of two hero objects based on the
 * "SaoSelected" preference and targets it, and Start records the starting offset. Each frame,
 * Follow eases toward target plus offset and clamps to the min/max box, but only in the one of
 * Update, LateUpdate or FixedUpdate that updateType picks. While moveTrans holds a scripted move
 * (respawn Move or Cutscene), it runs instead of Follow, and zoomTrans runs alongside.
 * manipulatingBanner marks those moves; while it is false, Update enables the first child's
 * collider only when that child is not to the right of the target.
 */
using UnityEngine;
using System.Collections;

public class SmoothFollow : MonoBehaviour 
{
    Vector3 _oOffset;
    public Vector3 OriginalOffset
    {
        get
        {
            return _oOffset; 
        }
    }
    public Vector3 offset
    {
        get;
        set;
    }

    public GameObject Sao;
    public GameObject Sok;
    public Transform target;

    public float dampSpeed;

    public float minX;
    public float minY;
    public float maxX;
    public float maxY;

    public bool Freeze;

    /// <summary>
    /// When false, Follow skips the min/max clamp.
    /// </summary>
    bool _offsetLocked = true;

    public float respawnMoveSpeed = 13;

    IEnumerator moveTrans;

    IEnumerator zoomTrans;

    IEnumerator Move()
    {
        manipulatingBanner = true;

        // Respawn destination: the target's x plus 2, its y plus the current offset y, and the
        // camera's own z.
        Vector3 des = target.position;

        des.z = transform.position.z;
        des.y += offset.y;
        des.x += 2;

        Vector3 dir = des - transform.position;

        // Moves at a fixed respawnMoveSpeed and stops within 1 unit of the destination.
        while (dir.sqrMagnitude >= 1)
        {
            transform.Translate(dir.normalized * respawnMoveSpeed * Time.deltaTime);

            dir = des - transform.position;

            yield return null;
        }

        // Raising minX to the arrival point stops Follow, while clamping is on, from scrolling
        // left of where the respawn ended.
        minX = transform.position.x;

        transform.GetChild(0).collider2D.enabled = true;

        manipulatingBanner = false;
    }

    public UpdateType updateType = UpdateType.LateUpdate;


    IEnumerator Cutscene(Vector3 pos, float delayReturn = 0.4f, float speed = 13)
    {
        manipulatingBanner = true;

        // Stored so the camera can come back to where the cutscene started.
        Vector3 storedPos = transform.position;

        Vector3 des = pos;

        des.z = storedPos.z;

        Vector3 dir = des - storedPos;

        while (dir.sqrMagnitude >= 1)
        {
            transform.Translate(dir.normalized * speed * Time.deltaTime);

            dir = des - transform.position;

            yield return null;
        }

        // The "CutSceneReachDestination" event fires on arrival, and the camera then holds there
        // for delayReturn seconds.
        EventManager.Broadcast("CutSceneReachDestination");

        float t = delayReturn;

        while (t > 0)
        {
            t -= Time.deltaTime;
            yield return null;
        }

        dir = storedPos - transform.position;

        while (dir.sqrMagnitude >= 1)
        {
            // The return pan is four times faster than the outbound one; for example, speed 13
            // gives 52 units per second.
            transform.Translate(dir.normalized * speed * 4 * Time.deltaTime);

            dir = storedPos - transform.position;

            yield return null;
        }

        transform.GetChild(0).collider2D.enabled = true;

        manipulatingBanner = false;

        // Hands control back to the player, pairing with the TempDisable call made in
        // CutsceneSwitch.
        FindObjectOfType<PlayerStatus>().ResumeBack();
    }

    IEnumerator _Zoom(float fieldOfView = 87, Callback afterEnded = null)
    {
        // space is the difference of the absolute field-of-view values; the loop ends once it is
        // under 0.2.
        float space = Mathf.Abs(camera.fieldOfView) - Mathf.Abs(fieldOfView);

        float t = 0.0f;

        while (Mathf.Abs(space) >= 0.2f)
        {
            // t grows by 0.4 per second and is the lerp fraction from the current value, so the
            // change speeds up and lands exactly on the target by 2.5 seconds, when t reaches 1.
            camera.fieldOfView = Mathf.Lerp(camera.fieldOfView, fieldOfView, t);
            space = Mathf.Abs(camera.fieldOfView) - Mathf.Abs(fieldOfView);

            t += Time.deltaTime * 0.4f;

            yield return null;
        }

        // Snaps to the exact value that the 0.2 tolerance left short, before afterEnded runs.
        camera.fieldOfView = fieldOfView;

        if (afterEnded!=null)
        {
            afterEnded();
        }
        

        yield return 0;
    }

    public void Zoom(float FOW, Callback c = null)
    {
        zoomTrans = _Zoom(FOW, c);
    }

    public void SetOffsetLocked(bool value)
    {
        _offsetLocked = value;
    }

    void Awake()
    {
        if (!target)
        {
            // Defaults to 1 when the key was never saved, so Sao is picked unless another value
            // was stored.
            int sel = (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("SaoSelected", 1));

            if (sel == 1)
            {
                Sao.SetActive(true);

                target = Sao.transform;
            }
            
            else
            {
                Sok.SetActive(true);

                target = Sok.transform;
            }
        }
        pStatus = target.GetComponent<PlayerStatus>();
    }
    
    void Start()
    {
        // The offset comes from scene placement, so the camera keeps its starting distance from
        // the hero.
        offset = transform.position - target.position;

        _oOffset = offset;
    }

    void Follow()
    {
        if (pStatus.isDying)
        {
            return;
        }

        Vector3 pos = transform.position;

        // Frame-rate scaled easing: each frame covers deltaTime times dampSpeed of the gap. With
        // dampSpeed 5 at 60 fps, that is about 8 percent.
        pos = Vector3.Lerp(pos, new Vector3 (target.position.x + offset.x, target.position.y + offset.y, pos.z), Time.deltaTime * dampSpeed);

        if (useInfo)
        {
            // Clamps x to minX..maxX and y to minY..maxY, only while useInfo and _offsetLocked are
            // both true.
            pos.x = pos.x < minX && _offsetLocked ? minX : pos.x > maxX && _offsetLocked ? maxX : pos.x;

            pos.y = pos.y < minY && _offsetLocked ? minY : pos.y > maxY && _offsetLocked? maxY : pos.y;

        }

        // Freeze holds the horizontal position while vertical following goes on.
        pos.x = Freeze ? transform.position.x : pos.x;

        transform.position = pos;
        // minX ratchets up to the current x every frame, so with clamping on the camera cannot
        // scroll back left.
        minX = transform.position.x;
    }

    void LateUpdate()
    {
        if (updateType != UpdateType.LateUpdate)
        {
            return;
        }

        // A scripted move replaces following for every frame it runs; when it finishes, Follow
        // resumes on the next frame.
        if (moveTrans == null)
        {
            Follow();
        }

        else if (!moveTrans.MoveNext())
        {
            moveTrans = null;
        }

        if (zoomTrans != null && !zoomTrans.MoveNext())
        {
            zoomTrans = null;
        }
    }

    void FixedUpdate()
    {
        if (updateType != UpdateType.FixedUpdate)
        {
            return;
        }

        if (moveTrans == null)
        {
            Follow();
        }

        else if (!moveTrans.MoveNext())
        {
            moveTrans = null;
        }

        if (zoomTrans != null && !zoomTrans.MoveNext())
        {
            zoomTrans = null;
        }       
    }

    public bool useInfo = true;

    public bool manipulatingBanner;


    PlayerStatus pStatus;
   
    void Update()
    {
        if (!manipulatingBanner)
        {
            Transform child = transform.GetChild(0);

            if (child.position.x > target.position.x)
            {
                child.collider2D.enabled = false;
            }

            else
            {
                child.collider2D.enabled = true;
            }
        }

        if (updateType != UpdateType.Update)
        {
            return;
        }

        if (moveTrans == null)
        {
            Follow();
        }

        else if (!moveTrans.MoveNext())
        {
            moveTrans = null;
        }

        if (zoomTrans != null && !zoomTrans.MoveNext())
        {
            zoomTrans = null;
        }     
    }

    /// <summary>
    /// Captures the current camera position as the lower-left bound; SetMax does the same for the
    /// upper-right.
    /// </summary>
    public void SetMin()
    {
        minX = transform.position.x;
        minY = transform.position.y;
    }

    public void SetMax()
    {
        maxX = transform.position.x;
        maxY = transform.position.y;
    }

    public void BeginCutscene(Vector3 destination, float delay = 0.4f, float speed = 13)
    {
        moveTrans = Cutscene(destination, delay, speed);
        manipulatingBanner = true;
        // Disabled up front; Cutscene and Move switch it back on when they end.
        transform.GetChild(0).collider2D.enabled = false;
    }

    void OnEnable()
    {
        EventManager.AddListener("Respawn", OnRespawn);
    }

    void OnDisable()
    {
        EventManager.RemoveListener("Respawn", OnRespawn);
    }

    void OnRespawn()
    {
        // A frozen camera ignores respawn events.
        if (Freeze)
        {
            return;
        }

        manipulatingBanner = true;
        moveTrans = Move();
        transform.GetChild(0).collider2D.enabled = false;
    }
}
