/*
 * Tweens this object's local rotation linearly to the given angles over 0.35 seconds.
 */
using UnityEngine;

public class RotateToScript : MonoBehaviour {

	void Start () {
		
	}

	public void Rotate(Vector3 values){
		iTween.RotateTo (gameObject, iTween.Hash("time", 0.35f, "rotation", values, "easetype", iTween.EaseType.linear, "islocal", true));
	}	
}
