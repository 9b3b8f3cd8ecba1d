/*
 * Shared DF-GUI enums for anchoring, clipping, layout, drag and drop, gestures, markup, input,
 * pivots, tweens and text. Three of them are [Flags] and combine with bitwise OR; the rest are
 * plain values numbered from 0 in declaration order.
 */
using System;

[Flags]
public enum dfAnchorStyle
{
	Top = 1,
	Bottom = 2,
	Left = 4,
	Right = 8,
	/// <summary>
	/// All is 15, the OR of the four edges (1|2|4|8). The centre and proportional bits start at 64,
	/// which leaves 16 and 32 unassigned.
	/// </summary>
	All = 15,
	CenterHorizontal = 64,
	CenterVertical = 128,
	Proportional = 256,
	/// <summary>
	/// None is 0, so HasFlag(None) is always true and masking with None always gives 0; test it
	/// with == instead.
	/// </summary>
	None = 0
}

public enum dfClippingMethod
{
	Software,
	Shader
}

public enum dfControlOrientation
{
	Horizontal,
	Vertical
}

public enum dfDragDropState
{
	None,
	Dragging,
	Dropped,
	Denied,
	Cancelled,
	CancelledNoTarget
}

public enum dfFillDirection
{
	Horizontal,
	Vertical
}

public enum dfGestureState
{
	None,
	Possible,
	Began,
	Changed,
	Ended,
	Cancelled,
	Failed
}

public enum dfIntersectionType
{
	None,
	Inside,
	Intersecting
}

public enum dfMarkupDisplayType
{
	inline,
	block,
	listItem,
	inlineBlock,
	table,
	inlineTable,
	tableRowGroup,
	tableHeaderGroup,
	tableFooterGroup,
	tableRow,
	tableColumnGroup,
	tableColumn,
	tableCell,
	tableCaption,
	none,
	inherit
}

public enum dfMarkupTextAlign
{
	Left,
	Right,
	Center,
	Justify
}

public enum dfMarkupTextDecoration
{
	None,
	Underline,
	Overline,
	LineThrough
}

public enum dfMarkupTokenType
{
	Invalid,
	Text,
	Whitespace,
	Newline,
	StartTag,
	EndTag
}

public enum dfMarkupVerticalAlign
{
	Baseline,
	Top,
	Middle,
	Bottom,
	None
}

public enum dfMobileKeyboardTrigger
{
	Manual,
	ShowOnFocus,
	ShowOnClick
}

[Flags]
public enum dfMouseButtons
{
	None = 0,
	Left = 1,
	Right = 2,
	Middle = 4
}

public enum dfPivotPoint
{
	TopLeft,
	TopCenter,
	TopRight,
	MiddleLeft,
	MiddleCenter,
	MiddleRight,
	BottomLeft,
	BottomCenter,
	BottomRight
}

public enum dfPlayDirection
{
	Forward,
	Reverse
}

public enum dfProgressFillMode
{
	Stretch,
	Fill
}

[Flags]
public enum dfSpriteFlip
{
	None = 0,
	/// <summary>
	/// FlipHorizontal | FlipVertical gives 3, both flips at once.
	/// </summary>
	FlipHorizontal = 1,
	FlipVertical = 2
}

public enum dfTextScaleMode
{
	None,
	ControlSize,
	ScreenResolution
}

public enum dfTweenLoopType
{
	Once,
	Loop,
	PingPong
}

public enum dfTweenState
{
	Stopped,
	Paused,
	Playing,
	Started
}

public enum dfVerticalAlignment
{
	Top,
	Middle,
	Bottom
}
