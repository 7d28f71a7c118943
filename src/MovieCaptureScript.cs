/*
 * While takeShots is set, captures a numbered screenshot about every 0.04166 seconds, which is
 * roughly 24 per second. Pressing P saves a single shot named after levelNum and a running count.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MovieCaptureScript : MonoBehaviour {
	
	private float timer;
	private int num;
	
	public Sprite[] sprites;
	public Image spr;
	public bool takeShots;
	public int levelNum;
	
	private bool takingShots;
	private int count = 1;
		
	// Use this for initialization
	void Start () {
	}
	
	void GetSprites(){
		
	}
	// Update is called once per frame
	void Update () {
		
		if(takeShots && !takingShots){
			// Set before the coroutine starts, so the capture chain begins only once.
			takingShots = true;
			StartCoroutine(Capture());
		}
		if(Input.GetKeyDown("p")){
			ScreenCapture.CaptureScreenshot("Level" + levelNum + "-" + count + ".png");
			count++;
		}
	}
	
	IEnumerator Capture(){
		yield return new WaitForSeconds(0.04166f);
		ScreenCapture.CaptureScreenshot("Video" + num + ".png");
		num++;
		StartCoroutine(Capture());
	}
	
	IEnumerator Play(float delay){

		yield return new WaitForSeconds(delay);
		spr.sprite = sprites[num];
		if(num < 226){
			num++;
		}else{
			num = 0;
		}
		StartCoroutine(Play(0.04166f));
	}
}
