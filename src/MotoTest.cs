using UnityEngine;

public class MotoTest : MonoBehaviour {

	public float speed = 10F;

	void Start () {

	}
	
	void Update () {
		// Velocity is already per second: speed 10 moves 10 units per second at any frame rate.
		gameObject.GetComponent<Rigidbody> ().velocity = Vector3.left * speed;
	}
}
