/*
 * Host-side controls of the Unity engine stand-in, used only by the example and the tests, never by
 * the game: step frames, register scenes and prefabs, set input and screen, set the data folder, and
 * read what the game asked of the platform (quit, URLs opened, errors logged).
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo ("LanlaRia")]

namespace UnityEngine
{
	public static class UnityHost
	{
		public const float FrameTime = 1f / 60f;

		/// <summary>
		/// Destroys every object and forgets scenes, assets, input and time; the data folder is read
		/// again from the given path (null keeps the current one).
		/// </summary>
		public static void Reset (string dataFolder = null)
		{
			Runtime.Reset ();
			Resources.assets.Clear ();
			Input.current = new Touch[0];
			Input.EndFrame ();
			Application.quit = false;
			Application.urls.Clear ();
			Application.platform = RuntimePlatform.Android;
			Screen.width = 800;
			Screen.height = 480;
			if (dataFolder != null) Application.folder = dataFolder;
			PlayerPrefs.Load ();
		}

		public static void Step (float dt = FrameTime) { Runtime.Step (dt); }

		public static void Run (int frames, float dt = FrameTime)
		{
			for (int i = 0; i < frames; i++) Runtime.Step (dt);
		}

		/// <summary>
		/// Scenes are numbered in the order they are registered, as in Unity's build settings.
		/// </summary>
		public static void RegisterScene (string name, Action build) { Runtime.AddScene (name, build); }

		public static void LoadScene (string name) { Runtime.LoadNow (Runtime.SceneIndex (name)); }

		/// <summary>
		/// Objects made inside build wake once it returns, with their fields set, as a loaded scene's.
		/// </summary>
		public static void Build (Action build) { Runtime.Build (build); }

		/// <summary>
		/// Objects made inside build are assets (prefabs): they stay dormant and unseen until
		/// instantiated.
		/// </summary>
		public static GameObject BuildPrefab (string path, Func<GameObject> build)
		{
			bool was = Runtime.BuildingAsset;
			Runtime.BuildingAsset = true;
			try {
				GameObject prefab = build ();
				if (path != null) Resources.assets[path] = prefab;
				return prefab;
			}
			finally {
				Runtime.BuildingAsset = was;
			}
		}

		public static AudioClip Clip (string name, float length = 1f) { return new AudioClip { name = name, length = length }; }

		public static void PressKey (KeyCode key) { Input.down.Add (key); }
		public static void ReleaseKey (KeyCode key) { Input.up.Add (key); }
		public static void ReleaseMouseButton (int button) { Input.mouseUp.Add (button); }
		public static void SetTouches (params Touch[] touches) { Input.current = touches; }

		public static void SetScreen (int width, int height)
		{
			Screen.width = width;
			Screen.height = height;
		}

		public static void SetPlatform (RuntimePlatform platform) { Application.platform = platform; }

		public static bool QuitCalled { get { return Application.quit; } }
		public static IList<string> OpenedUrls { get { return Application.urls.AsReadOnly (); } }
		public static IList<string> Errors { get { return Runtime.Errors.AsReadOnly (); } }

		public static void SendToAll (string message, object value = null) { Runtime.SendToAll (message, value); }
	}
}

namespace UnityEngine.SocialPlatforms
{
	// The game imports this namespace and uses nothing from it.
	internal static class Namespace
	{
	}
}
