/*
 * Stand-in for the Unity engine's built-in components: Animator, AudioSource, Renderer,
 * SpriteRenderer, Camera, ParticleSystem, GUITexture, GUIText, the immediate-mode GUI and Gizmos.
 * They keep the state the game reads back; nothing is drawn or heard.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AnimatorCullingMode
	{
		AlwaysAnimate = 0,
		BasedOnRenderers = 1
	}

	public struct AnimatorStateInfo
	{
		internal int hash;

		public int nameHash { get { return hash; } }

		public bool IsName (string name)
		{
			return Animator.StringToHash (name) == hash || Animator.StringToHash ("Base Layer." + name) == hash;
		}
	}

	/// <summary>
	/// No controllers exist: Play sets the current state, parameters are stored and read back.
	/// Transitions a controller would make come from the host.
	/// </summary>
	public class Animator : Behaviour
	{
		static uint[] table;
		static readonly Dictionary<int, string> shortNames = new Dictionary<int, string> ();
		internal readonly Dictionary<string, object> parameters = new Dictionary<string, object> ();
		internal int state;

		public float speed { get; set; } = 1f;
		public AnimatorCullingMode cullingMode { get; set; }

		/// <summary>
		/// The signed CRC-32 of the name.
		/// </summary>
		public static int StringToHash (string name)
		{
			if (table == null) {
				table = new uint[256];
				for (uint i = 0; i < 256; i++) {
					uint c = i;
					for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					table[i] = c;
				}
			}
			uint crc = 0xFFFFFFFFu;
			foreach (byte b in System.Text.Encoding.UTF8.GetBytes (name)) crc = table[(crc ^ b) & 0xFF] ^ (crc >> 8);
			int hash = unchecked((int)(crc ^ 0xFFFFFFFFu));
			if (!name.StartsWith ("Base Layer.")) shortNames[hash] = name;
			return hash;
		}

		public void Play (string stateName) { state = StringToHash ("Base Layer." + stateName); }

		// A short name's hash plays the state of that name, as its full path.
		public void Play (int stateNameHash)
		{
			string name;
			state = shortNames.TryGetValue (stateNameHash, out name) ? StringToHash ("Base Layer." + name) : stateNameHash;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo (int layerIndex) { return new AnimatorStateInfo { hash = state }; }
		public bool IsInTransition (int layerIndex) { return false; }

		public void SetBool (string name, bool value) { parameters[name] = value; }
		public void SetFloat (string name, float value) { parameters[name] = value; }
		public void SetInteger (string name, int value) { parameters[name] = value; }

		public bool GetBool (string name)
		{
			object v;
			return parameters.TryGetValue (name, out v) && v is bool && (bool)v;
		}
	}

	/// <summary>
	/// Plays from Play until Stop or Pause, or until a one-shot clip's length has passed.
	/// </summary>
	public class AudioSource : Behaviour
	{
		bool playing;
		float startedAt;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public int priority { get; set; } = 128;
		public bool playOnAwake { get; set; } = true;
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;

		public bool isPlaying
		{
			get { return playing && clip != null && (loop || Time.unscaledTime - startedAt < clip.length); }
		}

		public void Play ()
		{
			playing = clip != null;
			startedAt = Time.unscaledTime;
		}

		public void Stop () { playing = false; }
		public void Pause () { playing = false; }
	}

	public class Material : Object
	{
		public Color color { get; set; } = Color.white;
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public int sortingLayerID { get; set; }
		public Material material { get; set; } = new Material ();

		/// <summary>
		/// True while enabled and active and inside a view box around the main camera.
		/// </summary>
		public bool isVisible
		{
			get
			{
				if (!enabled || !gameObject.activeInHierarchy) return false;
				Camera cam = Camera.main;
				if (cam == null) return true;
				Vector3 d = transform.position - cam.transform.position;
				return Math.Abs (d.x) <= Camera.ViewHalfWidth && Math.Abs (d.y) <= Camera.ViewHalfHeight;
			}
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Color color { get; set; } = Color.white;
		public Sprite sprite { get; set; }
	}

	public class ParticleSystemRenderer : Renderer
	{
		public float lengthScale { get; set; } = 2f;
	}

	public class Camera : Behaviour
	{
		internal const float ViewHalfWidth = 12f, ViewHalfHeight = 8f;

		public float fieldOfView { get; set; } = 60f;

		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.FindGameObjectsWithTag ("MainCamera")) {
					Camera c = go.GetComponent<Camera> ();
					if (c && c.enabled) return c;
				}
				return null;
			}
		}
	}

	/// <summary>
	/// Plays for its duration (or until stopped, when it loops).
	/// </summary>
	public class ParticleSystem : Component
	{
		bool playing;
		float startedAt;
		internal float duration = 1f;
		internal bool loop;

		internal bool isPlaying { get { return playing && (loop || Time.time - startedAt < duration); } }

		public void Play (bool withChildren = true)
		{
			playing = true;
			startedAt = Time.time;
		}

		public void Stop (bool withChildren = true) { playing = false; }

		public void Simulate (float t, bool withChildren = true, bool restart = true)
		{
			playing = true;
			startedAt = Time.time - t;
		}
	}

	public class GUITexture : Behaviour
	{
		public Color color { get; set; } = new Color (0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset { get; set; }
	}

	public class GUIText : Behaviour
	{
		public string text { get; set; } = "";
		public Material material { get; set; } = new Material ();
	}

	public sealed class GUILayoutOption
	{
	}

	// Nothing is drawn.
	public static class GUI
	{
		public static void Box (Rect position, string text) { }
		public static void Label (Rect position, string text) { }
	}

	public static class GUILayout
	{
		public static void BeginHorizontal (params GUILayoutOption[] options) { }
		public static void EndHorizontal () { }
		public static void Box (string text, params GUILayoutOption[] options) { }
		public static void Label (string text, params GUILayoutOption[] options) { }
		public static bool Button (string text, params GUILayoutOption[] options) { return false; }
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawLine (Vector3 from, Vector3 to) { }
		public static void DrawSphere (Vector3 center, float radius) { }
	}
}
