/*
 * Keeps persistent game statistics and per-weapon kill counts, loading them from AVPrefs at
 * startup. It saves each change and reports most changes to analytics. Awake also counts one more
 * game played and starts a coroutine that adds one second of play time each second. Kill reporting
 * goes through AddKill, which updates a category counter, the total and the weapon's own counter.
 * GetStatValue turns the stored numbers into display text for cells.
 */
using System.Collections.Generic;
using System;
using System.Collections;
using UnityEngine;

public class StatisticsController : Singleton<StatisticsController> {

    public int TotalNumberOfWeapons;

    /// <summary>
    /// Each Statistic value is filled in during Awake, so lookups for enum values always find a
    /// key.
    /// </summary>
    Dictionary<Statistic, int> stats = new Dictionary<Statistic, int>();
    Dictionary<WeaponType, int> killsWithWeapons = new Dictionary<WeaponType, int>();

    void Awake() {

        GoogleAnalytics.Instance.OnStart();

        foreach (Statistic stat in Enum.GetValues(typeof(Statistic))) {
            var key = stat.ToString();
            // Each statistic is stored under its enum name and defaults to 0 when absent.
            if (AVPrefs.HasKey(key)) {
                int value = AVPrefs.GetInt(key);
                stats[stat] = value;
            }
            else {
                stats[stat] = 0;
            }
        }

        foreach (WeaponType type in Enum.GetValues(typeof(WeaponType))) {
            
            // Kill counts use keys of the form "<weapon type>_Kills".
            var key = type + "_Kills";
            if (AVPrefs.HasKey(key)) {
                int value = AVPrefs.GetInt(key);
                killsWithWeapons[type] = value;
            }
            else {
                killsWithWeapons[type] = 0;
            }
        }

        StartCoroutine(UpdateTimeSpentInGame());
        // Each time Awake runs, the games-played count goes up by one.
        AddToStat(Statistic.TotalGamesPlayed, 1);

       
    }

    IEnumerator UpdateTimeSpentInGame() {

        while(true) {

            yield return new WaitForSeconds(1);
            AddToStat(Statistic.TimeSpentInGame, 1);
        }
    }

    public void AddToStat(Statistic stat, int valueToAdd) {
        // Statistics without an entry are ignored.
        if (!stats.ContainsKey(stat)) {
            return;
        }

        stats[stat] += valueToAdd;

        // The play-time counter changes every second, so it is saved but not sent to analytics.
        if (stat != Statistic.TimeSpentInGame) {
            GoogleAnalytics.Instance.LogEvent("Statistics", stat.ToString(), null, stats[stat]);
        }

        AVPrefs.SetInt(stat.ToString(), stats[stat]);
        // Each change writes its value and then asks for a save to be scheduled.
        AVPrefs.ScheduleSave();
    }

    public string GetStatValue(Statistic stat) {
        if (stats.ContainsKey(stat)) {

            // The most popular weapon is worked out from the kill counts rather than read from
            // stats.
            if (stat == Statistic.MostPopularWeapon) {
                return WeaponController.GetStringForType(GetMostPopularWeapon());
            }

            if (stat == Statistic.TimeSpentInGame) {
                // Seconds are shown as days, hours, minutes and seconds. For example, 90061 gives
                // "01d 01h 01m 01s".
                TimeSpan t = TimeSpan.FromSeconds(stats[stat]);
               return string.Format("{0:D2}d {1:D2}h {2:D2}m {3:D2}s", 
                        t.Days, 
                        t.Hours, 
                        t.Minutes, 
                        t.Seconds); 

            }
            return stats[stat].ToString(); ;
        }
        return string.Empty;
    }

    public void AddKill (WeaponController weapon) {

        var category = WeaponController.GetCategoryForType(weapon.weaponType);

        // Categories without a case here add to no category counter, but still count toward the
        // total and the weapon's own kills.
        switch (category) {
            case WeaponCategory.Explosive:
                AddToStat(Statistic.ExplosivesKills, 1);
                break;
            case WeaponCategory.Fun:
                AddToStat(Statistic.FunKills, 1);
                break;
            case WeaponCategory.Random:
                AddToStat(Statistic.RandomKills, 1);
                break;
            case WeaponCategory.Gun:
                AddToStat(Statistic.GunKills, 1);
                break;
            case WeaponCategory.Melee:
                AddToStat(Statistic.MeleeKills, 1);
                break;
        }

        GoogleAnalytics.Instance.LogEvent("Statistics", "Weapon Kill", weapon.weaponType.ToString(), 0);


        Singleton<StatisticsController>.Instance.AddToStat(Statistic.TotalKills, 1);
        // Every weapon type was given an entry in Awake, so the increment finds its key.
        killsWithWeapons[weapon.weaponType]++;
        AVPrefs.SetInt(weapon.weaponType + "_Kills", killsWithWeapons[weapon.weaponType]);
        AVPrefs.ScheduleSave();

        
    }

    public WeaponType GetMostPopularWeapon() {
        // Starting from None with zero kills means None is returned when no weapon has a kill. The
        // strict comparison keeps whichever tied weapon was reached first.
        var sortedKVP = new KeyValuePair<WeaponType, int> (WeaponType.None, 0);
        foreach(var kvp in killsWithWeapons) {
            if (kvp.Value > sortedKVP.Value) {
                sortedKVP = kvp;
            }
        }

        return sortedKVP.Key;
    }

    /// <summary>
    /// Writes every statistic and the most popular weapon to the debug log.
    /// </summary>
    void PrintStats() {
        foreach (var stat in stats) {
            Debug.Log(stat.Key + " : " + stat.Value);
        }

        Debug.Log("Most Popular: " + GetMostPopularWeapon());
    }
}
