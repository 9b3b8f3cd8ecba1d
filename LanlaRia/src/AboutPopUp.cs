/*
 * Runs an About popup whose scroll panel creeps upward by itself. OnFullyShown resets the panel to
 * the top and creates the ScrollUp enumerator, and LateUpdate advances it once per frame. The
 * scrolling pauses while the mouse is held down on the panel. The close button and the back key
 * both drop the enumerator so scrolling stops.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AboutPopUp : GamePopUp
{
		protected override void OnPopUpButtonClicked (dfControl source)
		{
				if (source.name == "close") {
						base.OnPopUpButtonClicked (source);
						ScrollingTrans = null;
				}
		}

		protected override void OnBackButtonPress ()
		{
				ScrollingTrans = null;
				base.OnBackButtonPress ();
		}

		/// <summary>
		/// Advanced by hand in LateUpdate, not by StartCoroutine, so setting it to null stops the
		/// scrolling at once.
		/// </summary>
		IEnumerator ScrollingTrans;
		dfScrollPanel scrollPanel;
		/// <summary>
		/// Set by the panel's MouseDown and cleared by MouseUp, so the user can hold the text still
		/// to read it.
		/// </summary>
		bool mouseDown;
		/// <summary>
		/// Scroll offset at which the loop restarts from the top.
		/// </summary>
		public float endY = 1034;

		protected override void OnFullyShown ()
		{
				// Handlers are attached on first full show, and again by OnEnable after a disable.
				if (!scrollPanel) {
						// Looked up only once, so the handlers below are attached a single time
						// here.
						scrollPanel = gameObject.GetComponentInChildren<dfScrollPanel> ();
						scrollPanel.MouseDown += scrollPanel_MouseDown;
						scrollPanel.MouseUp += scrollPanel_MouseUp;
				}
				scrollPanel.ScrollPosition = Vector2.zero;
				ScrollingTrans = ScrollUp ();
				base.OnFullyShown ();
		}

		void scrollPanel_MouseUp (dfControl control, dfMouseEventArgs mouseEvent)
		{
				mouseDown = false;
		}

		void scrollPanel_MouseDown (dfControl control, dfMouseEventArgs mouseEvent)
		{
				mouseDown = true;
		}

		protected override void OnEnable ()
		{
				base.OnEnable ();
				if (scrollPanel) {
						scrollPanel.MouseDown += scrollPanel_MouseDown;
						scrollPanel.MouseUp += scrollPanel_MouseUp;
				}
		}

		protected override void OnDisable ()
		{
				base.OnDisable ();
				if (scrollPanel) {
						scrollPanel.MouseDown -= scrollPanel_MouseDown;
						scrollPanel.MouseUp -= scrollPanel_MouseUp;
				}
		}

		void LateUpdate ()
		{
				if (ScrollingTrans != null) {
						ScrollingTrans.MoveNext ();
				}
		}

		IEnumerator ScrollUp ()
		{
				float y = 0;
				// y is the position read before each step of 2. From 0 with endY 1034, y is read
				// as 0, 2, …, 1034, and the loop ends on the frame after that read.
				while (y != endY) {
						if (!mouseDown) {
								y = scrollPanel.ScrollPosition.y;
								scrollPanel.ScrollPosition = new Vector2 (0, y + 2);
						}

						yield return null;
				}
				// Swapping the field for a new enumerator makes the next LateUpdate continue with
				// a fresh cycle from the top.
				scrollPanel.ScrollPosition = Vector2.zero;
				ScrollingTrans = ScrollUp ();
		}
}
