/*
 * Pops this star in with iTween, scaling it to full local size over 0.5 s with an overshooting
 * ease after delay. Its AudioSource plays 0.1 s after that delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StarAnimationScript : MonoBehaviour {
	
	public float speed;
	public float delay;

	private bool canAnimate;
	private float timer = 0.05f;

	// Use this for initialization
	void Start () {
		iTween.ScaleTo (gameObject, iTween.Hash(
			"delay", delay,
			"time", 0.5f,
			"scale", Vector3.one,
			"easetype", iTween.EaseType.easeOutBack,
			"islocal", true
		));
		StartCoroutine (PlayStarSound (delay + 0.1f));
	}

	IEnumerator PlayStarSound(float delay) {
		yield return new WaitForSeconds (delay);
		gameObject.GetComponent<AudioSource> ().Play ();
	}
}
