/*
 * Edits and saves the SFX and music volumes. SFX is applied on slider mouse-up, with a click sound
 * so the new level can be heard. Music is applied on every value change. Each time the popup
 * becomes enabled, the sliders reload from PlayerPrefs with a default of 0.5. Closing saves both
 * values and resumes a paused game.
 */
using UnityEngine;

public class SoundPopUp : GamePopUp
{

    public dfSlider SFXSlider;
    public dfSlider MusicSlider;

    DXSoundManager soundManager;
    protected override void AfterStart()
    {
        base.AfterStart();
        // Handlers are added here and again in OnEnable, and removed in OnDisable.
        self.IsEnabledChanged += HandleIsEnabledChanged;
        SFXSlider.MouseUp += SFXSlider_MouseUp;
        MusicSlider.ValueChanged += MusicSlider_ValueChanged;
        soundManager = DXSoundManager.instance;
    }

    void SFXSlider_MouseUp(dfControl control, dfMouseEventArgs mouseEvent)
    {
        soundManager.SetSoundsVolume(SFXSlider.Value);
        soundManager.PlayButtonClickSound();
    }

    void MusicSlider_ValueChanged(dfControl control, float value)
    {
        soundManager.SetMusicVolume(MusicSlider.Value);
    }
    
    void HandleIsEnabledChanged(dfControl control, bool value)
    {
        if (value)
        {
            SFXSlider.Value = PlayerPrefs.GetFloat("SFX",0.5f);
            MusicSlider.Value = PlayerPrefs.GetFloat("Music", 0.5f);
        }
    }

    protected override void OnPopUpButtonClicked(dfControl source)
    {
        // Clicks on the popup's own control are ignored.
        if (source != this.self)
        {
            if (source.name == "close")
            {
                soundManager.PlayButtonClickSound();
                PlayerPrefs.SetFloat("SFX",SFXSlider.Value);
                PlayerPrefs.SetFloat("Music", MusicSlider.Value);
                PlayerPrefs.Save();
                
                // Closing resumes the game only when time is stopped, which covers opening this
                // popup from a paused game.
                if (Time.timeScale == 0)
                {
                    DXGameManager.instance.Resume();
                }
                base.OnPopUpButtonClicked(source);
            }
        }
    }
    
    protected override void OnEnable()
    {
        base.OnEnable();
        // self is null until the popup is set up, so subscription waits for AfterStart on first
        // enable.
        if (self)
        {
            self.IsEnabledChanged += HandleIsEnabledChanged;
            SFXSlider.MouseUp += SFXSlider_MouseUp;
            MusicSlider.ValueChanged += MusicSlider_ValueChanged;
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        if (self)
            self.IsEnabledChanged -= HandleIsEnabledChanged;

        if (MusicSlider)
            MusicSlider.ValueChanged -= MusicSlider_ValueChanged;

        if (SFXSlider)
            SFXSlider.MouseUp -= SFXSlider_MouseUp;
    }
}
