/*
 * Initializes Unity Ads once at start, then shows rewarded or plain videos on request. Each ShowAd
 * stores its sender, and only a finished rewarded video sends CallBackMethod(true) back to it;
 * skips and failures are just logged.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdsScript : MonoBehaviour {
	[SerializeField] string iosGameId;
	[SerializeField] string androidGameId;
	[SerializeField] public string zoneId;
	[SerializeField] bool enableTestMode;

	private GameObject callSender;

	void Start ()
	{
		string gameId = androidGameId;
		
		// Checks run in order, so Initialize is reached only with a non-empty ID on a supported
		// platform that is not yet initialized.
		if (string.IsNullOrEmpty (gameId)) {
			Debug.LogError ("Failed to initialize Unity Ads. Game ID is null or empty.");
		} else if (!Advertisement.isSupported) {
			Debug.LogWarning ("Unable to initialize Unity Ads. Platform not supported.");
		} else if (Advertisement.isInitialized) {
			Debug.Log("Unity Ads is already initialized.");
		} else {
			
			Debug.Log (string.Format ("Initialize Unity Ads using Game ID {0} with Test Mode {1}.", gameId, enableTestMode ? "enabled" : "disabled"));
			Advertisement.Initialize (gameId, enableTestMode);
		}
	}

	public void ShowAd(GameObject sender, bool showRewardedVideo){
		callSender = sender;

		if (!Advertisement.IsReady ()) {
			// Needs a scene object named Toast with ShowToast; the sender gets no callback here.
			ShowToast toast = GameObject.Find("Toast").GetComponent<ShowToast>();
			toast.showToastOnUiThread ("Currently no videos are available! Please try later");
			return;
		}
			
		
		if (showRewardedVideo) {
			var options = new ShowOptions { resultCallback = HandleShowResult };
			Advertisement.Show(zoneId, options);
		}else {
			// The plain video uses the "video" placement with no result callback, so the sender is
			// never notified.
			Advertisement.Show("video");
		}
	}

	private void HandleShowResult (ShowResult result) {
		switch (result)	{
			case ShowResult.Finished:
				// SendMessage calls CallBackMethod on every script of the stored sender.
				callSender.SendMessage("CallBackMethod", true);
				Debug.Log ("Video completed. User rewarded " + 250 + " credits.");
				break;
			case ShowResult.Skipped:
				Debug.LogWarning ("Video was skipped.");
				break;
			case ShowResult.Failed:
				Debug.LogError ("Video failed to show.");
				break;
		}
	}

	public bool IsAdAvailable(){
		return Advertisement.IsReady ();
	}
}
