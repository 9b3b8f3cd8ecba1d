/*
 * Shows a sprite and a text message on a panel that fades in and out, and hides the panel's
 * dfControl once the fade-out tween completes. Start finds the two dfTweenFloat components on the
 * same GameObject and deactivates the object if the sprite, the label or the tweens are missing.
 * Show restarts both tweens, sets the sprite and text, and activates the control. The completion
 * handler is attached in Start and OnEnable and detached in OnDisable.
 */
using UnityEngine;

public class MissionItemPanel : MonoBehaviour
{
    public dfSprite itemSprite;

    public dfLabel itemLabel;

    private dfTweenFloat FadeIn;

    private dfTweenFloat FadeOut;

	void Start () 
    {
        if(itemSprite == null || itemLabel == null)
        {
            gameObject.SetActive(false);
        }

        //Fadein & Fadeout
        dfTweenFloat[] tweens = GetComponents<dfTweenFloat>();
        if(tweens != null && tweens.Length > 0)
        {
            foreach (var item in tweens)
            {
                // Only the tween named "fadein", in any letter case, becomes FadeIn; every other
                // tween becomes FadeOut, so with several others the last one found wins.
                if (item.TweenName.ToLower() == "fadein")
                    FadeIn = item;
                else
                    FadeOut = item;
            }
        }
        else
        {
            gameObject.SetActive(false);
        }

        if(FadeOut)
            FadeOut.TweenCompleted += OnFullHidden;
	}

    void OnFullHidden(dfTweenPlayableBase sender)
    {
        // Runs when FadeOut completes and deactivates the panel's control; the next Show activates
        // it again.
        GetComponent<dfControl>().SetControlActive(false);
    }

    public void Show(string spriteName, string msg)
    {
        // Both tweens are stopped before they are played, so a Show that arrives during an earlier
        // fade starts them again.
        FadeIn.Stop();
        FadeOut.Stop();

        FadeIn.Play();        
        FadeOut.Play();


        itemSprite.SpriteName = spriteName;
        itemLabel.Text = msg;

        GetComponent<dfControl>().SetControlActive(true);
    }

    /// <summary>
    /// Start subscribes first; a panel enabled again subscribes again.
    /// </summary>
    void OnEnable()
    {
        if(FadeOut)
            FadeOut.TweenCompleted += OnFullHidden;
    }

    void OnDisable()
    {
        if(FadeOut)
            FadeOut.TweenCompleted -= OnFullHidden;
    }

}
