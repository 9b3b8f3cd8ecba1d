/*
 * A popup menu that adds nothing to the MenuPopUp behaviour it inherits.
 */
using UnityEngine;
using PopUP;

public class AchivmentMenuUI : MenuPopUp {

	public AchivmentMenuUI()
	{

	}
}
