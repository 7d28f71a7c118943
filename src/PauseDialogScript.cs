using UnityEngine;

/// <summary>
/// Pause dialog: CameraManager sends PauseClicked and ResumeClicked on Escape.
/// </summary>
public class PauseDialogScript : MonoBehaviour {

	private float timeScaleBeforePause = 1;

	public void PauseClicked() {
		gameObject.SetActive (true);
		// Stops play behind the dialog; ResumeClicked restores the scale in force before, so slow
		// motion carries on.
		timeScaleBeforePause = Time.timeScale;
		Time.timeScale = 0;
	}

	public void ResumeClicked() {
		Time.timeScale = timeScaleBeforePause;
		gameObject.SetActive (false);
	}
}
