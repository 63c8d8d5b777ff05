// Stand-in for the Steamworks.NET sample script SteamManager (global namespace): Initialized is
// true while an awoken SteamManager exists in the scene and false once it is destroyed (or when
// the scene has none, which is how a test gets "Steam not running"). The live instance pumps
// Steam callbacks once per frame from Update.
using Steamworks;
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    private static SteamManager s_instance;

    public static bool Initialized
    {
        get { return s_instance != null; }
    }

    private void Awake()
    {
        if (s_instance != null && s_instance != this)
        {
            Debug.Log("[Steam] A SteamManager already exists; this one stays idle.");
            return;
        }
        s_instance = this;
        Debug.Log("[Steam] Initialized for app " + SteamUtils.GetAppID());
    }

    private void Update()
    {
        if (s_instance == this)
            SteamAPI.RunCallbacks();
    }

    private void OnDestroy()
    {
        if (s_instance == this)
            s_instance = null;
    }
}
