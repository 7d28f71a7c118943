// Replaces the Google Mobile Ads plugin (GoogleMobileAds.Api): ads are a service, so this is a plain stand-in; loads fill at once unless Host.NoFill is on.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build()
			{
				return new AdRequest();
			}
		}
	}

	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize();

		private AdSize()
		{
		}
	}

	public enum AdPosition
	{
		Top,
		Bottom
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class Reward : EventArgs
	{
		public string Type { get; set; }
		public double Amount { get; set; }
	}

	internal static class AdNetwork
	{
		// Answers a load request at once: filled, or "No fill" when the host switched fill off.
		internal static bool Load(object ad, string what, EventHandler<EventArgs> loaded, EventHandler<AdFailedToLoadEventArgs> failed)
		{
			if (Host.NoFill)
			{
				Debug.Log("Google Mobile Ads: " + what + " failed to load: No fill");
				if (failed != null)
					failed(ad, new AdFailedToLoadEventArgs { Message = "No fill" });
				return false;
			}
			Debug.Log("Google Mobile Ads: " + what + " loaded");
			if (loaded != null)
				loaded(ad, EventArgs.Empty);
			return true;
		}
	}

	public class BannerView
	{
		private readonly string adUnitId;
		private readonly AdPosition position;

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
			this.adUnitId = adUnitId;
			this.position = position;
		}

		public void LoadAd(AdRequest request)
		{
			AdNetwork.Load(this, "banner " + adUnitId, OnAdLoaded, OnAdFailedToLoad);
		}

		public void Show()
		{
			Debug.Log("Google Mobile Ads: banner shown at " + position);
		}

		public void Hide()
		{
			Debug.Log("Google Mobile Ads: banner hidden");
		}

		public void Destroy()
		{
			Debug.Log("Google Mobile Ads: banner destroyed");
		}
	}

	// A full-screen ad is shown once per load.
	public abstract class FullScreenAd
	{
		protected bool loaded;

		public event EventHandler<EventArgs> OnAdClosed;

		protected void Load(string what)
		{
			loaded = AdNetwork.Load(this, what, null, null);
		}

		public bool IsLoaded()
		{
			return loaded;
		}

		protected bool Shown(string what)
		{
			if (!loaded)
				return false;
			loaded = false;
			Debug.Log("Google Mobile Ads: " + what + " shown");
			return true;
		}

		protected void Closed()
		{
			if (OnAdClosed != null)
				OnAdClosed(this, EventArgs.Empty);
		}
	}

	public class InterstitialAd : FullScreenAd
	{
		private readonly string adUnitId;

		public InterstitialAd(string adUnitId)
		{
			this.adUnitId = adUnitId;
		}

		public void LoadAd(AdRequest request)
		{
			Load("interstitial " + adUnitId);
		}

		// The user closes the interstitial at once here.
		public void Show()
		{
			if (Shown("interstitial"))
				Closed();
		}

		public void Destroy()
		{
			loaded = false;
		}
	}

	public class RewardBasedVideoAd : FullScreenAd
	{
		private static RewardBasedVideoAd instance = new RewardBasedVideoAd();

		// The host's new scene starts with a fresh video ad, as a new app start would.
		static RewardBasedVideoAd()
		{
			Engine.Resetting += () => instance = new RewardBasedVideoAd();
		}

		public event EventHandler<Reward> OnAdRewarded;

		private RewardBasedVideoAd()
		{
		}

		public static RewardBasedVideoAd Instance
		{
			get { return instance; }
		}

		public void LoadAd(AdRequest request, string adUnitId)
		{
			Load("rewarded video " + adUnitId);
		}

		// The user watches the whole video: rewarded, then closed.
		public void Show()
		{
			if (!Shown("rewarded video"))
				return;
			if (OnAdRewarded != null)
				OnAdRewarded(this, new Reward { Type = "Reward", Amount = 1 });
			Closed();
		}
	}
}
