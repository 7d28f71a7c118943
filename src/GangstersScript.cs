using UnityEngine;

public class GangstersScript : MonoBehaviour {

	public ObjectiveDialogScript objDialog;
	public GameObject parkingSpot;

	bool objShown;
	// Use this for initialization
	void Start () {
		parkingSpot.SetActive (false);
	}
	
	// Update is called once per frame
	void Update () {
		// Children are destroyed as gangsters are run over; objShown keeps the objective from
		// showing again each frame.
		if (transform.childCount == 0 && !objShown) {
			objShown = true;
			parkingSpot.SetActive (true);
			objDialog.ShowObjective ("Now Park the bus on the Sopt", null, 0f);
		}

	}
}
