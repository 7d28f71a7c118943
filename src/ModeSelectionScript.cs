/*
 * Mode menu: Start shows an interstitial from the persistent AdsManager and logs the visit, and
 * the buttons lead to level selection, free mode or the main menu.
 */
using UnityEngine;

public class ModeSelectionScript : MonoBehaviour {
	
	public AudioSource buttonSound;
	public GameObject modeLockedDialog;

	private AdsManager adsManager;
	// Use this for initialization
	void Start () {


		GameObject ad = GameObject.Find("AdsManager");
		adsManager = ad.GetComponent<AdsManager>();
		adsManager.ShowAdmobInterstitial();

		adsManager.LogEvent("ModeSelection");
	}
	
	public void LevelsClicked(){


		if(PlayerPrefs.GetInt("Sfx") == 0) buttonSound.Play();
		adsManager.LogEvent("Level Selection Clicked");
		Application.LoadLevel("LevelSelection");
	}
	
	public void FreeModeClicked(){

		if(PlayerPrefs.GetInt("Sfx") == 0) buttonSound.Play();

		// Free mode needs more than five unlocked levels; until then the dialog pauses time, and
		// OkClicked sets timeScale back to 1.
		if(PlayerPrefs.GetInt("Unlocked Levels", 1) <= 5){
			
			modeLockedDialog.SetActive(true);
			Time.timeScale = 0;
		}else{
		
			Constansts.SceneToLoad = "FreeMode";
			Application.LoadLevel("LoadingScene");
		}

		adsManager.LogEvent("Free Mode Clicked");

	}

	public void OkClicked(){
		
		if(PlayerPrefs.GetInt("Sfx") == 0) buttonSound.Play();
		Time.timeScale = 1;
		modeLockedDialog.SetActive(false);
	}

	public void BackClicked(){

		if(PlayerPrefs.GetInt("Sfx") == 0) buttonSound.Play();
		Application.LoadLevel("MainMenu");
	}
}
