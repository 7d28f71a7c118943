/*
 * Shows the rewind button's animation once any wheel has been off the ground for about 3 s. It
 * resets when every wheel is grounded again and does nothing while the level has failed or a
 * rewind is running.
 */
using UnityEngine;

public class VehicleOffGroundScript : MonoBehaviour {

	public GameObject rewindButton;

	public WheelCollider[] wheels;

	bool isOffGround;

	float offGroundCount;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if (Constansts.isLevelFail || Constansts.isRewinding) {
			return;
		}
		bool isOffGroundNow = false;
		foreach (WheelCollider wheel in wheels) {
			// One airborne wheel is enough to count the car as off the ground.
			if (!wheel.isGrounded) {
				isOffGroundNow = true;
				break;
			}
		}

		if (!isOffGroundNow && isOffGround) {
			isOffGround = false;
			offGroundCount = 0f;
			rewindButton.GetComponent<Animator> ().SetBool ("Animate", false);
		}
		isOffGround = isOffGroundNow;
		if (isOffGround) {
			offGroundCount = offGroundCount + 1f * Time.deltaTime;
			// The floored match sets Animate on each frame from 3.0 to 4.0 s; the bool then stays
			// true until landing resets it.
			if (Mathf.Floor (offGroundCount) == 3) {
				rewindButton.GetComponent<Animator> ().SetBool ("Animate", true);
			}
		}
	}
}
