/*
 * Test panel whose buttons forward banner, interstitial and rewarded-video requests to AdsManager,
 * then logs the video result that UnityAdsScript sends back to this object.
 */
using UnityEngine;

public class TestScript : MonoBehaviour {

	public AdsManager adsManager;
	// Use this for initialization
	void Start () {
		adsManager.RequestBanner();
	}

	public void LoadBanner(){
		adsManager.RequestBanner ();
	}

	public void ShowBanner(){
		adsManager.ShowBanner ();
	}

	public void HideBanner(){
		adsManager.HideBanner ();
	}

	public void LoadInterstitial(){
		adsManager.RequestAdmobInterstitial ();
	}

	public void ShowInterstitial(){
		adsManager.ShowAdmobInterstitial ();
	}

	public void ShowVideAd(){
		// Passing this GameObject makes the finished-video message reach this script's
		// CallBackMethod rather than AdsManager's.
		adsManager.ShowUnityAd (gameObject, true);
	}

	//To receive the video result from unity ad
	public void CallBackMethod(bool isSuccess){
		Debug.Log ("Test panel video result: " + isSuccess);
	}
}
