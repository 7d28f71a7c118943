/*
 * DecreaseHealth takes 0.005 off the health bar per call. When the bar reaches zero, it fails the
 * level and runs BlastVehicle once. That sequence attaches fire to the car and switches to a
 * camera at the car's "LevelFailedCameraPos". It then sends BlastCar and ShakeCamera, blackens the
 * body and hides objects. The failure dialog appears about 4.45 s after the bar empties.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class VehicleHealthScript : MonoBehaviour {

	public Image healthImage;

	public Transform cam;
	public Transform fireParticles;

	public AudioSource blastSound;

	public GameObject[] thingsToHodeOnBlast;

	public GameObject levelFailedDialog;

	// Use this for initialization
	void Start () {
		healthImage.transform.parent.gameObject.SetActive (true);
	}

	public void DecreaseHealth() {
		healthImage.fillAmount = healthImage.fillAmount - 0.005f;
		// The UI clamps fillAmount to 0–1, so repeated subtraction lands exactly on 0. The
		// isLevelFail check keeps the blast from starting twice.
		if (healthImage.fillAmount == 0 && !Constansts.isLevelFail) {
			Constansts.isLevelFail = true;
			StartCoroutine (BlastVehicle ());
		}
	}

	private IEnumerator BlastVehicle() {
		GameObject car = GameObject.FindGameObjectWithTag ("Car");
		car.GetComponent<Rigidbody>().isKinematic = true;
		car.GetComponent<Rigidbody>().isKinematic = false ;
		// Once untagged, the car fails the root-tag checks, so gunmen deactivate and spot triggers
		// ignore it.
		car.tag = "Untagged";
		fireParticles.position = car.transform.position;
		fireParticles.eulerAngles = car.transform.eulerAngles;
		fireParticles.SetParent (car.transform);
		fireParticles.localPosition = Vector3.zero;
		fireParticles.localEulerAngles = Vector3.zero;
		fireParticles.gameObject.SetActive (true);
		yield return new WaitForSeconds (0.4f);
		Transform camPosObj = car.transform.Find ("LevelFailedCameraPos");
		Camera.main.gameObject.SetActive (false);
		cam.SetParent (camPosObj);
		cam.localPosition = Vector3.zero;
		cam.localEulerAngles = Vector3.zero;
		cam.gameObject.SetActive (true);
		yield return new WaitForSeconds (1.85f);
		cam.SetParent (null);
		// SendMessage requires a receiver for BlastCar on the car and for ShakeCamera on cam, or
		// Unity reports an error.
		car.SendMessage ("BlastCar");
		cam.SendMessage ("ShakeCamera");
		yield return new WaitForSeconds (0.2f); 
		Transform busBody = car.transform.Find ("Busbody");
		busBody.gameObject.GetComponent<MeshRenderer> ().material.color = Color.black;
		foreach (GameObject obj in thingsToHodeOnBlast) {
			obj.SetActive (false);
		}
		blastSound.Play ();
		yield return new WaitForSeconds (2f);
		Constansts.levelFailedText = "Gangsters destoyed the Bus";
		levelFailedDialog.SetActive (true);
	}
}
