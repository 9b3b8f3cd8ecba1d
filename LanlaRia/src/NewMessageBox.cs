/*
 * A message box found through a lazily resolved static instance. It shows text with optional yes
 * and no callbacks. Show plays the show tween, activates the control and stores the callbacks.
 * Clicking a child control whose name matches a button name runs that callback, and any child
 * click then clears both callbacks and plays the hide tween. When the hide tween completes, the
 * control is deactivated.
 */
using UnityEngine;

public class NewMessageBox : MonoBehaviour
{
    private static NewMessageBox msgBox;

    public static NewMessageBox instance
    {
        get
        {
            // Unity's bool check on the object is false once it is destroyed, so the box is looked
            // up again whenever the stored one no longer exists.
            if (!msgBox)
            {
                msgBox = FindObjectOfType<NewMessageBox>();
            }
            return msgBox;
        }
    }

    private Callback yCallback;
    private Callback nCallback;

    public bool IsShowing { get; private set; }

    private dfControl self;
    public dfLabel msgLabel;
    public dfTweenVector3 ShowTween;
    public dfTweenVector3 HideTween;

    public string YesButtonName = "Yes";
    public string NoButtonName = "No";

    void Start()
    {
        self = GetComponent<dfControl>();
        if (!self || !ShowTween || !HideTween || !msgLabel) { gameObject.SetActive(false); }
        ShowTween.TweenCompleted += OnTweenCompleted;
        HideTween.TweenCompleted += OnTweenCompleted;
        self.Click += OnControlClicked;
    }

    void OnControlClicked(dfControl control, dfMouseEventArgs mouseEvent)
    {
        dfControl source = mouseEvent.Source;
        // Clicks on the box's own background are ignored. Any child click closes the box,
        // including one that matches neither button name, in which case no callback runs.
        if (source != self)
        {
            IsShowing = false;
            if (source.name == YesButtonName && yCallback != null)
                yCallback();
            else if (source.name == NoButtonName && nCallback != null)
                nCallback();

            // Both callbacks are cleared after each close, so a stored callback runs at most once
            // per Show.
            yCallback = nCallback = null;

            HideTween.Play();
        }
    }

    void OnTweenCompleted(dfTweenPlayableBase sender)
    {
        // Both tweens share this handler, but only the hide tween's completion deactivates the
        // control.
        if (sender == HideTween)
        {
            self.SetControlActive(false);
        }
    }

    void OnDisable()
    {
        if (ShowTween) ShowTween.TweenCompleted -= OnTweenCompleted;
        if (HideTween) HideTween.TweenCompleted -= OnTweenCompleted;
        if (self) self.Click -= OnControlClicked;
    }

    public void Show(object msg, Callback YesCallback = null,Callback NoCallback = null)
    {
        IsShowing = true;
        ShowTween.Play();
        self.SetControlActive(true);
        msgLabel.Text = msg.ToString();
        yCallback = YesCallback; nCallback = NoCallback;
    }
}
