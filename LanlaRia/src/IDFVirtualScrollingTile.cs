/*
 * A reused scroll tile that stores its virtual item index, receives its backing list item and
 * exposes its dfPanel.
 */
using UnityEngine;

public interface IDFVirtualScrollingTile
{
	
	int VirtualScrollItemIndex { get; set; }
	
	void OnScrollPanelItemVirtualize( object backingListItem );
	
	dfPanel GetDfPanel();
	
}
