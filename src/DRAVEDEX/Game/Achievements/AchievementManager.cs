using System.Collections.Generic;
using UnityEngine;
using Steamworks;

namespace DRAVEDEX.Game.Achievements
{
    /// <summary>
    /// Keeps a local achievement list in sync with Steam user stats. Stats are requested once after
    /// Steam initializes, and changes are stored from Update when saveStatChanges is set.
    /// </summary>
    public class AchievementManager : MonoBehaviour
    {
        [System.Serializable]
        public class Achievement
        {
            public string name;
            public string desc;
            public AchievementKeys id;
            public bool achieved;

            public void Print()
            {
                Debug.Log((achieved ? "(x)" : "( )") + " " + id.ToString() + " --  <b>Name:</b> " + name + "  <b>Desc:</b> " + desc);
            }
        }

        public List<Achievement> achievements;

        /// <summary>
        /// Static, so a save request from any instance is flushed by whichever instance's Update
        /// runs next.
        /// </summary>
        private static bool saveStatChanges = false;

        private CGameID m_GameID;
        private bool m_bRequestedStats;
        private bool m_bStatsValid;
        private bool m_bInitialized;

        protected Callback<UserStatsReceived_t> m_UserStatsReceived;
        protected Callback<UserStatsStored_t> m_UserStatsStored;
        protected Callback<UserAchievementStored_t> m_UserAchievementStored;


        private void OnEnable()
        {
            Init();
        }

        /// <summary>
        /// Returns before setting m_bInitialized when Steam is not ready, so Update keeps retrying
        /// every frame until it is.
        /// </summary>
        private void Init()
        {
            if (!SteamManager.Initialized)
                return;

            // cache the GameID for use in the callbacks
            m_GameID = new CGameID(SteamUtils.GetAppID());

            m_UserStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
            m_UserStatsStored = Callback<UserStatsStored_t>.Create(OnUserStatsStored);
            m_UserAchievementStored = Callback<UserAchievementStored_t>.Create(OnAchievementStored);

            m_bRequestedStats = false;
            m_bStatsValid = false;
            m_bInitialized = true;
            print("Achievement Manager Initialized.");
        }

        private void Update()
        {
            if (!m_bInitialized)
            {
                Init();
                return;
            }


            if (!SteamManager.Initialized)
                return;

            if (!m_bRequestedStats)
            {
                // Is Steam Loaded? if no, can't get stats, done
                if (!SteamManager.Initialized)
                {
                    m_bRequestedStats = true;
                    return;
                }

                // If yes, request our stats
                bool bSuccess = SteamUserStats.RequestCurrentStats();

                // This function should only return false if we weren't logged in, and we already checked that.
                // But handle it being false again anyway, just ask again later.
                m_bRequestedStats = bSuccess;
            }

            // Achievements are not evaluated and stats are not stored until OnUserStatsReceived
            // has succeeded. This keeps local values from overwriting Steam data that has not been
            // loaded yet.
            if (!m_bStatsValid)
                return;

            // Evaluate achievements
            EvaluateAchievements();

            // Store stats in the Steam database if necessary
            if (saveStatChanges)
            {
                // already set any achievements in UnlockAchievement
                SetStats();

                // set stats not being saved as we have update pending
                saveStatChanges = !SteamUserStats.StoreStats();
            }

        }

        /// <summary>
        /// Override to unlock achievements from game state; it runs every frame once stats are
        /// valid.
        /// </summary>
        public virtual void EvaluateAchievements()
        {

            if (!SteamManager.Initialized)
                return;
            
        }

        /// <summary>
        /// The local flag is set even when Steam is unavailable, but in that case nothing is sent
        /// to Steam.
        /// </summary>
        public void UnlockAchievement(Achievement achievement)
        {
            achievement.achieved = true;

            if (!SteamManager.Initialized)
                return;

            // mark it down
            SteamUserStats.SetAchievement(achievement.id.ToString());

            // Store stats end of frame
            saveStatChanges = true;
        }




        public Achievement FindAchievement(AchievementKeys key)
        {
            foreach (Achievement a in achievements)
            {
                if (a.id == key)
                    return a;

            }

            Debug.LogWarning("Unable to find achievement '" + key.ToString() + "'");

            return null;
        }


        public void SaveStats()
        {
            saveStatChanges = true;
        }

        public void ResetAllStats(bool bAchievementsToo = true)
        {

            if (!SteamManager.Initialized)
                return;

            bool result = SteamUserStats.ResetAllStats(bAchievementsToo);

            Debug.Log("Resetting all stats" + (bAchievementsToo ? " & achievements: " : ": ") + (result ? "SUCCESS" : "FAIL"));
        }

        /// <summary>
        /// Override to push game stats through SetStat; it is called just before each StoreStats.
        /// </summary>
        public virtual void SetStats()
        {

            if (!SteamManager.Initialized)
                return;
            
        }

        /// <summary>
        /// Override to read stats with GetStat_Int or GetStat_Float; it is called after each
        /// successful stats receipt.
        /// </summary>
        public virtual void GetStats()
        {

            if (!SteamManager.Initialized)
                return;
            
        }

        public void SetStat(string statID, int data)
        {

            if (!SteamManager.Initialized)
                return;

            SteamUserStats.SetStat(statID, data);            
        }

        public void SetStat(string statID, float data)
        {

            if (!SteamManager.Initialized)
                return;

            SteamUserStats.SetStat(statID, data);
        }

        public int GetStat_Int(string statID)
        {

            if (!SteamManager.Initialized)
                return 0;

            int data;
            if (!SteamUserStats.GetStat(statID, out data))
            {
                print("Unable to get stat " + statID + " from Steam");
            }

            // When the call fails, the value of the out parameter is returned after the message is
            // printed.
            return data;
        }

        public float GetStat_Float(string statID)
        {

            if (!SteamManager.Initialized)
                return 0;

            float data;
            if (!SteamUserStats.GetStat(statID, out data))
            {
                print("Unable to get stat " + statID + " from Steam");
            }

            return data;
        }

        //-----------------------------------------------------------------------------
        // Purpose: We have stats data from Steam. It is authoritative, so update
        //			our data with those results now.
        //-----------------------------------------------------------------------------
        private void OnUserStatsReceived(UserStatsReceived_t pCallback)
        {

            if (!SteamManager.Initialized)
                return;
            
            // we may get callbacks for other games' stats arriving, ignore them
            if ((ulong)m_GameID == pCallback.m_nGameID)
            {
                if (EResult.k_EResultOK == pCallback.m_eResult)
                {
                    Debug.Log("Received stats and achievements from Steam\n");

                    m_bStatsValid = true;

                    // load achievements
                    foreach (Achievement ach in achievements)
                    {
                        // The achievement's achieved flag is filled directly from Steam through
                        // the out field.
                        if (SteamUserStats.GetAchievement(ach.id.ToString(), out ach.achieved))
                        {
                            //Set name and display for Steam Overlay
                            ach.name = SteamUserStats.GetAchievementDisplayAttribute(ach.id.ToString(), "name");
                            ach.desc = SteamUserStats.GetAchievementDisplayAttribute(ach.id.ToString(), "desc");
                        }
                        else
                        {
                            Debug.LogWarning("SteamUserStats.GetAchievement failed for Achievement " + ach.id.ToString() + "\nIs it registered in the Steam Partner site?");
                        }
                    }

                    GetStats();
                }
                else
                {
                    Debug.Log("RequestStats - failed, " + pCallback.m_eResult.ToString());
                }
            }
        }

        //-----------------------------------------------------------------------------
        // Purpose: Our stats data was stored!
        //-----------------------------------------------------------------------------
        private void OnUserStatsStored(UserStatsStored_t pCallback)
        {

            // we may get callbacks for other games' stats arriving, ignore them
            if ((ulong)m_GameID == pCallback.m_nGameID)
            {
                if (EResult.k_EResultOK == pCallback.m_eResult)
                {
                    Debug.Log("StoreStats - success");
                }
                else if (EResult.k_EResultInvalidParam == pCallback.m_eResult)
                {
                    // One or more stats we set broke a constraint. They've been reverted,
                    // and we should re-iterate the values now to keep in sync.
                    Debug.Log("StoreStats - some failed to validate");
                    // Fake up a callback here so that we re-load the values.
                    UserStatsReceived_t callback = new UserStatsReceived_t();
                    callback.m_eResult = EResult.k_EResultOK;
                    callback.m_nGameID = (ulong)m_GameID;
                    OnUserStatsReceived(callback);
                }
                else
                {
                    Debug.Log("StoreStats - failed, " + pCallback.m_eResult.ToString());
                }
            }
        }

        //-----------------------------------------------------------------------------
        // Purpose: An achievement was stored
        //-----------------------------------------------------------------------------
        private void OnAchievementStored(UserAchievementStored_t pCallback)
        {
            // we may get callbacks for other games' stats arriving, ignore them
            if ((ulong)m_GameID == pCallback.m_nGameID)
            {
                // A max progress of 0 marks a real unlock rather than a progress notification.
                if (0 == pCallback.m_nMaxProgress)
                {
                    Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' unlocked!");
                }
                else
                {
                    Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' progress callback, (" + pCallback.m_nCurProgress + "," + pCallback.m_nMaxProgress + ")");
                }
            }
        }
    }
}
