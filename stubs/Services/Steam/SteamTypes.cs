// Stand-in for the Steamworks.NET value types the game names: app and game ids, result codes, the
// overlay store flag and the three user-stats callback payloads. Written from the game's calls only.
namespace Steamworks
{
    public struct AppId_t
    {
        public readonly uint m_AppId;

        public AppId_t(uint appId)
        {
            m_AppId = appId;
        }

        public override string ToString()
        {
            return m_AppId.ToString();
        }
    }

    // A game id built from an app id; for a plain app the number is the app id itself.
    public struct CGameID
    {
        private readonly ulong m_GameID;

        public CGameID(AppId_t appId)
        {
            m_GameID = appId.m_AppId;
        }

        public static explicit operator ulong(CGameID id)
        {
            return id.m_GameID;
        }
    }

    public enum EResult
    {
        k_EResultOK = 1,
        k_EResultInvalidParam = 8,
    }

    public enum EOverlayToStoreFlag
    {
        k_EOverlayToStoreFlag_AddToCartAndShow = 2,
    }

    public struct UserStatsReceived_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
    }

    public struct UserStatsStored_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
    }

    public struct UserAchievementStored_t
    {
        public ulong m_nGameID;
        public string m_rgchAchievementName;
        public uint m_nCurProgress;
        public uint m_nMaxProgress;
    }
}
