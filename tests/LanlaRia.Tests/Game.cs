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

		public static int Coins
		{
			get { return DXGameManager.instance.AllCoins; }
			set { DXGameManager.instance.AllCoins = value; }
		}

		public static AudioSource Music { get { return DXSoundManager.instance.GetComponentsInChildren<AudioSource> ()[0]; } }
	}
}
