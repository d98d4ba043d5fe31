/*
 * Tests the statistics kept by s.statistics. Kills are counted by category and by weapon, shown
 * through StatisticsCellController labels and stored under AVPrefs keys. Games played, coins
 * earned and time in game are kept across a restart made with EngineHost.Clear followed by Play.
 * Each test calls Start first, because every helper works through the scene it stores.
 */
using UnityEngine;
using Xunit;

public class StatisticsTests : GameTest
{
	/// <summary>
	/// The scene under test. Start sets it, and the relaunch test replaces it.
	/// </summary>
	MainScene s;

	void Start()
	{
		// This flag is set before Play so the game reads it at startup.
		AVPrefs.SetBool("HasShownFacebookLoginBox", true);
		s = Play();
	}

	WeaponController Spawn(GameObject prefab)
	{
		s.generator.currentWeapon = prefab;
		EngineHost.SetInput(new Vector3(3f, 0f, 0f));
		s.generator.SpawnWeapon();
		// The pointer is placed at (3, 0) before spawning, and the newest weapon is the last one
		// in the generator's list.
		return s.generator.weapons[s.generator.weapons.Count - 1].GetComponent<WeaponController>();
	}

	tk2dTextMesh Cell(Statistic tracked)
	{
		GameObject go = new GameObject(tracked + "Cell");
		// The cell is inactive until its tracked statistic and label are set and it sits under the
		// statistics anchor, so it has everything it needs when it wakes.
		go.SetActive(false);
		go.transform.parent = s.versionMenu.statisticsAnchor.transform;
		StatisticsCellController cell = go.AddComponent<StatisticsCellController>();
		cell.tracked = tracked;
		cell.valueLabel = go.AddComponent<tk2dTextMesh>();
		go.SetActive(true);
		return cell.valueLabel;
	}

	string Stat(Statistic stat) { return s.statistics.GetStatValue(stat); }

	[Fact]
	public void AKillShowsOnTheStatisticsPage()
	{
		Start();
		tk2dTextMesh kills = Cell(Statistic.TotalKills), popular = Cell(Statistic.MostPopularWeapon), random = Cell(Statistic.RandomKills);
		WeaponController hammer = Spawn(s.hammerPrefab);
		// A 1000-damage head hit with the hammer produces one kill. The cells update within one
		// frame.
		s.generator.baddie.Hit(s.generator.baddie.head, Vector2.zero, 1000f, null, hammer);
		EngineHost.RunFrame();
		Assert.Equal("1", kills.text);
		Assert.Equal("Hammer", popular.text);
		// The hammer's kill also counts under RandomKills, so the hammer belongs to the Random
		// category.
		Assert.Equal("1", random.text);
		Assert.Equal(1, AVPrefs.GetInt("TotalKills"));
		Assert.Equal(1, AVPrefs.GetInt("Hammer_Kills"));
	}

	[Fact]
	public void KillsCountByCategoryAndWeaponAndTheMostUsedWins()
	{
		Start();
		Assert.Equal("None", Stat(Statistic.MostPopularWeapon));
		WeaponController hammer = Spawn(s.hammerPrefab), gun = Spawn(s.gunPrefab);
		s.statistics.AddKill(hammer);
		s.statistics.AddKill(gun);
		s.statistics.AddKill(gun);
		Assert.Equal("2", Stat(Statistic.GunKills));
		Assert.Equal("1", Stat(Statistic.RandomKills));
		Assert.Equal("0", Stat(Statistic.MeleeKills));
		Assert.Equal("3", Stat(Statistic.TotalKills));
		// With one hammer kill and two gun kills, the gun wins: its display name is shown and its
		// per-weapon key holds 2.
		Assert.Equal("Desert Eagle", Stat(Statistic.MostPopularWeapon));
		Assert.Equal(2, AVPrefs.GetInt("MagnumGun_Kills"));
	}

	[Fact]
	public void StatisticsAreKeptAcrossLaunchesWithGamesAndTimeCounted()
	{
		AVPrefs.SetInt("TimeSpentInGame", 90059);
		Start();
		Assert.Equal("1", Stat(Statistic.TotalGamesPlayed));
		s.statistics.AddToStat(Statistic.CoinsEarned, 7);
		s.statistics.AddKill(Spawn(s.hammerPrefab));
		EngineHost.RunFor(1f);
		// 90059 stored seconds plus 1 second of play is 90060 = 86400 + 3600 + 60, which shows as
		// one day, one hour, one minute and zero seconds.
		Assert.Equal("01d 01h 01m 00s", Stat(Statistic.TimeSpentInGame));

		EngineHost.Clear();
		s = Play();
		EngineHost.RunFor(1f);
		// Each Play counts one game, so the second launch shows 2 both on the page and in AVPrefs.
		Assert.Equal("2", Stat(Statistic.TotalGamesPlayed));
		Assert.Equal(2, AVPrefs.GetInt("TotalGamesPlayed"));
		Assert.Equal("7", Stat(Statistic.CoinsEarned));
		Assert.Equal("Hammer", Stat(Statistic.MostPopularWeapon));
		// Coins, the most popular weapon and the time carried over from the first launch. Another
		// second of play adds one second.
		Assert.Equal("01d 01h 01m 01s", Stat(Statistic.TimeSpentInGame));
	}
}
