/*
 * A loading screen that stops all audio, waits one second and loads LevelToLoad asynchronously
 * with activation held back, showing progress up to 0.9. It then shows "Preparing Level", waits
 * two seconds and waits for time scale 1 before allowing activation. Update steps the enumerator
 * by hand and starts it again if it ended while the loaded scene still isn't LevelToLoad.
 */
using UnityEngine;
using System.Collections;

public class LoaderScript : MonoBehaviour {

    public static string LevelToLoad = "Level 1(1)";
    public dfLabel loadingLabel;
    public dfProgressBar progress;

    AsyncOperation op;
    IEnumerator _loadingTrans;

    void Start()
    {
        DXSoundManager.instance.StopAudios(true);
        _loadingTrans = BackgroundLoading();
    }

    IEnumerator BackgroundLoading()
    {
        float t = 0;
        while (t < 1)
        {
            t += Time.deltaTime;
            yield return 0;
        }

        op = Application.LoadLevelAsync(LevelToLoad);
        op.allowSceneActivation = false;
        // While allowSceneActivation is false, async progress stops at 0.9 until activation is
        // allowed, so the loop ends there.
        while (op.progress < 0.9f)
        {
            if (progress)
                progress.Value = op.progress;
            yield return new WaitForEndOfFrame();
        }

        if(progress)
            progress.Value = 1;
        if (loadingLabel)
            loadingLabel.Text = "Preparing Level";

        t = 0;
        while (t < 2)
        {
            t += Time.deltaTime;
            yield return 0;
        }

        // Activation only happens at normal time scale, so it waits until the time scale is 1.
        while (Time.timeScale != 1)
            yield return 0;
        op.allowSceneActivation = true;
    }

    void OnApplicationPause(bool paused)
    {
        if(!paused)
        {
            if(progress.Value == 1 || op.progress >= 0.9f)
            {
                op.allowSceneActivation = true;
                _loadingTrans = null;
            }
        }
    }

    void Update()
    {
        if (_loadingTrans != null)
        {
            if (!_loadingTrans.MoveNext())
                _loadingTrans = null;
        }
        else if (_loadingTrans == null && Application.loadedLevelName != LevelToLoad)
        {
            _loadingTrans = BackgroundLoading();
        }
    }
}
