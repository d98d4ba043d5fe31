/// <summary>
/// The currency a weapon is bought with.
/// </summary>
public enum CostType
{
	Coins,
	Gems
}
