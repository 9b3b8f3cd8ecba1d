/*
 * Stand-in for the Unity engine's object model: Object (fake null once destroyed), GameObject,
 * Component, Behaviour, MonoBehaviour and Transform, with the members the game calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int lastId;
		readonly int id = ++lastId;
		string objectName = "";
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public int GetInstanceID () { return id; }

		static bool IsNull (Object o) { return ReferenceEquals (o, null) || o.destroyed; }

		public static implicit operator bool (Object o) { return !IsNull (o); }

		public static bool operator == (Object a, Object b)
		{
			if (IsNull (a) || IsNull (b)) return IsNull (a) && IsNull (b);
			return ReferenceEquals (a, b);
		}

		public static bool operator != (Object a, Object b) { return !(a == b); }

		public override bool Equals (object o) { return o is Object ? this == (Object)o : o == null && IsNull (this); }
		public override int GetHashCode () { return id; }
		public override string ToString () { return name; }

		/// <summary>
		/// Destruction happens at the end of the frame, or once t seconds of scaled time have passed.
		/// </summary>
		public static void Destroy (Object obj, float t = 0) { Runtime.Destroy (obj, t); }
		public static void DestroyImmediate (Object obj) { Runtime.DestroyNow (obj); }

		public static void DontDestroyOnLoad (Object target)
		{
			GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
			if (go) go.transform.root.gameObject.keep = true;
		}

		public static Object FindObjectOfType (Type type)
		{
			foreach (Object o in Runtime.FindAll (type)) return o;
			return null;
		}

		public static T FindObjectOfType<T> () where T : Object { return (T)FindObjectOfType (typeof(T)); }

		public static T[] FindObjectsOfType<T> () where T : Object
		{
			List<T> all = new List<T> ();
			foreach (Object o in Runtime.FindAll (typeof(T))) all.Add ((T)o);
			return all.ToArray ();
		}

		public static Object Instantiate (Object original) { return Runtime.Clone (original); }

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation)
		{
			Object clone = Runtime.Clone (original);
			Transform t = clone is GameObject ? ((GameObject)clone).transform : ((Component)clone).transform;
			t.position = position;
			t.rotation = rotation;
			return clone;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component> ();
		internal bool keep, asset;
		bool activeSelfValue = true;
		int layerValue;

		public GameObject () : this ("New Game Object") { }

		public GameObject (string name)
		{
			this.name = name;
			tag = "Untagged";
			asset = Runtime.BuildingAsset;
			components.Add (new Transform { gameObject = this });
			Runtime.Register (this);
		}

		public string tag { get; set; }

		public int layer
		{
			get { return layerValue; }
			set
			{
				if (value < 0 || value > 31) throw new ArgumentException ("A game object can only be in one layer. The layer needs to be in the range [0...31]");
				layerValue = value;
			}
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return activeSelfValue; } }

		public bool activeInHierarchy
		{
			get { return activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive (bool value)
		{
			if (activeSelfValue == value) return;
			bool was = activeInHierarchy;
			activeSelfValue = value;
			if (was != activeInHierarchy) Runtime.ActiveChanged (this, !was);
		}

		public T AddComponent<T> () where T : Component { return (T)AddComponent (typeof(T)); }

		public Component AddComponent (Type type)
		{
			Component c = (Component)Activator.CreateInstance (type);
			if (c is MonoBehaviour) Runtime.Serialize (c);
			c.gameObject = this;
			components.Add (c);
			Runtime.Added (c);
			return c;
		}

		public T GetComponent<T> () { return (T)(object)GetComponent (typeof(T)); }

		public Component GetComponent (Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType (c) && !c.destroyed) return c;
			return null;
		}

		public T[] GetComponents<T> ()
		{
			List<T> found = new List<T> ();
			foreach (Component c in components)
				if (c is T && !c.destroyed) found.Add ((T)(object)c);
			return found.ToArray ();
		}

		/// <summary>
		/// Depth first over this object and its children; only active objects are searched.
		/// </summary>
		public T GetComponentInChildren<T> ()
		{
			T[] all = GetComponentsInChildren<T> ();
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T> ()
		{
			List<T> found = new List<T> ();
			Collect (transform, found);
			return found.ToArray ();
		}

		static void Collect<T> (Transform t, List<T> found)
		{
			if (!t.gameObject.activeInHierarchy) return;
			found.AddRange (t.gameObject.GetComponents<T> ());
			foreach (Transform child in t.children) Collect (child, found);
		}

		/// <summary>
		/// Only a whole name is compared in this stub, so a path such as "Parent/Child" matches no
		/// object unless one is named that way, unlike Unity, which walks a slash-separated path
		/// through the hierarchy.
		/// </summary>
		public static GameObject Find (string name)
		{
			foreach (GameObject go in Runtime.Live ())
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}

		public static GameObject FindWithTag (string tag)
		{
			GameObject[] all = FindGameObjectsWithTag (tag);
			return all.Length > 0 ? all[0] : null;
		}

		/// <summary>
		/// A tag that no object carries, even one the project never defines, gives an empty array
		/// in this stub, unlike Unity, which throws a UnityException for a tag that is not defined.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag (string tag)
		{
			List<GameObject> found = new List<GameObject> ();
			foreach (GameObject go in Runtime.Live ())
				if (go.tag == tag && go.activeInHierarchy) found.Add (go);
			return found.ToArray ();
		}

		/// <summary>
		/// Calls every method of that name on this object's behaviours, as an animation event or a
		/// message from the host would.
		/// </summary>
		public void SendMessage (string methodName, object value = null)
		{
			foreach (Component c in components.ToArray ())
				if (c is MonoBehaviour && !c.destroyed) Runtime.Call ((MonoBehaviour)c, methodName, value);
		}

		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D> (); } }
		public Collider2D collider2D { get { return GetComponent<Collider2D> (); } }
		public Renderer renderer { get { return GetComponent<Renderer> (); } }
		public AudioSource audio { get { return GetComponent<AudioSource> (); } }
		public Camera camera { get { return GetComponent<Camera> (); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture> (); } }
		public GUIText guiText { get { return GetComponent<GUIText> (); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem> (); } }
	}

	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject { get { return owner; } internal set { owner = value; } }
		public Transform transform { get { return owner.transform; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }

		public T GetComponent<T> () { return owner.GetComponent<T> (); }
		public T[] GetComponents<T> () { return owner.GetComponents<T> (); }
		public T GetComponentInChildren<T> () { return owner.GetComponentInChildren<T> (); }
		public T[] GetComponentsInChildren<T> () { return owner.GetComponentsInChildren<T> (); }

		public Rigidbody2D rigidbody2D { get { return owner.rigidbody2D; } }
		public Collider2D collider2D { get { return owner.collider2D; } }
		public Renderer renderer { get { return owner.renderer; } }
		public AudioSource audio { get { return owner.audio; } }
		public Camera camera { get { return owner.camera; } }
		public GUITexture guiTexture { get { return owner.guiTexture; } }
		public GUIText guiText { get { return owner.guiText; } }
		public ParticleSystem particleSystem { get { return owner.particleSystem; } }
	}

	public class Behaviour : Component
	{
		bool enabledValue = true;

		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if (enabledValue == value) return;
				enabledValue = value;
				Runtime.EnabledChanged (this);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, onEnableSent;

		public void Invoke (string methodName, float time) { Runtime.AddInvoke (this, methodName, time, -1); }

		public void InvokeRepeating (string methodName, float time, float repeatRate)
		{
			Runtime.AddInvoke (this, methodName, time, repeatRate);
		}

		public void CancelInvoke (string methodName) { Runtime.CancelInvoke (this, methodName); }

		public Coroutine StartCoroutine (IEnumerator routine) { return Runtime.StartCoroutine (this, routine, null); }

		public Coroutine StartCoroutine (string methodName, object value = null)
		{
			return Runtime.StartCoroutine (this, (IEnumerator)Runtime.Call (this, methodName, value), methodName);
		}

		public void StopCoroutine (string methodName) { Runtime.StopCoroutines (this, methodName); }
	}

	public class Transform : Component, IEnumerable
	{
		Transform parentValue;
		internal readonly List<Transform> children = new List<Transform> ();
		Vector3 localPositionValue;
		Quaternion localRotationValue = Quaternion.identity;
		Vector3 localScaleValue = Vector3.one;

		public Vector3 localPosition { get { return localPositionValue; } set { localPositionValue = value; } }
		public Quaternion localRotation { get { return localRotationValue; } set { localRotationValue = value; } }
		public Vector3 localScale { get { return localScaleValue; } set { localScaleValue = value; } }

		internal Vector3 lossyScale
		{
			get { return parentValue == null ? localScaleValue : Vector3.Scale (parentValue.lossyScale, localScaleValue); }
		}

		public Vector3 position
		{
			get { return parentValue == null ? localPositionValue : parentValue.TransformPoint (localPositionValue); }
			set { localPositionValue = parentValue == null ? value : parentValue.InverseTransformPoint (value); }
		}

		public Quaternion rotation
		{
			get { return parentValue == null ? localRotationValue : parentValue.rotation * localRotationValue; }
			set { localRotationValue = parentValue == null ? value : parentValue.rotation.Inverse () * value; }
		}

		internal Vector3 TransformPoint (Vector3 p) { return position + rotation * Vector3.Scale (lossyScale, p); }

		internal Vector3 InverseTransformPoint (Vector3 p)
		{
			Vector3 s = lossyScale, v = rotation.Inverse () * (p - position);
			return new Vector3 (s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
		}

		/// <summary>
		/// Setting the parent keeps the world position, rotation and (as far as it can) scale.
		/// </summary>
		public Transform parent
		{
			get { return parentValue; }
			set
			{
				if (value == this) return;
				bool wasActive = gameObject.activeInHierarchy;
				Vector3 pos = position;
				Quaternion rot = rotation;
				Vector3 scale = lossyScale;
				if (parentValue != null) parentValue.children.Remove (this);
				parentValue = value;
				if (value != null) value.children.Add (this);
				position = pos;
				rotation = rot;
				Vector3 ps = value == null ? Vector3.one : value.lossyScale;
				localScaleValue = new Vector3 (ps.x == 0 ? scale.x : scale.x / ps.x, ps.y == 0 ? scale.y : scale.y / ps.y, ps.z == 0 ? scale.z : scale.z / ps.z);
				if (wasActive != gameObject.activeInHierarchy) Runtime.ActiveChanged (gameObject, !wasActive);
			}
		}

		internal Transform root { get { return parentValue == null ? this : parentValue.root; } }

		public int childCount { get { return children.Count; } }
		/// <summary>
		/// An index out of range throws the list's ArgumentOutOfRangeException in this stub, unlike
		/// Unity, which throws a UnityException saying the child is out of bounds.
		/// </summary>
		public Transform GetChild (int index) { return children[index]; }
		public IEnumerator GetEnumerator () { return children.ToArray ().GetEnumerator (); }

		public Vector3 right
		{
			get { return rotation * Vector3.right; }
			set { rotation = Quaternion.FromToRotation (Vector3.right, value); }
		}
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformDirection (Vector3 direction) { return rotation * direction; }
		public Vector3 TransformDirection (float x, float y, float z) { return TransformDirection (new Vector3 (x, y, z)); }

		/// <summary>
		/// Moves along the object's own axes, as Unity's default Space.Self does.
		/// </summary>
		public void Translate (Vector3 translation) { position = position + TransformDirection (translation); }
	}
}
