using UnityEngine;

/// <summary>
/// One cut-scene path as set in the Inspector; SplinePathManager copies it onto the SplineController
/// and keeps the interpolator it played with.
/// </summary>
[System.Serializable]
public class SplinePathProps
{
	public GameObject SplineRoot;
	public float Duration;
	public eOrientationMode OrientationMode;
	public eWrapMode WrapMode;
	public bool AutoStart;
	public bool lookAtTarget;
	public Transform target;
	public SplineInterpolator interp;
}
