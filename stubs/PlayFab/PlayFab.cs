// Stand-in for the PlayFab game server, which can't be had here: a plain in-memory server that
// never opens a connection. One account per device id, statistics keeping the last value sent,
// display names of 3 to 25 characters, leaderboards sorted highest first; calls made before a
// login answer with an error. Results arrive through the callbacks.
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;

namespace PlayFab
{
    public static class PlayFabSettings
    {
        public static string TitleId;
    }

    public class PlayFabError
    {
        public string Error;
        public string ErrorMessage;

        public string GenerateErrorReport()
        {
            return Error + ": " + ErrorMessage;
        }
    }

    public static class PlayFabClientAPI
    {
        private class Account
        {
            public string PlayFabId;
            public string DisplayName;
            public readonly Dictionary<string, int> Statistics = new Dictionary<string, int>();
        }

        private static readonly Dictionary<string, Account> byDevice = new Dictionary<string, Account>();
        private static readonly List<Account> accounts = new List<Account>();
        private static Account current;

        public static void LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            if (!byDevice.TryGetValue(request.AndroidDeviceId ?? string.Empty, out Account account))
            {
                if (request.CreateAccount != true)
                {
                    errorCallback?.Invoke(new PlayFabError { Error = "AccountNotFound", ErrorMessage = "User not found" });
                    return;
                }
                account = new Account { PlayFabId = Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant() };
                byDevice[request.AndroidDeviceId ?? string.Empty] = account;
                accounts.Add(account);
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
                current.Statistics[update.StatisticName] = update.Value;
                Console.WriteLine("[playfab] statistic " + update.StatisticName + "=" + update.Value);
            }
            resultCallback?.Invoke(new UpdatePlayerStatisticsResult());
        }

        public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request, Action<UpdateUserTitleDisplayNameResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            if (!LoggedIn(errorCallback))
                return;
            string name = request.DisplayName ?? string.Empty;
            if (name.Length < 3 || name.Length > 25)
            {
                errorCallback?.Invoke(new PlayFabError { Error = "InvalidParams", ErrorMessage = "DisplayName must be between 3 and 25 characters" });
                return;
            }
            current.DisplayName = name;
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
            return accounts.Where(a => a.Statistics.ContainsKey(statistic))
                .OrderByDescending(a => a.Statistics[statistic])
                .Select((a, i) => new PlayerLeaderboardEntry { PlayFabId = a.PlayFabId, DisplayName = a.DisplayName, StatValue = a.Statistics[statistic], Position = i })
                .ToList();
        }

        private static bool LoggedIn(Action<PlayFabError> errorCallback)
        {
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
