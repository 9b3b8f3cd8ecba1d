/*
 * Stand-in for the Unity engine's services: Time, Application and AsyncOperation, PlayerPrefs (kept in
 * a file of the host's data folder), Resources (the game's Resources folder and the host's assets),
 * Input, Screen, Debug and the attributes the game's scripts carry.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		static float scale = 1f;

		public static float deltaTime { get; private set; }

		public static float timeScale
		{
			get { return scale; }
			set
			{
				if (value < 0 || value > 100) throw new ArgumentException ("Time.timeScale is out of range. Needs to be between 0 and 100.");
				scale = value;
			}
		}

		internal static float time, unscaledTime, unscaledDeltaTime;

		internal static void Advance (float dt)
		{
			unscaledDeltaTime = dt;
			unscaledTime += dt;
			deltaTime = dt * scale;
			time += deltaTime;
		}

		internal static void Reset ()
		{
			scale = 1f;
			deltaTime = time = unscaledTime = unscaledDeltaTime = 0;
		}
	}

	public enum RuntimePlatform
	{
		WindowsEditor = 7,
		Android = 11
	}

	public static class Application
	{
		internal static bool quit;
		internal static readonly List<string> urls = new List<string> ();
		internal static string folder;

		public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.Android;

		/// <summary>
		/// The host's data folder, outside the repository.
		/// </summary>
		public static string dataPath
		{
			get
			{
				// Unity's dataPath is the game's own data folder. Here it is a folder that is
				// created under the user's local application data.
				if (folder == null) folder = Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "LanlaRia");
				Directory.CreateDirectory (folder);
				return folder;
			}
		}

		public static int loadedLevel { get { return Runtime.LoadedLevel; } }
		public static string loadedLevelName { get { return Runtime.LoadedLevelName; } }

		/// <summary>
		/// The load happens at the end of the frame.
		/// </summary>
		public static void LoadLevel (int index) { Runtime.RequestLoad (index); }
		public static void LoadLevel (string name) { Runtime.RequestLoad (Runtime.SceneIndex (name)); }

		public static AsyncOperation LoadLevelAsync (int index)
		{
			AsyncOperation op = new AsyncOperation { level = index };
			Runtime.loading = op;
			return op;
		}

		public static AsyncOperation LoadLevelAsync (string name) { return LoadLevelAsync (Runtime.SceneIndex (name)); }

		public static void OpenURL (string url) { urls.Add (url); }
		public static void Quit ()
		{
			quit = true;
			PlayerPrefs.Save ();
		}
		public static void CancelQuit () { quit = false; }
	}

	/// <summary>
	/// Progress climbs over frames and holds at 0.9 until allowSceneActivation is true; then the scene
	/// loads and the operation is done.
	/// </summary>
	public sealed class AsyncOperation : YieldInstruction
	{
		internal int level;
		internal bool isDone;

		public float progress { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;

		static string FilePath { get { return Path.Combine (Application.dataPath, "PlayerPrefs.json"); } }

		static Dictionary<string, object> Values
		{
			get
			{
				if (values == null) Load ();
				return values;
			}
		}

		internal static void Load ()
		{
			values = new Dictionary<string, object> ();
			if (!File.Exists (FilePath)) return;
			foreach (KeyValuePair<string, string[]> e in JsonSerializer.Deserialize<Dictionary<string, string[]>> (File.ReadAllText (FilePath))) {
				string v = e.Value[1];
				values[e.Key] = e.Value[0] == "int" ? int.Parse (v, CultureInfo.InvariantCulture)
					: e.Value[0] == "float" ? (object)float.Parse (v, CultureInfo.InvariantCulture) : v;
			}
		}

		static T Get<T> (string key, T defaultValue)
		{
			object v;
			return Values.TryGetValue (key, out v) && v is T ? (T)v : defaultValue;
		}

		public static int GetInt (string key, int defaultValue = 0) { return Get (key, defaultValue); }
		public static float GetFloat (string key, float defaultValue = 0) { return Get (key, defaultValue); }
		public static string GetString (string key, string defaultValue = "") { return Get (key, defaultValue); }
		public static void SetInt (string key, int value) { Values[key] = value; }
		public static void SetFloat (string key, float value) { Values[key] = value; }
		public static void SetString (string key, string value) { Values[key] = value; }
		public static void DeleteAll () { Values.Clear (); }

		public static void Save ()
		{
			Dictionary<string, string[]> file = new Dictionary<string, string[]> ();
			foreach (KeyValuePair<string, object> e in Values)
				file[e.Key] = new[] { e.Value is int ? "int" : e.Value is float ? "float" : "string", Convert.ToString (e.Value, CultureInfo.InvariantCulture) };
			File.WriteAllText (FilePath, JsonSerializer.Serialize (file));
		}
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public class Sprite : Object
	{
	}

	public class AudioClip : Object
	{
		internal float length = 1f;
	}

	/// <summary>
	/// Assets the host registered under their path first, then the game's Resources folder beside
	/// the game assembly (a text file is a TextAsset). Art and sound that never shipped are blank
	/// named placeholders.
	/// </summary>
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object> ();

		static string Folder { get { return Path.Combine (AppContext.BaseDirectory, "Resources"); } }

		public static Object Load (string path) { return Load (path, typeof(Object)); }

		public static T Load<T> (string path) where T : Object { return (T)Load (path, typeof(T)); }

		static Object Load (string path, Type type)
		{
			Object asset;
			if (assets.TryGetValue (path, out asset) && type.IsInstanceOfType (asset)) return asset;
			if (type == typeof(AudioClip) || type == typeof(Sprite)) {
				asset = (Object)Activator.CreateInstance (type);
				asset.name = Path.GetFileName (path);
				return assets[path] = asset;
			}
			if (!type.IsAssignableFrom (typeof(TextAsset))) return null;
			string file = Path.Combine (Folder, path);
			if (!File.Exists (file)) {
				string dir = Path.GetDirectoryName (file);
				if (!Directory.Exists (dir)) return null;
				string[] found = Directory.GetFiles (dir, Path.GetFileName (path) + ".*");
				if (found.Length == 0) return null;
				file = found[0];
			}
			return new TextAsset { name = Path.GetFileName (path), text = File.ReadAllText (file) };
		}

		/// <summary>
		/// Only assets the host registered are searched, and the Resources folder on disk is never
		/// read. Unity loads everything it finds under that path.
		/// </summary>
		public static T[] LoadAll<T> (string path) where T : Object
		{
			List<T> found = new List<T> ();
			foreach (KeyValuePair<string, Object> e in assets)
				if (e.Key.StartsWith (path + "/") && e.Value is T) found.Add ((T)e.Value);
			return found.ToArray ();
		}

		/// <summary>
		/// Does nothing in this stub. Unity frees the assets that are no longer referenced.
		/// </summary>
		public static void UnloadUnusedAssets () { }
	}

	public enum KeyCode
	{
		None = 0,
		Escape = 27
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	/// <summary>
	/// What the host set for this frame: keys pressed or released, mouse buttons released, touches.
	/// </summary>
	public static class Input
	{
		internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode> (), up = new HashSet<KeyCode> ();
		internal static readonly HashSet<int> mouseUp = new HashSet<int> ();
		internal static Touch[] current = new Touch[0];

		public static bool GetKeyDown (KeyCode key) { return down.Contains (key); }
		public static bool GetKeyUp (KeyCode key) { return up.Contains (key); }
		public static bool GetMouseButtonUp (int button) { return mouseUp.Contains (button); }
		public static int touchCount { get { return current.Length; } }
		public static Touch[] touches { get { return (Touch[])current.Clone (); } }

		internal static void EndFrame ()
		{
			down.Clear ();
			up.Clear ();
			mouseUp.Clear ();
			List<Touch> kept = new List<Touch> ();
			foreach (Touch t in current) {
				if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) continue;
				Touch held = t;
				held.phase = TouchPhase.Stationary;
				kept.Add (held);
			}
			current = kept.ToArray ();
		}
	}

	public static class Screen
	{
		/// <summary>
		/// The size is fixed unless the host sets it, whereas Unity reports the real screen or
		/// window size.
		/// </summary>
		public static int width { get; internal set; } = 800;
		public static int height { get; internal set; } = 480;
	}

	public static class Debug
	{
		public static void Log (object message) { Console.Error.WriteLine (message); }
	}

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		/// <summary>
		/// The types are discarded. Adding a component therefore never adds the ones it requires,
		/// unlike Unity, which adds them.
		/// </summary>
		public RequireComponent (Type requiredComponent) { }
		public RequireComponent (Type requiredComponent, Type requiredComponent2) { }
		public RequireComponent (Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { }
	}

	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu (string menuName) { }
	}

	public sealed class ExecuteInEditMode : Attribute
	{
	}

	[AttributeUsage (AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	public sealed class HideInInspector : Attribute
	{
	}

	public sealed class RangeAttribute : Attribute
	{
		public RangeAttribute (float min, float max) { }
	}
}
