/// <summary>
/// Four unsigned 32-bit fields, A, B, C and D, held together as one value type.
/// </summary>
struct ABCDStruct
{
	public uint A;
	public uint B;
	public uint C;
	public uint D;
}
