using UnityEngine;
using UnityEngine.UI;

namespace Evlelia
{
	/// <summary>
	/// AdMob manager.
	/// </summary>
	public class AdMobManager : Task
	{
		/// <summary>
		/// Call back loaded
		/// </summary>
		public delegate void CallBackLoaded ();

		/// <summary>
		/// Call back failed to Load
		/// </summary>
		public delegate void CallBackFailedToLoad (string message);

		/// <summary>
		/// Call back opening.
		/// </summary>
		public delegate void CallBackOpening ();

		/// <summary>
		/// Call back started
		/// </summary>
		public delegate void CallBackStarted ();

		/// <summary>
		/// Call back closed.
		/// </summary>
		public delegate void CallBackClosed ();

		/// <summary>
		/// Call back rewarded.
		/// </summary>
		public delegate void CallBackRewarded ();

		/// <summary>
		/// ad type
		/// </summary>
		public enum AdType
		{
			Banner = 0,
			Interstitial,
			RewardBasedVideo,
		};

		/// <summary>
		/// Call back function struct
		/// </summary>
		private struct AdCallBack
		{
			public AdMobManager.CallBackLoaded OnLoaded;
			public AdMobManager.CallBackFailedToLoad OnFailedToLoad;
			public AdMobManager.CallBackOpening OnOpening;
			public AdMobManager.CallBackStarted OnStarted;
			public AdMobManager.CallBackClosed OnClosed;
			public AdMobManager.CallBackRewarded OnRewarded;
		};

		// AdUnitID(Banner)
		private const string AD_UNIT_ID_BANNER = "ca-app-pub-0000000000000000/0000000001";
		// AdUnitID(AD_UNIT_ID_INTERSTITIAL)
		private const string AD_UNIT_ID_INTERSTITIAL = "ca-app-pub-0000000000000000/0000000002";
		// AdUnitID(RewardBasedVideo)
		private const string AD_UNIT_ID_REWARD = "ca-app-pub-0000000000000000/0000000003";

		// AppLovin
		private const string APPLOVIN_SDK_KEY = "YOUR_APPLOVIN_SDK_KEY";

		private GoogleMobileAds.Api.BannerView f_bannerView = null;
		private GoogleMobileAds.Api.InterstitialAd f_interstitial = null;
		private GoogleMobileAds.Api.RewardBasedVideoAd f_rewardBasedVideo = null;

		private int f_interstitialBorder = 0;
		private int f_interstitialCount = 0;

		/// <summary>
		/// One callback slot per AdType, indexed by the enum's int value. This relies on the values
		/// starting at 0 and staying contiguous.
		/// </summary>
		private AdMobManager.AdCallBack[] f_adCallBack = new AdMobManager.AdCallBack[System.Enum.GetValues(typeof(AdMobManager.AdType)).Length];

		/// <summary>
		/// Raises the awake event.
		/// </summary>
		public override void OnAwake()
		{
			SetName ("AdMobManager");
		}

		/// <summary>
		/// Raises the start event.
		/// </summary>
		public override void OnStart()
		{
			// Reward video handlers are attached only here. Until this runs, the reward video
			// request, check and show calls log an error and do nothing.
			initAppLovin ();
			initRewardBasedVideo ();
		}

		/// <summary>
		/// Raises the update event.
		/// </summary>
		public override void OnUpdate()
		{
		}

		/// <summary>
		/// Raises the destroy event.
		/// </summary>
		public override void OnDestroy()
		{
			// Only banner and interstitial are destroyed. The reward video object comes from the
			// shared RewardBasedVideoAd.Instance.
			destroyBanner ();
			destroyInterstitial ();
		}

		/// <summary>
		/// Requests the banner.
		/// </summary>
		public void RequestBanner()
		{
			// Only one banner at a time. A second request while one exists is ignored, whether or
			// not it has loaded; use RefreshBanner to replace it.
			if (null != f_bannerView) {
				return;
			}

			f_bannerView = new GoogleMobileAds.Api.BannerView (AD_UNIT_ID_BANNER, GoogleMobileAds.Api.AdSize.Banner, GoogleMobileAds.Api.AdPosition.Bottom);

			if (null == f_bannerView) {
				this.DebugError("RequestBanner is failed");
				return;
			}

			GoogleMobileAds.Api.AdRequest request = createAdRequest();

			// The handlers read the callback slot when the event fires, so callbacks set after the
			// request still run. A null slot is skipped.
			int adIdx = (int)AdMobManager.AdType.Banner;
			f_bannerView.OnAdLoaded += (object sender, System.EventArgs args) => {
				if (null != f_adCallBack[adIdx].OnLoaded) {
					f_adCallBack[adIdx].OnLoaded();
				}
			};

			f_bannerView.OnAdFailedToLoad += (object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args) => {
				if (null != f_adCallBack[adIdx].OnFailedToLoad) {
					f_adCallBack[adIdx].OnFailedToLoad(args.Message);
				}
			};

			f_bannerView.OnAdOpening += (object sender, System.EventArgs args) => {
				if (null != f_adCallBack[adIdx].OnOpening) {
					f_adCallBack[adIdx].OnOpening();
				}
			};

			f_bannerView.OnAdClosed += (object sender, System.EventArgs args) => {
				if (null != f_adCallBack[adIdx].OnClosed) {
					f_adCallBack[adIdx].OnClosed();
				}
			};

			f_bannerView.LoadAd(request);
		}

		/// <summary>
		/// Shows the banner.
		/// </summary>
		public void ShowBanner()
		{
			if (null == f_bannerView) {
				return;
			}

			f_bannerView.Show();
		}

		/// <summary>
		/// Hides the banner.
		/// </summary>
		public void HideBanner()
		{
			if (null == f_bannerView) {
				return;
			}

			f_bannerView.Hide();
		}

		/// <summary>
		/// Refreshs the banner.
		/// </summary>
		public void RefreshBanner()
		{
			// Destroy first, otherwise RequestBanner returns early on the existing view.
			destroyBanner ();
			RequestBanner();
		}

		/// <summary>
		/// Requests the interstitial.
		/// </summary>
		public void RequestInterstitial()
		{
			// An existing interstitial, loaded or still loading, is kept. A new one is only
			// created after a load failure or a close clears the field.
			if (null != f_interstitial) {
				return;
			}

			// 　インスタンス作成
			f_interstitial = new GoogleMobileAds.Api.InterstitialAd (AD_UNIT_ID_INTERSTITIAL);
			if (null == f_interstitial) {
				return;
			}

			GoogleMobileAds.Api.AdRequest request = createAdRequest();

			int adIdx = (int)AdMobManager.AdType.Interstitial;
			f_interstitial.OnAdLoaded += (object sender, System.EventArgs args) => {
				if (null != f_adCallBack[adIdx].OnLoaded) {
					f_adCallBack[adIdx].OnLoaded();
				}
			};

			f_interstitial.OnAdFailedToLoad += (object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args) => {
				// 次のRequestInterstitialで作り直せるように破棄する
				destroyInterstitial();

				if (null != f_adCallBack[adIdx].OnFailedToLoad) {
					f_adCallBack[adIdx].OnFailedToLoad(args.Message);
				}
			};

			f_interstitial.OnAdOpening	  += (object sender, System.EventArgs args) => {
				if (null != f_adCallBack[adIdx].OnOpening) {
					f_adCallBack[adIdx].OnOpening();
				}
			};

			f_interstitial.OnAdClosed += (object sender, System.EventArgs args) => {
				if (null != f_adCallBack[adIdx].OnClosed) {
					f_adCallBack[adIdx].OnClosed();
				}
			};

			// This second Closed handler runs after the user callback above, because handlers fire
			// in subscription order. It restarts the countdown, then replaces the used ad with a
			// freshly loading one.
			f_interstitial.OnAdClosed += (object sender, System.EventArgs args) => {
				resetInterstitialShowCount();

				// 毎回破棄して再リクエストをかける
				destroyInterstitial();

				// まだ出ないインタースティシャルを読み込んどく
				RequestInterstitial();
			};

			// 　広告を読み込む
			f_interstitial.LoadAd (request);
		}

		/// <summary>
		/// Setups the interstitial border.
		/// </summary>
		/// <param name="count">Count.</param>
		public void SetupInterstitialBorder(int count)
		{
			// Both values are set, so the countdown starts full. For example, with count 3, the
			// first two ShowInterstitial calls only count down and the third shows the ad. With 0,
			// every call with a loaded ad shows it.
			f_interstitialBorder = count;
			f_interstitialCount = count;
		}

		/// <summary>
		/// Determines whether this instance is loaded inersititial.
		/// </summary>
		/// <returns><c>true</c> if this instance is loaded inersititial; otherwise, <c>false</c>.</returns>
		public bool IsLoadedInersititial()
		{
			if (null == f_interstitial) {
				return false;
			}

			return f_interstitial.IsLoaded();
		}

		/// <summary>
		/// Show the interstitial.
		/// </summary>
		public bool ShowInterstitial()
		{
			if (null == f_interstitial) {
				return false;
			}
				
			// The count clamps at 0. It is reduced even when the ad has not loaded yet, so calls
			// made while loading still count toward the border.
			if(0 < f_interstitialCount){
				f_interstitialCount--;
			}
			
			this.DebugPrint ("Interstitial call count = " + f_interstitialCount);

			if (false == f_interstitial.IsLoaded()) {
				return false;
			}

			// Returns true when skipped by the countdown. True means the call was counted, not
			// that an ad was shown. False means no instance or not loaded.
			if (0 < f_interstitialCount) {
				return true;
			}

			f_interstitial.Show ();
			return true;
		}

		/// <summary>
		/// Resets the interstitial show count.
		/// </summary>
		private void resetInterstitialShowCount()
		{
			// Only called from the Closed handler, so the countdown restarts only after an ad was
			// actually shown and closed.
			f_interstitialCount = f_interstitialBorder;
		}

		/// <summary>
		/// Requests the reward base video.
		/// </summary>
		public void RequestRewardBasedVideo()
		{
			if (null == f_rewardBasedVideo) {
				this.DebugError("Has not been initialized.");
				return;
			}

			GoogleMobileAds.Api.AdRequest request = createAdRequest();

			// The reward video takes its unit ID at load time. Banner and interstitial receive
			// theirs in the constructor.
			f_rewardBasedVideo.LoadAd(request, AD_UNIT_ID_REWARD);
		}

		/// <summary>
		/// Determines whether this instance is loaded reward based video.
		/// </summary>
		/// <returns><c>true</c> if this instance is loaded reward based video; otherwise, <c>false</c>.</returns>
		public bool IsLoadedRewardBasedVideo()
		{
			if (null == f_rewardBasedVideo) {
				this.DebugError("Has not been initialized.");
				return false;
			}

			return f_rewardBasedVideo.IsLoaded();
		}

		/// <summary>
		/// Show the reward base video.
		/// </summary>
		public bool ShowRewardBasedVideo()
		{
			if (null == f_rewardBasedVideo) {
				this.DebugError("Has not been initialized.");
				return false;
			}

			if (!f_rewardBasedVideo.IsLoaded()) {
				this.DebugPrint("Has not laoded.");
				return false;
			}

			f_rewardBasedVideo.Show();
			return true;
		}

		/// <summary>
		/// Sets up the  callback when loaded.
		/// </summary>
		/// <param name="func">Func.</param>
		public void SetCallBackLoaded(AdMobManager.AdType type, AdMobManager.CallBackLoaded func)
		{
			// The type is used directly as the index. A value outside AdType throws
			// IndexOutOfRangeException.
			f_adCallBack[(int)type].OnLoaded = func;
		}

		/// <summary>
		/// Sets up the  callback when failed to load.
		/// </summary>
		/// <param name="func">Func.</param>
		public void SetCallBackFailedToLoad(AdMobManager.AdType type, AdMobManager.CallBackFailedToLoad func)
		{
			f_adCallBack[(int)type].OnFailedToLoad = func;
		}

		/// <summary>
		/// Sets up the  callback when opening.
		/// </summary>
		/// <param name="func">Func.</param>
		public void SetCallBackOpening(AdMobManager.AdType type, AdMobManager.CallBackOpening func)
		{
			f_adCallBack[(int)type].OnOpening = func;
		}

		/// <summary>
		/// Sets up the  callback when started.
		/// </summary>
		/// <param name="func">Func.</param>
		public void SetCallBackStarted(AdMobManager.AdType type, AdMobManager.CallBackStarted func)
		{
			// For Banner, the warning is logged and the callback is still stored. For
			// Interstitial, nothing is stored.
			switch (type) {
			case AdMobManager.AdType.Banner:
				this.DebugWarning ("Banner is unsupported");
				break;
			case AdMobManager.AdType.Interstitial:
				this.DebugWarning ("Interstitial is unsupported");
				return;
			case AdMobManager.AdType.RewardBasedVideo:
				// OK
				break;
			}
			
			f_adCallBack[(int)type].OnStarted = func;
		}

		/// <summary>
		/// Sets up the  callback when closed.
		/// </summary>
		/// <param name="func">Func.</param>
		public void SetCallBackClosed(AdMobManager.AdType type, AdMobManager.CallBackClosed func)
		{
			f_adCallBack[(int)type].OnClosed = func;
		}

		/// <summary>
		/// Sets up the  callback when rewarded.
		/// </summary>
		/// <param name="func">Func.</param>
		public void SetCallBackRewarded(AdMobManager.AdType type, AdMobManager.CallBackRewarded func)
		{
			// For Banner, the warning is logged and the callback is still stored. For
			// Interstitial, nothing is stored.
			switch (type) {
			case AdMobManager.AdType.Banner:
				this.DebugWarning ("Banner is unsupported");
				break;
			case AdMobManager.AdType.Interstitial:
				this.DebugWarning ("Interstitial is unsupported");
				return;
			case AdMobManager.AdType.RewardBasedVideo:
				// OK
				break;
			}
			
			f_adCallBack[(int)type].OnRewarded = func;
		}

		/// <summary>
		/// Clears the CallBack
		/// </summary>
		public void ClearCallBack(AdMobManager.AdType type)
		{
			// Only the slots are cleared; the ad event handlers stay attached and skip null slots.
			f_adCallBack[(int)type].OnLoaded = null;
			f_adCallBack[(int)type].OnFailedToLoad = null;
			f_adCallBack[(int)type].OnOpening = null;
			f_adCallBack[(int)type].OnStarted = null;
			f_adCallBack[(int)type].OnClosed = null;
			f_adCallBack[(int)type].OnRewarded = null;
		}

		/// <summary>
		/// Inits the app lovin.
		/// </summary>
		private void initAppLovin()
		{
			AppLovin.InitializeSdk();
		}

		/// <summary>
		/// Inits the reward based video.
		/// </summary>
		private void initRewardBasedVideo()
		{
			f_rewardBasedVideo = GoogleMobileAds.Api.RewardBasedVideoAd.Instance;

			if (null == f_rewardBasedVideo) {
				this.DebugError ("RewardBasedVideoAd.Instance is NULL");
				return;
			}

			int adIdx = (int)AdMobManager.AdType.RewardBasedVideo;
			f_rewardBasedVideo.OnAdLoaded += (object sender, System.EventArgs args) => {
				if (null != f_adCallBack[adIdx].OnLoaded) {
					f_adCallBack[adIdx].OnLoaded();
				}
			};

			f_rewardBasedVideo.OnAdFailedToLoad += (object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args) => {
				if (null != f_adCallBack[adIdx].OnFailedToLoad) {
					f_adCallBack[adIdx].OnFailedToLoad(args.Message);
				}
			};

			f_rewardBasedVideo.OnAdOpening += (object sender, System.EventArgs args) => {
				if (null != f_adCallBack[adIdx].OnOpening) {
					f_adCallBack[adIdx].OnOpening();
				}
			};

			f_rewardBasedVideo.OnAdStarted += (object sender, System.EventArgs args) => {
				if (null != f_adCallBack[adIdx].OnStarted) {
					f_adCallBack[adIdx].OnStarted();
				}
			};

			f_rewardBasedVideo.OnAdClosed += (object sender, System.EventArgs args) => {
				if (null != f_adCallBack[adIdx].OnClosed) {
					f_adCallBack[adIdx].OnClosed();
				}
			};

			// The Reward argument is not passed on; the callback receives no type or amount.
			f_rewardBasedVideo.OnAdRewarded += (object sender, GoogleMobileAds.Api.Reward args) => {
				if (null != f_adCallBack[adIdx].OnRewarded) {
					f_adCallBack[adIdx].OnRewarded();
				}
			};
		}

		/// <summary>
		/// Create an AdRequest.
		/// </summary>
		private GoogleMobileAds.Api.AdRequest createAdRequest()
		{
			// A plain request with no extras or test devices added.
			GoogleMobileAds.Api.AdRequest.Builder builder = new GoogleMobileAds.Api.AdRequest.Builder ();

			// 　AdRequest をビルド。
			return builder.Build ();
		}

        /// <summary>
        /// Destroies the banner.
        /// </summary>
        private void destroyBanner()
		{
			// Set to null after Destroy so the matching Request method can create a new instance.
			if (null != f_bannerView) {
				f_bannerView.Destroy();
				f_bannerView = null;
			}
		}

		/// <summary>
		/// Destroies the interstitial.
		/// </summary>
		private void destroyInterstitial()
		{
			if (null != f_interstitial) {
				f_interstitial.Destroy();
				f_interstitial = null;
			}
		}
	}
}
