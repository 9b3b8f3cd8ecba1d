using System;
using System.IO;
using LanlaRia.Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

namespace LanlaRia.Tests
{
	/// <summary>
	/// Starts the game as the example does, in a fresh data folder, with the statics a new process
	/// would have.
	/// </summary>
	static class Game
	{
		static string folder;

		public static void Boot ()
		{
			Fresh ();
			Program.Boot (null);
		}

		public static void Fresh ()
		{
			folder = Path.Combine (Path.GetTempPath (), "LanlaRia.Tests", Guid.NewGuid ().ToString ("N"));
			Restart (false);
		}

		/// <summary>
		/// A new process on the same data folder.
		/// </summary>
		public static void Restart (bool boot = true)
		{
			UnityHost.Reset (folder);
			DXSoundManager.IsCreated = false;
			LanlaRia.ItemManager._instance = null;
			EventManager.RemoveAllListeners ();
			dfHost.SetJoystick ("MoveStick", Vector2.zero);
			if (boot) Program.Boot (null);
		}

		public static void Click (string name) { Click (dfHost.Find (name)); }

		public static void Click (dfControl control)
		{
			Assert.True (dfHost.Click (control), control + " takes no click");
			UnityHost.Run (30);
		}

		public static T Find<T> (string name) where T : Component
		{
			return GameObject.Find (name).GetComponent<T> ();
		}

		public static bool Showing (string name)
		{
			dfControl control = Find<dfControl> (name);
			return control.IsVisible && control.IsEnabled;
		}

		/// <summary>
		/// "Level 1(1)" loaded from the start, its first frames run.
		/// </summary>
		public static PlayerStatus Level ()
		{
			Boot ();
			UnityHost.LoadScene ("Level 1(1)");
			UnityHost.Run (2);
			return Player;
		}

		/// <summary>
		/// Switches the object off and on again, as hiding and showing its panel does.
		/// </summary>
		public static void OffAndOn (string name)
		{
			GameObject go = GameObject.Find (name);
			go.SetActive (false);
			go.SetActive (true);
		}

		public static PlayerStatus Player { get { return UnityEngine.Object.FindObjectOfType<PlayerStatus> (); } }

		/// <summary>
		/// A larva on the enemy layer that stays where it is put.
		/// </summary>
		public static Larval Enemy (float x, float y, int hp = 100)
		{
			Larval larva = null;
			UnityHost.Build (() => {
				GameObject go = Scenes.Object ("Larva", null, x, y, Layers.Enemy);
				Scenes.Box (go, 1, 1);
				go.AddComponent<Animator> ();
				go.AddComponent<SpriteRenderer> ();
				larva = go.AddComponent<Larval> ();
				larva.TotalHP = hp;
				larva.jumpHeight = 0;
				larva.InitCurve ();
			});
			UnityHost.Step ();
			return larva;
		}

		public static int Coins
		{
			get { return DXGameManager.instance.AllCoins; }
			set { DXGameManager.instance.AllCoins = value; }
		}

		public static bool Playing (string clip)
		{
			foreach (AudioSource a in DXSoundManager.instance.GetComponentsInChildren<AudioSource> ())
				if (a.isPlaying && a.clip.name == clip) return true;
			return false;
		}

		public static AudioSource Music { get { return DXSoundManager.instance.GetComponentsInChildren<AudioSource> ()[0]; } }
	}

	/// <summary>
	/// A hit of a given damage, blockable or not.
	/// </summary>
	class Hit : IDamager
	{
		readonly int damage;

		public Hit (int damage, bool blockable = false)
		{
			this.damage = damage;
			IsBlockable = blockable;
		}

		public bool IsBlockable { get; private set; }
		public int GetDamage () { return damage; }
	}
}
