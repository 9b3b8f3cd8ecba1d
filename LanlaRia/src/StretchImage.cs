/*
 * Stretches the required GUITexture to cover the whole screen, centred, once at Start.
 */
using UnityEngine;

[RequireComponent(typeof(GUITexture))]
public class StretchImage : MonoBehaviour {
	
	void Start () {
		guiTexture.pixelInset = new Rect (-Screen.width / 2, -Screen.height / 2, Screen.width, Screen.height);
	}
}
