// Stand-in for the Google Play Games plugin (GooglePlayGames, GooglePlayGames.BasicApi) behind
// UnityEngine.Social: plain, printing each call; sign-in succeeds as a local player, and reported
// scores, achievements and the two UIs are printed and called back with success.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}

namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;

    public class PlayGamesLocalUser : ILocalUser
    {
        public bool authenticated { get; private set; }

        /// <summary>
        /// Unlike the real plugin, this stub shows no sign-in and calls back true before returning,
        /// so authentication never fails.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            Console.WriteLine("[PlayGames] Authenticate");
            authenticated = true;
            callback(true);
        }
    }

    public class PlayGamesPlatform : ISocialPlatform
    {
        public static PlayGamesPlatform Instance { get; private set; } = new PlayGamesPlatform();

        readonly PlayGamesLocalUser user = new PlayGamesLocalUser();

        public static PlayGamesPlatform Activate()
        {
            Console.WriteLine("[PlayGames] Activate");
            Social.Active = Instance;
            return Instance;
        }

        /// <summary>
        /// The configuration is ignored here, while the real plugin builds its platform instance
        /// from it.
        /// </summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            Console.WriteLine("[PlayGames] InitializeInstance");
        }

        public ILocalUser localUser
        {
            get { return user; }
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Console.WriteLine("[PlayGames] ReportScore " + score + " " + board);
            callback(true);
        }

        public void ReportProgress(string id, double progress, Action<bool> callback)
        {
            Console.WriteLine("[PlayGames] ReportProgress " + id + " " + progress);
            callback(true);
        }

        public void ShowAchievementsUI()
        {
            Console.WriteLine("[PlayGames] ShowAchievementsUI");
        }

        public void ShowLeaderboardUI(string boardId)
        {
            Console.WriteLine("[PlayGames] ShowLeaderboardUI " + boardId);
        }
    }
}
