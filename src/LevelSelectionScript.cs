/*
 * Builds the level-selection screen from saved progress and turns button presses into scene loads.
 * Start walks the children of levels in order, treating child index i as level i+1. For each level
 * it shows the earned stars and hides the lock overlay if the level is unlocked. It then takes the
 * AdsManager that persists across scenes and, only when arriving from gameplay, shows an
 * interstitial and a delayed rate dialog. The button handlers play the click sound when Sfx is 0
 * and write shared static state before loading a scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LevelSelectionScript : MonoBehaviour {
	
	public Transform levels;
	public GameObject rateDialog;
	public AudioSource buttonSound;
	
	private int levelNumClicked;
	
	private AdsManager adsManager;

	void Awake(){
	}
	
	// Use this for initialization
	void Start () {

		for (int i = 0; i < levels.childCount; i++){
			
			Transform level = levels.GetChild(i);
			// Stars sit under the level's second child, and the saved star count decides how many
			// of their children are switched on.
			Transform stars = level.GetChild(1).Find("Stars");
			Transform disabled = level.Find("disabled");
			int starCount = PlayerPrefs.GetInt("Level" + (i+1) + "Stars");
			
			// Unlocked Levels defaults to 1, so on a fresh install only index 0 passes; with a
			// stored 3, indices 0 to 2 lose their overlay.
			if(PlayerPrefs.GetInt("Unlocked Levels", 1) - 1 >= i){
				
				disabled.gameObject.SetActive(false);
			}
			
			// The saved count must not exceed the number of star children under Stars.
			for (int j = 0; j < starCount; j++){
				GameObject star = stars.GetChild(j).gameObject;
				star.SetActive(true);			
			}
		}
		
		// The AdsManager object is created by the main menu and kept with DontDestroyOnLoad, so
		// that scene has to run first.
		GameObject ad = GameObject.Find("AdsManager");
		adsManager = ad.GetComponent<AdsManager>();

		if(Constansts.isFromGamePlay){


			adsManager.ShowAdmobInterstitial();
			StartCoroutine(ShowRateDialog());
		}

		if(GameObject.FindGameObjectWithTag("Music") == null && PlayerPrefs.GetInt("Sfx") == 0){
			
			GameObject musicObj = (GameObject) Instantiate(Resources.Load("Prefabs/Music", typeof(GameObject)));
			DontDestroyOnLoad(musicObj);
			musicObj.name = "Music";
		}

		PlayerPrefs.SetInt("RateCount", PlayerPrefs.GetInt("RateCount", 0) + 1);
		// Cleared so the ad and the rate dialog appear only once per return from gameplay.
		Constansts.isFromGamePlay = false;


		adsManager.LogEvent("LevelSelection");
	}
	
	public void LevelClicked(int levelNum){
		
		if(PlayerPrefs.GetInt("Sfx") == 0) buttonSound.Play();
		// PlayClicked then routes through LoadingScene, which loads the scene named in
		// SceneToLoad.
		Constansts.levelNum = levelNum;
		PlayClicked();
	}
	
	public void BackClicked(){

		if(PlayerPrefs.GetInt("Sfx") == 0) buttonSound.Play();
		Application.LoadLevel("MainMenu");
	}
	
	public void PlayClicked(){

		if(PlayerPrefs.GetInt("Sfx") == 0) buttonSound.Play();
		Constansts.adCount += 1; 
		adsManager.LogEvent("Level " + Constansts.levelNum + " Clicked");

		Constansts.SceneToLoad = "Level";
		Application.LoadLevel("LoadingScene");


	}

	public void CancelClicked(){

		if(PlayerPrefs.GetInt("Sfx") == 0) buttonSound.Play();
	}

	IEnumerator ShowRateDialog(){

		yield return new WaitForSeconds(0.5f);
		rateDialog.SetActive(true);
	}

}
