/// <summary>
/// The value is also the food's sprite frame, so the order must follow the clip's frames.
/// </summary>
public enum FoodType
{
	Burger,
	Coconut,
	Pineapple
}
