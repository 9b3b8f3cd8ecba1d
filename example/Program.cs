/*
 * The start: does Unity's part for the game. It registers the scene builders, loads "Main Menu",
 * steps frames and reads typed commands from standard input (see README.md).
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace LanlaRia.Example
{
	public static class Program
	{
		/// <summary>
		/// Settle is the number of frames run after each input, so its effects play out before the
		/// state is printed.
		/// </summary>
		const int Settle = 30;

		public static int Main (string[] args)
		{
			Boot (args.Length > 0 ? args[0] : null);
			Console.WriteLine ("LanlaRia is at \"" + Application.loadedLevelName + "\". Type help for the commands.");
			// These counters mark how many host errors and opened URLs have already been printed,
			// so each new one is printed exactly once.
			int errors = 0, urls = 0;
			string line;
			// The loop ends when the game quits or standard input closes.
			while (!UnityHost.QuitCalled && (line = Console.ReadLine ()) != null) {
				string reply = Run (line.Trim ());
				if (reply != null) Console.WriteLine (reply);
				for (; errors < UnityHost.Errors.Count; errors++) Console.WriteLine ("error: " + UnityHost.Errors[errors]);
				for (; urls < UnityHost.OpenedUrls.Count; urls++) Console.WriteLine ("opened " + UnityHost.OpenedUrls[urls]);
			}
			// When input ends without a quit, Quit is still called so the game's shutdown runs.
			if (!UnityHost.QuitCalled) Application.Quit ();
			Console.WriteLine ("The game quit.");
			return 0;
		}

		/// <summary>
		/// Unity's part at launch: the scenes in build order, the first one loaded, its first frames.
		/// </summary>
		public static void Boot (string dataFolder)
		{
			UnityHost.Reset (dataFolder);
			Scenes.Register ();
			UnityHost.LoadScene ("Main Menu");
			UnityHost.Run (Settle);
		}

		/// <summary>
		/// Runs one command and returns what to print.
		/// </summary>
		public static string Run (string command)
		{
			string[] words = command.Split (new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) return null;
			// arg is everything after the first space, so "click save me" gives "save me" with its
			// inner space kept.
			string arg = words.Length > 1 ? command.Substring (command.IndexOf (' ') + 1).Trim () : "";
			switch (words[0]) {
			case "click":
			case "press":
			case "release":
				dfControl control = Find (words);
				if (!control) return "no control named \"" + arg + "\"";
				// A control that is hidden or disabled makes the host call return false, and no
				// frames are run.
				bool done = words[0] == "click" ? dfHost.Click (control) : words[0] == "press" ? dfHost.Press (control) : dfHost.Release (control);
				if (!done) return "\"" + arg + "\" is hidden or disabled";
				UnityHost.Run (Settle);
				return State ();
			case "set":
				float value;
				// Only a one-word slider name is accepted. The empty first element lets Find treat
				// words[1] as the name.
				dfSlider slider = words.Length == 3 ? Find (new[] { "", words[1] }) as dfSlider : null;
				// The invariant culture makes "0.5" parse the same way on any system locale.
				if (!slider || !float.TryParse (words[2], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value))
					return "set takes a slider's name and a value";
				// The value is set between a press and a release, in the way a drag would set it.
				if (!dfHost.Press (slider)) return "\"" + words[1] + "\" is hidden or disabled";
				slider.Value = value;
				dfHost.Release (slider);
				UnityHost.Run (Settle);
				return State ();
			case "stick":
				float x, y;
				if (words.Length != 3 || !float.TryParse (words[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out x)
					|| !float.TryParse (words[2], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out y))
					return "stick takes two numbers";
				dfHost.SetJoystick ("MoveStick", new Vector2 (x, y));
				UnityHost.Run (Settle);
				return State ();
			case "send":
				GameObject target = words.Length == 3 ? GameObject.Find (words[1]) : null;
				if (!target) return "send takes an active object's name and a message";
				target.SendMessage (words[2]);
				UnityHost.Run (Settle);
				return State ();
			case "pause":
			case "resume":
				// This broadcasts OnApplicationPause with true for pause and false for resume.
				UnityHost.SendToAll ("OnApplicationPause", words[0] == "pause");
				UnityHost.Run (Settle);
				return State ();
			case "key":
				KeyCode key;
				if (!Enum.TryParse (arg, true, out key)) return "no key named \"" + arg + "\"";
				// The key is held for exactly one frame before it is released.
				UnityHost.PressKey (key);
				UnityHost.Step ();
				UnityHost.ReleaseKey (key);
				UnityHost.Run (Settle);
				return State ();
			case "frames":
				int n;
				if (!int.TryParse (arg, out n)) return "frames takes a number";
				UnityHost.Run (n);
				return State ();
			case "state":
				return State ();
			case "help":
				return "click NAME [N] | press NAME [N] | release NAME [N] | set SLIDER VALUE | stick X Y | send OBJECT MESSAGE | key NAME | pause | resume | frames N | state | quit";
			case "quit":
				Application.Quit ();
				return null;
			default:
				return "unknown command; type help";
			}
		}

		/// <summary>
		/// The control named by the command's words: the first one of that name that takes input, or
		/// with a number N after the name, the Nth.
		/// </summary>
		static dfControl Find (string[] words)
		{
			int n;
			// With fewer than 3 words, or with no number at the end, every word after the command
			// forms the name. So "click Yes 2" asks for the second "Yes", while "click save me"
			// asks for "save me".
			if (words.Length < 3 || !int.TryParse (words[words.Length - 1], out n)) return dfHost.Find (string.Join (" ", words, 1, words.Length - 1));
			string name = string.Join (" ", words, 1, words.Length - 2);
			foreach (dfControl c in UnityEngine.Object.FindObjectsOfType<dfControl> ())
				if (c.name == name && dfHost.Receives (c) && --n == 0) return c;
			return null;
		}

		public static string State ()
		{
			List<string> shown = new List<string> ();
			foreach (MonoBehaviour popUp in UnityEngine.Object.FindObjectsOfType<MonoBehaviour> ()) {
				// Only popup components count, and only while their control is both visible and
				// enabled.
				if (!(popUp is GamePopUp || popUp is PopUP.PopUpBaseClass || popUp is PopUP.MenuPopUp)) continue;
				dfControl self = popUp.GetComponent<dfControl> ();
				if (self && self.IsVisible && self.IsEnabled) shown.Add (popUp.name);
			}
			string state = "scene: " + Application.loadedLevelName
				+ "\ncoins: " + (int)DXGameManager.instance.AllCoins
				+ "\npopups showing: " + (shown.Count > 0 ? string.Join (", ", shown) : "none");
			// FindObjectOfType sees only active objects, so the player line is left out until a
			// hero is active.
			PlayerStatus player = UnityEngine.Object.FindObjectOfType<PlayerStatus> ();
			if (player) state += "\nplayer HP: " + player.GetHP () + ", lives: " + player.GetLives () + ", at " + player.transform.position;
			return state;
		}
	}
}
