/*
 * Base for df-GUI popups that show and hide by playing a maximize and a minimize tween. Show makes
 * the control visible and enabled and starts the maximize tween; when either tween completes,
 * MenuViewStateChanged is broadcast, the child controls are shown or hidden, and the OnFullyShowed
 * or OnFullyHidden hook runs. Escape is routed to OnBackKeyPressed, and clicks on children named
 * close or cancel minimize the popup.
 */
using UnityEngine;

namespace PopUP
{
	public abstract class MenuPopUp : MonoBehaviour
	{
		protected dfControl self;
		public dfTweenVector3 MaximizeTween;
		public dfTweenVector3 MinimizeTween;
		
		protected virtual void Awake()
		{
			self = GetComponent<dfControl>();
			
			// When a tween is unassigned, the component tween named Maximize or ShowUp becomes the
			// maximize tween and any other becomes the minimize tween; with several others, the
			// last one found wins.
			if( !MaximizeTween || !MinimizeTween )
			{
				foreach( dfTweenVector3 v3 in GetComponents<dfTweenVector3>() )
				{
					if( v3.TweenName=="Maximize"||v3.TweenName == "ShowUp" )
					{
						MaximizeTween = v3;
					}
					else
					{
						MinimizeTween = v3;
					}
				}
			}
		}
		
		/// <summary>
		/// Subscribes on every enable, as OnDisable unsubscribes on every disable.
		/// </summary>
		protected virtual void OnEnable()
		{
			self.Click += OnAnyButtonsPressed;
			MaximizeTween.TweenCompleted += OnPopUpTweenCompleted;
			MinimizeTween.TweenCompleted += OnPopUpTweenCompleted;
		}
		
		public bool IsShowing
		{
			get;
			private set;
		}
		
		public bool InTransition
		{
			get
			{
				return MaximizeTween.IsPlaying || MinimizeTween.IsPlaying;
			}
		}
		
		protected virtual void OnDisable()
		{
			self.Click -= OnAnyButtonsPressed;
			MaximizeTween.TweenCompleted -= OnPopUpTweenCompleted;
			MinimizeTween.TweenCompleted -= OnPopUpTweenCompleted;
		}
		
		void Update()
		{
			if( Input.GetKeyDown(KeyCode.Escape) )
			{
				OnBackKeyPressed();
			}
		}
		
		protected virtual void OnAnyButtonsPressed (dfControl control, dfMouseEventArgs mouseEvent)
		{
			if( self != mouseEvent.Source )
			{
				string name = mouseEvent.Source.name;
				
				if( name == "close" || name == "cancel")
				{
					Minimize();
				}
			}
		}
		
		protected virtual void OnBackKeyPressed()
		{
			
		}
		
		protected virtual void OnPopUpTweenCompleted( dfTweenPlayableBase sender )
		{
			// Tweens are told apart by name, so the two need different TweenName values.
			if( sender.TweenName == MinimizeTween.TweenName )
			{
				EventManager<MenuPopUp, bool>.Broadcast("MenuViewStateChanged", this, false);
				SetChildrenEnabled(false);
				self.IsEnabled = self.IsVisible = false;
				OnFullyHidden();
			}
			else
			{
				EventManager<MenuPopUp, bool>.Broadcast("MenuViewStateChanged", this, true);
				SetChildrenEnabled(true);
				OnFullyShowed();
			}
		}
		
		
		
		protected virtual	 void OnFullyShowed( ){}
		
		protected virtual void OnFullyHidden(){}
		
		public virtual void Maximize()
		{
			// A call during either tween is ignored, leaving IsShowing unchanged as well.
			if( InTransition ) 	return;
			
			IsShowing = true;
			MaximizeTween.Play();
		}
		
		public virtual void Minimize()
		{
			if( InTransition ) 	return;

			IsShowing = false;
			MinimizeTween.Play();
		}
		
		protected void SetChildrenEnabled( bool value )
		{
			foreach( dfControl ctr in self.Controls )
			{
				ctr.IsVisible = ctr.IsEnabled = value;
			}
		}

		public void Show()
		{
			// Returns early when already enabled and visible, so repeated calls do not restart the
			// tween.
			if( !self || (self.IsEnabled && self.IsVisible ) ) return;

			self.IsVisible = 	true;
			SetEnabled(true);
			Maximize();
			self.Show();
		}

		public void SetEnabled( bool value )
		{
			self.IsEnabled	= value;

			if( !value )
				self.Opacity = .4f;
			else
				self.Opacity = 1;
		}
	}
}
