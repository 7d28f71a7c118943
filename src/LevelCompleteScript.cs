/*
 * Runs the level-complete screen. On start it adds the level's coin reward to the saved total,
 * scores one to three stars from the play time, raises the saved star, medal, rewind and
 * unlocked-level counts, shows an interstitial ad and logs the completion. A coroutine then slides
 * the menu buttons in one after another and reveals the screenshot, the stars and the coin total
 * in a fixed, timed order. Before loading a scene, each button handler clears the shared
 * level-state flags on Constansts, so the next scene does not start in this level's complete or
 * fail state.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;

public class LevelCompleteScript : MonoBehaviour
{
	public TimeScript timer;
	public Text levelText;
	public Transform stars;
	public Image screenShot;
	public Text levelCoinsText;
	public GameObject starsCountImg;
	public GameObject rewindsCountImg;
	public Text starsCountText;
	public Text rewindsCountText;

	// Rate:
	public GameObject rateDialog;

	private Transform menu;
	private GameObject sheet;
	private int levelCoins;

	// Button Sounds:
	private AudioSource buttonSound;

	// Ads:
	private AdsManager adsManager;

	private void Start()
	{
		// An Mfx value of 1 silences only this screen's own audio source.
		if (PlayerPrefs.GetInt("Mfx", 0) == 1)
		{
			gameObject.GetComponent<AudioSource>().volume = 0;
		}

		buttonSound = GameObject.Find("ButtonSound").GetComponent<AudioSource>();

		GameObject dialog = transform.Find ("Dialog").gameObject;
		menu = dialog.transform.Find ("Menu");
		sheet = dialog.transform.Find ("Sheet").gameObject;

		// Best time and coins are looked up by zero-based index, so level 1 reads entry 0.
		LevelsData ld = new LevelsData ();
		float levelBestTime = ld.GetLevelBestTime (Constansts.levelNum - 1);
		levelCoins = ld.GetLevelCoins (Constansts.levelNum - 1) + PlayerPrefs.GetInt ("Coins", 0);
		PlayerPrefs.SetInt ("Coins", levelCoins);
		// Thousands are grouped, so 12500 shows as 12,500.
		levelCoinsText.text = String.Format("{0:#,##0}", levelCoins);
		levelText.text = "Level " + Constansts.levelNum;

		// One star is dropped for each threshold passed, using whole seconds of play time. With a
		// best time of 15, a time of 20.7 floors to 20, which is at least 15 but under 30, so two
		// stars stay. At 30 or more, one star is left.
		int starsCount = 3;
		if (Mathf.Floor (timer.gameTime) >= levelBestTime) {
			stars.GetChild (2).gameObject.SetActive (false);
			starsCount = 2;
		}
		if (Mathf.Floor (timer.gameTime) >= (levelBestTime * 2)) {
			stars.GetChild (1).gameObject.SetActive (false);
			starsCount = 1;
		}

		// The saved star count for the level is only ever raised, never lowered by a worse run.
		if (PlayerPrefs.GetInt ("Level" + Constansts.levelNum + "Stars") < starsCount) {
			PlayerPrefs.SetInt ("Level" + Constansts.levelNum + "Stars", starsCount);
		}

		int starsTotal = Constansts.starCount + PlayerPrefs.GetInt ("Medals", 0);
		PlayerPrefs.SetInt ("Medals", starsTotal);
		starsCountText.text = starsTotal.ToString();
		// Integer division grants one rewind per ten stars, so a starCount of 25 shows and adds 2.
		rewindsCountText.text = (Constansts.starCount / 10).ToString();

		int rewindsTotal = PlayerPrefs.GetInt ("Rewinds", 0) + (Constansts.starCount / 10);
		PlayerPrefs.SetInt ("Rewinds", rewindsTotal);

		iTween.ScaleTo (starsCountImg,iTween.Hash("delay",0.2f,"time",0.5f,"scale",Vector3.one,"islocal",true,"easetype",iTween.EaseType.easeOutBack));
		iTween.ScaleTo (rewindsCountImg,iTween.Hash("delay",0.8f,"time",0.5f,"scale",Vector3.one,"islocal",true,"easetype",iTween.EaseType.easeOutBack));

		GameObject admobManager = GameObject.Find ("AdsManager");
		adsManager = admobManager.GetComponent<AdsManager> ();

		// The rating prompt appears only on even-numbered levels while DidRate is still 0, four
		// seconds after this screen starts.
		if (PlayerPrefs.GetInt("DidRate") == 0 && Constansts.levelNum % 2 == 0)
		{
			StartCoroutine (ShowRateDialog());
		}

		PlayerPrefs.SetInt ("FirstTimeGamePlayAd", 1);
		adsManager.ShowAdmobInterstitial ();

		Constansts.gamePlayAdCount++;

		// Unlocks the following level, but never lowers a higher unlocked count from earlier play.
		if (PlayerPrefs.GetInt ("Unlocked Levels", 1) < Constansts.levelNum + 1)
		{
			PlayerPrefs.SetInt ("Unlocked Levels", Constansts.levelNum + 1);
		}

		adsManager.LogEvent ("Level " + Constansts.levelNum + " Completed");
		StartCoroutine (ShowMenu (0.5f));
	}

	/// <summary>
	/// Waits, then staggers the menu children 0.2 seconds apart (0.5 * i / 2.5), so each one slides
	/// to local x -238 with its own swoosh sound.
	/// </summary>
	private IEnumerator ShowMenu(float delay)
	{
		yield return new WaitForSeconds (delay);

		float timer = 0.5f;
		float _delay = 0;
		for (int i = 0; i < menu.childCount; i++)
		{
			Transform tr = menu.GetChild (i);
			_delay = timer * (1f * i / 2.5f);

			StartCoroutine (PlaySwooshSound(tr.gameObject, _delay));
			iTween.MoveTo (tr.gameObject,iTween.Hash("delay",_delay,"time",timer,"x",-238,"easetype",iTween.EaseType.easeOutBack,"islocal",true));
		}

		// _delay still holds the last child's start offset, so with four children the wait is 0.5
		// + 0.6 - 0.25 = 0.85 seconds before the screenshot appears.
		_delay = delay + _delay - 0.25f;
		yield return new WaitForSeconds (_delay);
		screenShot.gameObject.SetActive (true);

		yield return new WaitForSeconds (0.1f);
		stars.gameObject.SetActive (true);

		yield return new WaitForSeconds (0.9f);
		sheet.SetActive (false);

		yield return new WaitForSeconds (0.9f);

		// The two tweens form one pulse: the coin text grows to 0.43 over 0.3 seconds, then the
		// second tween, delayed by 0.3, shrinks it back to 0.32.
		iTween.ScaleTo (levelCoinsText.gameObject,iTween.Hash("time",0.3f,"scale",new Vector3(0.43f,0.43f,0.43f),"easetype",iTween.EaseType.linear,"islocal",true));
		iTween.ScaleTo (levelCoinsText.gameObject,iTween.Hash("delay",0.3f,"time",0.3f,"scale",new Vector3(0.32f,0.32f,0.32f),"easetype",iTween.EaseType.linear,"islocal",true));

		levelCoinsText.gameObject.GetComponent<AudioSource> ().Play ();

		yield return new WaitForSeconds (1f);
	}

	private IEnumerator PlaySwooshSound(GameObject button, float delay)
	{
		yield return new WaitForSeconds (delay);

		button.GetComponent<AudioSource> ().Play ();
	}

	public void NextLevelClicked()
	{
		if (PlayerPrefs.GetInt ("Sfx", 0) == 0)
		{
			buttonSound.Play ();
		}

		// The log uses the number of the level about to be played, because the increment comes
		// after it. Reloading the same scene then sets up that level from Constansts.levelNum.
		adsManager.LogEvent ("Level " + Constansts.levelNum + " Playing");

		Constansts.levelNum++;
		Constansts.isLevelComplete = false;
		Constansts.isLevelFail = false;
		Constansts.ignoreCollision = false;
		Constansts.isNeutral = false;
		Application.LoadLevel (Application.loadedLevel);
	}

	public void RestartClicked()
	{
		if (PlayerPrefs.GetInt ("Sfx", 0) == 0)
		{
			buttonSound.Play ();
		}

		Constansts.isLevelComplete = false;
		Constansts.isLevelFail = false;
		Constansts.ignoreCollision = false;
		Constansts.isNeutral = false;

		adsManager.LogEvent ("Level " + Constansts.levelNum + " Restart");

		Application.LoadLevel (Application.loadedLevel);
	}

	public void MainMenuClicked()
	{
		if (PlayerPrefs.GetInt ("Sfx", 0) == 0)
		{
			buttonSound.Play ();
		}

		Constansts.isLevelComplete = false;
		Constansts.isLevelFail = false;
		Constansts.ignoreCollision = false;
		Constansts.isNeutral = false;
		Application.LoadLevel ("MainMenu");
	}

	public void LevelsClicked()
	{
		if (PlayerPrefs.GetInt ("Sfx", 0) == 0)
		{
			buttonSound.Play ();
		}

		Constansts.isLevelComplete = false;
		Constansts.isLevelFail = false;
		Constansts.ignoreCollision = false;
		Constansts.isNeutral = false;
		Application.LoadLevel ("LevelSelection");
	}

	public void FBShareClicked()
	{
		if (PlayerPrefs.GetInt ("Sfx", 0) == 0)
		{
			buttonSound.Play ();
		}
	}

	/// <summary>
	/// Skips the entrance by stopping each tween and snapping the menu buttons to their final x of
	/// -238 and each star to unit scale.
	/// </summary>
	public void DisMissAnimation()
	{
		for (int i = 0; i < menu.childCount; i++)
		{
			Transform tr = menu.GetChild (i);
			iTween.Stop (tr.gameObject);
			tr.localPosition = new Vector3 (-238, tr.localPosition.y, tr.localPosition.z);
		}
		for (int i = 0; i < stars.childCount; i++)
		{
			Transform star = stars.GetChild (i);
			iTween.Stop (star.gameObject);
			star.localScale = Vector3.one;
		}
	}

	private IEnumerator ShowRateDialog()
	{
		yield return new WaitForSeconds (4f);
		rateDialog.SetActive (true);
	}
}
