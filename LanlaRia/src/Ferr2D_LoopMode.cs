/// <summary>
/// Three loop modes, Stop, Loop and Next, with Stop as the zero default.
/// </summary>
public enum Ferr2D_LoopMode
{
	Stop,
	Loop,
	Next
}
