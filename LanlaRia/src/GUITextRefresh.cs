/*
 * When the application resumes from a pause, it finds every enabled and visible dfButton and
 * dfLabel under this object and disables and re-enables each one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class GUITextRefresh : MonoBehaviour {

    IEnumerable<dfLabel> allActiveLabels;
    IEnumerable<dfButton> allActiveButtons;

    void OnApplicationPause(bool paused)
    {
        if(!paused)
        {
            // GetComponentsInChildren runs now, but Where is lazy, so the enabled and visible
            // filter is applied when each foreach below enumerates it.
            allActiveLabels = GetComponentsInChildren<dfLabel>().Where(t => t.IsEnabled && t.IsVisible);
            allActiveButtons = GetComponentsInChildren<dfButton>().Where(t => t.IsEnabled && t.IsVisible);

            if(allActiveButtons != null)
            {
                foreach (var btn in allActiveButtons)
                {
                    btn.Disable();
                    btn.Enable();
                }
            }

            if(allActiveLabels != null)
            {
                foreach (var lbl in allActiveLabels)
                {
                    lbl.Disable();
                    lbl.Enable();

                }
            }
        }
    }
}
