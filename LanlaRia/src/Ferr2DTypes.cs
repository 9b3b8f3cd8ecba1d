/// <summary>
/// Ferr2D fill modes, terrain sides numbered 0 to 3 with None set apart at 100, a path rebuild
/// interface and JSON value kinds.
/// </summary>
public enum Ferr2DT_FillMode
{
	Closed,
	Skirt,
	None,
	InvertedClosed,
	FillOnlyClosed,
	FillOnlySkirt
}

public enum Ferr2DT_TerrainDirection
{
	Top = 0,
	Left = 1,
	Right = 2,
	Bottom = 3,
	None = 100
}

public interface Ferr2D_IPath
{
	void RecreatePath();
}

public enum Ferr_JSONType
{
	String,
	Number,
	Object,
	Array,
	Bool
}
