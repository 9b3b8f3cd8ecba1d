/*
 * Shows the player's coin total in a label and counts it up or down over several frames when it
 * changes. LateUpdate snaps the label on the first frame. After that, it starts a ScoreTicking
 * enumerator whenever the shown value differs from AllCoins and steps it once per frame. A
 * "GoldChanged" event can also start the animation.
 */
using System.Collections;
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

public class ScoreBinding : MonoBehaviour
{
		dfLabel lbl;
		/// <summary>
		/// Value the label currently shows, which trails AllCoins during an animation.
		/// </summary>
		int lastGold;
		IEnumerator ScoreAnimation;

		bool initFirstTime = true;
        
		void Start ()
		{
				lbl = GetComponent<dfLabel> ();
				lastGold = DXGameManager.instance.AllCoins;
				lbl.Text = lastGold.ToString ();
				EventManager.AddListener ("GoldChanged", OnGoldChanged);
		}

		void OnGoldChanged ()
		{
				if (lastGold != DXGameManager.instance.AllCoins) {
						// Before the first LateUpdate, a change snaps the label instead of
						// animating.
						if (initFirstTime) {
								initFirstTime = false;
								lastGold = DXGameManager.instance.AllCoins;
								lbl.Text = lastGold.ToString ();
						}
						else if (ScoreAnimation == null) {
								ScoreAnimation = ScoreTicking ();
						}
				}
		}

		void OnDisable ()
		{
				EventManager.RemoveListener ("GoldChanged", OnGoldChanged);
		}

		void LateUpdate ()
		{
				if (initFirstTime) {
						initFirstTime = false;
						lastGold = DXGameManager.instance.AllCoins;
						lbl.Text = lastGold.ToString ();
				}
				if (ScoreAnimation == null && lastGold != DXGameManager.instance.AllCoins) {
						ScoreAnimation = ScoreTicking ();
				}
				if (ScoreAnimation != null) {
						// An enumerator that has finished is cleared so the next change starts a
						// new one.
						if (!ScoreAnimation.MoveNext ()) {
								ScoreAnimation = null;
						}
				}
		}

		IEnumerator ScoreTicking ()
		{
				int cGold = DXGameManager.instance.AllCoins;
				// The step is fixed at the start using integer division. From 1000 to 3000 it is
				// 2000/20 = 100, so about 20 frames; a gap of 100 gives 5, raised to the minimum
				// of 10.
				int step = Mathf.Max (10, Mathf.Abs (cGold - lastGold) / 20);
				while (lastGold != cGold) {
						if (cGold > lastGold) {
								lastGold += step;
								// The last step is clamped so the label lands on the target
								// exactly.
								if (lastGold >= cGold)
										lastGold = cGold;
						}
						else {
								lastGold -= step;
								if (lastGold <= cGold)
										lastGold = cGold;
						}
						lbl.Text = lastGold.ToString ();

						// The target is read again each frame, so a further change redirects the
						// count with the same step.
						cGold = DXGameManager.instance.AllCoins;

						yield return null;
				}
				yield return 0;
		}
}
