/*
 * Base for message popups that report to IPopUpListener objects. Maximize and Minimize play the
 * two tweens. Clicks on child buttons are mapped by name to PopUpButtons and broadcast, and then
 * the popup minimizes. Clicks on other children are reported as item clicks. When a tween
 * completes, listeners are told the popup was shown or hidden, and the children are shown again or
 * disabled. Show(msg) fills the label and opens the popup if it is not already visible or
 * animating.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace PopUP
{
		public abstract class PopUpBaseClass : MonoBehaviour
		{
				/// <summary>
				/// Created lazily, and AddListener keeps out duplicates.
				/// </summary>
				protected dfList<IPopUpListener> Listeners;

				public bool IsShowing {
						get;
						private set;
				}

				public bool InTransition {
						get {
								return MaximizeTween.IsPlaying || MinimizeTween.IsPlaying;
						}
				}

				protected dfControl self;
				public dfTweenVector3 MaximizeTween;
				public dfTweenVector3 MinimizeTween;

				public dfLabel msgLabel;

				protected virtual void Awake ()
				{
						// Set in Awake so that OnEnable, which runs right after, can use it.
						self = GetComponent<dfControl> ();
				}

				/// <summary>
				/// Subscribes on every enable, as OnDisable unsubscribes on every disable.
				/// </summary>
				protected virtual void OnEnable ()
				{
						self.Click += OnAnyButtonsPressed;

						MaximizeTween.TweenCompleted += OnPopUpTweenCompleted;
						MinimizeTween.TweenCompleted += OnPopUpTweenCompleted;
				}

				protected virtual void OnDisable ()
				{
						self.Click -= OnAnyButtonsPressed;

						MaximizeTween.TweenCompleted -= OnPopUpTweenCompleted;
						MinimizeTween.TweenCompleted -= OnPopUpTweenCompleted;
				}

				protected virtual void OnAnyButtonsPressed (dfControl control, dfMouseEventArgs mouseEvent)
				{
						// With no listeners a button still closes the popup.
						if (Listeners == null)
								Listeners = new dfList<IPopUpListener> ();
						if (self != mouseEvent.Source) {
								// Only the exact type dfButton counts; any other child is reported
								// as an item.
								if (mouseEvent.Source.GetType () == typeof(dfButton)) {
										PopUpButtons clickedButton;
										// Any name other than Yes, No or OK maps to CANCEL, so a
										// "close" button reports CANCEL.
										switch (mouseEvent.Source.name) {
										case "Yes":
												clickedButton = PopUpButtons.YES;
												break;
										case "No":
												clickedButton = PopUpButtons.NO;
												break;
										case "OK":
												clickedButton = PopUpButtons.OK;
												break;
										default:
												clickedButton = PopUpButtons.CANCEL;
												break;
										}
										foreach (var listener in Listeners) {
												listener.OnPopUpButtonClicked (this, clickedButton);
										}
										// Listeners hear the button before the hide starts, and
										// Minimize does nothing mid-animation.
										Minimize ();
								}
								else {
										foreach (var listener in Listeners) {
												listener.OnPopUpItemClicked (mouseEvent.Source);
										}
								}
						}
				}

				protected virtual void OnPopUpTweenCompleted (dfTweenPlayableBase sender)
				{
						// Tweens are matched by TweenName, so the two tweens need different names.
						if (sender.TweenName == MinimizeTween.TweenName) {
								if (Listeners != null && Listeners.Count > 0) {
										foreach (var listener in Listeners) {
												listener.OnPopUpHidden (this);
										}
								}
								SetChildrenEnabled (false);
								self.IsEnabled = self.IsVisible = false;
						}
						else {
								if (Listeners != null && Listeners.Count > 0) {
										foreach (var listener in Listeners) {
												listener.OnPopUpShowed (this, true);
										}
								}
								// The children that hiding disabled come back with or without
								// listeners.
								SetChildrenEnabled (true);
						}
				}

				public virtual void Maximize ()
				{
						IsShowing = true;
						MaximizeTween.Play ();
						// Listeners get false here when the show starts, and true again when the
						// tween completes.
						if (Listeners != null) {
								foreach (var listener in Listeners) {
										listener.OnPopUpShowed (this, false);
								}
						}
				}

				public virtual void Minimize ()
				{
						// Ignored while either tween plays, so clicks during an animation do not
						// close the popup.
						if (InTransition)
								return;
						IsShowing = false;
						MinimizeTween.Play ();
				}

				protected void SetChildrenEnabled (bool value)
				{
						foreach (var control in self.Controls) {
								// Reaches only direct children.
								control.IsVisible = control.IsEnabled = value;
						}
				}

				public void AddListener (IPopUpListener listener)
				{
						if (Listeners == null)
								Listeners = new dfList<IPopUpListener> ();
						if (!Listeners.Contains (listener))
								Listeners.Add (listener);
				}

				public void RemoveListener (IPopUpListener listener)
				{
						if (Listeners == null || Listeners.Count == 0)
								return;
						if (Listeners.Contains (listener))
								Listeners.Remove (listener);
				}

				public void RemoveAllListeners ()
				{
						if (Listeners == null || Listeners.Count == 0)
								return;
						Listeners.Clear ();
				}

				public void Show (string msg)
				{
						// The text is set before the check, so a popup already on screen gets its
						// message replaced.
						msgLabel.Text = msg;
						if (!self || (self.IsEnabled && self.IsVisible) || InTransition)
								return;
						Maximize ();
						self.IsEnabled = self.IsVisible = true;
						SetEnabled (true);
				}

				public void SetEnabled (bool value)
				{
						self.IsEnabled = value;
						// A disabled popup is drawn at 0.4 opacity.
						self.Opacity = value ? 1 : 0.4f;
				}
		}
}
