/// <summary>
/// Anything that deals damage: the amount, and whether a block can stop it.
/// </summary>
public interface IDamager
{
	bool IsBlockable { get; }
	int GetDamage();
}
