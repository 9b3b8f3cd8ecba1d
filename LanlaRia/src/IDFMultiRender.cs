/*
 * Lets a DF-GUI component return a list of several render data sets instead of one.
 */
using UnityEngine;

public interface IDFMultiRender
{
	
	dfList<dfRenderData> RenderMultiple();
	
}
