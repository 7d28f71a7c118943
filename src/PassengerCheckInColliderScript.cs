/*
 * Destroys any object that enters this trigger if its name contains Prisoner or Policeman.
 */
using UnityEngine;

public class PassengerCheckInColliderScript : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}

	void OnTriggerEnter(Collider collider){
		if(collider.name.Contains("Prisoner") || collider.name.Contains("Policeman")){
			Destroy(collider.gameObject);
		}
	}
}
