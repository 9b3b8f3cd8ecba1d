/*
 * Stand-in for LibTessDotNet's Vec3, a plain vertex position.
 */
namespace LibTessDotNet
{
	public struct Vec3
	{
		public float X, Y, Z;
	}
}
