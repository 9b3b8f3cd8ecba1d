/*
 * A sprite effect driven by stepping Transition by hand in Update. It waits one second, grows and
 * spins for transitionDuration, then fades out over fadeDuration and destroys its object. After an
 * application pause in any scene past index 0, the next Update calls
 * DXGameManager.instance.Resume.
 */
using UnityEngine;
using System.Collections;

public class LevelLoadTransition : MonoBehaviour {

    public float scaleSpeed = 2;
    public float rotationSpeed = 3;
    public float transitionDuration = 0.5f;
    public float fadeDuration = 0.3f;
    SpriteRenderer rend;
    IEnumerator _transition;
    bool isPaused;

    void Awake()
    {
        _transition = Transition();
        rend = (SpriteRenderer)renderer; 
    }

    IEnumerator Transition()
    {
        float t = 1;
        while (t > 0)
        {
            t -= Time.deltaTime;
            yield return 0;
        }

        t = transitionDuration;
        while (t > 0)
        {
            transform.localScale += new Vector3(1, 1, 0) * scaleSpeed * Time.deltaTime;
            var eular = transform.rotation.eulerAngles;
            transform.rotation = Quaternion.Euler(eular.x, eular.y, eular.z + rotationSpeed * Time.deltaTime);
            t -= Time.deltaTime;
            yield return 0;
        }

        t = fadeDuration;
        float times = 0;
        // step is fixed from the first fade frame, so alpha follows frame count. At 60 fps with
        // fadeDuration 0.3, step is about 0.056 and the lerp reaches 0 after roughly 18 frames,
        // whatever the later frame times are.
        float step = Time.deltaTime / fadeDuration;
        while (t > 0)
        {
            t -= Time.deltaTime;
            Color c = rend.color;
            times += step;
            c.a = Mathf.Lerp(1, 0, times);
            rend.color = c;
            yield return 0;
        }

        Destroy(gameObject);
    }

    void Update()
    {
        if(isPaused)
        {
            isPaused = false;
            DXGameManager.instance.Resume();
        }

        if (_transition != null)
        {
            if (!_transition.MoveNext())
                _transition = null;
        }
    }

    void OnApplicationPause(bool paused)
    {
        if(paused && Application.loadedLevel > 0)
        {
            isPaused = paused;
        }
    }
}
