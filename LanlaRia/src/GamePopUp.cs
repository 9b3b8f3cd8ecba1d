/*
 * Base class for scaling popups. Start finds or builds a show tween and a hide tween, then
 * subscribes to clicks and tween completion, then calls the AfterStart hook for subclasses. Show
 * activates the control and plays PopTween, and Hide plays HideTween. When a tween completes, the
 * call goes to OnFullyShown or OnFullyHidden, and OnFullyHidden deactivates the control. Clicks on
 * child controls go to OnPopUpButtonClicked, and Escape goes to OnBackButtonPress. Each popup
 * records the popup that opened it and shows it again when hidden.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

using CodeStage.AntiCheat.ObscuredTypes;

public abstract class GamePopUp : MonoBehaviour
{
		/// <summary>
		/// Changes as soon as Show or Hide is called, before the tween finishes.
		/// </summary>
		public bool IsShowing { get; protected set; }

		protected dfControl self;
		public dfTweenVector3 PopTween;
		public dfTweenVector3 HideTween;
		/// <summary>
		/// Popup to show again when this one hides.
		/// </summary>
		GamePopUp lastCaller;

		void Start ()
		{
				self = GetComponent<dfControl> ();

				// Tweens set in the inspector are used only when both are set. Otherwise the first
				// two dfTweenVector3 components are taken, in component order, as pop and hide.
				if (!PopTween || !HideTween) {
						var twts = GetComponents<dfTweenVector3> ();
						if (twts != null && twts.Length >= 2) {
								PopTween = twts [0];
								HideTween = twts [1];
						}
						else {
								PopTween = gameObject.AddComponent<dfTweenVector3> ();
								HideTween = gameObject.AddComponent<dfTweenVector3> ();

								PopTween.Target = new dfComponentMemberInfo ();
								HideTween.Target = new dfComponentMemberInfo ();
				
								PopTween.Target.Component = self.transform;
								HideTween.Target.Component = self.transform;
				
								PopTween.Target.MemberName = "localScale";
								HideTween.Target.MemberName = "localScale";

								// Values are filled in only when localScale resolves on the
								// transform, giving a 0.2 to 1 scale over 0.15 seconds and the
								// reverse.
								if (PopTween.Target.IsValid) {
										PopTween.StartValue = new Vector3 (0.2f, 0.2f, 1f);
										PopTween.EndValue = new Vector3 (1f, 1f, 1f);
										
										HideTween.StartValue = new Vector3 (1f, 1f, 1f);
										HideTween.EndValue = new Vector3 (0.2f, 0.2f, 1f);

										PopTween.Length = HideTween.Length = .15f;
								}
						}
				}

				self.Click += OnPopUpClicked;

				PopTween.TweenCompleted += OnPopUpTweenCompleted;
				HideTween.TweenCompleted += OnPopUpTweenCompleted;

				AfterStart ();
		}

		protected virtual void AfterStart ()
		{
		}

		/// <summary>
		/// Start subscribes first; a popup enabled again subscribes again what OnDisable removed.
		/// </summary>
		protected virtual void OnEnable ()
		{
				if (self) {
						self.Click += OnPopUpClicked;

						PopTween.TweenCompleted += OnPopUpTweenCompleted;
						HideTween.TweenCompleted += OnPopUpTweenCompleted;
				}
		}

		protected virtual void OnDisable ()
		{
				if (self) {
						self.Click -= OnPopUpClicked;

						PopTween.TweenCompleted -= OnPopUpTweenCompleted;
						HideTween.TweenCompleted -= OnPopUpTweenCompleted;
				}
		}

		protected virtual void Update ()
		{
				if (Input.GetKeyUp (KeyCode.Escape))
						OnBackButtonPress ();
		}

		protected virtual void OnBackButtonPress ()
		{
				// Outside the main menu on Android, a pending quit from the back key is cancelled.
				if (Application.platform == RuntimePlatform.Android && Application.loadedLevelName != "Main Menu") {
						Application.CancelQuit ();
				}
				if (IsShowing) {
						Hide ();
				}
		}

		void OnPopUpTweenCompleted (dfTweenPlayableBase sender)
		{
				// Any completion other than HideTween's counts as fully shown.
				if (sender == HideTween) {
						OnFullyHidden ();
				}
				else {
						OnFullyShown ();
				}
		}

		void OnPopUpClicked (dfControl control, dfMouseEventArgs mouseEvent)
		{
				// Clicks on the popup's own background are ignored; only child controls are
				// routed.
				if (mouseEvent.Source != self) {
						OnPopUpButtonClicked (mouseEvent.Source);
				}
		}

		protected virtual void OnPopUpButtonClicked (dfControl source)
		{
				Hide ();
		}

		public virtual void Show (GamePopUp caller, bool replace = true)
		{
				IsShowing = true;
				self.SetControlActive (true);
				PopTween.Play ();

				// With a null caller and replace false, the existing caller is kept. This is how a
				// hiding popup re-shows its caller without losing that caller's own chain. A null
				// caller with replace true clears the chain.
				if (caller == null && !replace)
						return;

				lastCaller = caller;
		}

		protected virtual void Hide ()
		{
				IsShowing = false;
				HideTween.Play ();
				if (lastCaller != null) {
						// Passing null and false keeps the caller's own lastCaller, so chains of
						// several popups unwind one step per Hide.
						lastCaller.Show (null, false);
						lastCaller = null;
				}
		}

		/// <summary>
		/// With showLastCaller false, lastCaller is kept, so a later Hide still returns to it.
		/// </summary>
		protected virtual void Hide (bool showLastCaller)
		{
				IsShowing = false;
				HideTween.Play ();
				if (lastCaller != null && showLastCaller) {
						lastCaller.Show (null, false);
						lastCaller = null;
				}
		}

		protected virtual void OnFullyShown ()
		{
		}

		protected virtual void OnFullyHidden ()
		{
				self.SetControlActive (false);
		}
}
