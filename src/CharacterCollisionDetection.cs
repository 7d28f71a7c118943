using UnityEngine;

/// <summary>
/// Has no behaviour; only empty Unity callbacks.
/// </summary>
public class CharacterCollisionDetection : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
