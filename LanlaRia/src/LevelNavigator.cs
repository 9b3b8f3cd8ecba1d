/*
 * Loads a scene in the background and holds it back until the start button is clicked; the click
 * activates the scene and destroys this object. The button's IsEnabled is set false at Start, and
 * SetControlActive turns it off while loading and back on once loading reaches the hold point.
 * RequestLoadLevelAsync must run before any click, since the click handler uses the pending
 * operation.
 */
using UnityEngine;
using System.Collections;

public class LevelNavigator : MonoBehaviour {

	public dfButton StartButton;

	private AsyncOperation aOp;

	IEnumerator LoadAsync (int lvl = 1) {

		StartButton.SetControlActive (false);

		aOp = Application.LoadLevelAsync (lvl);
		
		aOp.allowSceneActivation = false; //Will stay at 0.9 until activates
		
		while (aOp.progress < 0.9f) {
			
			yield return null;
		}

		StartButton.SetControlActive (true);

	}

	IEnumerator LoadAsync (string lvlName) {
		
		StartButton.SetControlActive (false);
		
		aOp = Application.LoadLevelAsync (lvlName);
		
		aOp.allowSceneActivation = false; //Will stay at 0.9 until activates
		
		while (aOp.progress < 0.9f) {
			
			yield return null;
		}
		
		StartButton.SetControlActive (true);
		
	}

	public void RequestLoadLevelAsync (int lvl = 1) {
		StartCoroutine (LoadAsync (lvl));
	}

	public void RequestLoadLevelAsync (string lvlName) {
		StartCoroutine (LoadAsync (lvlName));
	}


	// Use this for initialization
	void Start () {

		if (!StartButton)
			StartButton = FindObjectOfType <dfButton> ();

		StartButton.IsEnabled = false;
		StartButton.Click += OnStartButtonClicked;
	}

	void OnStartButtonClicked (dfControl control, dfMouseEventArgs mouseEvent) {

		// Releasing activation lets the held-back load finish and switch scenes.
		aOp.allowSceneActivation = true;

		Destroy (gameObject);
	}

	void OnDisable () {

		if (StartButton)
			StartButton.Click -= OnStartButtonClicked;

	}

}
