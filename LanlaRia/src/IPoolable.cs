/// <summary>
/// An object with a single Release call for giving it back.
/// </summary>
public interface IPoolable
{
	void Release();
}
