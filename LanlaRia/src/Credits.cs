/*
 * Scrolls a credits panel upward one unit per frame until its vertical scroll position equals
 * endY, and holds while the mouse is down on the panel. Update steps the ScrollUp enumerator by
 * hand. At endY the panel jumps back to the top and a new enumerator restarts the loop. A disabled
 * home button is then activated, tweened in and wired to load the main menu through the loading
 * screen.
 */
using UnityEngine;
using System.Collections;

public class Credits : MonoBehaviour {
    dfScrollPanel scroll;
    IEnumerator ScrollingTrans;
    public dfControl homeButton;
    public int endY = -1;
    public AudioClip music;
    bool mouseDown = false;
    
	// Use this for initialization
	void Start () {
        if (music)
            DXSoundManager.instance.PlayMusic (music);

        scroll = GetComponent<dfScrollPanel>();
        scroll.MouseDown += scrollPanel_MouseDown;
        scroll.MouseUp += scrollPanel_MouseUp;
        scroll.ScrollPosition = Vector2.zero;
        ScrollingTrans = ScrollUp();
    }

    void scrollPanel_MouseUp (dfControl control, dfMouseEventArgs mouseEvent) {
        mouseDown = false;
    }

    void scrollPanel_MouseDown (dfControl control, dfMouseEventArgs mouseEvent) {
        mouseDown = true;
    }

    void OnDisable() {
        scroll.MouseDown -= scrollPanel_MouseDown;
        scroll.MouseUp -= scrollPanel_MouseUp;
    }

    void Update () {
        if(ScrollingTrans != null)
            ScrollingTrans.MoveNext();
    }

    IEnumerator ScrollUp() {
        float y = 0f;

        // y is the position read before the last +1 step, so the loop ends on the frame after the
        // panel reaches endY. While the mouse is held, y is not updated. The test is exact
        // equality.
        while(y != endY) {  
            if (!mouseDown) {
                y = scroll.ScrollPosition.y;
                scroll.ScrollPosition = new Vector2(0, y + 1);
            }
            yield return null;
        }

        scroll.ScrollPosition = Vector2.zero;
        // Update steps the new enumerator from the next frame. This one runs on through the button
        // setup and then finishes.
        ScrollingTrans = ScrollUp();        

        // Only a disabled home button is activated and subscribed.
        if (homeButton && !homeButton.IsEnabled) {
            homeButton.SetControlActive(true);
            homeButton.GetComponent<dfTweenFloat>().Play();
            homeButton.Click += homeButton_Click;
        }
    }

    void homeButton_Click (dfControl control, dfMouseEventArgs mouseEvent) {
        // Unsubscribing first lets the level load be requested only once.
        homeButton.Click -= homeButton_Click;
        LoaderScript.LevelToLoad = "Main Menu";
        Application.LoadLevel("LoadingScreen");
    }
}
