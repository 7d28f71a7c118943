using System;
using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// AdMob banner, interstitial and rewarded video for the AdsManager on this same GameObject. Banner
/// results go to AdsManager; a paid video sends CallBackMethod(true) to the object that asked for it.
/// A shown interstitial or video is requested again for next time.
/// </summary>
public class AdMobScript : MonoBehaviour
{
	public string bannerId = "ca-app-pub-3940256099942544/6300978111";
	public string interstitialId = "ca-app-pub-3940256099942544/1033173712";
	public string rewardedVideoId = "ca-app-pub-3940256099942544/5224354917";

	private BannerView bannerView;
	private InterstitialAd interstitial;
	private RewardBasedVideoAd rewardBasedVideo;
	private GameObject videoSender;

	void Awake()
	{
		// The rewarded video is one shared instance; only the script that showed it (videoSender
		// set) answers its events.
		rewardBasedVideo = RewardBasedVideoAd.Instance;
		rewardBasedVideo.OnAdRewarded += HandleVideoRewarded;
		rewardBasedVideo.OnAdClosed += HandleVideoClosed;
	}

	void OnDestroy()
	{
		rewardBasedVideo.OnAdRewarded -= HandleVideoRewarded;
		rewardBasedVideo.OnAdClosed -= HandleVideoClosed;
	}

	/*
	 * Banner
	*/
	public void RequestBanner()
	{
		DestroyBanner();
		bannerView = new BannerView(bannerId, AdSize.Banner, AdPosition.Bottom);
		bannerView.OnAdLoaded += HandleBannerLoaded;
		bannerView.OnAdFailedToLoad += HandleBannerFailed;
		bannerView.LoadAd(new AdRequest.Builder().Build());
	}

	public void ShowBanner()
	{
		if (bannerView != null)
			bannerView.Show();
	}

	public void HideBanner()
	{
		if (bannerView != null)
			bannerView.Hide();
	}

	public void DestroyBanner()
	{
		if (bannerView != null)
		{
			bannerView.Destroy();
			bannerView = null;
		}
	}

	void HandleBannerLoaded(object sender, EventArgs args)
	{
		if (this != null)
			GetComponent<AdsManager>().BannerLoaded();
	}

	void HandleBannerFailed(object sender, AdFailedToLoadEventArgs args)
	{
		Debug.Log("Banner failed to load: " + args.Message);
		if (this != null)
			GetComponent<AdsManager>().OnAdMobBannerFailed();
	}

	/*
	 * Interstitial
	*/
	public void RequestInterstitial()
	{
		if (interstitial != null)
			interstitial.Destroy();
		interstitial = new InterstitialAd(interstitialId);
		interstitial.OnAdClosed += HandleInterstitialClosed;
		interstitial.LoadAd(new AdRequest.Builder().Build());
	}

	public bool IsInterLoaded()
	{
		return interstitial != null && interstitial.IsLoaded();
	}

	public void ShowInterstitial()
	{
		if (IsInterLoaded())
			interstitial.Show();
	}

	void HandleInterstitialClosed(object sender, EventArgs args)
	{
		if (this != null && sender == interstitial)
			RequestInterstitial();
	}

	/*
	 * Rewarded Video
	*/
	public void RequestRewardBasedVideo()
	{
		rewardBasedVideo.LoadAd(new AdRequest.Builder().Build(), rewardedVideoId);
	}

	public bool IsVideoAdLoaded()
	{
		return rewardBasedVideo.IsLoaded();
	}

	/// <summary>
	/// With no video loaded nothing is shown and a new one is requested.
	/// </summary>
	public void ShowVideoAd(GameObject sender)
	{
		if (!rewardBasedVideo.IsLoaded())
		{
			RequestRewardBasedVideo();
			return;
		}
		videoSender = sender;
		rewardBasedVideo.Show();
	}

	void HandleVideoRewarded(object sender, Reward args)
	{
		if (this == null || videoSender == null)
			return;
		Debug.Log("Video rewarded " + args.Amount + " " + args.Type);
		videoSender.SendMessage("CallBackMethod", true);
	}

	void HandleVideoClosed(object sender, EventArgs args)
	{
		if (this == null || videoSender == null)
			return;
		videoSender = null;
		RequestRewardBasedVideo();
	}
}
