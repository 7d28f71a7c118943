/*
 * Detects when the bus is parked in this spot and finishes the level. Trigger events count the
 * wheels inside, and once all four are in, Update grows the filler bar. When the bar reaches 1,
 * the level is marked complete, the bus is snapped to repositionPoint and frozen, the gameplay UI
 * is hidden, and after 0.6 seconds the level-complete camera animates. A spot with
 * enableCheckPoints stays off until EnableParkingSpot is called, and until then wheels entering it
 * only show a caution.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ParkingSpotColliderScript : MonoBehaviour {
	
	private Image parkingFiller;
	private GameObject parkingFillerBg;
	private int wheelColliderCount;
	private bool fillSprite;
	private GameObject caution;
	private GameObject turnAround;
	
	private GameObject levelCompletCam;

	private bool isEnabled;

	public Transform repositionPoint;
	public bool isDirectionEnabled;
	public bool enableCheckPoints;

	
	void Awake () {
		// The shared UI is found by name and hidden in Awake, before any trigger can show it.
		parkingFiller = GameObject.Find("ParkingFiller").GetComponent<Image>();
		parkingFillerBg = parkingFiller.transform.parent.gameObject;
		parkingFillerBg.SetActive(false);
		caution = GameObject.Find("CautionTextImage");
		caution.SetActive(false);
		turnAround = GameObject.Find("TurnAroundTextImage");
		turnAround.SetActive(false);

		// Inspector values are set before Awake, so a spot with check points starts disabled.
		isEnabled = !enableCheckPoints;
	}

	void OnEnable(){
		
		// Captured while still active, because GameObject.Find cannot locate it once it is hidden.
		if(GameObject.Find("LevelCompleteCamera")){
			levelCompletCam = GameObject.Find("LevelCompleteCamera");
			levelCompletCam.SetActive(false);
		}
	}
	
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		if(Constansts.isLevelComplete || Constansts.isLevelFail)
			return;
		if(fillSprite){
			if(parkingFiller.fillAmount < 1){
				// At 0.35 per second an empty bar fills in about 2.9 seconds of continuous
				// parking; any wheel leaving resets it.
				parkingFiller.fillAmount += 0.35f * Time.deltaTime;
			}else{
				Constansts.isLevelComplete = true;
				parkingFiller.fillAmount = 0;

				GameObject policeBus = GameObject.FindGameObjectWithTag("Car");
				policeBus.GetComponent<Rigidbody>().isKinematic = true;
				Constansts.ignoreCollision = true;
				// Only x and z snap to the marker, so the bus keeps its own height.
				policeBus.transform.position = new Vector3(repositionPoint.position.x,
				                                           policeBus.transform.position.y,
				                                           repositionPoint.position.z);

				policeBus.transform.eulerAngles = repositionPoint.eulerAngles;
				transform.parent.Find("Arrow").gameObject.SetActive(false);
				if(GameObject.Find("GamePlay"))
					GameObject.Find("GamePlay").SetActive(false);
				GameObject.Find("Progressbar").SetActive(false);
			
				StartCoroutine(ShowLevelCompleteCamera());
			}
		}
	}

	public void EnableParkingSpot(){
		isEnabled = true;
	}

	void OnTriggerEnter(Collider collider){
		if(collider.gameObject.name.Contains("Wheel") && isEnabled){
			// Wheels count only when the bus heading differs from the spot's by more than 80
			// degrees, measured the short way round; otherwise a turn-around warning appears.
			if(Mathf.Abs(Mathf.DeltaAngle(transform.eulerAngles.y, collider.transform.root.eulerAngles.y)) > 80 && isDirectionEnabled){
				
				wheelColliderCount ++;
				
			}else if(isDirectionEnabled){
				turnAround.SetActive(true);
			}else{
				wheelColliderCount ++;
			}
		}
		else if(collider.gameObject.name.Contains("Wheel") && !isEnabled){
			caution.SetActive(true);
		}
	}
	
	void OnTriggerStay(Collider collider){
		// Runs for any collider staying inside, so filling starts once the count is exactly four.
		if(wheelColliderCount == 4 && !Constansts.isLevelComplete){
			fillSprite = true;
			parkingFillerBg.SetActive(true);
		}
	}
	
	void OnTriggerExit(Collider collider){
		if(collider.gameObject.name.Contains("Wheel") && isEnabled){
			wheelColliderCount --;
			// A wheel that entered facing the wrong way was not counted but still decrements here,
			// so the clamp keeps the count from going below zero.
			wheelColliderCount = Mathf.Clamp(wheelColliderCount,0,4);
			fillSprite = false;
			parkingFiller.fillAmount = 0;
			parkingFillerBg.SetActive(false);
			turnAround.SetActive(false);
		}else if(collider.gameObject.name.Contains("Wheel") && !isEnabled){
			caution.SetActive(false);
		}
	}
	
	IEnumerator ShowLevelCompleteCamera(){
		
		yield return new WaitForSeconds(0.6f);
		
		GameObject car = GameObject.FindGameObjectWithTag("Car");
		car.transform.Find("Sounds").gameObject.SetActive(false);
		
		levelCompletCam.SetActive(true);
		levelCompletCam.SendMessage("AnimateCamera");
		
		parkingFillerBg.SetActive(false);
	}
	
}
