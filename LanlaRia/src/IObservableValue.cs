/// <summary>
/// A value read as an object, plus a flag for whether it has changed.
/// </summary>
public interface IObservableValue
{
	
	object Value { get; }
	
	bool HasChanged { get; }
	
}
