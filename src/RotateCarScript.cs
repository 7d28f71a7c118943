using UnityEngine;

/// <summary>
/// Turns a garage car on its turntable while GarageScript has sent RotateCar(true).
/// </summary>
public class RotateCarScript : MonoBehaviour {

	// Degrees per second about the vertical axis.
	public float speed = 20f;
	private bool canRotate;

	public void RotateCar(bool rotate) {
		canRotate = rotate;
	}

	void Update () {
		if (canRotate) {
			transform.localEulerAngles += new Vector3 (0, speed * Time.deltaTime, 0);
		}
	}
}
