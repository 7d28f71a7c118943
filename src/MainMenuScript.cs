/*
 * Runs the main menu. Start slides the menu into place, shows the saved sound state, and makes
 * sure one Music object and one AdsManager exist that persist across scene loads. A newly created
 * AdsManager requests its banner and interstitial after a delay, while an existing one shows an
 * interstitial on return from gameplay. The button handlers play the click sound when Sfx is 0,
 * log an event through AdsManager, and then load a scene or open an external page. Pressing Escape
 * opens the exit dialog.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MainMenuScript : MonoBehaviour {

	public Image bg;
	public Sprite bgDay;
	public Sprite bgNight;
	
	public Image sfxBtn;
	public Image mfxBtn;
	public Sprite sfxEnabled;
	public Sprite sfxDisabled;
	public Sprite mfxEnabled;
	public Sprite mfxDisabled;

	public GameObject rateDialog;
	public GameObject exitDialog;

	public AudioSource buttonSound;

	private int buttonNumClicked;
	private bool isButtonAlreadyClicked;
	private AdsManager adsManager;
	
	// Use this for initialization
	void Start () {
		
		iTween.MoveTo(gameObject, iTween.Hash("delay", 1f , "time" , 0.55f, "y", 0, "easetype", iTween.EaseType.easeOutBack, "islocal", true));


		// Sfx of 1 means sound off; only that state changes the sprite, so the default sprite
		// stands for sound on.
		if(PlayerPrefs.GetInt("Sfx", 0) == 1)
			sfxBtn.sprite = sfxDisabled; 

		if(GameObject.FindGameObjectWithTag("Music") == null && PlayerPrefs.GetInt("Sfx", 0) == 0){

			GameObject musicObj = (GameObject) Instantiate(Resources.Load("Prefabs/Music", typeof(GameObject)));
			DontDestroyOnLoad(musicObj);
			musicObj.name = "Music";
		}

		GameObject ad = null;
		bool isAdsAlreadyLoaded = true;

		// Lookups go by name, so the name is set right after instantiation to keep this and later
		// scenes finding the same object.
		if(GameObject.Find("AdsManager") == null){
			ad = (GameObject) Instantiate(Resources.Load("Prefabs/AdsManager", typeof(GameObject)));
			DontDestroyOnLoad(ad);
			ad.name = "AdsManager";
			isAdsAlreadyLoaded = false;

		}else{
			ad = GameObject.Find("AdsManager");
		}

		adsManager = ad.GetComponent<AdsManager>();

		if(!isAdsAlreadyLoaded){
			// A first load requests ads in LoadAds instead of showing an interstitial.
			StartCoroutine(LoadAds());
		}else{
			if(Constansts.isFromGamePlay)
				adsManager.ShowAdmobInterstitial();
		}

		print(Constansts.isFromGamePlay +"    "+Constansts.adCount);

		if(Constansts.isFromGamePlay){
			StartCoroutine(ShowRateDialog());
		}


		PlayerPrefs.SetInt("FirstTime", 1);
		adsManager.LogEvent("MainMenu");
		// Cleared after both checks so the ad and the rate dialog belong to a single return from
		// gameplay.
		Constansts.isFromGamePlay = false;


	}

	void Update(){

		if(Input.GetKeyDown(KeyCode.Escape)){
			exitDialog.SetActive(true);
		}
	}
	
	IEnumerator LoadAds(){
		
		yield return new WaitForSeconds(2f);
		adsManager.RequestBanner();
		adsManager.RequestAdmobInterstitial();

	}

	public void PlayClicked(GameObject button){

		if(PlayerPrefs.GetInt("Sfx") == 0) buttonSound.Play();
		adsManager.LogEvent("PlayClicked");
		Application.LoadLevel("LevelSelection");
	}

	public void GarageClicked(GameObject button){

		if(PlayerPrefs.GetInt("Sfx") == 0) buttonSound.Play();
		buttonNumClicked = 2;
		isButtonAlreadyClicked = true;
		// Action 2 loads Garage and action 1 loads ModeSelection.
		StartCoroutine(PerformAction(button,2));
		adsManager.LogEvent("GarageClicked");
	}

	public void FBLikedClicked(){
		if(PlayerPrefs.GetInt("Sfx") == 0) buttonSound.Play();
		adsManager.LogEvent("FBLikeClicked");
		Application.OpenURL("fb://page/100000000000000");
	}

	public void RateUsClicked(GameObject button){

		if(PlayerPrefs.GetInt("Sfx") == 0) buttonSound.Play();
		adsManager.LogEvent("RateUsMMClicked");
		Application.OpenURL("market://details?id=com.pelnevostudios.offroad.bus.driver.duty.police");
	}
	
	public void SfxClicked(){
		
		// Toggles the sound flag. Turning sound on resumes the tagged Music object or creates it,
		// and turning sound off stops it.
		if(PlayerPrefs.GetInt("Sfx", 0) == 1){
			buttonSound.Play();
			PlayerPrefs.SetInt("Sfx", 0);
			sfxBtn.sprite = sfxEnabled;

			if(GameObject.FindGameObjectWithTag("Music") == null){
				
				GameObject musicObj = (GameObject) Instantiate(Resources.Load("Prefabs/Music", typeof(GameObject)));
				DontDestroyOnLoad(musicObj);
				musicObj.name = "Music";
			}else{
				
				GameObject.FindGameObjectWithTag("Music").GetComponent<AudioSource>().Play();
			}
		}else{
			PlayerPrefs.SetInt("Sfx", 1);
			GameObject.FindGameObjectWithTag("Music").GetComponent<AudioSource>().Stop();
			sfxBtn.sprite = sfxDisabled;
		}
	}

	public void MoreAppsClicked(){

		if(PlayerPrefs.GetInt("Sfx") == 0) buttonSound.Play();
		adsManager.LogEvent("MoreApps Clicked");
		Application.OpenURL("https://play.google.com/store/apps/dev?id=1000000000000000000");

	}
	
	public void MfxClicked(){
		
		// Only the stored Mfx flag and its button sprite change here.
		if(PlayerPrefs.GetInt("Mfx", 0) == 1){
			PlayerPrefs.SetInt("Mfx", 0);
			mfxBtn.sprite = mfxEnabled;
		}else{
			PlayerPrefs.SetInt("Mfx", 1);
			mfxBtn.sprite = mfxDisabled;
		}
	}
	
	IEnumerator PerformAction(GameObject button,int actionNum){
		
		// A wait of zero seconds still yields, so the load runs on a later frame and not inside
		// the click handler.
		yield return new WaitForSeconds(0);
		if(actionNum == 1)
			Application.LoadLevel("ModeSelection");
		else if(actionNum == 2)
			Application.LoadLevel("Garage");
		
	}

	IEnumerator ShowRateDialog(){
		
		yield return new WaitForSeconds(3);
		rateDialog.SetActive(true);
	}
}
