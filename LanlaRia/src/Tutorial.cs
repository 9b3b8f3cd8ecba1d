/*
 * Covers the screen with a GUITexture until the first touch, then fades it out, activates the
 * DF-GUI controls in guiObjects, enables mLoader and destroys its own object. The fade enumerator
 * is stepped by hand once per LateUpdate rather than run with StartCoroutine.
 */
using UnityEngine;
using System.Collections;

public class Tutorial : MonoBehaviour {

	public float duration = 1.0f;
	public dfControl[] guiObjects;
	public LevelMissionLoader mLoader;
	private IEnumerator trans;
	private bool isPaused = false;

	private IEnumerator Start () {
		yield return new WaitForEndOfFrame ();
		
		guiTexture.pixelInset = new Rect (-(float)Screen.width / 2, -(float)Screen.height / 2, Screen.width, Screen.height);
	}
	
	// Update is called once per frame
	void LateUpdate () {
		if (trans == null) {
			if(Input.touchCount > 0){
				trans = FadeOut ();
			}
		}
		if (trans != null) {
			if (trans.MoveNext () == false) {
				trans = null;
				Destroy(gameObject);
			}
		}
	}
	
	IEnumerator FadeOut()
	{
		float t = 0.0f;
		while (guiTexture.color.a > 0.0f) 
		{
			Color c = guiTexture.color;
			// Example: with duration 2 and t 0.5, alpha is 0.75; once t reaches duration Lerp
			// clamps alpha to 0, so the loop ends on the next check.
			c.a = Mathf.Lerp (1, 0, t / duration);
			guiTexture.color = c;
			t += Time.deltaTime;
			yield return null;
		}
		
		foreach(dfControl dflist in guiObjects)
		{
			dflist.SetControlActive(true);
		}
		
		mLoader.enabled = true;
		yield return 0;
	}
	
	private void Update()
	{
		if (isPaused) 
		{
			isPaused = false;
			DXGameManager.instance.Resume();	
		}
	}

	private void OnApplicationPause(bool paused) 
	{
		// A pause is only recorded outside scene 0; Update then calls Resume once on the first
		// frame after the game returns.
		if (paused && Application.loadedLevel > 0) 
		{
			isPaused = paused;
		}
	}
	
}
