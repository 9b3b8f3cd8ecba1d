/*
 * A popup reached through a scene instance found on first access and cached afterwards.
 */
using UnityEngine;
using PopUP;

public class InfoMessageBox : PopUpBaseClass
{
	private static InfoMessageBox _instance;
	public static InfoMessageBox instance
	{
		get
		{
			if( _instance==null )
			{
				_instance = FindObjectOfType<InfoMessageBox>();
			}
			
			return _instance;
		}
	}
}
