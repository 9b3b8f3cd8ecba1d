/// <summary>
/// A text-rendering component that refreshes its font information on request.
/// </summary>
public interface IRendersText
{
	
	void UpdateFontInfo();
	
}
