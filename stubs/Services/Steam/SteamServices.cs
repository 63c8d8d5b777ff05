// Stand-in for the Steamworks.NET client interfaces the game calls: SteamApps (DLC ownership),
// SteamUtils (app id, overlay), SteamFriends (store overlay) and SteamUserStats (stats and
// achievements kept in memory, results delivered through SteamAPI.RunCallbacks on the next frame).
// Nothing is owned: BIsDlcInstalled answers false unless a test has called
// SteamApps.SetDlcInstalledForTests itself. Only tests call that setter; no start, setting or game
// file may set it.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Steamworks
{
    public static class SteamApps
    {
        private static readonly Dictionary<uint, bool> s_dlcInstalledForTests = new Dictionary<uint, bool>();

        public static bool BIsDlcInstalled(AppId_t appId)
        {
            bool installed;
            return s_dlcInstalledForTests.TryGetValue(appId.m_AppId, out installed) && installed;
        }

        // Test-only: marks a DLC installed (or not) for the rest of the test. Cleared by
        // SteamAPI.ResetForTests().
        public static void SetDlcInstalledForTests(uint appId, bool installed)
        {
            s_dlcInstalledForTests[appId] = installed;
        }

        internal static void Clear()
        {
            s_dlcInstalledForTests.Clear();
        }
    }

    public static class SteamUtils
    {
        // The app id this stand-in reports for the game (Steam's public test app id).
        public const uint AppId = 480;

        public static AppId_t GetAppID()
        {
            return new AppId_t(AppId);
        }

        public static bool IsOverlayEnabled()
        {
            return true;
        }
    }

    public static class SteamFriends
    {
        public static void ActivateGameOverlayToStore(AppId_t appId, EOverlayToStoreFlag flag)
        {
            Debug.Log("[Steam] Overlay opened the store page for app " + appId + " (" + flag + ")");
        }
    }

    public static class SteamUserStats
    {
        private static readonly Dictionary<string, int> s_intStats = new Dictionary<string, int>();
        private static readonly Dictionary<string, float> s_floatStats = new Dictionary<string, float>();
        private static readonly HashSet<string> s_achieved = new HashSet<string>();
        private static readonly List<string> s_unstoredAchievements = new List<string>();

        public static bool RequestCurrentStats()
        {
            UserStatsReceived_t received = new UserStatsReceived_t();
            received.m_nGameID = CurrentGameId();
            received.m_eResult = EResult.k_EResultOK;
            SteamAPI.Post(received);
            return true;
        }

        // Every stat name is known; one never set reads as zero.
        public static bool GetStat(string name, out int data)
        {
            s_intStats.TryGetValue(name, out data);
            return true;
        }

        public static bool GetStat(string name, out float data)
        {
            s_floatStats.TryGetValue(name, out data);
            return true;
        }

        public static bool SetStat(string name, int data)
        {
            s_intStats[name] = data;
            return true;
        }

        public static bool SetStat(string name, float data)
        {
            s_floatStats[name] = data;
            return true;
        }

        public static bool GetAchievement(string name, out bool achieved)
        {
            achieved = s_achieved.Contains(name);
            return true;
        }

        public static bool SetAchievement(string name)
        {
            if (s_achieved.Add(name))
                s_unstoredAchievements.Add(name);
            return true;
        }

        // "name" and "desc" are made from the API name ("FIRST_CAKE_SOLD" -> "First Cake Sold");
        // "hidden" is "0"; any other key is empty.
        public static string GetAchievementDisplayAttribute(string name, string key)
        {
            switch (key)
            {
                case "name":
                    return Readable(name);
                case "desc":
                    return "Unlock \"" + Readable(name) + "\".";
                case "hidden":
                    return "0";
                default:
                    return "";
            }
        }

        public static bool StoreStats()
        {
            ulong gameId = CurrentGameId();

            UserStatsStored_t stored = new UserStatsStored_t();
            stored.m_nGameID = gameId;
            stored.m_eResult = EResult.k_EResultOK;
            SteamAPI.Post(stored);

            foreach (string name in s_unstoredAchievements)
            {
                UserAchievementStored_t achievement = new UserAchievementStored_t();
                achievement.m_nGameID = gameId;
                achievement.m_rgchAchievementName = name;
                achievement.m_nCurProgress = 0;
                achievement.m_nMaxProgress = 0;
                SteamAPI.Post(achievement);
            }
            s_unstoredAchievements.Clear();
            return true;
        }

        public static bool ResetAllStats(bool achievementsToo)
        {
            s_intStats.Clear();
            s_floatStats.Clear();
            if (achievementsToo)
            {
                s_achieved.Clear();
                s_unstoredAchievements.Clear();
            }
            return true;
        }

        internal static void Clear()
        {
            ResetAllStats(true);
        }

        private static ulong CurrentGameId()
        {
            return (ulong)new CGameID(SteamUtils.GetAppID());
        }

        // Splits on underscores and on lower-to-upper case changes, then capitalises each word.
        private static string Readable(string apiName)
        {
            if (string.IsNullOrEmpty(apiName))
                return "";

            List<string> words = new List<string>();
            StringBuilder word = new StringBuilder();
            for (int i = 0; i < apiName.Length; i++)
            {
                char c = apiName[i];
                bool split = c == '_' || c == ' ' || (char.IsUpper(c) && i > 0 && char.IsLower(apiName[i - 1]));
                if (split && word.Length > 0)
                {
                    words.Add(word.ToString());
                    word.Clear();
                }
                if (c != '_' && c != ' ')
                    word.Append(c);
            }
            if (word.Length > 0)
                words.Add(word.ToString());

            for (int i = 0; i < words.Count; i++)
                words[i] = char.ToUpperInvariant(words[i][0]) + words[i].Substring(1).ToLowerInvariant();
            return string.Join(" ", words);
        }
    }
}
