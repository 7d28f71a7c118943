/*
 * Runs the level-fail screen. It hides the gameplay UI, shows the level number and the fail reason
 * held in Constansts.levelFailedText, shows an interstitial ad and logs the failure. A coroutine
 * slides the menu buttons in one after another, reveals the screenshot, then starts ShowFailed to
 * pop in the failed banner with a sound. Before loading a scene, each button handler clears the
 * shared level-state flags.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.IO;
using UnityEngine.Advertisements;

public class LevelFailScript : MonoBehaviour
{
	public Text levelText;
	public Text levelFailedText;
	public Image screenShot;
	public GameObject failed;
	public GameObject gamePlayUI;

	private Transform menu;

	// Button Sounds:

	private AudioSource buttonSound;
	private AdsManager adsManager;

	private void Start()
	{
		gamePlayUI.SetActive (false);
		buttonSound = GameObject.Find("ButtonSound").GetComponent<AudioSource>();

		levelText.text = "Level " + Constansts.levelNum;
		levelFailedText.text = Constansts.levelFailedText;

		GameObject dialog = transform.Find ("Dialog").gameObject;
		menu = dialog.transform.Find ("Menu");

		GameObject admobManager = GameObject.Find ("AdsManager");
		adsManager = admobManager.GetComponent<AdsManager> ();
		adsManager.ShowAdmobInterstitial ();

		Constansts.gamePlayAdCount++;

		adsManager.LogEvent ("Level " + Constansts.levelNum + " Failed");
		StartCoroutine (ShowMenu (0.5f));
	}

	/// <summary>
	/// Uses the same staggered entrance as the level-complete menu, except the children slide to
	/// local x -235.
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
			iTween.MoveTo (tr.gameObject,iTween.Hash("delay",_delay,"time",timer,"x",-235,"easetype",iTween.EaseType.easeOutBack,"islocal",true));
		}

		_delay = delay + _delay - 0.25f;
		yield return new WaitForSeconds (_delay);
		screenShot.gameObject.SetActive (true);

	// Started by name, so it can also be stopped with the same string.
	StartCoroutine ("ShowFailed");
	}

	private IEnumerator PlaySwooshSound(GameObject button, float delay)
	{
		yield return new WaitForSeconds (delay);

		button.GetComponent<AudioSource> ().Play ();
	}

	/// <summary>
	/// Must be started with StartCoroutine. It waits for the end of the frame so that the finished
	/// frame is in the buffer ReadPixels copies from.
	/// </summary>
	public IEnumerator TakeSnapshot(int width, int height, string name)
	{
		yield return new WaitForEndOfFrame();
	Texture2D texture = new Texture2D(width, height, TextureFormat.RGB24, true);
		texture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		texture.Apply();

		// The name is appended with no separator, so it must carry its own leading path separator.
		string fileName = Application.persistentDataPath + name;

		byte[] bytes = texture.EncodeToPNG();

		File.WriteAllBytes(fileName, bytes);

		// The PNG is read back and decoded, which resizes the texture to the saved image, then
		// wrapped in a centred sprite for the screenshot image.
		bytes = File.ReadAllBytes(Application.persistentDataPath + name);
		texture = new Texture2D(Screen.width, Screen.height);
		texture.LoadImage(bytes);
		Sprite spr = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), new Vector2 (0.5f, 0.5f));
		screenShot.sprite = spr;
	}

	private IEnumerator ShowFailed()
	{
		// The banner scales up while moving to (155, -29, 0). The sound waits 0.15 seconds, so it
		// lands near the end of the 0.25-second scale.
		yield return new WaitForSeconds (0.5f);
		failed.SetActive (true);
		iTween.ScaleTo (failed,iTween.Hash("time",0.25f,"scale",Vector3.one,"easetype",iTween.EaseType.easeOutExpo,"islocal",true));
		iTween.MoveTo (failed,iTween.Hash("time",0.125f,"position",new Vector3(155,-29,0),"easetype",iTween.EaseType.linear,"islocal",true));

		yield return new WaitForSeconds (0.15f);
		if (PlayerPrefs.GetInt ("Sfx", 0) == 0) {
			gameObject.GetComponent<AudioSource> ().Play ();
		}
	}

	public void RestartClicked()
	{
		if (PlayerPrefs.GetInt ("Sfx", 0) == 0)
		{
			buttonSound.Play ();
		}

		if (adsManager != null)
		{
			// This log entry is the level number followed by Retry, with no Level prefix.
			adsManager.LogEvent (Constansts.levelNum + " Retry");
		}
		Constansts.isLevelComplete = false;
		Constansts.isLevelFail = false;
		Constansts.ignoreCollision = false;
		Constansts.isNeutral = false;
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

	public void WatchAdClicked()
	{
	}
}
