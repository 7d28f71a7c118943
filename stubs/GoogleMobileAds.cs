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

	public class InterstitialAd
	{
		private readonly string adUnitId;
		private bool loaded;

		public event EventHandler<EventArgs> OnAdClosed;

		public InterstitialAd(string adUnitId)
		{
			this.adUnitId = adUnitId;
		}

		public void LoadAd(AdRequest request)
		{
			loaded = AdNetwork.Load(this, "interstitial " + adUnitId, null, null);
		}

		public bool IsLoaded()
		{
			return loaded;
		}

		// An interstitial is shown once; the user closes it at once here.
		public void Show()
		{
			if (!loaded)
				return;
			loaded = false;
			Debug.Log("Google Mobile Ads: interstitial shown");
			if (OnAdClosed != null)
				OnAdClosed(this, EventArgs.Empty);
		}

		public void Destroy()
		{
			loaded = false;
		}
	}

	public class RewardBasedVideoAd
	{
		private static RewardBasedVideoAd instance = new RewardBasedVideoAd();
		private bool loaded;

		// The host's new scene starts with a fresh video ad, as a new app start would.
		static RewardBasedVideoAd()
		{
			Engine.Resetting += () => instance = new RewardBasedVideoAd();
		}

		public event EventHandler<Reward> OnAdRewarded;
		public event EventHandler<EventArgs> OnAdClosed;

		private RewardBasedVideoAd()
		{
		}

		public static RewardBasedVideoAd Instance
		{
			get { return instance; }
		}

		public void LoadAd(AdRequest request, string adUnitId)
		{
			loaded = AdNetwork.Load(this, "rewarded video " + adUnitId, null, null);
		}

		public bool IsLoaded()
		{
			return loaded;
		}

		// The user watches the whole video: rewarded, then closed.
		public void Show()
		{
			if (!loaded)
				return;
			loaded = false;
			Debug.Log("Google Mobile Ads: rewarded video shown");
			if (OnAdRewarded != null)
				OnAdRewarded(this, new Reward { Type = "Reward", Amount = 1 });
			if (OnAdClosed != null)
				OnAdClosed(this, EventArgs.Empty);
		}
	}
}
