using UnityEngine;

public class MotoTest : MonoBehaviour {

	public float speed = 10F;

	void Start () {

	}
	
	void Update () {
		// Speed is scaled by frame time: speed 10 at 60 fps moves about 0.17 units per second.
		gameObject.GetComponent<Rigidbody> ().velocity = Vector3.left * Time.deltaTime * speed;
	}
}
