/*
 * On entering a trigger whose name contains CheckPoint, destroys it, sends CheckPointReached to
 * its parent group, and plays a sound unless the Sfx preference is nonzero.
 */
using UnityEngine;

public class CarBodyCollisionScript : MonoBehaviour {

	public AudioSource checkpointSound;
	// Use this for initialization
	void Start () {
	
	}

	void OnTriggerEnter(Collider collider)
	{
		if(collider.name.Contains("CheckPoint")){
			GameObject checkPoints = collider.transform.parent.gameObject;
			Destroy(collider.gameObject);
			checkPoints.SendMessage("CheckPointReached");
			if(PlayerPrefs.GetInt("Sfx", 0) == 0){
				checkpointSound.Play();
			}
		}
	}
}
