// Stand-in for the PlayFab game server, which can't be had here: a plain server that never opens
// a connection, in memory or in the file the host names. One account per device id, statistics
// keeping the last value sent, display names of 3 to 25 characters, leaderboards sorted highest
// first; calls made offline or before a login answer with an error. Results arrive through the
// callbacks.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab
{
    /// <summary>
    /// The server's accounts. With a file they are read from it and written back on each change,
    /// as a JSON list: [{"PlayFabId": "A1B2C3", "DeviceId": "rival1", "DisplayName": "Rival1",
    /// "Statistics": {"EndlessScore": 9000}}].
    /// </summary>
    public static class PlayFabServer
    {
        internal class Account
        {
            public string PlayFabId { get; set; }
            public string DeviceId { get; set; }
            public string DisplayName { get; set; }
            public Dictionary<string, int> Statistics { get; set; } = new Dictionary<string, int>();
        }

        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { WriteIndented = true, PropertyNameCaseInsensitive = true };
        internal static List<Account> accounts = new List<Account>();
        private static string file;

        /// <summary>A fresh start of the app: nobody is logged in.</summary>
        public static void UseFile(string path)
        {
            file = path;
            PlayFabClientAPI.current = null;
            if (path != null)
                accounts = File.Exists(path) ? JsonSerializer.Deserialize<List<Account>>(File.ReadAllText(path), options) : new List<Account>();
        }

        internal static void Save()
        {
            if (file != null)
                File.WriteAllText(file, JsonSerializer.Serialize(accounts, options));
        }
    }

    public static class PlayFabSettings
    {
        /// <summary>
        /// TitleId is never read in this stub, while the SDK needs it set before any call.
        /// </summary>
        public static string TitleId;
    }

    public class PlayFabError
    {
        /// <summary>
        /// Error is a plain string here, where the SDK uses the PlayFabErrorCode enum.
        /// </summary>
        public string Error;
        public string ErrorMessage;

        public string GenerateErrorReport()
        {
            return Error + ": " + ErrorMessage;
        }
    }

    public static class PlayFabClientAPI
    {
        internal static PlayFabServer.Account current;

        /// <summary>
        /// Results and errors reach the callbacks before the call returns here, whereas the SDK
        /// delivers them later from a web request; a new account's id is the first 16 hex digits of
        /// a fresh GUID, upper case.
        /// </summary>
        public static void LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            if (!Reachable(errorCallback))
                return;
            PlayFabServer.Account account = PlayFabServer.accounts.Find(a => a.DeviceId == request.AndroidDeviceId);
            if (account == null)
            {
                if (request.CreateAccount != true)
                {
                    errorCallback?.Invoke(new PlayFabError { Error = "AccountNotFound", ErrorMessage = "User not found" });
                    return;
                }
                account = new PlayFabServer.Account { PlayFabId = Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant(), DeviceId = request.AndroidDeviceId };
                PlayFabServer.accounts.Add(account);
                PlayFabServer.Save();
            }
            current = account;
            Console.WriteLine("[playfab] login " + account.PlayFabId);
            resultCallback?.Invoke(new LoginResult { PlayFabId = account.PlayFabId });
        }

        public static void UpdatePlayerStatistics(UpdatePlayerStatisticsRequest request, Action<UpdatePlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            if (!LoggedIn(errorCallback))
                return;
            foreach (StatisticUpdate update in request.Statistics)
            {
                // Each update overwrites the stored value, where PlayFab applies the aggregation
                // method set for the statistic, such as keeping the highest.
                current.Statistics[update.StatisticName] = update.Value;
                Console.WriteLine("[playfab] statistic " + update.StatisticName + "=" + update.Value);
            }
            PlayFabServer.Save();
            resultCallback?.Invoke(new UpdatePlayerStatisticsResult());
        }

        public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request, Action<UpdateUserTitleDisplayNameResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            if (!LoggedIn(errorCallback))
                return;
            string name = request.DisplayName ?? string.Empty;
            // Only the length is checked here; PlayFab also rejects a name another player of the
            // title already holds.
            if (name.Length < 3 || name.Length > 25)
            {
                errorCallback?.Invoke(new PlayFabError { Error = "InvalidParams", ErrorMessage = "DisplayName must be between 3 and 25 characters" });
                return;
            }
            current.DisplayName = name;
            PlayFabServer.Save();
            Console.WriteLine("[playfab] display name " + name);
            resultCallback?.Invoke(new UpdateUserTitleDisplayNameResult { DisplayName = name });
        }

        public static void GetLeaderboard(GetLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            if (!LoggedIn(errorCallback))
                return;
            List<PlayerLeaderboardEntry> board = Board(request.StatisticName);
            resultCallback?.Invoke(new GetLeaderboardResult { Leaderboard = board.Skip(request.StartPosition).Take(request.MaxResultsCount ?? 10).ToList() });
        }

        public static void GetLeaderboardAroundPlayer(GetLeaderboardAroundPlayerRequest request, Action<GetLeaderboardAroundPlayerResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            if (!LoggedIn(errorCallback))
                return;
            List<PlayerLeaderboardEntry> board = Board(request.StatisticName);
            int count = request.MaxResultsCount ?? 10;
            int index = board.FindIndex(e => e.PlayFabId == (request.PlayFabId ?? current.PlayFabId));
            int start = Math.Max(0, Math.Min(index - count / 2, board.Count - count));
            resultCallback?.Invoke(new GetLeaderboardAroundPlayerResult { Leaderboard = index < 0 ? new List<PlayerLeaderboardEntry>() : board.Skip(start).Take(count).ToList() });
        }

        private static List<PlayerLeaderboardEntry> Board(string statistic)
        {
            return PlayFabServer.accounts.Where(a => a.Statistics.ContainsKey(statistic))
                .OrderByDescending(a => a.Statistics[statistic])
                .Select((a, i) => new PlayerLeaderboardEntry { PlayFabId = a.PlayFabId, DisplayName = a.DisplayName, StatValue = a.Statistics[statistic], Position = i })
                .ToList();
        }

        private static bool Reachable(Action<PlayFabError> errorCallback)
        {
            if (Application.internetReachability != NetworkReachability.NotReachable)
                return true;
            errorCallback?.Invoke(new PlayFabError { Error = "ConnectionError", ErrorMessage = "Failed to connect to the server" });
            return false;
        }

        private static bool LoggedIn(Action<PlayFabError> errorCallback)
        {
            if (!Reachable(errorCallback))
                return false;
            if (current != null)
                return true;
            errorCallback?.Invoke(new PlayFabError { Error = "NotAuthenticated", ErrorMessage = "This API method requires a logged-in player" });
            return false;
        }
    }
}

namespace PlayFab.ClientModels
{
    public class LoginWithAndroidDeviceIDRequest
    {
        public string AndroidDeviceId;
        public bool? CreateAccount;
    }

    public class LoginResult
    {
        public string PlayFabId;
    }

    public class StatisticUpdate
    {
        public string StatisticName;
        public int Value;
    }

    public class UpdatePlayerStatisticsRequest
    {
        public List<StatisticUpdate> Statistics;
    }

    public class UpdatePlayerStatisticsResult
    {
    }

    public class UpdateUserTitleDisplayNameRequest
    {
        public string DisplayName;
    }

    public class UpdateUserTitleDisplayNameResult
    {
        public string DisplayName;
    }

    public class PlayerLeaderboardEntry
    {
        public string DisplayName;
        public string PlayFabId;
        public int Position;
        public int StatValue;
    }

    public class GetLeaderboardRequest
    {
        public int StartPosition;
        public string StatisticName;
        public int? MaxResultsCount;
    }

    public class GetLeaderboardResult
    {
        public List<PlayerLeaderboardEntry> Leaderboard;
    }

    public class GetLeaderboardAroundPlayerRequest
    {
        public int? MaxResultsCount;
        public string PlayFabId;
        public string StatisticName;
    }

    public class GetLeaderboardAroundPlayerResult
    {
        public List<PlayerLeaderboardEntry> Leaderboard;
    }
}
