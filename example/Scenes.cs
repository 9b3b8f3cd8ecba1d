/*
 * The scene builders: each creates the objects and field values that scene would hold, as Unity
 * would load them from the scene file. Scenes are registered in build order.
 */
using System;
using UnityEngine;

namespace LanlaRia.Example
{
	public static class Scenes
	{
		public static void Register ()
		{
			UnityHost.RegisterScene ("Main Menu", MainMenu);
		}

		/// <summary>
		/// A UI object under parent with a control of type T, shown or hidden.
		/// </summary>
		public static T Control<T> (string name, Component parent = null, bool shown = true) where T : dfControl
		{
			GameObject go = new GameObject (name);
			if (parent) go.transform.parent = parent.transform;
			T control = go.AddComponent<T> ();
			control.IsEnabled = control.IsVisible = shown;
			return control;
		}

		/// <summary>
		/// A popup of type T on its own hidden control, holding a dfButton for each name.
		/// </summary>
		public static T PopUp<T> (string name, params string[] buttons) where T : MonoBehaviour
		{
			dfControl self = Control<dfPanel> (name, null, false);
			foreach (string button in buttons) Control<dfButton> (button, self);
			return self.gameObject.AddComponent<T> ();
		}

		static void MainMenu ()
		{
			DXGameManager manager = DXGameManager.instance;
			DXSoundManager sound = DXSoundManager.instance;
			sound.buttonClickClip = UnityHost.Clip ("ButtonClick", 0.2f);
			sound.purchasedClip = UnityHost.Clip ("Purchased");

			TestHomeScreen home = PopUp<TestHomeScreen> ("HomeMenu", "play", "store", "sound", "heroes", "about");
			home.GetComponent<dfControl> ().IsEnabled = home.GetComponent<dfControl> ().IsVisible = true;
			home.blackBackground = Control<dfSprite> ("BlackBackground", null, false);
			home.homeScreenMusic = UnityHost.Clip ("HomeMusic", 60f);

			PopUp<GameWorldPopUp> ("GameWorldPopUp", "world1", "world2", "world3", "world4", "close");
		}
	}
}
