/*
 * Shows this scene for three seconds, then loads MainMenu.
 */
using UnityEngine;
using System.Collections;

public class MainLoadingScene : MonoBehaviour {


	// Use this for initialization
	void Start () {
		StartCoroutine(LoadScene());
	}

	IEnumerator LoadScene(){

		yield return new WaitForSeconds(3f);
		Application.LoadLevel("MainMenu");
	}
}
