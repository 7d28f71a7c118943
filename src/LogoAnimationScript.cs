/*
 * Loops a logo text animation without end. The text slides in from the right, then SelectAnim
 * picks one of three effects at random. Blink and fill finish by calling SelectAnim again, and the
 * slide-out finishes by calling MoveIn. iTween callbacks and self-restarting coroutines carry the
 * chain, while blinkCount and fillCount keep the progress of the current effect between steps.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LogoAnimationScript : MonoBehaviour {
	
	public GameObject text;
	
	private int blinkCount;
	private int fillCount;
	// Use this for initialization
	void Start () {
		MoveIn(0);
	}
	
	public void MoveIn(float delay){
		// Reset to the right edge so every slide-in starts from the same point, including after
		// MoveOut leaves the text at -457.
		text.transform.localPosition = new Vector3(457f,0,0);
		iTween.MoveTo(text,iTween.Hash("delay" , delay, "time" , 3, "position", Vector3.zero, "islocal", true, "easetype", iTween.EaseType.easeInOutSine, "oncomplete", "SelectAnim", "oncompletetarget", gameObject));
	}
	
	void MoveOut(){
		// When the slide-out completes, MoveIn runs again with a delay of 1, passed through
		// oncompleteparams.
		iTween.MoveTo(text,iTween.Hash("delay" , 2, "time" , 3, "x", -457, "islocal", true, "easetype", iTween.EaseType.easeInOutSine, "oncomplete", "MoveIn", "oncompletetarget", gameObject, "oncompleteparams", 1));
	}
	
	public void SelectAnim(){
		// The integer Random.Range excludes its upper bound, so this gives 1, 2 or 3 with equal
		// chance.
		int random = Random.Range(1,4);
		if(random == 1)
			StartBlink();
		else if(random == 2)
			StartFill();
		else if(random == 3)
		MoveOut();
	}
	
	void StartBlink(){
		StartCoroutine(Blink(2));
	}
	
	void StartFill(){
		StartCoroutine(Fill(2,true));
	}
	
	IEnumerator Blink(float delay){
		yield return new WaitForSeconds(delay);
		text.SetActive(false);
		yield return new WaitForSeconds(0.3f);
		text.SetActive(true);
		blinkCount++;
		// Three blinks in all: the first after 2 seconds, the next two 0.3 seconds apart, each
		// hiding the text for 0.3 seconds.
		if(blinkCount < 3){
			StartCoroutine(Blink(0.3f));
		}
		else{
			blinkCount = 0;
			SelectAnim();
		}
	}
	
	IEnumerator Fill(float delay, bool setZero){
		yield return new WaitForSeconds(delay);
		
		if(setZero){
			text.GetComponent<Image> ().fillAmount = 0;
			yield return new WaitForSeconds(0.5f);
		}
		
		// Steps of 0.1 every 0.075 seconds fill the image in about ten steps.
		text.GetComponent<Image>().fillAmount += 0.1f;
		if(text.GetComponent<Image> ().fillAmount < 1){
			StartCoroutine(Fill(0.075f,false));
		}
		
		else if(fillCount < 3){
			// Three vertical passes follow, each flipping the fill origin, before the count resets
			// and SelectAnim picks again.
			text.GetComponent<Image> ().fillAmount = 0;
			text.GetComponent<Image> ().fillMethod = Image.FillMethod.Vertical;
			if(text.GetComponent<Image> ().fillOrigin == 0 ){
				text.GetComponent<Image> ().fillOrigin = 1;
			}else{	
				text.GetComponent<Image> ().fillOrigin = 0;
			}
			StartCoroutine(Fill(0.075f,false));
			fillCount++;
		}
		else{
			fillCount = 0;
			SelectAnim();	
		}
	}
	
	IEnumerator Fill2(float delay, bool setZero){
		yield return new WaitForSeconds(delay);
		
		if(setZero){
			text.GetComponent<Image> ().fillAmount = 0;
			text.GetComponent<Image> ().fillMethod = Image.FillMethod.Vertical;
			text.GetComponent<Image> ().fillOrigin = 1;
			yield return new WaitForSeconds(0.5f);
		}
		
		text.GetComponent<Image>().fillAmount += 0.1f;
		if(text.GetComponent<Image> ().fillAmount < 1){
			StartCoroutine(Fill2(0.075f,false));
		}
	}
}
