/*
 * Drives a row of checkpoint children. Child 0 is the live one (collider on, green, animating),
 * child 1 shows orange as the next, and children from index 3 start hidden and are revealed one
 * per checkpoint reached. When no children remain, the first child of the sibling Parking Point is
 * sent EnableParkingSpot.
 */
using UnityEngine;
using System.Collections;

public class CheckPointsScript : MonoBehaviour {

	public Material green, orange, lightOrange;
	// Use this for initialization
	void Start () {
		//CheckPoint currIndicator
		transform.GetChild(0).GetComponent<BoxCollider>().enabled = true;
		transform.GetChild(0).gameObject.GetComponent<Animator>().SetBool("canAnimate", true);
		transform.GetChild(0).GetComponent<Renderer>().material = green;

		transform.GetChild(1).GetComponent<Renderer>().material = orange; //OtherIndicator
		for (int i = 3; i < transform.childCount; i++) {
			transform.GetChild(i).gameObject.SetActive(false);
		}



	}

	public void CheckPointReached()
	{
		StartCoroutine(SetupNextCheckPoint());

	}

	IEnumerator SetupNextCheckPoint()
	{
		// Destroy takes effect at the end of the frame, so this wait lets the reached child drop
		// out and its successor become index 0.
		yield return new WaitForSeconds(0.05f);
		if (transform.childCount > 0) {
			GameObject currCheckPoint = transform.GetChild (0).gameObject;
			currCheckPoint.GetComponent<BoxCollider> ().enabled = true;
			currCheckPoint.GetComponent<Renderer> ().material = green;
			currCheckPoint.GetComponent<Animator> ().SetBool ("canAnimate", true);
			if (transform.childCount > 1) {
				transform.GetChild (1).GetComponent<Renderer> ().material = orange;
			}
			if (transform.childCount > 2) {
				transform.GetChild (2).gameObject.SetActive (true);
			}
		} else {
			transform.parent.Find("Parking Point").GetChild(0).SendMessage("EnableParkingSpot");
		}
	}
}
