/*
 * Runs a dialog that offers a rewarded video. Enabling the dialog slides it in. Yes checks the
 * network and ad availability, then either shows an ad with CallBackMethod as its callback or
 * shows a popup whose OK triggers HideDialog. Not now slides the dialog out and then calls
 * HideDialog, which reports to the rewind script that no rewind was given.
 */
using UnityEngine;
using UnityEngine.UI;

public class WatchVideoDialogScript : MonoBehaviour
{
    public GameObject dialog;
	public GameObject levelFailedDialog;
	public PopupDialogScript popupDialog;
	public RewindScript rewindScript;
    public delegate void ClickAction();
    public static event ClickAction OnNotNowClicked;
    public static event ClickAction OnVideoComplete;
	private AdsManager adsManager;
	private int videoCount;

	void Start()
    {
		adsManager = GameObject.Find("AdsManager").GetComponent<AdsManager>();
    }

    void OnEnable()
    {
        // Slides the dialog to its local origin after 0.2 s, with an overshoot ease.
        iTween.MoveTo(dialog, iTween.Hash("delay", .2f, "time", .55f,
            "position", Vector3.zero, "easetype", iTween.EaseType.easeOutBack, "islocal", true));
    }

    public void YesClicked()
    {
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
            popupDialog.ShowPopupDialog("Network not connected!\nPlease connect to internet and try again.");
            // Once OK is pressed, HideDialog also reports the rewind as not received.
            PopupDialogScript.OnOKClicked += HideDialog;
			gameObject.SetActive(false);
			return;
		}

        // videoCount counts completed videos, so after two of them this instance always takes the
        // "no videos" branch.
        if (adsManager.IsUnityAdAvailabe() && videoCount < 2)
		{
            adsManager.ShowUnityAd(CallBackMethod, true);
		}
		else
		{
            popupDialog.ShowPopupDialog("Unfortunately no videos are available right now!\nTry again later.");
			PopupDialogScript.OnOKClicked += HideDialog;
			gameObject.SetActive(false);
            return;
		}
    }
    public void NotNowClicked()
    {
		// Slides the dialog down to local y -620, and iTween then calls HideDialog by name on this
		// object.
		iTween.MoveTo(dialog, iTween.Hash("delay", .2f, "time", .55f,
			"y", -620,
			"easetype", iTween.EaseType.easeInBack, "islocal", true,
		   "oncomplete", "HideDialog", "oncompletetarget", gameObject));   
    }

    public void HideDialog()
    {
		rewindScript.FailedToReceiveRewind();
        gameObject.SetActive(false);   
    }
	public void CallBackMethod()
	{
        // The count goes up before the event is raised and before the dialog is hidden.
        videoCount++;

		OnVideoComplete();
        gameObject.SetActive(false);
	}

}
