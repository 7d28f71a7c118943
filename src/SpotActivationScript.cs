/*
 * Turns every object in thingsToActivate on when a collider whose root is tagged "Car" enters this
 * trigger, and off when one exits.
 */
using UnityEngine;

public class SpotActivationScript : MonoBehaviour {

	public GameObject[] thingsToActivate;

	// Use this for initialization
	void Start () {
		
	}

	void OnTriggerEnter(Collider collider) {
		if (collider.transform.root.tag.Equals ("Car")) {
			foreach (GameObject obj in thingsToActivate) {
				obj.SetActive (true);
			}
		}
	}

	void OnTriggerExit(Collider collider) {
		if (collider.transform.root.tag.Equals ("Car")) {
			foreach (GameObject obj in thingsToActivate) {
				obj.SetActive (false);
			}
		}
	}
}
