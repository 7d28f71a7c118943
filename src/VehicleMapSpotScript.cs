using UnityEngine;

public class VehicleMapSpotScript : MonoBehaviour {

	public Transform target;

	private float yPos;
	private float xRot, zRot;

	// Use this for initialization
	void Start () {
		yPos = transform.position.y;
		xRot = transform.eulerAngles.x;
		zRot = transform.eulerAngles.z;
	}
	
	// Update is called once per frame
	void Update () {
		// Follows the target only on x and z and keeps its own height, so the minimap marker stays
		// on its plane.
		transform.position = new Vector3 (target.position.x, yPos, target.position.z);
		// Only yaw is copied; the original tilt is kept.
		transform.eulerAngles = new Vector3 (xRot, target.eulerAngles.y, zRot);
	}
}
