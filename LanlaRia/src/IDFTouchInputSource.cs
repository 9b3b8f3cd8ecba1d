/*
 * A touch source that is polled with Update and then read by count, as a full list or by index.
 */
using System.Collections.Generic;

public interface IDFTouchInputSource
{
	
	int TouchCount { get; }
	
	IList<dfTouchInfo> Touches { get; }
	
	void Update();
	
	dfTouchInfo GetTouch( int index );
	
}
