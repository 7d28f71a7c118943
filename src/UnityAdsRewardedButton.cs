using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdsRewardedButton : MonoBehaviour
{
	// Placement ID for the rewarded video ad unit.
	public string zoneId;

	// Amount of credits to award when a viewer successfully watches a video ad.
	public int rewardQty = 250;


	void Start ()
	{
		// An empty placement is turned into null before it reaches Advertisement.Show.
		if (string.IsNullOrEmpty (zoneId)) {
			zoneId = null;
		}
	}

	void Update ()
	{
	}

	public void ShowAd ()
	{
		// Returns silently when no ad is ready, so the press has no visible effect.
		if (!Advertisement.IsReady ())
			return;

		var options = new ShowOptions ();
		options.resultCallback = HandleShowResult;
		Advertisement.Show(zoneId, options);
	}

	private void HandleShowResult (ShowResult result)
	{
		// Only a finished video pays; skipped or failed ones award nothing.
		if (result == ShowResult.Finished) {
			PlayerPrefs.SetInt ("Coins", PlayerPrefs.GetInt ("Coins", 0) + rewardQty);
		}
	}
}
