using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Fabric.Answers;

/// <summary>
/// Routes ad calls to the AdMob and Unity Ads components on this same GameObject; both must be
/// attached, or Awake leaves the fields null.
/// </summary>
public class AdsManager : MonoBehaviour {
	private AdMobScript admob;
	private UnityAdsScript unityAd;
	private bool isRequestedRewardedVideo;
	private bool isBannerFailed;
	private bool isBannerLoaded;
	private int videoAdCount = 0;

	private GameObject callSender;

	private UnityAction onVideoSuccessEvent;

	void Awake(){
		admob = GetComponent<AdMobScript>();
		unityAd = GetComponent<UnityAdsScript>();
	}

	void Start(){
		//Request for adContents
		RequestChartboost();
		// Preloads an interstitial and a rewarded video so later Show calls can find them ready.
		RequestAdmobInterstitial();
		admob.RequestRewardBasedVideo();
	}

	/// <summary>
	/// Sends one custom Answers event whose single attribute repeats the event name.
	/// </summary>
	public void LogEvent(string eventName){
		Answers.LogCustom (eventName, new Dictionary<string, object> {
			{ "Event", eventName}
		});
	}

	/*
	 * Banner
	*/
	public void RequestBanner(){
		admob.RequestBanner();
	}

	public void ShowBanner(){
		admob.ShowBanner();
	}

	public void HideBanner(){
		admob.HideBanner();
	}

	public void DestroyBanner(){
		isBannerLoaded = false;
		admob.DestroyBanner();
	}

	/// <summary>
	/// Only the first of repeated failures changes state; BannerLoaded clears the flag again.
	/// </summary>
	public void OnAdMobBannerFailed(){
		if (isBannerFailed) {
			return;
		}
		isBannerFailed = true;
		isBannerLoaded = false;
	}

	public void BannerLoaded(){
		isBannerLoaded = true;
		isBannerFailed = false;
	}
	/*
	 * End of Banner
	*/

	/*
	 * Interstitial
	*/
	//Admob
	public void RequestAdmobInterstitial(){
		admob.RequestInterstitial();
	}

	public void ShowAdmobInterstitial(){
		if (admob.IsInterLoaded()) {
			admob.ShowInterstitial();
		}
	}
	/*
	 * End of Interstitial
	*/

	/*
	 * Rewarded Video Methods
	*/
	public void ShowVideoAd(){
		videoAdCount = 2;
		isRequestedRewardedVideo = false;
		onVideoSuccessEvent = null;
		admob.ShowVideoAd(gameObject);
	}

	/// <summary>
	/// The callback is stored before choosing a network. A loaded AdMob video is preferred, with
	/// Unity Ads as the rewarded fallback.
	/// </summary>
	public void ShowRewardedVideoAd(UnityAction onSuccessEvent){
		onVideoSuccessEvent = onSuccessEvent;
		if (admob.IsVideoAdLoaded()) {
			admob.ShowVideoAd (gameObject);
		} else {
			unityAd.ShowAd (gameObject, true);
		}
	}

	/// <summary>
	/// Unity Ads reports back to caller.
	/// </summary>
	public void ShowUnityAd(GameObject caller, bool isRewarded){
		callSender = caller;
		unityAd.ShowAd(caller, isRewarded);
	}

	public void ShowUnityAd(UnityAction onSuccessEvent, bool isRewarded){
		onVideoSuccessEvent = onSuccessEvent;
		unityAd.ShowAd(gameObject, isRewarded);
	}

	//To receive success message from unity ad
	public void CallBackMethod(bool isSuccess){
		// A paid video runs the stored callback once; it is cleared so no later message runs it.
		if (isSuccess && onVideoSuccessEvent != null) {
			UnityAction onSuccessEvent = onVideoSuccessEvent;
			onVideoSuccessEvent = null;
			onSuccessEvent ();
		}
	}

	public bool IsUnityAdAvailabe(){
		return unityAd.IsAdAvailable ();
	}
	/*
	 * End of Rewarded Video Methods
	*/

	//Chartboost
	public void RequestChartboost(){
	}

	//Chartboost
	public void ShowChartboost(){
	}

	public void ShowChartboost(bool showAlternateOnFail){
	}


}
