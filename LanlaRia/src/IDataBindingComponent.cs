/// <summary>
/// A binding that can be attached and detached, with IsBound reporting its current state.
/// </summary>
public interface IDataBindingComponent
{
	
	bool IsBound { get; }
	
	void Bind();
	
	void Unbind();
	
}
