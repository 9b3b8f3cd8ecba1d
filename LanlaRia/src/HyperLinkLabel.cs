/*
 * Opens url when the dfControl on this object is clicked. It subscribes in OnEnable and
 * unsubscribes in OnDisable, where an equal delegate for the same method removes the earlier one,
 * so each enable attaches the handler once.
 */
using UnityEngine;

public class HyperLinkLabel : MonoBehaviour {

    public string url = "http://studio.example/games/credits.html";
    dfControl control;

    void OnEnable()
    {
        if (!control)
            control = GetComponent<dfControl>();
        if(control)
        {
            control.Click += new MouseEventHandler(control_Click);
        }
    }

    void control_Click(dfControl control, dfMouseEventArgs mouseEvent)
    {
        Application.OpenURL(url);
    }

    void OnDisable()
    {
        if(control)
        {
            control.Click -= new MouseEventHandler(control_Click);
        }
    }
}
