using UnityEngine;
using GooglePlayGames;

/// <summary>
/// Single-player leaderboards on Google Play: one board per map and difficulty, holding win times in
/// milliseconds.
/// </summary>
public static class GooglePlaySaver
{
    public static string GetLeaderboardName(string sceneName, int difficulty)
    {
        return "leaderboard_" + sceneName + "_" + difficulty;
    }

    public static void ShowLeaderboard(string name)
    {
        PlayGamesPlatform.Instance.ShowLeaderboardUI(name);
    }

    public static void PostSinglePlayerTime(string sceneName, int difficulty, long milliseconds)
    {
        string board = GetLeaderboardName(sceneName, difficulty);
        Social.ReportScore(milliseconds, board, success => Debug.Log("Win time " + milliseconds + " ms posted to " + board + ": " + success));
    }
}
