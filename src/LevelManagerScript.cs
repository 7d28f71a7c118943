/*
 * Sets up a gameplay level on load. It pauses all audio when Sfx is 1, activates the saved car and
 * control scheme, removes the Music object and requests an interstitial ad, then hides the loading
 * sheet after two seconds. ShowObjective and ShowItems toggle the configured object lists.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelManagerScript : MonoBehaviour
{
	public GameObject[] cars;
	public GameObject[] controls;
	public GameObject sheet;
	public GameObject objDialog;
	public Text levelText;
	public bool isFreeMode;

	public int camTypeNum;
	public bool showPassengersOnLevelComplete;
	public GameObject[] thingsToHideOnSkip;
	public GameObject[] thingsToShowOnStart;
	public GameObject[] thingsToHideOnStart;

	private void Awake()
	{
		if (PlayerPrefs.GetInt ("Sfx", 0) == 1) {
			AudioListener.pause = true;
		}

		levelText.text = "LEVEL " + Constansts.levelNum;

		cars[PlayerPrefs.GetInt ("SelectedCar")].SetActive(true);
		// Controls is stored one-based with a default of 1, while SelectedCar is a zero-based
		// index.
		controls [PlayerPrefs.GetInt ("Controls", 1) - 1].SetActive (true);

		Constansts.isFromGamePlay = true;

		Destroy (GameObject.Find("Music"));

		GameObject admobManager = GameObject.Find ("AdsManager");
		AdsManager admob = admobManager.GetComponent<AdsManager> ();
		admob.RequestAdmobInterstitial ();

		StartCoroutine (HideSheet ());
	}

	private IEnumerator HideSheet()
	{
		yield return new WaitForSeconds (2f);
		// Sends the main camera its view type by message, just before the sheet hides.
		GameObject.Find ("Main Camera").SendMessage ("ShowCameraType", camTypeNum);
		sheet.SetActive (false);
	}

	public void ShowObjective()
	{
		foreach (GameObject go in thingsToHideOnSkip)
		{
			go.SetActive (false);
		}
		objDialog.SetActive (true);
	}

	public void ShowItems()
	{
		foreach (GameObject go in thingsToShowOnStart)
		{
			go.SetActive (true);
		}

		foreach (GameObject go in thingsToHideOnStart)
		{
			go.SetActive (false);
		}
	}
}
