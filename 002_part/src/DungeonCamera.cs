using UnityEngine;
[System.Serializable]
public class DungeonCamera : MonoBehaviour {
	/// <summary>
	/// Cannot be null, because LateUpdate reads it unguarded.
	/// </summary>
	public GameObject target;
	public float damping = 1;
	public Vector3 offset;
	public float fieldOfView;
	void  OnEnable (){
		this.transform.GetComponent<Camera>().fieldOfView = fieldOfView;
	}
	void Start () {
		this.transform.GetComponent<Camera>().fieldOfView = fieldOfView;
		// Snaps onto the car's pose, yawed -90 degrees, so the first frames ease out from the car.
		Transform pos = GameObject.FindGameObjectWithTag("Car").transform;
		this.transform.position = pos.position;
		this.transform.eulerAngles = new Vector3(pos.eulerAngles.x, pos.eulerAngles.y - 90, pos.eulerAngles.z);
	}
	
	void LateUpdate () {
		Vector3 desiredPosition = target.transform.position + offset;
		// With a damping of 1 at 60 fps, it closes about 1.7% of the gap per frame.
		Vector3 position = Vector3.Lerp(transform.position, desiredPosition, Time.deltaTime * damping);
		transform.position = position;
		transform.LookAt (target.transform.position);
	}
}
