/*
 * Jitters a camera's local position once ShakeCamera arms it: Update offsets it randomly each
 * frame until the countdown runs out, and then leaves it at its last jittered spot.
 */
using UnityEngine;

public class CameraShakeScript : MonoBehaviour {

	public Transform camTransform;

	public float shakeDuration;
	public float shakeAmount = 0.7f;
	public float decreaseFactor = 1.0f;
	private Vector3 originalPos;
	
	private bool canShake;
	private float camShakeDuration;
	public GameObject crashText;

	void Awake()
	{
		if (camTransform == null) {
			camTransform = GetComponent(typeof(Transform)) as Transform;
		}
		// Saved copy of the inspector duration, because Update spends shakeDuration and each
		// ShakeCamera call refills it from here.
		camShakeDuration = shakeDuration;
	}

	void OnEnable()
	{
		originalPos = camTransform.localPosition;
	}

	public void ShakeCamera(){
		
		if(crashText != null){
			crashText.SetActive(true);
		}
		originalPos = camTransform.localPosition;
		shakeDuration = camShakeDuration;
		canShake = true;
	}

	void Update()
	{
		if (!canShake) {
			return;
		}
		if (shakeDuration > 0)
		{
			camTransform.localPosition = originalPos + Random.insideUnitSphere * shakeAmount;
			
			// With decreaseFactor 2, a duration of 1 lasts about 0.5 s of real time.
			shakeDuration -= Time.deltaTime * decreaseFactor;
		}
		else 
			canShake = false;
	}
}
