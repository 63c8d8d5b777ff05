using UnityEngine;
using UnityEngine.Advertisements;

namespace DRAVEDEX.Monetization
{
    [System.Serializable]
    public class UnityAds : IUnityAdsInitializationListener, IUnityAdsLoadListener, IUnityAdsShowListener
    {
        private bool _isAdLoaded;

        private string UnityAppID
        {
            get
            {
#if UNITY_ANDROID
                return "0000000";
#elif UNITY_IPHONE
                return "0000000";
#else
                return "1111111";
#endif
            }
        }

        private string UnityPlacementID
        {
            get { return "Rewarded_Android"; }
        }

        public bool IsReadyToShowAd
        {
            get
            {
                if ((Advertisement.isInitialized == true) & (_isAdLoaded))
                {
                    return true;
                }

                return false;
            }
        }

        public void Init()
        {
            Advertisement.Initialize(UnityAppID, false, this);
        }

        public enum PrivacyMode
        {
            NotForChildren = 0,
            ForChildren = 1,
            Mixed = 2
        }

        public void SetPrivacyMode(PrivacyMode privMode)
        {
            switch (privMode)
            {
                case PrivacyMode.NotForChildren:
                    MetaData gdprMetaDataDefaults = new MetaData("privacy");
                    gdprMetaDataDefaults.Set("mode", "none");
                    Advertisement.SetMetaData(gdprMetaDataDefaults);
                    break;
                case PrivacyMode.ForChildren:
                    MetaData gdprMetaDataChildren = new MetaData("privacy");
                    gdprMetaDataChildren.Set("mode", "app");
                    Advertisement.SetMetaData(gdprMetaDataChildren);
                    break;
                case PrivacyMode.Mixed:
                    MetaData gdprMetaDataMixed = new MetaData("privacy");
                    gdprMetaDataMixed.Set("mode", "mixed");
                    Advertisement.SetMetaData(gdprMetaDataMixed);

                    MetaData mixedConsent = new MetaData("user");
                    mixedConsent.Set("nonbehavioral", "true");
                    Advertisement.SetMetaData(mixedConsent);
                    break;
                default:
                    break;
            }
        }

        #region IUnityAds: Interface

        public void OnInitializationComplete()
        {
            Debug.Log("Unity Ads initialization complete.");

            LoadAd();
        }

        public void OnInitializationFailed(UnityAdsInitializationError error, string message)
        {
            Debug.Log($"Unity Ads Initialization Failed: {error.ToString()} - {message}");
        }

        public void LoadAd()
        {
            if (Advertisement.isInitialized == false)
            {
                Debug.LogError("Unable to load Ad - UnityAds is NOT initialized.");
                return;
            }

            Debug.Log($"Loading UnityAd: {UnityPlacementID}");
            Advertisement.Load(UnityPlacementID, this);
        }

        public void OnUnityAdsAdLoaded(string adUnitId)
        {
            Debug.Log($"UnityAd Loaded: {adUnitId}");
            if (adUnitId.Equals(UnityPlacementID))
            {
                _isAdLoaded = true;
            }
        }

        public void ShowAd()
        {
            if (IsReadyToShowAd == false)
            {
                Debug.LogWarning("Advertisement isn't ready to show!");
                LoadAd();
                return;
            }

            Debug.Log("Launching advertisement...");
            
            StaticInstance<AdvertManager>.Instance.TriggerOnPauseChange(true);
            _isAdLoaded = false;
            Advertisement.Show(UnityPlacementID, this);
        }

        public void OnUnityAdsShowComplete(string adUnitId, UnityAdsShowCompletionState showCompletionState)
        {
            if (adUnitId.Equals(UnityPlacementID))
            {
                Debug.Log("Unity Ads Rewarded Ad Completed");
                StaticInstance<AdvertManager>.Instance.TriggerOnAdFinished(showCompletionState.Equals(UnityAdsShowCompletionState.COMPLETED));

                LoadAd();

                StaticInstance<AdvertManager>.Instance.TriggerOnPauseChange(false);
            }
        } 

        public void OnUnityAdsFailedToLoad(string adUnitId, UnityAdsLoadError error, string message)
        {
            Debug.Log($"Error loading Ad Unit {adUnitId}: {error.ToString()} - {message}");
        }

        public void OnUnityAdsShowFailure(string adUnitId, UnityAdsShowError error, string message)
        {
            Debug.Log($"Error showing Ad Unit {adUnitId}: {error.ToString()} - {message}");

            // ShowAd paused the game and used up the loaded ad, so both are undone here.
            LoadAd();
            StaticInstance<AdvertManager>.Instance.TriggerOnPauseChange(false);
        }

        public void OnUnityAdsShowStart(string adUnitId) { }
        public void OnUnityAdsShowClick(string adUnitId) { }

        #endregion
    }
}
