/*
 * Stand-in for DF-GUI (Daikon Forge GUI), the game's UI plugin, and its dfTouchJoystick example
 * script: controls as MonoBehaviours whose child controls are the dfControls of their children,
 * mouse events that bubble from the control pressed up through its ancestors, and tweens that move a
 * member over unscaled time. Nothing is drawn. dfHost is the host's side: it presses, releases and
 * clicks controls and sets the joysticks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

[AttributeUsage (AttributeTargets.All)]
public class dfEventCategoryAttribute : Attribute
{
	public dfEventCategoryAttribute (string category) { }
}

public class dfControlEventArgs
{
	public dfControl Source { get; internal set; }
}

public class dfMouseEventArgs : dfControlEventArgs
{
	public dfMouseEventArgs (dfControl source) { Source = source; }
}

public class dfTouchEventArgs : dfMouseEventArgs
{
	public dfTouchEventArgs (dfControl source) : base (source) { }
}

public class dfDragEventArgs : dfControlEventArgs
{
}

public class dfFocusEventArgs : dfControlEventArgs
{
}

public class dfKeyEventArgs : dfControlEventArgs
{
}

public abstract class dfGestureBase : MonoBehaviour
{
}

public class dfRenderData
{
}

public class dfTouchInfo
{
}

public class dfList<T> : IEnumerable<T>
{
	readonly List<T> items = new List<T> ();

	public int Count { get { return items.Count; } }
	public T this[int index] { get { return items[index]; } set { items[index] = value; } }

	public void Add (T item) { items.Add (item); }
	public bool Remove (T item) { return items.Remove (item); }
	public bool Contains (T item) { return items.Contains (item); }
	public void Clear () { items.Clear (); }

	public IEnumerator<T> GetEnumerator () { return items.GetEnumerator (); }
	IEnumerator IEnumerable.GetEnumerator () { return items.GetEnumerator (); }
}

public class dfControl : MonoBehaviour
{
	bool isEnabled = true;

	public event MouseEventHandler Click, MouseDown, MouseUp;
	public event PropertyChangedEventHandler<bool> IsEnabledChanged;

	public bool IsVisible { get; set; } = true;
	public float Opacity { get; set; } = 1f;
	public Color32 Color { get; set; } = new Color32 (255, 255, 255, 255);
	public int ZOrder { get; set; }
	public bool ContainsMouse { get; internal set; }

	public bool IsEnabled
	{
		get { return isEnabled; }
		set
		{
			if (isEnabled == value) return;
			isEnabled = value;
			if (IsEnabledChanged != null) IsEnabledChanged (this, value);
		}
	}

	public dfControl Parent { get { return transform.parent ? transform.parent.GetComponent<dfControl> () : null; } }

	/// <summary>
	/// The dfControls of the children, in ZOrder.
	/// </summary>
	public dfList<dfControl> Controls
	{
		get
		{
			List<dfControl> found = new List<dfControl> ();
			for (int i = 0; i < transform.childCount; i++) {
				dfControl c = transform.GetChild (i).GetComponent<dfControl> ();
				if (c) found.Add (c);
			}
			dfList<dfControl> list = new dfList<dfControl> ();
			foreach (dfControl c in found.OrderBy (c => c.ZOrder)) list.Add (c);
			return list;
		}
	}

	public void Show () { IsVisible = true; }
	public void Enable () { IsEnabled = true; }
	public void Disable () { IsEnabled = false; }

	/// <summary>
	/// True when this control and every ancestor control is active, enabled and visible.
	/// </summary>
	internal bool Receives
	{
		get
		{
			for (dfControl c = this; c; c = c.Parent)
				if (!c.enabled || !c.gameObject.activeInHierarchy || !c.IsEnabled || !c.IsVisible) return false;
			return true;
		}
	}

	internal enum Kind { Down, Up, Click }

	// The control pressed first, then each ancestor control; Source stays the control pressed.
	internal static void Bubble (dfControl source, Kind kind)
	{
		dfMouseEventArgs args = new dfMouseEventArgs (source);
		for (dfControl c = source; c; c = c.Parent) {
			MouseEventHandler handler = kind == Kind.Down ? c.MouseDown : kind == Kind.Up ? c.MouseUp : c.Click;
			if (handler != null) handler (c, args);
		}
	}
}

public class dfInteractiveBase : dfControl
{
	public string BackgroundSprite { get; set; }
}

public class dfButton : dfInteractiveBase
{
	public string PressedSprite { get; set; }
}

public class dfLabel : dfControl
{
	public string Text { get; set; } = "";
}

public class dfSprite : dfControl
{
	public string SpriteName { get; set; }
}

public class dfPanel : dfControl
{
}

public class dfScrollPanel : dfControl
{
	public Vector2 ScrollPosition { get; set; }
}

public class dfSlider : dfControl
{
	float value;

	public event PropertyChangedEventHandler<float> ValueChanged;

	public float Value
	{
		get { return value; }
		set
		{
			if (this.value == value) return;
			this.value = value;
			if (ValueChanged != null) ValueChanged (this, value);
		}
	}
}

/// <summary>
/// Value is kept between MinValue and MaxValue.
/// </summary>
public class dfProgressBar : dfControl
{
	float value, minValue, maxValue = 1f;

	public float MinValue { get { return minValue; } set { minValue = value; Value = this.value; } }
	public float MaxValue { get { return maxValue; } set { maxValue = value; Value = this.value; } }
	public float Value { get { return value; } set { this.value = Mathf.Clamp (value, minValue, maxValue); } }
}

public class dfTouchJoystick : MonoBehaviour
{
	internal static readonly Dictionary<string, Vector2> positions = new Dictionary<string, Vector2> ();

	public static Vector2 GetJoystickPosition (string joystickID)
	{
		Vector2 p;
		return positions.TryGetValue (joystickID, out p) ? p : Vector2.zero;
	}
}

/// <summary>
/// A component and the name of one of its fields or properties.
/// </summary>
public class dfComponentMemberInfo
{
	public Component Component;
	public string MemberName;

	public bool IsValid { get { return Component && Member != null; } }

	MemberInfo Member
	{
		get
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			Type t = Component.GetType ();
			return (MemberInfo)t.GetProperty (MemberName, flags) ?? t.GetField (MemberName, flags);
		}
	}

	internal void Set (object value)
	{
		if (!IsValid) return;
		MemberInfo m = Member;
		if (m is PropertyInfo) ((PropertyInfo)m).SetValue (Component, value);
		else ((FieldInfo)m).SetValue (Component, value);
	}
}

public abstract class dfTweenPlayableBase : MonoBehaviour
{
	public string TweenName { get; set; } = "";
}

public abstract class dfTweenComponentBase : dfTweenPlayableBase
{
	protected float elapsed;

	public event TweenNotification TweenCompleted;

	public dfComponentMemberInfo Target { get; set; }
	public float Length { get; set; } = 1f;
	public bool IsPlaying { get; private set; }

	public void Play ()
	{
		IsPlaying = true;
		elapsed = 0;
		Apply (0);
	}

	public void Stop () { IsPlaying = false; }

	/// <summary>
	/// Runs on unscaled time, so a tween finishes while the game is paused.
	/// </summary>
	void Update ()
	{
		if (!IsPlaying) return;
		elapsed += Time.unscaledDeltaTime;
		Apply (Length <= 0 ? 1f : Mathf.Clamp (elapsed / Length, 0, 1));
		if (elapsed < Length) return;
		IsPlaying = false;
		if (TweenCompleted != null) TweenCompleted (this);
	}

	protected abstract void Apply (float t);
}

public abstract class dfTweenComponent<T> : dfTweenComponentBase
{
	public T StartValue { get; set; }
	public T EndValue { get; set; }

	protected override void Apply (float t)
	{
		if (Target != null) Target.Set (Lerp (StartValue, EndValue, t));
	}

	protected abstract T Lerp (T a, T b, float t);
}

public class dfTweenVector3 : dfTweenComponent<Vector3>
{
	protected override Vector3 Lerp (Vector3 a, Vector3 b, float t) { return Vector3.Lerp (a, b, t); }
}

public class dfTweenFloat : dfTweenComponent<float>
{
	protected override float Lerp (float a, float b, float t) { return Mathf.Lerp (a, b, t); }
}

/// <summary>
/// The host's side of DF-GUI: a user pressing, releasing and clicking controls, and holding the
/// touch joysticks. A control that is inactive, disabled or hidden (or under such a control) gets
/// nothing.
/// </summary>
public static class dfHost
{
	public static bool Receives (dfControl control) { return control && control.Receives; }

	public static bool Press (dfControl control)
	{
		if (!control || !control.Receives) return false;
		control.ContainsMouse = true;
		dfControl.Bubble (control, dfControl.Kind.Down);
		return true;
	}

	public static bool Release (dfControl control)
	{
		if (!control) return false;
		control.ContainsMouse = false;
		dfControl.Bubble (control, dfControl.Kind.Up);
		return true;
	}

	public static bool Click (dfControl control)
	{
		if (!Press (control)) return false;
		Release (control);
		if (control && control.Receives) dfControl.Bubble (control, dfControl.Kind.Click);
		return true;
	}

	/// <summary>
	/// The first control of that name that would receive a click, else the first of that name.
	/// </summary>
	public static dfControl Find (string name)
	{
		dfControl first = null;
		foreach (dfControl c in UnityEngine.Object.FindObjectsOfType<dfControl> ()) {
			if (c.name != name) continue;
			if (c.Receives) return c;
			if (!first) first = c;
		}
		return first;
	}

	public static void SetJoystick (string joystickID, Vector2 position) { dfTouchJoystick.positions[joystickID] = position; }
}
