/*
 * Drives the plugin through test mode, refresh rate, timeout, display, render, banner show and
 * hide, and release, and checks only that rendering returns zero.
 */
using IxneLia;
using Xunit;

namespace LanlaRia.Tests
{
	public class IxneLiaTests
	{
		[Fact]
		public void PlaceholderCallsReturn ()
		{
			VeltavelWP8Plugin plugin = new VeltavelWP8Plugin ();
			plugin.SetTestMode (true);
			plugin.SetRefreshRate (30);
			plugin.SetRequestTimeOut (5);
			plugin.DisplayAd ("zone");
			Assert.Equal (0, plugin.RenderAd ("zone", 1));
			plugin.ShowBanner (0);
			plugin.HideBanner (0);
			plugin.Release ();
		}
	}
}
