/*
 * Forces the sorting layer ID onto this object's renderer, or onto its particle system's renderer
 * when IsParticle is set, and onto its direct children's renderers. This runs in Start and again
 * every Update, and ExecuteInEditMode makes it run in the editor too, so the scene view shows the
 * same draw order.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Sort3DLayers : MonoBehaviour {

    public int layer = 11;
    public bool IsParticle = true;

	// Use this for initialization
	void Start ()
    {
        if (IsParticle)
        {
            particleSystem.renderer.sortingLayerID = layer;
        }
        else
        {
            renderer.sortingLayerID = layer;
        }

        if (transform.childCount > 0)
        {
            // Only direct children are visited; grandchildren keep their own sorting layer.
            for (int i = 0; i < transform.childCount; i++)
            {
                Renderer rend = null;
                rend = transform.GetChild(i).GetComponent<Renderer>();
                if (rend)
                {
                    rend.sortingLayerID = layer;
                }
            }
        }
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (IsParticle)
        {
            particleSystem.renderer.sortingLayerID = layer;
        }
        else
        {
            renderer.sortingLayerID = layer;
        }

        if (transform.childCount > 0)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                Renderer rend = null;
                rend = transform.GetChild(i).GetComponent<Renderer>();
                if (rend)
                {
                    rend.sortingLayerID = layer;
                }
            }
        }
	}
}
