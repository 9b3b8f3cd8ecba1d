/*
 * Shows a GUITexture as a full-screen popup. Show sizes it to the screen, disables the listed
 * controls, pauses every ManualPausable and queues a fade-in. Once the fade-in has finished, a
 * touch or mouse release calls Hide, which fades out and then unpauses. Update steps the fades by
 * hand, one step per frame, rather than running them as coroutines. So only one fade is ever
 * active.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent (typeof (GUITexture)) ]
public class GUITexturePopUp : MonoBehaviour {
    
    public dfControl[] dfControlsToDisable;
    public float fadeDuration = 3f;
    private AnimationCurve fadeCurve;
    private bool showed = false;
    /// <summary>
    /// The fade that Update is stepping, or null when idle. Assigning a new fade drops the old one
    /// midway.
    /// </summary>
    private IEnumerator trans;
    
    IEnumerator FadeOut()  {
        fadeCurve = new AnimationCurve();
        fadeCurve.AddKey(0f, 1f);
        fadeCurve.AddKey(fadeDuration, 0f);
        
        float t = 0f;
        
        // When fadeDuration is 0 the loop never runs, and alpha jumps straight to its end value.
        while (t < fadeDuration) {
            Color c = guiTexture.color;
            c.a = fadeCurve.Evaluate(t);
            guiTexture.color = c;
            
            t += Time.deltaTime;
            
            yield return null;
        }
        
        // The last sampled t is usually just under fadeDuration, so alpha is forced to exactly 0
        // here.
        guiTexture.color = new Color(guiTexture.color.r, guiTexture.color.g, guiTexture.color.b, 0);
        SetPaused(false);
		yield return 0;
    }
    
    IEnumerator FadeIn()
    {
        fadeCurve = new AnimationCurve();
        fadeCurve.AddKey(0f, 0f);
        fadeCurve.AddKey(fadeDuration, 1f);
        
        float t = 0f;
        
        while (t < fadeDuration)
        {
            Color c = guiTexture.color;
            c.a = fadeCurve.Evaluate(t);
            guiTexture.color = c;
            
            t += Time.deltaTime;
            
            yield return null;
        }
        
        guiTexture.color = new Color(guiTexture.color.r, guiTexture.color.g, guiTexture.color.b, 1);
        showed = true;
		yield return 0;
    }
    
    void SetPaused(bool paused) {
        if (dfControlsToDisable != null && dfControlsToDisable.Length > 0) {
            foreach (var a in dfControlsToDisable) {
                a.SetControlActive(!paused);
            }
        }
        // This only finds active objects, so a pausable that is inactive now keeps its state.
        var pausables = FindObjectsOfType<LanlaRia.ManualPausable>();
        if (pausables != null && pausables.Length > 0) {
            for (int i = 0; i < pausables.Length; i++) {
                pausables[i].IsPaused = paused;
            }
        }
    }
    
    public void Show() {
        // The inset is centred on the texture's position. On an 800x480 screen it is (-400, -240,
        // 800, 480).
        guiTexture.pixelInset = new Rect(-Screen.width / 2f, -Screen.height / 2f, Screen.width, Screen.height);
        trans = FadeIn();
        SetPaused(true);
    }
    
    public void Hide() {
        showed = false;
        trans = FadeOut();
    }
    
    void Update ()
    {
        if (trans != null)
        {
            // Each call runs one frame of the fade. The trailing yield adds one more frame before
            // trans becomes null.
            if (!trans.MoveNext())
                trans = null;
        }
        // showed becomes true only at the end of the fade-in, so a tap during the fade is ignored.
        // Any touch that is held counts, not just a release.
        if (showed && trans == null)
        {
            if (Input.touchCount > 0 || Input.GetMouseButtonUp(0))
            {
                Hide();
            }
        }
    }
}
