/*
 * Moves this object along an editable list of waypoint transforms and draws the path as green
 * gizmo lines in the editor. AddPoint and ClearPath build and wipe the path by spawning or
 * destroying prefab markers. GoToPoint, Begin and GoBack each store a new coroutine in Transition,
 * so setting it replaces any move already running. Update steps that enumerator by hand once per
 * frame and drops it when it finishes. A full forward run schedules GoBack half a second later,
 * which retraces the path from the last point to the first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CameraCutscene : MonoBehaviour 
{
    public List<Transform> WayPoints = new List<Transform>();
    public Transform GizmosPointPrefab;

    int wayPointIndex;
    IEnumerator Transition;

    void OnDrawGizmos()
    {
       
        Gizmos.color = Color.green;

        // Markers deleted in the scene leave null entries, and pruning them here keeps the line
        // loop from reading a destroyed transform.
        WayPoints.RemoveAll(trans => !trans);

        if (WayPoints.Count > 0)
        {
            Vector3 lastPos = WayPoints[0].position;
    

            for (int i = 1; i < WayPoints.Count; i++)
            {
                Vector3 thisPos = WayPoints[i].position;

                Gizmos.DrawLine(lastPos, thisPos);

                lastPos = thisPos;
            }
        }

    }

    public void AddPoint()
    {
        Transform tempWP = Instantiate(GizmosPointPrefab, transform.position, Quaternion.identity) as Transform;
        WayPoints.Add(tempWP);
    }

    public void ClearPath()
    {
        foreach (Transform wp in WayPoints)
        {
            if (wp)
            {
                // DestroyImmediate works in edit mode as well as play mode, while plain Destroy is
                // refused in edit mode.
                DestroyImmediate(wp.gameObject);
            }
        }

        WayPoints.Clear();
    }

    public void GoToPoint(int index)
    {
        Transition = NavigateTo(index);
    }

    /// <summary>
    /// Lerp fraction per frame. At 0.1 the object covers a tenth of the remaining gap each frame,
    /// so it slows as it nears a point.
    /// </summary>
    [Range(0, 1)]
    public float speed = 0.1f;
    void Start()
    {

    }

    void Begin()
    {       
        Transition = Navigate();
    }
    IEnumerator NavigateTo(int index)
    {
        // An index past the end skips the move, and the coroutine ends at once.
        if (index < WayPoints.Count)
        {
            Vector3 target = WayPoints[index].position;
            Vector3 delta = transform.position - target;

            // Lerping alone only approaches the target, so the loop stops within about 0.55 units
            // (squared distance 0.3).
            while (delta.sqrMagnitude >= 0.3f)
            {
                transform.position = Vector3.Lerp(transform.position, target, speed);
                delta = transform.position - target;
                
                yield return null;
            }
        }

        yield return 0;
    }

    IEnumerator Navigate(bool backward = false)
    {
        if (backward)
        {
           wayPointIndex = WayPoints.Count - 1;

           while (wayPointIndex > -1)
           {
                Vector3 target = WayPoints[wayPointIndex].position;
                transform.position = Vector3.Lerp(transform.position, target, speed);
                Vector3 delta = transform.position - target;
          
              // Moves on to the next waypoint once within about 0.32 units (squared distance 0.1);
              // going backward, the run ends after index 0 is reached.
              if (delta.sqrMagnitude <= 0.1f)
              {
                  wayPointIndex--;
              }

              yield return null;
           }   
        }
        else
        {
            wayPointIndex = 0;

            while (wayPointIndex < WayPoints.Count)
            {
                Vector3 target = WayPoints[wayPointIndex].position;
                transform.position = Vector3.Lerp(transform.position, target, speed);

                Vector3 delta = transform.position - target;

                if (delta.sqrMagnitude <= 0.1f)
                {
                    wayPointIndex++;
                }
                yield return null;
            }

            Invoke("GoBack", 0.5f);
        }

       

        yield return 0;
    }

    void GoBack()
    {
        Transition = Navigate(backward: true);
    }

    void Update()
    {
        // Steps the active coroutine one frame. A null or finished enumerator leaves Transition
        // null.
        if(!(Transition != null && Transition.MoveNext()))
        {
            Transition = null;
        }
    }
}
