/*
 * Tessellation types: the vertex combine callback, contour orientation, input vertices with
 * attached data, output element kinds, and the winding rules that decide which regions count as
 * inside.
 */
namespace LibTessDotNet
{
	public delegate object CombineCallback(Vec3 position, object[] data, float[] weights);

	public enum ContourOrientation
	{
		Original,
		Clockwise,
		CounterClockwise
	}

	public struct ContourVertex
	{
		public Vec3 Position;
		public object Data;
	}

	public enum ElementType
	{
		Polygons,
		ConnectedPolygons,
		BoundaryContours
	}

	public enum WindingRule
	{
		EvenOdd,
		NonZero,
		Positive,
		Negative,
		AbsGeqTwo
	}
}
