/*
 * Orbits the camera with the mouse. Start seeds yaw x and pitch y from the current rotation, so
 * the first frame does not jump. Each LateUpdate with a target set and the orbit enabled adds
 * scaled mouse motion, clamps the pitch, and places the camera distance units back.
 */
using UnityEngine;

public class RCCCameraOrbit : MonoBehaviour {

	public Transform target;

	public float distance = 10.0f;
	public float xSpeed = 250.0f;
	public float ySpeed = 120.0f;

	public float yMinLimit = -20f;
	public float yMaxLimit = 80f;

	private float x;
	private float y;

	// Use this for initialization
	void Start()
	{
		Vector3 angles = transform.eulerAngles;
		x = angles.y;
		y = angles.x;
			
		if (GetComponent<Rigidbody>())
		{
			GetComponent<Rigidbody>().freezeRotation = true;
		}
	
	}

	bool isEnabled = true;

	public void EnableOrbitCam(bool flag)
	{
		isEnabled = flag;
	}

	void LateUpdate()
	{
		if (target && isEnabled)
		{
			x += Input.GetAxis("Mouse X") * xSpeed * 0.02f;
			y -= Input.GetAxis("Mouse Y") * ySpeed* 0.02f;

			y = ClampAngle(y, yMinLimit, yMaxLimit);

			Quaternion rotation = Quaternion.Euler(y, x, 0);
			Vector3 position = (rotation * new Vector3(0.0f, 0.0f, -distance) + target.position);

			transform.rotation = rotation;
			transform.position = position;

		}
	}

	/// <summary>
	/// This is the same single wrap and clamp as the touch orbit; with the defaults, -30 is raised
	/// to -20.
	/// </summary>
	static float ClampAngle(float angle, float min, float max)
	{
		if (angle < -360)
			angle += 360;
		if (angle > 360)
			angle -= 360;
		return Mathf.Clamp(angle, min, max);
	}
}
