/// <summary>
/// Event handler signatures for DF-GUI controls, each tagged with a dfEventCategory naming its
/// group. Most take the sending dfControl first, followed by that event's argument object.
/// </summary>
[dfEventCategory( "Child Controls" )]
public delegate void ChildControlEventHandler( dfControl container, dfControl child );

[dfEventCategory( "General" )]
public delegate void ControlCallbackHandler( dfControl control );

[dfEventCategory( "Mouse Input" )]
public delegate void ControlMultiTouchEventHandler( dfControl control, dfTouchEventArgs touchData );

[dfEventCategory( "Drag and Drop" )]
public delegate void DragEventHandler( dfControl control, dfDragEventArgs dragEvent );

[dfEventCategory( "Focus" )]
public delegate void FocusEventHandler( dfControl control, dfFocusEventArgs args );

[dfEventCategory( "Keyboard Input" )]
public delegate void KeyPressHandler( dfControl control, dfKeyEventArgs keyEvent );

[dfEventCategory( "Mouse Input" )]
public delegate void MouseEventHandler( dfControl control, dfMouseEventArgs mouseEvent );

/// <summary>
/// The generic property handlers let one signature serve any property type. This one passes the
/// control, while the value-changed variant passes a plain object sender.
/// </summary>
[dfEventCategory( "Properties" )]
public delegate void PropertyChangedEventHandler<T>( dfControl control, T value );

[dfEventCategory( "Animation Events" )]
public delegate void TweenNotification( dfTweenPlayableBase sender );

[dfEventCategory( "Properties" )]
public delegate void ValueChangedEventHandler<T>( object sender, T value );

/// <summary>
/// Constrained to dfGestureBase types, so each handler receives its own concrete gesture type.
/// </summary>
public delegate void dfGestureEventHandler<T>( T gesture ) where T : dfGestureBase;
