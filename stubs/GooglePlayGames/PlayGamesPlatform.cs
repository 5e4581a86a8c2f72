// Stand-in for the Google Play Games plugin's PlayGamesPlatform (sign-in, leaderboards, the room and saved-game
// clients). No Google service here: one local user signs in; the saved games live in the cloud file the host
// names, everything else in memory for the process.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi.Multiplayer;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        // Created on first use; nulling it (a fresh "device") rebuilds user, rooms and boards.
        static PlayGamesPlatform instance;
        // The host's side: the file holding the account's saved games (its cloud), named on the host's command line.
        public static string CloudFile;
        public static PlayGamesPlatform Instance { get { return instance ?? (instance = new PlayGamesPlatform()); } }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        readonly LocalUser user = new LocalUser();
        readonly Dictionary<string, long> best = new Dictionary<string, long>();

        PlayGamesPlatform()
        {
            RealTime = new RealTimeClient(user);
            SavedGame = new SavedGameClient(user);
        }

        public IRealTimeMultiplayerClient RealTime { get; private set; }
        public ISavedGameClient SavedGame { get; private set; }
        public ILocalUser localUser { get { return user; } }

        // The game's boards hold win times in milliseconds, so the lowest score is the best.
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            long old;
            if (user.authenticated && (!best.TryGetValue(board, out old) || score < old)) best[board] = score;
            if (callback != null) callback(user.authenticated);
        }

        public void ShowLeaderboardUI(string board)
        {
            long score;
            if (!user.authenticated) { Debug.Log("Leaderboards need a signed-in user."); return; }
            Debug.Log("Leaderboard " + board + ": " + (best.TryGetValue(board, out score) ? "best " + score : "no scores yet"));
        }
    }

    class LocalUser : ILocalUser
    {
        public bool authenticated { get; private set; }
        public string userName { get { return "Player"; } }
        public string id { get { return "local"; } }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            if (callback != null) callback(true);
        }
    }
}
