/*
 * Gives every renderer on this object and its children the same sorting layer ID once, at Start.
 * Because of ExecuteInEditMode, this also happens in the editor. If a listed renderer has been
 * destroyed, the list is rebuilt and that pass stops.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[ExecuteInEditMode]
[AddComponentMenu("LanlaRia/SortRenderLayer")]
public class SortAllRenderersLayer : MonoBehaviour {
    private ArrayList allRenderers;                      //腳本中的所有render
    /// <summary>
    /// Assigned directly as sortingLayerID, so it must be a sorting layer's ID and not its position
    /// in the list.
    /// </summary>
    public int layerIndex;

    void Start ()
    {
        allRenderers = new ArrayList();
        ReInitializeArray();
        SortLayer();
	}

    void ReInitializeArray()
    {
        allRenderers.Clear();
        if (renderer)
        {
            allRenderers.Add(renderer);
        }
        // GetComponentsInChildren includes this object's own renderer, so that renderer appears
        // twice. Setting the same ID twice has no further effect.
        Renderer[] multiRenderers = GetComponentsInChildren<Renderer>();
        if (multiRenderers != null && multiRenderers.Length > 0)
        {
            allRenderers.AddRange(multiRenderers);
        }
    }

    void SortLayer()
    {
        if (allRenderers != null && allRenderers.Count > 0)
        {
            for (int i = 0; i < allRenderers.Count; i++)
            {
                Renderer r = allRenderers[i] as Renderer;
                if (!r)
                {
                    // Meeting a destroyed renderer refreshes the list and returns, so renderers
                    // later in the list keep their old layer in this pass.
                    ReInitializeArray();
                    return;
                }
                r.sortingLayerID = layerIndex;
            }
        }
    }
}
