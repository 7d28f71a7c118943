using UnityEngine;

/// <summary>
/// Level complete camera: on AnimateCamera it circles the parked bus, easing out over duration
/// seconds, then opens the level complete dialog. Levels that show passengers start them boarding
/// meanwhile.
/// </summary>
public class LevelCompleteCameraScript : MonoBehaviour {

	public float duration = 2f;
	// Degrees turned around the bus.
	public float orbitAngle = 120f;
	public LevelManagerScript levelManager;
	public PassengerSpawnerScript passengerSpawner;

	private Transform bus;
	private Vector3 offset;
	private float timer;
	private bool isAnimating;

	public void AnimateCamera() {
		bus = GameObject.FindGameObjectWithTag ("Car").transform;
		offset = transform.position - bus.position;
		timer = 0;
		isAnimating = true;
		if (levelManager.showPassengersOnLevelComplete) {
			passengerSpawner.SpawnPassengers ();
		}
	}

	void Update () {
		if (!isAnimating) {
			return;
		}
		timer += Time.deltaTime;
		float t = Mathf.Clamp (timer / duration, 0f, 1f);
		// t * (2 - t) starts fast and slows to a stop at the end of the turn.
		transform.position = bus.position + Quaternion.Euler (0, orbitAngle * t * (2 - t), 0) * offset;
		transform.LookAt (bus);
		if (t >= 1) {
			isAnimating = false;
			GameObject.Find ("Canvas").transform.Find ("LevelCompleteDialog").gameObject.SetActive (true);
		}
	}
}
