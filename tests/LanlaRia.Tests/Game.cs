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
		public static void Boot ()
		{
			Fresh ();
			Program.Boot (null);
		}

		public static void Fresh ()
		{
			string folder = Path.Combine (Path.GetTempPath (), "LanlaRia.Tests", Guid.NewGuid ().ToString ("N"));
			UnityHost.Reset (folder);
			DXSoundManager.IsCreated = false;
			EventManager.RemoveAllListeners ();
		}

		public static void Click (string name)
		{
			Assert.True (dfHost.Click (dfHost.Find (name)), name + " takes no click");
			UnityHost.Run (30);
		}

		public static bool Showing (string name)
		{
			dfControl control = GameObject.Find (name).GetComponent<dfControl> ();
			return control.IsVisible && control.IsEnabled;
		}
	}
}
