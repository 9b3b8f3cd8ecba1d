/*
 * End-of-game popup. Showing it stops any fireworks and all audio, then plays the completion clip.
 * The Continue button loads the Credits scene and any other button opens the stored address.
 */
using UnityEngine;

public class FinalPopUp : GamePopUp {

    public AudioClip completeClip;
    public string url = "http://games.example/finale/result.aspx";
    protected override void AfterStart()
    {
        base.AfterStart();
    }

    protected override void OnPopUpButtonClicked(dfControl source)
    {
        if (source.name == "Continue")
        {
            Application.LoadLevel("Credits");
        }
        else
        {
            Application.OpenURL(url);
        }
    }

    public override void Show(GamePopUp caller, bool replace = true)
    {
        var dx = DXSoundManager.instance;
        var fw = FindObjectOfType<FireWork>();
        if (fw)
        {
            fw.Stop();
        }
        dx.StopAudios(true);
        dx.PlaySound(completeClip, priority: DXSoundManager.AudioPriority.Effect);
        base.Show(caller, replace);
    }
    /// <summary>
    /// On Android outside the Main Menu scene the back button cancels quitting; the base handler is
    /// not called.
    /// </summary>
    protected override void OnBackButtonPress()
    {
        if (Application.platform == RuntimePlatform.Android && Application.loadedLevelName != "Main Menu")
            Application.CancelQuit();
    }
}
