// Stand-in for the Unity Ads SDK (UnityEngine.Advertisements) as DRAVEDEX.Monetization.UnityAds
// uses it: initialising, loading and showing all finish at once, and every show reports a
// completed view. No failure is ever reported.
// ResetForTests() is for tests only (back to not initialised); no start, setting or game file
// calls it.
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    /// <summary>
    /// This and the other two error enums are empty in this stub, unlike the SDK's, so no failure
    /// can be given a reason.
    /// </summary>
    public enum UnityAdsInitializationError
    {
    }

    public enum UnityAdsLoadError
    {
    }

    public enum UnityAdsShowError
    {
    }

    public enum UnityAdsShowCompletionState
    {
        COMPLETED,
    }

    public interface IUnityAdsInitializationListener
    {
        void OnInitializationComplete();
        void OnInitializationFailed(UnityAdsInitializationError error, string message);
    }

    public interface IUnityAdsLoadListener
    {
        void OnUnityAdsAdLoaded(string placementId);
        void OnUnityAdsFailedToLoad(string placementId, UnityAdsLoadError error, string message);
    }

    public interface IUnityAdsShowListener
    {
        void OnUnityAdsShowFailure(string placementId, UnityAdsShowError error, string message);
        void OnUnityAdsShowStart(string placementId);
        void OnUnityAdsShowClick(string placementId);
        void OnUnityAdsShowComplete(string placementId, UnityAdsShowCompletionState showCompletionState);
    }

    public class MetaData
    {
        private readonly string m_category;
        private readonly Dictionary<string, object> m_values = new Dictionary<string, object>();

        public MetaData(string category)
        {
            m_category = category;
        }

        public void Set(string key, object value)
        {
            m_values[key] = value;
        }

        public override string ToString()
        {
            List<string> pairs = new List<string>();
            foreach (KeyValuePair<string, object> pair in m_values)
                pairs.Add(pair.Key + "=" + pair.Value);
            return m_category + " {" + string.Join(", ", pairs) + "}";
        }
    }

    public static class Advertisement
    {
        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode, IUnityAdsInitializationListener listener)
        {
            Debug.Log("[Unity Ads] Initialized (game " + gameId + ", test mode " + testMode + ")");
            isInitialized = true;
            if (listener != null)
                listener.OnInitializationComplete();
        }

        public static void Load(string placementId, IUnityAdsLoadListener listener)
        {
            Debug.Log("[Unity Ads] Loaded " + placementId);
            if (listener != null)
                listener.OnUnityAdsAdLoaded(placementId);
        }

        /// <summary>
        /// Plays even a placement never loaded, or before Initialize; the Unity Ads SDK reports a
        /// show failure in those cases instead.
        /// </summary>
        public static void Show(string placementId, IUnityAdsShowListener listener)
        {
            Debug.Log("[Unity Ads] Showed " + placementId + " to the end");
            if (listener != null)
            {
                listener.OnUnityAdsShowStart(placementId);
                listener.OnUnityAdsShowComplete(placementId, UnityAdsShowCompletionState.COMPLETED);
            }
        }

        /// <summary>
        /// Only logs the values here; the SDK passes them on to the ad service.
        /// </summary>
        public static void SetMetaData(MetaData metaData)
        {
            Debug.Log("[Unity Ads] Meta data " + metaData);
        }

        // Test-only: back to not initialised.
        public static void ResetForTests()
        {
            isInitialized = false;
        }
    }
}
