/*
 * Waits four seconds, then loads the scene named in Constansts.SceneToLoad, which the previous
 * screen set.
 */
using UnityEngine;
using System.Collections;

public class LoadingScript : MonoBehaviour {
	
	
	// Use this for initialization
	void Start () {
		StartCoroutine(LoadLevel());
	}
	
	IEnumerator LoadLevel(){

		yield return new WaitForSeconds(4f);
		Application.LoadLevel(Constansts.SceneToLoad);
		Application.LoadLevel(Constansts.SceneToLoad);
	}
}
