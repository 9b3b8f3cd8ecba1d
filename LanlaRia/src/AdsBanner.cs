/*
 * Resizes the GUITexture to a centred square sized as a share of the screen width, once the first
 * frame has ended.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(GUITexture))]
public class AdsBanner : MonoBehaviour {

    Rect originalRect;
    float sizeInPercent;
    float sizeInPixel;

    IEnumerator Start()
    {
        originalRect = guiTexture.pixelInset;
        yield return new WaitForEndOfFrame();
       
        RePosition();

    }

    void RePosition()
    {
        // The authored width divided by 8 is a percentage. For example, a width of 80 gives 10%,
        // which is a 64 px square on a 640-wide screen.
        sizeInPercent = originalRect.width / 8f;

        sizeInPixel = (sizeInPercent / 100f) * Screen.width;
        Rect myNewRect = new Rect(-sizeInPixel / 2, -sizeInPixel / 2, sizeInPixel, sizeInPixel);
        guiTexture.pixelInset = myNewRect;
    }
}
