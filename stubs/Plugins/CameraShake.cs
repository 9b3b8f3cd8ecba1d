/*
 * Stand-in for Thinksquirrel's Camera Shake: nothing is rendered, so a shake does nothing visible.
 */
namespace Thinksquirrel.Utilities
{
	public static class CameraShake
	{
		public static void ShakeAll () { }
	}
}
