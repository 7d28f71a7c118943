// Replacement for the community spline-path scripts (outside code): SplineController, SplineInterpolator and their modes.
using System.Collections.Generic;
using UnityEngine;

public enum eOrientationMode
{
	NODE,
	TANGENT
}

public enum eWrapMode
{
	ONCE,
	LOOP
}

// Moves its object through the nodes (positions and rotations, evenly spaced in time) in scaled time.
public class SplineInterpolator : MonoBehaviour
{
	public eOrientationMode OrientationMode = eOrientationMode.NODE;
	public eWrapMode WrapMode = eWrapMode.ONCE;
	public Transform lookTarget;

	List<Vector3> positions = new List<Vector3>();
	List<Quaternion> rotations = new List<Quaternion>();
	float duration;
	float time;
	bool playing;

	public void ClearNodes()
	{
		positions.Clear();
		rotations.Clear();
		playing = false;
	}

	public void AddPoint(Vector3 position, Quaternion rotation)
	{
		positions.Add(position);
		rotations.Add(rotation);
	}

	// Starts again from the first node.
	public void StartInterpolation(float totalTime)
	{
		duration = totalTime;
		time = 0f;
		playing = positions.Count > 0;
		if (playing)
		{
			Place(0f);
		}
	}

	void Update()
	{
		if (!playing)
		{
			return;
		}
		time += Time.deltaTime;
		if (WrapMode == eWrapMode.LOOP)
		{
			if (duration > 0f)
			{
				time %= duration;
			}
		}
		else if (time >= duration)
		{
			playing = false;
			Place(duration);
			Engine.SendUpwards(gameObject, "PathCompleted");
			return;
		}
		Place(time);
	}

	void Place(float t)
	{
		int n = positions.Count;
		int segments = WrapMode == eWrapMode.LOOP ? n : n - 1;
		int a = 0;
		int b = 0;
		float u = 0f;
		if (segments > 0 && duration > 0f)
		{
			float step = duration / segments;
			a = Mathf.Clamp((int)Mathf.Floor(t / step), 0, segments - 1);
			u = Mathf.Clamp((t - a * step) / step, 0f, 1f);
			b = (a + 1) % n;
		}
		else if (segments > 0)
		{
			a = b = n - 1;
		}
		// Positions move in straight lines between nodes in this stub, unlike the community
		// interpolator, which follows a smooth Hermite curve through them.
		transform.position = Vector3.Lerp(positions[a], positions[b], u);
		if (lookTarget != null)
		{
			transform.LookAt(lookTarget);
		}
		else if (OrientationMode == eOrientationMode.NODE)
		{
			transform.rotation = Quaternion.Slerp(rotations[a], rotations[b], u);
		}
		else
		{
			Vector3 direction = positions[b] - positions[a];
			if (direction.magnitude > 1e-5f)
			{
				transform.rotation = Quaternion.LookRotation(direction);
			}
		}
	}
}

// Follows SplineRoot's children in hierarchy order over Duration; a ONCE path ends by sending
// "PathCompleted" to this object and its parents.
public class SplineController : MonoBehaviour
{
	public GameObject SplineRoot;
	public float Duration = 10;
	public eOrientationMode OrientationMode = eOrientationMode.NODE;
	public eWrapMode WrapMode = eWrapMode.ONCE;
	public bool AutoStart = true;
	public bool lookAtTarget;
	public Transform target;
	public SplineInterpolator mSplineInterp;

	void Start()
	{
		if (AutoStart)
		{
			FollowSpline();
		}
	}

	public void FollowSpline()
	{
		if (mSplineInterp == null)
		{
			mSplineInterp = GetComponent<SplineInterpolator>();
			if (mSplineInterp == null)
			{
				mSplineInterp = gameObject.AddComponent<SplineInterpolator>();
			}
		}
		mSplineInterp.ClearNodes();
		if (SplineRoot == null)
		{
			return;
		}
		Transform root = SplineRoot.transform;
		for (int i = 0; i < root.childCount; i++)
		{
			Transform node = root.GetChild(i);
			mSplineInterp.AddPoint(node.position, node.rotation);
		}
		mSplineInterp.OrientationMode = OrientationMode;
		mSplineInterp.WrapMode = WrapMode;
		mSplineInterp.lookTarget = lookAtTarget ? target : null;
		mSplineInterp.StartInterpolation(Duration);
	}
}
