/*
 * Holds the camera `distance` units above the car's "COM" child, looking straight down and turning
 * with the car's heading; Start must find the target before LateUpdate runs.
 */
using UnityEngine;

public class TopViewCameraScript : MonoBehaviour {
	public Transform  target;
	private Transform m_transform;
	public float distance = 10f;

	void Start(){
		target = GameObject.FindGameObjectWithTag ("Car").transform.Find("COM");
	}

	void OnEnable()
	{
		m_transform = GetComponent<Transform>();
	}

	void LateUpdate () 
	{
		m_transform.position = new Vector3(target.position.x,target.position.y + distance,target.position.z);
		m_transform.eulerAngles = new Vector3(90f,target.eulerAngles.y,target.eulerAngles.z);
	}
}
