/*
 * Every static call here, from authentication to sending scores and achievements, has an empty
 * body, so calling any of them does nothing.
 */
using UnityEngine;

public class AVGameCenterUnity {

    public AVGameCenterUnity()
    {
    }

    public static void Authenticate()
    {
    }

    public static void ShowLeaderboards()
    {
    }

    public static void ShowAchievements()
    {
    }

    public static void SendAchievement(float progress, string achievement)
    {
    }

    public static void SendScore(float score, string leaderboard)
    {
    }
}
