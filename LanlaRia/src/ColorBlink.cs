/*
 * Blinks sprite renderers between two colors. Each frame, Update lerps every target from color1 to
 * color2 by blinkCurve at the elapsed time, over cycles of duration seconds. Play(true) loops the
 * cycles, and Play() runs one cycle and then returns to Stop. Stop halts at once and leaves the
 * last colors in place. Start collects the targets from all child sprite renderers or from the
 * object's own SpriteRenderer, and disables the component if there are none.
 */
using UnityEngine;

[AddComponentMenu("LanlaRia/ColorBlinkAnimator")]
public class ColorBlink : MonoBehaviour {
    enum TransitionStates {
        Play,
        Stop,
        StopAfterEnded
    }

    float t = 0f;

    public Color color1 = Color.white;
    public Color color2 = Color.red;
    public float duration = 1f;
    public int blinkTimes = 3;
    public AnimationCurve blinkCurve;
    public SpriteRenderer[] renderersToApply;
    TransitionStates state = TransitionStates.Stop;
    public bool autoBlink = false;
    public bool applyToAllRenderers = true;
    
    // Use this for initialization
    void Start () {
        if (applyToAllRenderers) {
            renderersToApply = GetComponentsInChildren<SpriteRenderer>();

            if (renderersToApply == null || renderersToApply.Length == 0) {
                enabled = false;
                return;
            }
        }
        else if (renderer && renderer.GetType() == typeof(SpriteRenderer))
        {
            renderersToApply = new SpriteRenderer[]{ (SpriteRenderer) renderer };
        }
        else
        {
            enabled = false;
            return;
        }

        if (autoBlink)
            Play(true);
    }

    // Update is called once per frame
    void Update () {
        if (state != TransitionStates.Stop) {
            if(t <= duration) {
                for (int i = 0; i < renderersToApply.Length; i++) {
                    // Start does not build the curve, so it must come from the Inspector or from
                    // InitializeDefaultCurve.
                    renderersToApply[i].color = Color.Lerp(color1, color2, blinkCurve.Evaluate(t));
                }

                t += Time.deltaTime;
            }
            else {
                // On the frame t passes duration no color is applied, and the next cycle starts
                // again from the curve's beginning.
                t = 0;

                if (state == TransitionStates.StopAfterEnded) {
                    state = TransitionStates.Stop;
                }
            }
        }
        else {
            // Resetting t while stopped makes the next Play begin at the start of the curve. A
            // Play given during a cycle leaves t as it is and continues that cycle.
            t = 0;
        }
      
    }

    /// <summary>
    /// Builds a curve with blinkTimes peaks. E.g. duration 1 and blinkTimes 2: peaks at 0.25 and
    /// 0.75, zeros at 0.5 and 1; the closing key falls on the last peak.
    /// </summary>
    public void InitializeDefaultCurve()
    {
        blinkCurve = new AnimationCurve();
        blinkCurve.AddKey(0f, 0f);
        
        float offset = duration / blinkTimes;

        for (int i = 1; i <= blinkTimes; ++i)
        {
            float time = offset * i;
            blinkCurve.AddKey(time - offset / 2f, 1f);
            blinkCurve.AddKey(time, 0f);
        }

        blinkCurve.AddKey(duration - offset / 2f, 1f);
    }

    /// <summary>
    /// Play only changes state, so calling it mid-cycle does not restart the curve.
    /// </summary>
    public void Play(bool repeat = false) {
        state = TransitionStates.Play;

        if (!repeat)
            StopAfterEnd();
    }

    public void Stop() {
        state = TransitionStates.Stop;
    }

    public void StopAfterEnd() {
        state = TransitionStates.StopAfterEnded;
    }
}
