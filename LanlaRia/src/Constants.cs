/*
 * Button ids and character state codes, all with explicit numbers, so reordering the members
 * changes no value.
 */
using UnityEngine;

public enum Buttons
{
	BackButton = 3,
	PlayButton = 4,
	QuitButton = 6,
	MainMenu = 10,
	SettingButton = 7,
	Restart = 11
}

public enum CharacterStates
{
    None = 0,
	/// <summary>
	/// A member added without a value would get the previous value plus one, so each new state
	/// needs its exact number written out.
	/// </summary>
	Attack = 1130333774,
	Idle = 1432961145,
	PointedStraight = 615991766,
	PointedUp = -1804224041,
	ShootUp = 943103375,
	ShootStraight = -1444406945,
	Hurt = 1321267574,
	ShootDown = 1188509293,
	PointedDown = 146188707,
	Die= -1482263730,
    Hide= 768884295,
    Hidding = -1644336430,
    OutHidding = -965277520,
    Pointed45Deg = -692530554,
    Shoot45Deg = -1440064338,
	Melee = -1955980505,
    Jumping = -1407378526,
    Jump= 788460410,
	ThrowGrenade = -411113912,
    Deflect = -1428062811,
    Run = -827840423,
    JumpForward= 1155253497
}
