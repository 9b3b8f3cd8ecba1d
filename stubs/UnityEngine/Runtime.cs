/*
 * Stand-in for the Unity engine's player loop: messages by name, the frame order, Invoke, coroutines,
 * deferred Destroy, Instantiate and scene loading by registered builders. The host drives it through
 * UnityHost (Host.cs); the game never calls this class.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string name;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator> ();
		internal object wait;
		internal int frame;
		internal float until;
		internal bool done;
	}

	internal static class Runtime
	{
		class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float due, repeat;
		}

		class Scene
		{
			public string name;
			public Action build;
		}

		internal static readonly List<GameObject> objects = new List<GameObject> ();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour> ();
		static readonly List<Invocation> invokes = new List<Invocation> ();
		static readonly List<Coroutine> coroutines = new List<Coroutine> ();
		static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>> ();
		static readonly List<Scene> scenes = new List<Scene> ();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo> ();
		static List<MonoBehaviour> building;
		static int pendingLevel = -1;
		internal static AsyncOperation loading;
		internal static bool BuildingAsset;
		internal static int frameCount;
		internal static int LoadedLevel = -1;
		internal static string LoadedLevelName = "";
		internal static readonly List<string> Errors = new List<string> ();

		internal static void Reset ()
		{
			// Teardown may make objects (a singleton asked for in OnDisable); they go too.
			for (int round = 0; round < 10 && objects.Exists (go => !go.destroyed); round++)
				foreach (GameObject go in objects.ToArray ())
					if (!go.destroyed && go.transform.parent == null) DestroyNow (go);
			objects.Clear ();
			behaviours.Clear ();
			invokes.Clear ();
			coroutines.Clear ();
			doomed.Clear ();
			scenes.Clear ();
			Errors.Clear ();
			pendingLevel = -1;
			loading = null;
			LoadedLevel = -1;
			LoadedLevelName = "";
			Time.Reset ();
			Physics2D.Reset ();
		}

		internal static void Log (Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			Errors.Add (e.ToString ());
			Console.Error.WriteLine (e);
		}

		internal static void Register (GameObject go) { objects.Add (go); }

		internal static IEnumerable<GameObject> Live ()
		{
			foreach (GameObject go in objects.ToArray ())
				if (!go.destroyed && !go.asset) yield return go;
		}

		internal static IEnumerable<Object> FindAll (Type type)
		{
			foreach (GameObject go in Live ()) {
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType (go)) yield return go;
				foreach (Component c in go.components.ToArray ())
					if (!c.destroyed && type.IsInstanceOfType (c)) yield return c;
			}
		}

		// ---------------------------------------------------------------- messages

		static MethodInfo Find (Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo m;
			if (methods.TryGetValue (key, out m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				foreach (MethodInfo candidate in t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (candidate.Name == name && candidate.GetParameters ().Length <= 1 && !candidate.IsGenericMethod) {
						m = candidate;
						if (candidate.GetParameters ().Length == 0) break;
					}
				}
			}
			methods[key] = m;
			return m;
		}

		internal static bool Has (MonoBehaviour mb, string name) { return Find (mb.GetType (), name) != null; }

		/// <summary>
		/// Calls the behaviour's method of that name, private ones included; an exception is logged
		/// and the frame goes on, as in Unity.
		/// </summary>
		internal static object Call (MonoBehaviour mb, string name, object arg = null)
		{
			MethodInfo m = Find (mb.GetType (), name);
			if (m == null) return null;
			try {
				return m.Invoke (mb, m.GetParameters ().Length == 0 ? null : new object[] { arg });
			}
			catch (Exception e) {
				Log (e);
				return null;
			}
		}

		static bool Alive (MonoBehaviour mb) { return !mb.destroyed && !mb.gameObject.destroyed && !mb.gameObject.asset; }

		static bool Running (MonoBehaviour mb) { return Alive (mb) && mb.enabled && mb.gameObject.activeInHierarchy; }

		static void Awake (MonoBehaviour mb)
		{
			mb.awoken = true;
			Call (mb, "Awake");
		}

		static void Enable (MonoBehaviour mb)
		{
			mb.onEnableSent = true;
			Call (mb, "OnEnable");
		}

		static void Disable (MonoBehaviour mb)
		{
			mb.onEnableSent = false;
			Call (mb, "OnDisable");
		}

		static void Wake (MonoBehaviour mb)
		{
			if (!Alive (mb) || !mb.gameObject.activeInHierarchy) return;
			if (!mb.awoken) Awake (mb);
			if (mb.enabled && !mb.onEnableSent && Alive (mb) && mb.gameObject.activeInHierarchy) Enable (mb);
		}

		internal static void Added (Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (c is ParticleSystem && !c.gameObject.asset && c.gameObject.activeInHierarchy) ((ParticleSystem)c).Play ();
			if (mb == null || c.gameObject.asset) return;
			behaviours.Add (mb);
			if (building != null) building.Add (mb);
			else Wake (mb);
		}

		internal static void ActiveChanged (GameObject go, bool active)
		{
			if (go.asset || go.destroyed || building != null) return;
			foreach (Component c in go.components.ToArray ()) {
				if (active && c is ParticleSystem) ((ParticleSystem)c).Play ();
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed) continue;
				if (active) Wake (mb);
				else {
					if (mb.onEnableSent) Disable (mb);
					coroutines.RemoveAll (co => co.owner == mb);
				}
			}
			foreach (Transform child in go.transform.children.ToArray ())
				if (child.gameObject.activeSelf) ActiveChanged (child.gameObject, active);
		}

		internal static void EnabledChanged (Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || !Alive (mb) || building != null || !mb.gameObject.activeInHierarchy) return;
			if (mb.enabled) Wake (mb);
			else if (mb.onEnableSent) Disable (mb);
		}

		// ---------------------------------------------------------------- the frame

		internal static void Step (float dt)
		{
			frameCount++;
			Time.Advance (dt);
			foreach (MonoBehaviour mb in behaviours.ToArray ()) {
				if (mb.started || !mb.awoken || !Running (mb)) continue;
				mb.started = true;
				IEnumerator routine = Call (mb, "Start") as IEnumerator;
				if (routine != null) StartCoroutine (mb, routine, null);
			}
			// Unity runs FixedUpdate and the physics step at a fixed timestep, zero or more times
			// per frame. This stub runs each of them exactly once per frame, using the frame's
			// scaled deltaTime.
			Broadcast ("FixedUpdate");
			if (Time.deltaTime > 0) Physics2D.Step (Time.deltaTime);
			Broadcast ("Update");
			RunInvokes ();
			RunCoroutines (false);
			Broadcast ("LateUpdate");
			Broadcast ("OnGUI");
			RunCoroutines (true);
			foreach (KeyValuePair<Object, float> d in doomed.ToArray ()) {
				if (d.Value <= Time.time) {
					doomed.Remove (d);
					DestroyNow (d.Key);
				}
			}
			behaviours.RemoveAll (mb => mb.destroyed);
			objects.RemoveAll (go => go.destroyed);
			AdvanceLoading ();
			if (pendingLevel >= 0) {
				int level = pendingLevel;
				pendingLevel = -1;
				LoadNow (level);
			}
			Input.EndFrame ();
		}

		static void Broadcast (string message)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray ())
				if (mb.started && Running (mb) && Has (mb, message)) Call (mb, message);
		}

		internal static void SendToAll (string message, object arg)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray ())
				if (mb.awoken && Alive (mb) && mb.gameObject.activeInHierarchy && Has (mb, message)) Call (mb, message, arg);
		}

		// ---------------------------------------------------------------- Invoke

		internal static void AddInvoke (MonoBehaviour mb, string method, float time, float repeat)
		{
			invokes.Add (new Invocation { owner = mb, method = method, due = Time.time + time, repeat = repeat });
		}

		internal static void CancelInvoke (MonoBehaviour mb, string method)
		{
			invokes.RemoveAll (i => i.owner == mb && i.method == method);
		}

		static void RunInvokes ()
		{
			foreach (Invocation i in invokes.ToArray ()) {
				if (!invokes.Contains (i)) continue;
				if (i.owner.destroyed) {
					invokes.Remove (i);
					continue;
				}
				if (i.due > Time.time) continue;
				if (i.repeat < 0) invokes.Remove (i);
				else i.due += Math.Max (i.repeat, Time.deltaTime);
				Call (i.owner, i.method);
			}
		}

		// ---------------------------------------------------------------- coroutines

		internal static Coroutine StartCoroutine (MonoBehaviour mb, IEnumerator routine, string name)
		{
			if (routine == null) return null;
			if (!mb.gameObject.activeInHierarchy) {
				Errors.Add ("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { owner = mb, name = name };
			co.stack.Push (routine);
			coroutines.Add (co);
			Advance (co);
			return co;
		}

		internal static void StopCoroutines (MonoBehaviour mb, string name)
		{
			foreach (Coroutine co in coroutines.ToArray ())
				if (co.owner == mb && co.name == name) {
					co.done = true;
					coroutines.Remove (co);
				}
		}

		static void Advance (Coroutine co)
		{
			while (!co.done) {
				IEnumerator top = co.stack.Peek ();
				bool more;
				try {
					more = top.MoveNext ();
				}
				catch (Exception e) {
					Log (e);
					more = false;
					co.stack.Clear ();
				}
				if (!more) {
					if (co.stack.Count > 0) co.stack.Pop ();
					if (co.stack.Count == 0) {
						co.done = true;
						coroutines.Remove (co);
					}
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator) {
					co.stack.Push ((IEnumerator)y);
					continue;
				}
				co.wait = y;
				co.frame = frameCount;
				if (y is WaitForSeconds) co.until = Time.time + ((WaitForSeconds)y).seconds;
				return;
			}
		}

		static bool Ready (Coroutine co, bool endOfFrame)
		{
			object w = co.wait;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (w is WaitForSeconds) return Time.time >= co.until;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			if (w is Coroutine) return ((Coroutine)w).done;
			return frameCount > co.frame;
		}

		static void RunCoroutines (bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToArray ()) {
				if (co.done) continue;
				if (!Alive (co.owner) || !co.owner.gameObject.activeInHierarchy) {
					co.done = true;
					coroutines.Remove (co);
					continue;
				}
				if (Ready (co, endOfFrame)) Advance (co);
			}
		}

		// ---------------------------------------------------------------- Destroy

		internal static void Destroy (Object obj, float t)
		{
			if (obj) doomed.Add (new KeyValuePair<Object, float> (obj, Time.time + t));
		}

		internal static void DestroyNow (Object obj)
		{
			if (!obj) return;
			GameObject go = obj as GameObject;
			if (go != null) {
				DisableAll (go);
				foreach (Transform child in go.transform.children.ToArray ()) DestroyNow (child.gameObject);
				foreach (Component c in go.components.ToArray ()) Remove (c);
				go.destroyed = true;
				if (go.transform.parent != null) go.transform.parent.children.Remove (go.transform);
				return;
			}
			Component comp = obj as Component;
			if (comp is Transform) {
				Errors.Add ("Can't destroy Transform component of '" + comp.name + "'.");
				return;
			}
			if (comp != null) {
				Remove (comp);
				comp.gameObject.components.Remove (comp);
				return;
			}
			obj.destroyed = true;
		}

		// As Unity: every OnDisable of the object and its children comes before any of them is destroyed.
		static void DisableAll (GameObject go)
		{
			foreach (Component c in go.components.ToArray ()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.destroyed && mb.onEnableSent) Disable (mb);
			}
			foreach (Transform child in go.transform.children.ToArray ()) DisableAll (child.gameObject);
		}

		static void Remove (Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && !mb.destroyed) {
				if (mb.onEnableSent) Disable (mb);
				if (mb.awoken) Call (mb, "OnDestroy");
				coroutines.RemoveAll (co => co.owner == mb);
				invokes.RemoveAll (i => i.owner == mb);
			}
			c.destroyed = true;
		}

		/// <summary>
		/// As Unity's serializer leaves a new script: serialized strings are empty, arrays and lists
		/// are empty, curves and [Serializable] classes are made; object references stay null.
		/// </summary>
		internal static void Serialize (Component c)
		{
			for (Type t = c.GetType (); t != typeof(MonoBehaviour); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsInitOnly || f.IsNotSerialized || (!f.IsPublic && !f.IsDefined (typeof(SerializeField), false)) || f.GetValue (c) != null) continue;
					Type ft = f.FieldType;
					if (ft == typeof(string)) f.SetValue (c, "");
					else if (ft.IsArray) f.SetValue (c, Array.CreateInstance (ft.GetElementType (), 0));
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition () == typeof(List<>)) f.SetValue (c, Activator.CreateInstance (ft));
					else if (ft == typeof(AnimationCurve) || (ft.IsClass && ft.IsSerializable && !typeof(Object).IsAssignableFrom (ft) && ft.GetConstructor (Type.EmptyTypes) != null && !typeof(Delegate).IsAssignableFrom (ft)))
						f.SetValue (c, Activator.CreateInstance (ft));
				}
			}
		}

		// ---------------------------------------------------------------- Instantiate

		/// <summary>
		/// Clones a GameObject with its children and components; references inside the original
		/// hierarchy are pointed at the clone's own parts. The clone wakes like a new object.
		/// </summary>
		internal static Object Clone (Object original)
		{
			if (!original) throw new ArgumentException ("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object> ();
			bool wasBuilding = BuildingAsset;
			BuildingAsset = false;
			try {
				Build (() => {
					CopyTree (source, null, map).name = source.name + "(Clone)";
					foreach (KeyValuePair<Object, Object> pair in map)
						if (pair.Key is Component && !(pair.Key is Transform)) CopyFields (pair.Key, pair.Value, map);
				});
			}
			finally {
				BuildingAsset = wasBuilding;
			}
			return map[original];
		}

		static GameObject CopyTree (GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject (source.name);
			map[source] = copy;
			copy.tag = source.tag;
			copy.layer = source.layer;
			if (!source.activeSelf) copy.SetActive (false);
			Transform st = source.transform, ct = copy.transform;
			map[st] = ct;
			if (parent != null) {
				ct.parent = parent;
				ct.localPosition = st.localPosition;
				ct.localRotation = st.localRotation;
			}
			else {
				ct.position = st.position;
				ct.rotation = st.rotation;
			}
			ct.localScale = st.localScale;
			foreach (Component c in source.components) {
				if (c is Transform || c.destroyed) continue;
				Component cc = (Component)Activator.CreateInstance (c.GetType ());
				cc.gameObject = copy;
				map[c] = cc;
				copy.components.Add (cc);
			}
			foreach (Transform child in st.children) CopyTree (child.gameObject, ct, map);
			foreach (Component cc in copy.components) {
				if (!(cc is Transform)) Added (cc);
			}
			return copy;
		}

		static void CopyFields (Object from, Object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType (); t != null && t != typeof(Object); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					// Every instance field declared below Component and MonoBehaviour is copied,
					// including private, non-serialized and readonly ones. Unity's Instantiate
					// copies only serialized fields and leaves the others at their defaults.
					if (f.DeclaringType == typeof(Component) || f.DeclaringType == typeof(MonoBehaviour)) continue;
					f.SetValue (to, Remap (f.GetValue (from), map));
				}
			}
		}

		/// <summary>
		/// Only Object references, and arrays or generic lists of Objects, are rebuilt here. Any
		/// other array, list or [Serializable] class instance is handed over as the same object, so
		/// the clone shares it with the original. Unity gives the clone its own copies.
		/// </summary>
		static object Remap (object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			Object mapped;
			if (o != null) return map.TryGetValue (o, out mapped) ? mapped : o;
			Array array = value as Array;
			if (array != null && typeof(Object).IsAssignableFrom (array.GetType ().GetElementType ())) {
				Array copy = (Array)array.Clone ();
				for (int i = 0; i < copy.Length; i++) copy.SetValue (Remap (copy.GetValue (i), map), i);
				return copy;
			}
			IList list = value as IList;
			if (list != null && value.GetType ().IsGenericType && typeof(Object).IsAssignableFrom (value.GetType ().GetGenericArguments ()[0])) {
				IList copy = (IList)Activator.CreateInstance (value.GetType ());
				foreach (object item in list) copy.Add (Remap (item, map));
				return copy;
			}
			return value;
		}

		// ---------------------------------------------------------------- scenes

		internal static void AddScene (string name, Action build) { scenes.Add (new Scene { name = name, build = build }); }

		internal static int SceneIndex (string name)
		{
			int index = scenes.FindIndex (s => s.name == name);
			if (index < 0) Errors.Add ("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
			return index;
		}

		internal static void RequestLoad (int index)
		{
			if (index >= 0 && index < scenes.Count) pendingLevel = index;
		}

		internal static void LoadNow (int index)
		{
			if (index < 0 || index >= scenes.Count) return;
			foreach (GameObject go in Live ())
				if (!go.destroyed && go.transform.parent == null && !go.keep) DestroyNow (go);
			foreach (KeyValuePair<Object, float> d in doomed.ToArray ())
				if (!d.Key) doomed.Remove (d);
			LoadedLevel = index;
			LoadedLevelName = scenes[index].name;
			Build (scenes[index].build);
			SendToAll ("OnLevelWasLoaded", index);
		}

		/// <summary>
		/// Objects made by a scene builder wake once the whole scene stands, with their fields set,
		/// as Unity wakes a loaded scene.
		/// </summary>
		internal static void Build (Action build)
		{
			List<MonoBehaviour> outer = building;
			building = new List<MonoBehaviour> ();
			try {
				build ();
			}
			finally {
				List<MonoBehaviour> woken = building;
				building = outer;
				if (outer != null) outer.AddRange (woken);
				else foreach (MonoBehaviour mb in woken) Wake (mb);
			}
		}

		static void AdvanceLoading ()
		{
			AsyncOperation op = loading;
			if (op == null) return;
			// Progress climbs by a fixed 0.3 per frame (0, 0.3, 0.6, 0.9), and the scene loads on
			// the next frame on which activation is allowed. In Unity, progress follows the real
			// load.
			if (op.progress < 0.9f) op.progress = Math.Min (0.9f, op.progress + 0.3f);
			else if (op.allowSceneActivation) {
				loading = null;
				LoadNow (op.level);
				op.progress = 1f;
				op.isDone = true;
			}
		}
	}
}
