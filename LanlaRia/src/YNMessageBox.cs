/*
 * A yes/no message box that adds a title and a sprite to the base popup's message, reached through
 * a static instance found in the scene.
 */
using PopUP;

public class YNMessageBox : PopUpBaseClass
{
		private static YNMessageBox _instance;

		public static YNMessageBox instance {
				get {
						// Found on first use; Unity's null check finds the box again after the
						// cached one is destroyed.
						if (_instance == null)
								_instance = FindObjectOfType<YNMessageBox> ();
						return _instance;
				}
		}
		public dfLabel titleLabel;

		public void Show (string title, string msg, string spriteName)
		{
				titleLabel.Text = title;
                Show(msg);
				// The sprite of the first dfSprite child is set even when Show returns early
				// because the box is already open.
				GetComponentInChildren<dfSprite> ().SpriteName = spriteName;
		}
}
