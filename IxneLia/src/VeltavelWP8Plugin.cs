/*
 * Declares an ad plugin surface with test mode, refresh, timeout, display, render, banner and
 * release calls plus three ad events. Every method body is empty or returns zero, so calls change
 * no state and raise no event.
 */
using System;
namespace IxneLia
{
	public class VeltavelWP8Plugin
	{
		#pragma warning disable 169
		// Used in WP8 Assembly

		public static object DSBG;

		public event EventHandler VeltavelAdClosed;

		public event EventHandler VeltavelAdNoFill;

		public event EventHandler VeltavelAdError;

        public void SetTestMode(bool testMode) { }

        public void SetRefreshRate(int refreshRate) { }

        public void SetRequestTimeOut(ushort timeOut) { }

        public void DisplayAd(string zoneId) { }

        /// <summary>
        /// Returns 0 for any zone id and position.
        /// </summary>
        public int RenderAd(string zoneId, int position)
		{
            return 0;
		}

		/// <summary>
		/// Reads each event only to compare it with null, then returns without invoking any
		/// handler.
		/// </summary>
		private void useEvents()
		{
			if (this.VeltavelAdClosed != null)
			{
				return;
			}
			if (this.VeltavelAdNoFill != null)
			{
				return;
			}
			if (this.VeltavelAdError != null)
			{
				return;
			}
		}

		public void HideBanner(int bannerId)
		{
		}

		public void ShowBanner(int bannerId)
		{
		}

		public void Release()
		{
		}
	}
}
