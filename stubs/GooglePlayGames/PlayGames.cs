// Stand-in for the Google Play Games plug-in: a sign-in for one local player (email from the
// environment variable PLAY_GAMES_EMAIL, default "player@localhost"), with achievements and
// leaderboard scores kept in memory while signed in.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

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

    public enum LeaderboardStart { TopScores, PlayerCentered }
    public enum LeaderboardCollection { Public, Social }
    public enum LeaderboardTimeSpan { Daily, Weekly, AllTime }

    // One leaderboard entry: rank 1 is the best; rank 0 means the player has no score there.
    public class PlayGamesScore
    {
        public int rank;
        public long value;
    }

    public class LeaderboardScoreData
    {
        public string Id;
        public bool Valid;
        public PlayGamesScore PlayerScore;
    }
}

namespace GooglePlayGames
{
    public class PlayGamesLocalUser : ILocalUser
    {
        private bool signedIn;
        private string email = string.Empty;

        public bool authenticated
        {
            get { return signedIn; }
        }

        // string.Empty while signed out.
        public string Email
        {
            get { return signedIn ? email : string.Empty; }
        }

        public void Authenticate(Action<bool> callback)
        {
            // Sign-in never fails and shows no sign-in screen here, unlike Play Games; the
            // callback always gets true.
            string fromEnvironment = Environment.GetEnvironmentVariable("PLAY_GAMES_EMAIL");
            email = string.IsNullOrEmpty(fromEnvironment) ? "player@localhost" : fromEnvironment;
            signedIn = true;
            Debug.Log("PlayGames: signed in as " + email);
            if (callback != null)
            {
                callback(true);
            }
        }
    }

    public class PlayGamesPlatform : ISocialPlatform
    {
        private static PlayGamesPlatform instance;

        private PlayGamesClientConfiguration configuration;
        private PlayGamesLocalUser user = new PlayGamesLocalUser();
        // achievement id -> progress
        private Dictionary<string, double> achievements = new Dictionary<string, double>();
        // leaderboard id -> reported scores, oldest first
        private Dictionary<string, List<long>> scores = new Dictionary<string, List<long>>();

        private PlayGamesPlatform(PlayGamesClientConfiguration configuration)
        {
            this.configuration = configuration;
        }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PlayGamesPlatform(new PlayGamesClientConfiguration());
                }
                return instance;
            }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            if (instance == null)
            {
                instance = new PlayGamesPlatform(configuration);
            }
            else
            {
                instance.configuration = configuration;
            }
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser
        {
            get { return user; }
        }

        public bool IsAuthenticated()
        {
            return user.authenticated;
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool ok = IsAuthenticated();
            if (ok)
            {
                achievements[achievementID] = progress;
            }
            if (callback != null)
            {
                callback(ok);
            }
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            bool ok = IsAuthenticated();
            if (ok)
            {
                if (!scores.ContainsKey(board))
                {
                    scores[board] = new List<long>();
                }
                // Every reported score is appended, where Play Games keeps only the player's best
                // score on a board.
                scores[board].Add(score);
            }
            if (callback != null)
            {
                callback(ok);
            }
        }

        // The player's rank is 1 + the number of scores reported to the board that are greater
        // than the player's latest one.
        public void LoadScores(string leaderboardId, LeaderboardStart start, int rowCount,
            LeaderboardCollection collection, LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
        {
            LeaderboardScoreData data = new LeaderboardScoreData();
            data.Id = leaderboardId;
            data.Valid = IsAuthenticated();
            data.PlayerScore = new PlayGamesScore();
            List<long> board;
            // start, rowCount, collection and timeSpan are ignored, and only this player's own
            // reports are ranked: reports 50, 80, 60 give value 60 and rank 2.
            if (data.Valid && scores.TryGetValue(leaderboardId, out board) && board.Count > 0)
            {
                long latest = board[board.Count - 1];
                int rank = 1;
                foreach (long s in board)
                {
                    if (s > latest)
                    {
                        rank++;
                    }
                }
                data.PlayerScore.rank = rank;
                data.PlayerScore.value = latest;
            }
            if (callback != null)
            {
                callback(data);
            }
        }

        public void ShowAchievementsUI()
        {
            // Logs the achievements instead of opening the Play Games achievements screen.
            Debug.Log("PlayGames achievements (" + achievements.Count + "):");
            foreach (KeyValuePair<string, double> a in achievements)
            {
                Debug.Log("  " + a.Key + ": " + a.Value + "%");
            }
        }

        public void ShowLeaderboardUI()
        {
            // Logs every reported score instead of opening the leaderboard screen.
            Debug.Log("PlayGames leaderboards (" + scores.Count + "):");
            foreach (KeyValuePair<string, List<long>> b in scores)
            {
                Debug.Log("  " + b.Key + ": " + string.Join(", ", b.Value));
            }
        }
    }
}
