// Stand-in for the Google Mobile Ads SDK (ad service): plain replacement; ads load and show at once and print a line.
// A load fails (no network) while the setting ADMOB_LOAD is "fail".
using System;

namespace GoogleMobileAds.Api
{
	/// <summary>Banner size.</summary>
	public enum AdSize { Banner }

	/// <summary>Banner position on the screen.</summary>
	public enum AdPosition { Bottom }

	/// <summary>An ad request (nothing to carry).</summary>
	public class AdRequest
	{
		/// <summary>Builds a request.</summary>
		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	/// <summary>Why a load failed.</summary>
	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	/// <summary>The reward of a watched video.</summary>
	public class Reward : EventArgs { }

	/// <summary>Common part of the ad formats: the loaded state and the events.</summary>
	public abstract class AdBase
	{
		private readonly string f_kind;
		protected bool f_loaded;

		public event EventHandler OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler OnAdOpening;
		public event EventHandler OnAdClosed;

		protected AdBase(string kind) { f_kind = kind; }

		/// <summary>Prints one line about this ad.</summary>
		protected void Print(string what) { Console.WriteLine("[AdMob] " + f_kind + " " + what); }

		/// <summary>The load succeeds at once, or fails at once while ADMOB_LOAD is "fail".</summary>
		protected void Load()
		{
			// Unlike Google Mobile Ads, which loads over the network and reports later, this
			// raises the result inside the call.
			if ("fail" == Environment.GetEnvironmentVariable("ADMOB_LOAD")) {
				Print("failed to load");
				OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "Network Error" });
				return;
			}
			f_loaded = true;
			Print("loaded");
			OnAdLoaded?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>Opens the ad; returns false when nothing is loaded.</summary>
		protected bool Open()
		{
			if (!f_loaded) {
				Print("not loaded");
				return false;
			}
			Print("shown");
			OnAdOpening?.Invoke(this, EventArgs.Empty);
			return true;
		}

		/// <summary>The user closed the ad: it is used up.</summary>
		protected void Close()
		{
			f_loaded = false;
			OnAdClosed?.Invoke(this, EventArgs.Empty);
		}

		public bool IsLoaded() { return f_loaded; }
	}

	/// <summary>Banner ad.</summary>
	public class BannerView : AdBase
	{
		public BannerView(string adUnitId, AdSize size, AdPosition position) : base("banner") { }
		public void LoadAd(AdRequest request) { Load(); }
		public void Show() { Print("shown"); }
		public void Hide() { Print("hidden"); }
		public void Destroy() { f_loaded = false; Print("destroyed"); }
	}

	/// <summary>Full-screen ad: Show opens it and the user closes it at once.</summary>
	public class InterstitialAd : AdBase
	{
		public InterstitialAd(string adUnitId) : base("interstitial") { }
		public void LoadAd(AdRequest request) { Load(); }
		/// <summary>
		/// Real interstitials stay open until the user closes them; here Close follows at once.
		/// </summary>
		public void Show() { if (Open()) { Close(); } }
		public void Destroy() { f_loaded = false; Print("destroyed"); }
	}

	/// <summary>Reward video (one for the app): Show plays it to the end and rewards.</summary>
	public class RewardBasedVideoAd : AdBase
	{
		public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

		public event EventHandler OnAdStarted;
		public event EventHandler<Reward> OnAdRewarded;

		private RewardBasedVideoAd() : base("reward video") { }

		public void LoadAd(AdRequest request, string adUnitId) { Load(); }

		public void Show()
		{
			if (!Open()) {
				return;
			}
			OnAdStarted?.Invoke(this, EventArgs.Empty);
			OnAdRewarded?.Invoke(this, new Reward());
			Close();
		}
	}
}
