/*
 * Drains the fuel bar and fails the level when it is empty. It pauses while rewinding and disables
 * itself for good once ignoreCollision is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class VehicleFuelScript : MonoBehaviour {

	public Image fuelImage;

	public float totalTime;

	public GameObject levelFailedDialog;

	private bool reduceFuel;

	// Use this for initialization
	void Start () {
		fuelImage.transform.parent.gameObject.SetActive (true);
		StartFuelTimer ();
	}

	public void StartFuelTimer() {
		reduceFuel = true;
	}

	// Update is called once per frame
	void Update () {
		if (reduceFuel && !Constansts.ignoreCollision && !Constansts.isRewinding && !Constansts.isLevelFail) {
			if (fuelImage.fillAmount > 0) {
				// Each second removes 1/totalTime of a full bar; with totalTime 60, a full bar
				// lasts 60 s.
				fuelImage.fillAmount = fuelImage.fillAmount - (1f / totalTime) * Time.deltaTime;
			} else {
				// The fail flag also stops this branch, so the dialog is shown only once.
				Constansts.isLevelFail = true;
				reduceFuel = false;
				Constansts.levelFailedText = "You ran out of fuel";
				levelFailedDialog.SetActive(true);
			}
		} else if (Constansts.ignoreCollision) {
			reduceFuel = false;
			fuelImage.transform.parent.gameObject.SetActive (false);
			gameObject.SetActive (false);
		}
	}
}
