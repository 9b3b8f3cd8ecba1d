/// <summary>
/// A listener told which panel button was clicked, plus the set of buttons, with None at 0.
/// </summary>
public interface IButtonPanelListener
{
	void OnPanelButtonClicked(PanelButtons btn);
}

public enum PanelButtons
{
	None = 0,
	GOLD,
	PURCHASE,
	SELL,
	EQUIP,
	REFILL,
	UPGRADE
}
