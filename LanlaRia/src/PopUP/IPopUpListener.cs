/*
 * Callbacks a popup listener receives when a popup is shown or hidden and when a button or item is
 * clicked; ended defaults to false. Also defines the popup button set.
 */
namespace PopUP
{
	public interface IPopUpListener
	{
		void OnPopUpShowed(PopUpBaseClass sender, bool ended = false);
		void OnPopUpHidden(PopUpBaseClass sender);
		void OnPopUpButtonClicked(PopUpBaseClass sender, PopUpButtons button);
		void OnPopUpItemClicked(dfControl source);
	}

	public enum PopUpButtons
	{
		YES,
		OK,
		NO,
		CANCEL
	}
}
