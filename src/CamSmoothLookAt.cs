/*
 * Keeps a camera turned toward a target while the player nudges its position and zoom. A desired
 * position m_Pos moves along the camera's own right and up axes with the Horizontal and Vertical
 * axes, and the transform eases toward it. Rotation eases toward the target's rigidbody centre of
 * mass, or toward its position when it has no rigidbody. The scroll wheel drives a clamped target
 * field of view that the camera eases into, and disabling restores the value captured in Start.
 */
using UnityEngine;
[System.Serializable]
public class CamSmoothLookAt : MonoBehaviour {
	public Transform target;
	public float damping = 6.0f;
	public float minFov = 10f;
	public float maxFov = 60f;
	public float fovSensitivity = 20f;
	public float fovDamping = 4.0f;
	public float moveSpeed = 2.0f;
	public float moveDamping = 5.0f;
	Vector3 m_Pos;
	float m_fov;
	float m_savedFov;
	Camera m_Camera;

	void  Start (){
		m_Pos = transform.position;
		m_Camera = GetComponent(typeof(Camera)) as Camera;
		if(m_Camera){
			m_fov = m_Camera.fieldOfView;
			m_savedFov = m_Camera.fieldOfView;
		}
		
		
		// Make the rigid body not change rotation
		if (GetComponent<Rigidbody>())
			GetComponent<Rigidbody>().freezeRotation = true;

	}
	void OnEnable(){
		m_Pos = transform.position;
		if(m_Camera)
		m_fov = m_Camera.fieldOfView;
	}
	
	void OnDisable(){
		if(m_Camera)
		m_Camera.fieldOfView = m_savedFov;
	}
	
	void  LateUpdate (){
		
		if (!target)
			return;
		
		Vector3 offsetPosition;
		if (target.GetComponent<Rigidbody>()) {
			offsetPosition = target.GetComponent<Rigidbody>().worldCenterOfMass;
		} else {
			offsetPosition = target.position;
		}
		
		float dirInput = moveSpeed * Time.deltaTime;
		
		m_Pos += Input.GetAxis ("Horizontal") * transform.right * dirInput;
		
		m_Pos += Input.GetAxis ("Vertical") * transform.up * dirInput;
		
		// The per-frame factor moveDamping * deltaTime closes a fixed share of the remaining gap;
		// at 5 and 60 fps that is about 8% a frame.
		transform.position = Vector3.Lerp (transform.position, m_Pos, moveDamping * Time.deltaTime);
		
		Quaternion rotation = Quaternion.LookRotation (offsetPosition - transform.position);
		transform.rotation = Quaternion.Slerp (transform.rotation, rotation, Time.deltaTime * damping);
		
		if(m_Camera){
			m_fov -=Input.GetAxis("Mouse ScrollWheel") * fovSensitivity;
			m_fov = Mathf.Clamp(m_fov, minFov, maxFov);
			m_Camera.fieldOfView = Mathf.Lerp(m_Camera.fieldOfView , m_fov , fovDamping * Time.deltaTime ); 
		}
	}
}
