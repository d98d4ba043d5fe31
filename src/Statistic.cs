/// <summary>
/// Player statistics; each is stored in AVPrefs under its name.
/// </summary>
public enum Statistic
{
	TotalHits,
	TotalKills,
	TotalGamesPlayed,
	TimeSpentInGame,
	CoinsEarned,
	GemsEarned,
	WeaponsUnlocked,
	MostPopularWeapon,
	ExplosivesKills,
	FunKills,
	RandomKills,
	GunKills,
	MeleeKills
}
