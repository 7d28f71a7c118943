/*
 * Counts play time after StartTimer is called, shows it as mm:ss, and freezes once the level is
 * complete or failed. As time passes the level's best time, it hides stars.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeScript : MonoBehaviour {

	public Text timeText;

	public Transform stars;

	public float gameTime;

	private float levelTime;

	private bool start;
	// Use this for initialization
	void Start () {
		// The level number is one-based, while the data index is zero-based.
		levelTime = new LevelsData ().GetLevelBestTime (Constansts.levelNum - 1);
	}

	public void StartTimer() {
		start = true;
	}

	// Update is called once per frame
	void Update () {
		if (Constansts.isLevelComplete || Constansts.isLevelFail || !start) {
			return;
		} else {
			gameTime = gameTime + 1 * Time.deltaTime;
			string minutes = Mathf.Floor (gameTime / 60).ToString ("00");
			string seconds = Mathf.Floor (gameTime % 60).ToString ("00");
			timeText.text = minutes + ":" + seconds;
			// The floored check matches on every frame of that whole second. With levelTime 30,
			// the third star (child 2) goes at 30 s and the second at 60 s.
			if (Mathf.Floor (gameTime) == levelTime) {
				stars.GetChild (2).gameObject.SetActive (false);
			}
			if (Mathf.Floor (gameTime) == levelTime * 2) {
				stars.GetChild (1).gameObject.SetActive (false);
			}
		}
	}
}
