using UnityEngine;

/// <summary>
/// Pause dialog: CameraManager sends PauseClicked and ResumeClicked on Escape.
/// </summary>
public class PauseDialogScript : MonoBehaviour {

	public void PauseClicked() {
		gameObject.SetActive (true);
		// Stops play behind the dialog; ResumeClicked sets it back to 1.
		Time.timeScale = 0;
	}

	public void ResumeClicked() {
		Time.timeScale = 1;
		gameObject.SetActive (false);
	}
}
