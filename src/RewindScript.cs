using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// On the bus: keeps the bus's and the main camera's poses of the last recordSeconds, one per physics
/// step. After a crash a saved rewind (PlayerPrefs "Rewinds") or a watched video plays them back in
/// reverse and the bus carries on from there; otherwise the level fails.
/// </summary>
public class RewindScript : MonoBehaviour
{
	public float recordSeconds = 5f;
	public int stepsPerFrame = 2;
	public GameObject watchVideoDialog;
	public GameObject levelFailDialog;

	private List<TransformValues> poses = new List<TransformValues>();
	private List<float> stepTimes = new List<float>();
	private float recordedTime;
	private bool isRecording;
	private bool isRewinding;
	private Transform camTransform;
	private Rigidbody _rigidBody;
	private CarCollisionDetectionScript carCollision;

	void Awake()
	{
		_rigidBody = GetComponent<Rigidbody>();
		carCollision = GetComponent<CarCollisionDetectionScript>();
	}

	void OnEnable()
	{
		WatchVideoDialogScript.OnVideoComplete += Rewind;
	}

	void OnDisable()
	{
		WatchVideoDialogScript.OnVideoComplete -= Rewind;
	}

	public void StartRecording()
	{
		isRecording = true;
	}

	void FixedUpdate()
	{
		if (isRewinding)
		{
			PlayBack();
			return;
		}
		// Nothing is kept while paused or after the crash, so the poses end just before it.
		if (!isRecording || Constansts.isLevelFail || Time.deltaTime <= 0f)
		{
			return;
		}
		if (Camera.main != null)
		{
			camTransform = Camera.main.transform;
		}
		TransformValues pose = new TransformValues();
		pose.position = transform.position;
		pose.rotation = transform.eulerAngles;
		if (camTransform != null)
		{
			pose.camPosition = camTransform.position;
			pose.camRotation = camTransform.eulerAngles;
		}
		poses.Add(pose);
		stepTimes.Add(Time.deltaTime);
		recordedTime += Time.deltaTime;
		while (recordedTime > recordSeconds && poses.Count > 1)
		{
			recordedTime -= stepTimes[0];
			poses.RemoveAt(0);
			stepTimes.RemoveAt(0);
		}
	}

	/// <summary>
	/// Called when a crash fails the level: spends a saved rewind if there is one, else offers a video.
	/// </summary>
	public void ShowRewindLevelFailDialog()
	{
		if (poses.Count == 0)
		{
			FailedToReceiveRewind();
			return;
		}
		int rewinds = PlayerPrefs.GetInt("Rewinds", 0);
		if (rewinds > 0)
		{
			PlayerPrefs.SetInt("Rewinds", rewinds - 1);
			Rewind();
		}
		else
		{
			watchVideoDialog.SetActive(true);
		}
	}

	public void FailedToReceiveRewind()
	{
		if (levelFailDialog == null)
		{
			levelFailDialog = GameObject.Find("Canvas").transform.Find("LevelFailDialog").gameObject;
		}
		levelFailDialog.SetActive(true);
	}

	void Rewind()
	{
		if (isRewinding || poses.Count == 0)
		{
			return;
		}
		isRewinding = true;
		Constansts.isRewinding = true;
		// The crash view is left for the main camera, which is moved back along with the bus.
		GameObject hitCamera = GameObject.Find("CarHitCamera");
		if (hitCamera != null)
		{
			hitCamera.SetActive(false);
		}
		carCollision.mainCamera.SetActive(true);
		_rigidBody.isKinematic = true;
		_rigidBody.velocity = Vector3.zero;
	}

	void PlayBack()
	{
		for (int i = 0; i < stepsPerFrame && poses.Count > 0; i++)
		{
			int last = poses.Count - 1;
			TransformValues pose = poses[last];
			transform.position = pose.position;
			transform.eulerAngles = pose.rotation;
			if (camTransform != null)
			{
				camTransform.position = pose.camPosition;
				camTransform.eulerAngles = pose.camRotation;
			}
			poses.RemoveAt(last);
			stepTimes.RemoveAt(last);
		}
		if (poses.Count > 0)
		{
			return;
		}
		recordedTime = 0f;
		isRewinding = false;
		Constansts.isRewinding = false;
		carCollision.ContinueFromCrash();
	}

	/// <summary>
	/// Sent by CarCollisionDetectionScript.ContinueFromCrash: the bus starts again from standstill.
	/// </summary>
	public void RecoverCar()
	{
		_rigidBody.velocity = Vector3.zero;
		_rigidBody.angularVelocity = Vector3.zero;
	}
}
