using UnityEngine;

public partial class DungeonCamera : MonoBehaviour {
	//the camera will follow that object
	public GameObject  target;
	public Vector3 offset;
	//less damping value = quick follow
	public float fieldOfView;
	public float damping = 1f;
	
	void Start()
	{
		//change field of view angle on this camera
		transform.GetComponent<Camera>().fieldOfView = fieldOfView;

		Transform t = GameObject.FindGameObjectWithTag ("Car").transform;
		
		// Starts on the tagged car, turned 90 degrees from its heading, so the first frames ease
		// out to the offset.
		transform.position = t.position;
		transform.eulerAngles = new Vector3 (t.eulerAngles.x, t.eulerAngles.y - 90, t.eulerAngles.z);
	}

	void LateUpdate ()
	{
		//calculated desired position
		Vector3 pos = target.transform.position + offset;
		//interpolate from actual position to desired position
		Vector3 interpolatedPosition
		= Vector3.Lerp(transform.position, pos, Time.deltaTime * damping);
		//set camera position to interpolated position
		transform.position = interpolatedPosition;
		//look at target
		transform.LookAt(target.transform.position);
	}
}
