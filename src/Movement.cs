/*
 * Moves this object in local space from the Vertical and Horizontal axes each frame and saves a
 * numbered screenshot when P is pressed.
 */
using UnityEngine;

public class Movement : MonoBehaviour {

	public float speed = 0.1f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		transform.Translate(Vector3.forward * speed * Input.GetAxis("Vertical"));
		transform.Translate(Vector3.right * speed * Input.GetAxis("Horizontal"));

		if(Input.GetKeyDown("p")){
			
			// The counter lives in PlayerPrefs, so the file numbers carry on across sessions:
			// Screenshot1.png, then Screenshot2.png.
			int imgNum = PlayerPrefs.GetInt("Img Num", 1);
			string imgName = "Screenshot" + imgNum + ".png";
			ScreenCapture.CaptureScreenshot(imgName);
			Debug.Log(imgName);
			PlayerPrefs.SetInt("Img Num", imgNum + 1);
		}
	}
}
