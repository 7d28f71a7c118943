using UnityEngine;

/// <summary>
/// Turns this object to face target every LateUpdate while enabled. CameraManager sets target and
/// enables it in StopCamera, disables it in StartCamera.
/// </summary>
public class LookAtTargetScript : MonoBehaviour
{
	public Transform target;

	void LateUpdate()
	{
		if (target != null)
			transform.LookAt(target);
	}
}
