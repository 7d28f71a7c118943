/*
 * Captures the rendered screen into a texture and shows it in a snapshot screen, with the car
 * frozen while that screen is open. SnapshotButtonClicked hides gameplay, mutes the car's "Sounds"
 * child and makes its Rigidbody kinematic. It then starts the three-argument TakeSnapshotAndUse,
 * which waits for end of frame, hides the ad banner for the capture, keeps the pixels in
 * _screenShot and shows them with the menu. SaveToGalleryClicked writes that same stored texture
 * as a JPEG, so a capture has to come first. CrossClicked destroys the texture and restores
 * gameplay and physics. Static helpers do one-off captures and PNG save and load under
 * persistentDataPath.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Net;
using System.IO;

public class ScreenShotScript : MonoBehaviour {
	
	Camera _camera;
	/// <summary>
	/// Latest capture, owned by this component: each capture overload replaces and destroys the
	/// previous one, the gallery save reads it and CrossClicked destroys it.
	/// </summary>
	Texture2D _screenShot;

	public Image snapShot;

	public GameObject gamePlay;
	public GameObject snapshotStuff;
	public AudioSource buttonSound;

	public AudioSource cameraSound;

	public GameObject frame;

	AdsManager adsManager;



	// Use this for initialization
	void Start () {
		_camera = Camera.main;
		// AdsManager is optional; every use below checks for null, so the snapshot flow works in a
		// scene without it.
		if (GameObject.Find ("AdsManager")) {
			adsManager = GameObject.Find("AdsManager").GetComponent<AdsManager>();
		}
	}

	public void SnapshotButtonClicked() {
		// An "Sfx" value of 0, which is also the default when the key is unset, means sound
		// effects are on; 1 means off.
		if (PlayerPrefs.GetInt ("Sfx", 0) == 0) {
			cameraSound.Play ();
		}
		gamePlay.SetActive (false);
		this.gameObject.SetActive (true);
		// Requires an object tagged "Car" with a "Sounds" child and a Rigidbody; if any is
		// missing, these calls throw.
		GameObject car = GameObject.FindGameObjectWithTag("Car");
		car.transform.Find ("Sounds").gameObject.SetActive (false);
		// A kinematic body ignores forces, so the car holds still while the snapshot screen is up;
		// CrossClicked sets it back.
		car.GetComponent<Rigidbody> ().isKinematic = true;
		if (adsManager != null) {
			adsManager.LogEvent ("SnapShot Clicked");
		}
		StartCoroutine(TakeSnapshotAndUse(Screen.width, Screen.height, "Car Parking.png"));
	}

	public void CrossClicked() {
		if (PlayerPrefs.GetInt ("Sfx", 0) == 0) {
			buttonSound.Play ();
		}
		this.gameObject.SetActive (false);
		snapshotStuff.SetActive (false);
		snapshotStuff.transform.Find ("Menu").gameObject.SetActive (false);
		gamePlay.SetActive (true);
		// After this, a gallery save has nothing valid to encode until a new capture is taken.
		Destroy (_screenShot);
		GameObject car = GameObject.FindGameObjectWithTag ("Car");
		car.GetComponent<Rigidbody> ().isKinematic = false;
		if (PlayerPrefs.GetInt ("Sfx", 0) == 0) {
			// The car's sounds come back only when effects are on, matching the check in
			// SoundScript.
			car.transform.Find ("Sounds").gameObject.SetActive (true);
		}
	}

	public void FBShareClicked(string messagge) {
		if (PlayerPrefs.GetInt ("Sfx", 0) == 0) {
			buttonSound.Play ();
		}
		// Only the analytics event depends on the connection check; an offline result shows the
		// error toast.
		if (CheckForInternetConnection()) {
			if (adsManager != null) {
				adsManager.LogEvent ("FB Share Clicked");
			}
		} else {
			ShowToast toast = GameObject.Find("Toast").GetComponent<ShowToast>();
			toast.showToastOnUiThread("Error! Internet not Connected");
		}
	}

	public void SaveToGalleryClicked() {
		if (PlayerPrefs.GetInt ("Sfx", 0) == 0) {
			buttonSound.Play ();
		}
		if (adsManager != null) {
			adsManager.LogEvent ("Save to Gallery Clicked");
		}
		StartCoroutine (TakeSnapshotAndSaveToGallery (Screen.width, Screen.height));
	}

	/// <summary>
	/// Makes a blocking web request on the calling thread and returns true once a response stream
	/// opens. Only WebException is caught; it shows the error toast and returns false, and any
	/// other exception propagates.
	/// </summary>
	private bool CheckForInternetConnection(){
		try{
			using (var client = new WebClient())
				using(client.OpenRead("http://www.google.com"))
					return true;
		}

		catch (WebException){
			ShowToast toast = GameObject.Find("Toast").GetComponent<ShowToast>();
			toast.showToastOnUiThread("Error! Internet not Connected");
			return false;
		}
	}

	public string GetHtmlFromUri(string resource){
		string html = string.Empty;
		HttpWebRequest req = (HttpWebRequest)WebRequest.Create(resource);
		try{
			using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse()){
				// A status from 200 through 298 counts as success; anything else leaves html
				// empty.
				bool isSuccess = (int)resp.StatusCode < 299 && (int)resp.StatusCode >= 200;
				if (isSuccess){
					using (StreamReader reader = new StreamReader(resp.GetResponseStream())){
						//We will read data via the response stream
						char[] cs = new char[80];
						// A single Read into an 80-char buffer, so the result holds at most the
						// first 80 characters that call returns.
						int count = reader.Read(cs, 0, cs.Length);
						for(int c = 0; c < count; c++){
							html +=cs[c];
						}
					}
				}
			}
		}catch{
			// Any exception, including a failed request, yields an empty string.
			return "";
		}
		return html;
	}

	/// <summary>
	/// Encodes the stored _screenShot rather than capturing anew; the width and height arguments
	/// are not read.
	/// </summary>
	public IEnumerator TakeSnapshotAndSaveToGallery(int width, int height) {
		yield return new WaitForEndOfFrame ();

		if (!Directory.Exists ("/mnt/sdcard/CarParking/")) {
			Directory.CreateDirectory ("/mnt/sdcard/CarParking/");
		}
		// The timestamp to the second keeps file names distinct, for example
		// CarParking01312024153045.jpg; two saves within one second overwrite each other.
		string fileName = "/mnt/sdcard/CarParking/CarParking" + System.DateTime.Now.ToString ("MMddyyyyHHmmss") + ".jpg";
		// The bytes are JPEG at quality 100, as the .jpg name says.
		var bytes = _screenShot.EncodeToJPG(100);
		File.WriteAllBytes (fileName,bytes);
		// Opens the written file by its path through the platform's URL handler.
		Application.OpenURL (fileName);

		ShowToast toast = GameObject.Find ("Toast").GetComponent<ShowToast> ();
		toast.showToastOnUiThread ("Snapshot saved to gallery!");
		if (adsManager != null) {
			adsManager.LogEvent ("Save to Gallery Clicked");
		}
	}

	/// <summary>
	/// Captures the bottom-left width×height region of the finished frame into a fresh texture and
	/// puts it on image; that texture is not tracked by this component.
	/// </summary>
	public static IEnumerator TakeSnapshotAndUseOld(int width, int height, Image image, string name) {
		yield return new WaitForEndOfFrame ();
		Texture2D texture = new Texture2D(width, height, TextureFormat.RGB24, false);
		texture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		texture.Apply();
		Sprite spr = Sprite.Create (texture, new Rect(0, 0, width, height), new Vector2(0.5f,0.5f));
		image.sprite = spr;
	}

	public IEnumerator TakeSnapshotAndUse(int width, int height, Image image, string name) {
		
		if (adsManager != null) {
			adsManager.HideBanner ();
		}

		yield return new WaitForEndOfFrame();

		if (_screenShot != null) {
			Destroy (_screenShot);
		}
		// ReadPixels copies from the active render target, which after WaitForEndOfFrame holds the
		// completed frame; RGB24 drops alpha and false skips mipmaps.
		_screenShot = new Texture2D(width, height, TextureFormat.RGB24, false);
		_screenShot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		_screenShot.Apply();

		if (adsManager != null) {
			adsManager.ShowBanner ();
		}

		Sprite spr = Sprite.Create (_screenShot, new Rect(0, 0, width, height), new Vector2(0.5f,0.5f));
		image.sprite = spr;
	}

	public IEnumerator TakeSnapshotAndUse(int width, int height, string name) {
		
		if (adsManager != null) {
			adsManager.HideBanner ();
		}

		yield return new WaitForEndOfFrame();

		// As in the overload above, the previous capture is destroyed first; CrossClicked frees the
		// last one.
		if (_screenShot != null) {
			Destroy (_screenShot);
		}
		_screenShot = new Texture2D(width, height, TextureFormat.RGB24, false);
		_screenShot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		_screenShot.Apply();

		// gamePlay was inactive during the captured frame and is turned back on below, after the
		// pixels are read.
		snapshotStuff.SetActive (true);

		if (adsManager != null) {
			adsManager.ShowBanner ();
		}

		Sprite spr = Sprite.Create (_screenShot, new Rect(0, 0, width, height), new Vector2(0.5f,0.5f));
		snapShot.sprite = spr;
		snapshotStuff.transform.Find("Menu").gameObject.SetActive (true);
		gamePlay.SetActive (true);
	}

	/// <summary>
	/// The size comes from the image's current sprite rect. For a 200×100 sprite, it reads 200×100
	/// pixels from the screen's bottom-left into a 201×101 texture. The new sprite uses the old
	/// sprite's textureRect.
	/// </summary>
	public static IEnumerator TakeSnapshotAndUse(Image image, string name) {
		yield return new WaitForEndOfFrame ();
		Texture2D texture = new Texture2D((int)image.sprite.rect.width + 1, (int)image.sprite.rect.height + 1, TextureFormat.RGB24, false);
		texture.ReadPixels(new Rect(0, 0, (int)image.sprite.rect.width, (int)image.sprite.rect.height), 0, 0);
		texture.Apply();
		Sprite spr = Sprite.Create (texture, image.sprite.textureRect, new Vector2(0.5f,0.5f));
		image.sprite = spr;
	}

	public static IEnumerator TakeSnapshot(int width, int height, string name) {
		yield return new WaitForEndOfFrame ();
		Texture2D texture = new Texture2D(width, height, TextureFormat.RGB24, true);
		texture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		texture.Apply();
		// name is appended with no separator, so a name like "/shot.png" places the file inside
		// the persistent data folder.
		string fileName = Application.persistentDataPath + name;
		var bytes = texture.EncodeToPNG();
		File.WriteAllBytes (fileName,bytes);
		Destroy (texture);
	}

	/// <summary>
	/// Note the height-before-width order. LoadImage resizes the texture to the decoded image, so
	/// the sprite takes the file's real size. A missing file makes ReadAllBytes throw.
	/// </summary>
	public static Sprite GetSprite(int height, int width, string name) {
		string fileName = Application.persistentDataPath + name;
		byte[] byteTexture = System.IO.File.ReadAllBytes (fileName);
		Texture2D textu = new Texture2D (width, height);
		textu.LoadImage (byteTexture);
		Sprite spr = Sprite.Create (textu, new Rect (0, 0, textu.width, textu.height), new Vector2 (0.5f, 0.5f));
		return spr;
	}

	private IEnumerator SaveNUse() {
		string name = Application.persistentDataPath + "/Level" + Constansts.levelNum + "Fail.png";
			
		ScreenCapture.CaptureScreenshot (name);    
		yield return null;
		byte[] bytes = System.IO.File.ReadAllBytes (name);
		Texture2D texture = new Texture2D (Screen.width, Screen.height);
		Sprite spr = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), new Vector2 (0.5f, 0.5f));
	}

	private IEnumerator TakeScreenShot()
	{
		yield return new WaitForEndOfFrame();

		int resWidth = Screen.width;
		int resHeight = Screen.height;
		_screenShot = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);
		_camera.Render();
		_screenShot.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);
		_screenShot.Apply();

		_camera.targetTexture = null;
		RenderTexture.active = null;
		Sprite tempSprite = Sprite.Create (_screenShot, new Rect (0, 0, resWidth, resHeight), new Vector2 (0f, 0f));

	}

}
