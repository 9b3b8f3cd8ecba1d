/// <summary>
/// Chooses the Unity update callback in which a component does its work.
/// </summary>
public enum UpdateType
{
	FixedUpdate,
	Update,
	LateUpdate
}
