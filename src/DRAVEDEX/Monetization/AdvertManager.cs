/*
 * Chooses which ad network shows an ad and relays pause and ad-finished notifications to
 * subscribers through a persistent singleton. Unity Ads is preferred whenever it is ready, and
 * Vungle is the fallback. Only the Vungle provider is initialized and told about application pause
 * here.
 */
using UnityEngine;

namespace DRAVEDEX.Monetization
{
	public class AdvertManager : PersistentSingleton<AdvertManager>
	{
		public UnityAds unityAds = new UnityAds();
		public VungleAds vungleAds = new VungleAds();

		/// <summary>
		/// True when either provider has an ad loaded; ShowAd does nothing when this is false.
		/// </summary>
		public bool IsAdvertisementReady
		{
			get
			{
				if (unityAds.IsReadyToShowAd) return true;
				if (vungleAds.IsReadyToShowAd) return true;

				return false;
			}
		}
		public delegate void OnPauseEvent(bool pause);
		public event OnPauseEvent OnPauseChange;

		public delegate void OnAdFinishedEvent(bool reward);
		public event OnAdFinishedEvent OnAdFinished;

		protected override void Awake()
		{
			base.Awake();
		}

		// Start is called before the first frame update
		void Start()
		{
		
		}

		public void Init()
		{
			vungleAds.Init();
		}

		void OnApplicationPause(bool pauseStatus)
		{
            vungleAds.OnApplicationPause(pauseStatus);
        }

		/// <summary>
		/// Unity Ads wins if both are ready; if neither is ready the call does nothing and logs
		/// nothing.
		/// </summary>
		public void ShowAd()
		{
			if (unityAds.IsReadyToShowAd)
			{
				unityAds.ShowAd();
			}
			else if (vungleAds.IsReadyToShowAd)
			{
				vungleAds.ShowAd();
			}
		}

		public void PlayVungleAd()
		{
			if (vungleAds.IsReadyToShowAd)
			{
				vungleAds.ShowAd();
			}
			else
			{
				Debug.LogWarning("Vungle Advertisement wasn't ready!");
			}
		}

		/// <summary>
		/// These helpers let other classes raise the events, which C# only allows inside the
		/// declaring type; with no subscribers they do nothing.
		/// </summary>
		public void TriggerOnPauseChange(bool status)
		{
			if (OnPauseChange != null)
			{
				OnPauseChange(status);
			}
		}
		public void TriggerOnAdFinished(bool reward)
		{
			if (OnAdFinished != null)
			{
				OnAdFinished(reward);
			}
		}
	}
}
