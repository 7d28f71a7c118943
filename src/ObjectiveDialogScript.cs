/*
 * Shows the level objective in a dialog that slides up, types the text out and, when OK is
 * pressed, hands control back to gameplay. Start loads the objective for the current level into
 * Constansts.levelObj, and ShowObjective lets other code show a new objective mid-level with an
 * optional extra camera. When AutoType finishes typing it reveals the OK button, and two taps on
 * the empty area skip the typing. OkClicked unfreezes the bus, resets input, restores the gameplay
 * UI and main camera, and starts rewind recording.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ObjectiveDialogScript : MonoBehaviour {
	
	public GameObject dialog;
	public GameObject bg;
	public Text objText;
	public GameObject okButton;
	public AutoType autoType;
	public GameObject gameplayUI;
	public GameObject CutScene;
	public CamSmoothFollowScript mainCamera;
	public GameObject extraCamera;
	public RewindScript rewindScript;
	public Transform busDoor;
	public GameObject engineStart;

	public AudioSource buttonSound;

	private bool isFirstTimeDialogShow = true;
	private int tapCount;
	
	// Use this for initialization
	void Start () {
		Constansts.levelObj = new LevelsData().GetLevelObjective(Constansts.levelNum);
		objText.text = string.Empty;
		// Subscribed once here, so the OK button appears each time typing completes.
		autoType.OnComplete +=  new  AutoType.EventHandler(showOkButton);
		CutScene =  GameObject.Find("Cut Scene");
		
		StartCoroutine(ShowDialog(0.25f));
	}
	
	IEnumerator ShowDialog(float delay){
		
		yield return new WaitForSeconds(delay);
		okButton.SetActive(false);
		bg.SetActive(true);
		dialog.SetActive(true);
		
		iTween.MoveTo(dialog, iTween.Hash("delay" , 0.2f , "time" , 0.55f, "position", Vector3.zero,
		                                  "easetype", iTween.EaseType.easeOutBack, "islocal", true, "oncomplete", "TypeObjectiveText", "oncompletetarget", gameObject));
	}
	
	public void ShowObjective(string _objText, GameObject _extraCamera, float _delay){
		
		objText.text = string.Empty;
		Constansts.levelObj = _objText;
		extraCamera = _extraCamera;
		busDoor.localEulerAngles = Vector3.zero;
		gameplayUI.SetActive(false);
		// Moved back below the screen so the tween in ShowDialog can slide it up to the centre
		// again.
		dialog.transform.localPosition = new Vector3(0f, -650f, 0f);
		StartCoroutine(ShowDialog(_delay));
	}
	
	public void TypeObjectiveText(){
		autoType.TypeText(Constansts.levelObj,objText);
	}
	
	void showOkButton(){
		okButton.SetActive(true);
	}
	
	public void OkClicked(){
		
		if(PlayerPrefs.GetInt("Sfx") == 0) buttonSound.Play();
		GameObject policeBus = GameObject.Find("Policebus");
		policeBus.SendMessage("EnableSounds");
		// Turning off kinematic lets physics move the bus again.
		policeBus.GetComponent<Rigidbody>().isKinematic = false;
		
		GameObject.Find("InputManager").SendMessage("Reset");
		tapCount = 0;
		okButton.SetActive(false);
		gameplayUI.SetActive(true);
		bg.SetActive(false);
		dialog.SetActive(false);
		engineStart.SetActive(true);

		if(CutScene != null)
			CutScene.SetActive(false);

		if(extraCamera != null)
			extraCamera.SetActive(false);

		mainCamera.EnableCamera(true);
		Constansts.ignoreCollision = false;
		busDoor.localEulerAngles = Vector3.zero;

		// Level items appear only after the first objective, not after later ones shown through
		// ShowObjective.
		if(isFirstTimeDialogShow){
			GameObject levelManager = GameObject.Find("Level Manager");
			levelManager.SendMessage("ShowItems");
		}
		
		isFirstTimeDialogShow = false;
		rewindScript.StartRecording();
	}

	public void EmptyAreaClicked(){
		tapCount ++;
		// Only the second tap skips the typing; later taps do nothing until OkClicked resets the
		// count.
		if(tapCount == 2){
			autoType.StopTyping();
			objText.text = Constansts.levelObj;
			okButton.SetActive(true);
		}
	}
}
