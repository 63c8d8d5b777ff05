/*
 * Wraps the Vungle SDK for rewarded ads. Init attaches event handlers and then starts the SDK,
 * whose initialize callback marks this wrapper ready and loads the placement. ShowAd plays an ad
 * only when the SDK reports one available, pausing the game through the shared AdvertManager. The
 * end callback unpauses the game, and the reward callback reports a completed ad.
 * OnApplicationPause passes the app's pause state on to the SDK.
 */
namespace DRAVEDEX.Monetization
{
    using DRAVEDEX;
    using UnityEngine;

    [System.Serializable]
    public class VungleAds
    {
        /// <summary>
        /// Only the initialize callback sets this, and nothing resets it. After that, readiness
        /// depends solely on the SDK's availability check.
        /// </summary>
        private bool isVungleInitialized = false;

        string VungleAppID
        {
            get
            {
                return "0000000";
            }
        }
        string VunglePlacementID
        {
            get
            {
                return "";
            }
        }
        public bool IsReadyToShowAd
        {
            get
            {
                if (isVungleInitialized && Vungle.isAdvertAvailable(VunglePlacementID))
                {
                    return true;
                }

                return false;
            }
        }
        
        public void Init()
        {
            Debug.Log("Initializing Vungle...");

            // Handlers are attached before init so they are in place when the SDK raises its
            // initialize event.
            InitializeVungleEventHandlers();
            Vungle.init(VungleAppID);
        }

        void InitializeVungleEventHandlers()
        {
            Vungle.onInitializeEvent += () =>
            {
                Debug.Log("Vungle initialized!");
                this.isVungleInitialized = true;
                Vungle.loadAd(VunglePlacementID);
            };

            Vungle.onAdStartedEvent += (placementID) =>
            {
                Debug.Log("Vungle Ad " + placementID + " is starting!");
                StaticInstance<AdvertManager>.Instance.TriggerOnPauseChange(true);
            };

            // The game resumes whether or not a reward was granted. The reward itself is reported
            // separately by the rewarded event.
            Vungle.onAdEndEvent += (placementID) =>
            {
                Debug.Log("Vungle Ad " + placementID + " finished!");
                StaticInstance<AdvertManager>.Instance.TriggerOnPauseChange(false);
            };
            
#pragma warning disable CS0618
            Vungle.onAdRewardedEvent += (placementID) =>
                {
                    StaticInstance<AdvertManager>.Instance.TriggerOnAdFinished(true);
                };
#pragma warning restore
            
            Vungle.adPlayableEvent += (placementID, adPlayable) =>
            {
                Debug.Log("Vungle Ad's playable state has been changed! placementID " + placementID + ". Now: " + adPlayable);
            };
        }

        public void OnApplicationPause(bool pauseStatus)
        {
            // true pauses the SDK and false resumes it.
            if(pauseStatus)
            {
                Vungle.onPause();
            }
            else
            {
                Vungle.onResume();
            }
        }

        public void ShowAd()
        {
            // Unlike IsReadyToShowAd, this check skips the initialized flag and relies on the SDK
            // alone. When no ad is available, nothing is shown and the game is not paused.
            if (Vungle.isAdvertAvailable(VunglePlacementID))
            {
                Debug.Log("Launching vungle advertisement...");

                StaticInstance<AdvertManager>.Instance.TriggerOnPauseChange(true);
                Vungle.playAd(VunglePlacementID);
            }
            else
            {
                Debug.LogWarning("Advertisement wasn't ready!");
            }
        }
    }
}
