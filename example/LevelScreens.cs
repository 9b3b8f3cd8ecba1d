/*
 * The screens a level holds: pause menu with its yes/no box, settings, black banner, mission
 * briefing and progress panel, level complete (or, in "Finale", the final popup), game over, gold
 * shop, the HUD, and the level's exit.
 */
using System;
using UnityEngine;

namespace LanlaRia.Example
{
	public static partial class Scenes
	{
		/// <summary>
		/// A hidden menu panel with its show and hide tweens.
		/// </summary>
		public static dfControl MenuPanel (string name, params string[] buttons)
		{
			dfControl panel = Panel (name, buttons);
			// The tweens are added Maximize first, then Minimize, each lasting 0.15 s. Assign
			// depends on this order.
			foreach (string tween in new[] { "Maximize", "Minimize" }) {
				dfTweenVector3 t = panel.gameObject.AddComponent<dfTweenVector3> ();
				t.TweenName = tween;
				t.Length = 0.15f;
			}
			return panel;
		}

		/// <summary>
		/// Assign takes the first tween as the maximize tween and the second as the minimize tween,
		/// so the panel must come from MenuPanel. A panel with fewer than two tweens throws here.
		/// </summary>
		static void Assign<T> (T popUp, dfControl panel) where T : PopUP.PopUpBaseClass
		{
			dfTweenVector3[] tweens = panel.GetComponents<dfTweenVector3> ();
			popUp.MaximizeTween = tweens[0];
			popUp.MinimizeTween = tweens[1];
		}

		static dfTweenFloat Fade (dfControl control, string name, float from, float to, float length)
		{
			// FadeIn sets up the tween, and its name and range are then overwritten. This lets one
			// control carry two tweens told apart by name.
			dfTweenFloat tween = FadeIn (control, length);
			tween.TweenName = name;
			tween.StartValue = from;
			tween.EndValue = to;
			return tween;
		}

		static void Screens (bool final)
		{
			dfControl hud = Control<dfPanel> ("Screens");
			Control<dfSprite> ("BlackBanner", null, false).gameObject.AddComponent<InGameBlackBanner> ();

			// The yes/no box is built before the pause menu, which holds a reference to it.
			dfControl boxPanel = MenuPanel ("YNMessageBox", "Yes", "No");
			Control<dfSprite> ("icon", boxPanel);
			YNMessageBox box = boxPanel.gameObject.AddComponent<YNMessageBox> ();
			Assign (box, boxPanel);
			box.msgLabel = Control<dfLabel> ("message", boxPanel);
			box.titleLabel = Control<dfLabel> ("title", boxPanel);

			dfControl settingPanel = MenuPanel ("SettingMenu", "close");
			SettingMenuUI settings = settingPanel.gameObject.AddComponent<SettingMenuUI> ();
			settings.SFXSlider = Control<dfSlider> ("SFX", settingPanel);
			settings.MusicSlider = Control<dfSlider> ("Music", settingPanel);
			// SettingButton opens the same settings panel that the pause menu later references.
			Control<dfButton> ("SettingButton", hud).gameObject.AddComponent<SettingButton> ().settingMenu = settings;

			PauseMenu pause = MenuPanel ("PauseMenu", "resume", "restart", "mainmenu", "quit").gameObject.AddComponent<PauseMenu> ();
			pause.msgBox = box;
			pause.settingMenu = settings;
			pause.gameMusic = UnityHost.Clip ("LevelMusic", 90f);
			Control<dfButton> ("PauseButton", hud).gameObject.AddComponent<PauseButton> ();

			dfControl briefing = Panel ("LevelMissionLoader", "Start");
			LevelMissionLoader loader = briefing.gameObject.AddComponent<LevelMissionLoader> ();
			// The briefing has two kill slots and two collect slots, each with a sprite and a
			// count label in matching order.
			loader.KillSprites = new[] { Control<dfSprite> ("kill1", briefing), Control<dfSprite> ("kill2", briefing) };
			loader.KillLabels = new[] { Control<dfLabel> ("killCount1", briefing), Control<dfLabel> ("killCount2", briefing) };
			loader.CollectSprites = new[] { Control<dfSprite> ("collect1", briefing), Control<dfSprite> ("collect2", briefing) };
			loader.CollectLabels = new[] { Control<dfLabel> ("collectCount1", briefing), Control<dfLabel> ("collectCount2", briefing) };

			dfControl progress = Control<dfPanel> ("MissionItemPanel", hud, false);
			MissionItemPanel item = progress.gameObject.AddComponent<MissionItemPanel> ();
			item.itemSprite = Control<dfSprite> ("sprite", progress);
			item.itemLabel = Control<dfLabel> ("count", progress);
			// The progress panel fades in over 0.3 s and out over 2 s. The two tweens differ only
			// in name and range.
			Fade (progress, "fadein", 0, 1, 0.3f);
			Fade (progress, "fadeout", 1, 0, 2f);

			// The finale gets the final popup and no level-complete popup, so the stars and task
			// panels exist only in other levels.
			if (final) {
				FinalPopUp finalPopUp = Panel ("FinalPopUp", "Continue", "rate").gameObject.AddComponent<FinalPopUp> ();
				finalPopUp.completeClip = UnityHost.Clip ("Complete", 3f);
			}
			else {
				dfControl complete = Panel ("LevelCompletePopUp", "continue", "restart", "home");
				LevelCompletePopUp popUp = complete.gameObject.AddComponent<LevelCompletePopUp> ();
				popUp.completeClip = UnityHost.Clip ("Complete", 3f);
				popUp.rewardLabel = Control<dfLabel> ("reward", complete);
				popUp.Stars = new dfControl[3];
				for (int i = 0; i < 3; i++) {
					popUp.Stars[i] = Control<dfSprite> ("star" + (i + 1), complete, false);
					// Each star gets its own 0.2 s tween.
					popUp.Stars[i].gameObject.AddComponent<dfTweenVector3> ().Length = 0.2f;
				}
				popUp.AllTaskPanel = new TaskPanel[4];
				// This builds task1 to task4, each holding an object sprite, a check sprite and an
				// amount label.
				for (int i = 0; i < 4; i++) {
					dfControl task = Control<dfPanel> ("task" + (i + 1), complete);
					popUp.AllTaskPanel[i] = new TaskPanel {
						objSprite = Control<dfSprite> ("object", task), checkSprite = Control<dfSprite> ("check", task), amountLabel = Control<dfLabel> ("amount", task)
					};
				}
				popUp.AllGUIs = new[] { hud };
			}

			GameOverPopUp over = Panel ("GameOverPopUp", "save me", "restart", "home").gameObject.AddComponent<GameOverPopUp> ();
			over.overClip = UnityHost.Clip ("GameOver", 2f);
			GoldShop ();

			PlayerStatusUIs status = new GameObject ("PlayerStatusUIs").AddComponent<PlayerStatusUIs> ();
			status.liveUIs = new[] { Control<dfSprite> ("life1", hud), Control<dfSprite> ("life2", hud), Control<dfSprite> ("life3", hud) };
			status.HPProgUI = Control<dfProgressBar> ("HP", hud);
			// The bar starts full at 40 out of 40.
			status.HPProgUI.MaxValue = 40;
			status.HPProgUI.Value = 40;
			status.BombLabel = Control<dfLabel> ("Bombs", hud);
			// The special-bullet label is nested inside its own panel on the HUD.
			status.SpecialBulletLabel = Control<dfLabel> ("SpecialBullets", Control<dfPanel> ("SpecialBulletPanel", hud));
			// This finds the button that Controls created. It returns null if Controls has not run
			// or the button is inactive.
			status.bombButton = GameObject.Find ("BombButton").GetComponent<dfControl> ();
			Control<dfLabel> ("Coins", hud).gameObject.AddComponent<ScoreBinding> ();
			dfLabel spend = Control<dfLabel> ("MoneySpend", hud);
			MoneyspendLabel spendLabel = spend.gameObject.AddComponent<MoneyspendLabel> ();
			// The spend label keeps both fades, so it can show and then hide each spending amount.
			spendLabel.FadeIn = Fade (spend, "fadein", 0, 1, 0.3f);
			spendLabel.FadeOut = Fade (spend, "fadeout", 1, 0, 0.5f);
			Control<dfButton> ("AddBomb", hud).gameObject.AddComponent<AddbombButton> ().spendLabel = spendLabel;
			Control<dfButton> ("AddGold", hud).gameObject.AddComponent<AddGoldButton> ();

			// The exit lies at x 140, on the second ground, which ends at 150.
			Object ("LevelExit", null, 140, 1).AddComponent<LevelExit> ();
		}
	}
}
