/// <summary>
/// Physics layer indices as constants.
/// </summary>
public struct Layers
{
	public const int Water = 4;
	/// <summary>
	/// Scripts compare gameObject.layer with these values, so each must match the project's layer
	/// index; WindArea uses this one.
	/// </summary>
	public const int Player = 8;
	public const int Enemy = 9;
	public const int Ground = 10;
	/// <summary>
	/// WheelTire reacts only to bullets on this layer.
	/// </summary>
	public const int Projectile = 11;
	public const int NoCollideProjectile = 12;
	public const int Consumable = 13;	
	public const int Vehicle = 14;
	public const int NoCollidePlayer = 15;
	public const int CollidePlayerOnly = 18;
	public const int CollideGroundOnly = 19;
	public const int NoCollideNPC = 21;
}
