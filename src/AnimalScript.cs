using UnityEngine;

/// <summary>
/// Plays the animal's death when the bus runs it over; CarCollisionDetectionScript sends AnimalDead.
/// </summary>
public class AnimalScript : MonoBehaviour {

	public void AnimalDead() {
		gameObject.GetComponent<Animator> ().SetBool ("Dead", true);
	}
}
