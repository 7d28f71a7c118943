/*
 * Decides when the car's level fails and stages what follows. Collisions and triggers set
 * Constansts.levelFailedText and call GameOver, which latches Constansts.isLevelFail so only the
 * first failure plays out. With a contact point and canShowHitPoint set, GameOver switches to the
 * hit camera and runs ShowHitPoint; otherwise it goes straight to ShowLevelFailDialog.
 * ContinueFromCrash undoes this and sets isNeutral for five seconds. During that time, triggers
 * and all collisions except tipped City hits return early.
 */
using UnityEngine;
using System.Collections;

public class CarCollisionDetectionScript : MonoBehaviour {

	/// <summary>
	/// Found by name in Awake and then hidden; stays null if the scene has no CarHitCamera.
	/// </summary>
	private Transform hitCamera;
	/// <summary>
	/// While true, Update keeps hitCamera aimed at targetPos and stores that aim in targetRot,
	/// which ShowHitPoint later tweens to.
	/// </summary>
	private bool canLook;
	private Vector3 targetRot;
	private Vector3 targetPos = Vector3.zero;
	public float speed;
	public ScreenShotScript screenShotScript;
	public bool canTakeScreenShot;
	public bool canShowHitPoint;
	public RewindScript rewindScript;
	public AudioSource carHit, carCrash;

	public GameObject starParticles;
	public Material windScreen;
	public GameObject mainCamera;

	private GameObject parkingPoint;
	private GameObject gamePlayUI;
	
	private float magnitude = 1.0f;
	private float duration = 2f;
	/// <summary>
	/// Set when the failing hit was on an object whose name contains building; ShowHitPoint then
	/// skips moving the hit camera.
	/// </summary>
	private bool isHitToBuilding;
	private GameObject prevCheckpoint;
	private Rigidbody _rigidBody;
	/// <summary>
	/// Set by a Water trigger; it mutes the crash sound, and ContinueFromCrash clears it.
	/// </summary>
	private bool isDrown;

	private AdsManager adsManager;
	// Use this for initialization
	void Awake()
	{
		mainCamera.SetActive(true);
		if (GameObject.Find ("CarHitCamera")) {
			hitCamera = GameObject.Find ("CarHitCamera").transform;
			hitCamera.gameObject.SetActive (false);
		}
		// The windscreen tint starts opaque black and becomes fully transparent in level 4.
		windScreen.color = new Color(0, 0, 0, 1);
		if (Constansts.levelNum == 4) {
			windScreen.color = new Color (0, 0, 0, 0);
		}

		_rigidBody = gameObject.GetComponent<Rigidbody>();
		// The star count restarts each time this car is created in a level.
		Constansts.starCount = 0;
	}


	void Start () {
		screenShotScript = GameObject.Find("SnapShot").GetComponent<ScreenShotScript>();
		parkingPoint = GameObject.Find("Parking Point");
		gamePlayUI = GameObject.Find("Canvas").transform.Find("GamePlay").gameObject;
		adsManager = GameObject.Find("AdsManager").GetComponent<AdsManager>();
	}



	void Update()
	{
		if (canLook) {
			hitCamera.LookAt (targetPos);
			targetRot = hitCamera.eulerAngles;
		}
	}

	void OnCollisionEnter(Collision other)
	{
		// Example: a speed of 2 units/s gives 7.2, which is above the threshold of 5 that plays
		// the hit sound.
		speed = Mathf.Abs(_rigidBody.velocity.magnitude *3.6f);
		if(speed > 5 && !Constansts.isLevelFail){
			carHit.Play();
		}

		if(other.transform.tag.Equals("City")){
			// These are quaternion components, not degrees. This City branch runs before the
			// ignore flags are checked, so a tipped car fails even while isNeutral is set.
			if (transform.rotation.z > 0.27f || transform.rotation.x > 0.3f) {
				Constansts.levelFailedText = "Bus crashed";
			} else {
				return;
			}
		} else if(other.transform.tag.Equals("City") || other.transform.tag.Equals("CarIgnoreObjects") || Constansts.ignoreCollision || Constansts.isLevelFail || Constansts.isNeutral ){
			return;
		} else if(other.transform.tag.Equals("Animal")){
			// Removes the collider that was hit and retags the parent before sending AnimalDead,
			// then falls through to fail the level.
			GameObject collidedObject = other.transform.parent.gameObject;
			Destroy(other.transform.GetComponent<BoxCollider>());
			collidedObject.tag = "CarIgnoreObjects";	
			collidedObject.SendMessage("AnimalDead");
			Constansts.levelFailedText = "You killed an Animal";
		}


		// Runs for every hit that did not return, so a Policeman name overrides the message set
		// above.
		if(other.transform.name.Contains("Policeman")){
			GameObject policeMan = other.transform.parent.gameObject;
			policeMan.GetComponent<Animator>().SetBool("Dead", true);
			Constansts.levelFailedText = "You killed the cop";
		}
		GameOver(other);
	}

	IEnumerator ShowHitPoint()
	{
		// The short wait lets Update aim hitCamera for at least a frame, so targetRot holds that
		// aim before canLook is cleared.
		yield return new WaitForSeconds(0.01f);
		canLook = false;
		hitCamera.position = Camera.main.transform.position;
		hitCamera.eulerAngles = Camera.main.transform.eulerAngles;
		mainCamera.SetActive(false);
		hitCamera.gameObject.SetActive(true);
		hitCamera.SendMessage("ShakeCamera");
		// Freezes the car in place; ContinueFromCrash makes the Rigidbody non-kinematic again.
		gameObject.GetComponent<Rigidbody>().isKinematic = true;
		parkingPoint.SetActive(false);
		gamePlayUI.SetActive(false);
		if (GameObject.Find ("Progressbar")) {
			GameObject.Find ("Progressbar").SetActive(false);
		}
		yield return new WaitForSeconds(0.7f);
		if (!isHitToBuilding) {
			iTween.RotateTo (hitCamera.gameObject, iTween.Hash ("time", 1f, "rotation", targetRot));
			Vector3 targetPosNew = Vector3.zero;
			// Recomputes GameOver's side offset as the tween target, so the camera glides from the
			// main camera's pose back to the aimed pose.
			if(targetPos.x > transform.position.x){
				targetPosNew = new Vector3 (targetPos.x + 9.7f, targetPos.y + 3.6f, targetPos.z);
			}else{
				targetPosNew = new Vector3 (targetPos.x - 9.7f, targetPos.y + 3.6f, targetPos.z);
			}
			iTween.MoveTo (hitCamera.gameObject, iTween.Hash ("delay", 0f, "time", 1f, "position", targetPosNew));
		}
		yield return new WaitForSeconds(0.7f);
		GameObject.Find ("CrashTextImage").SetActive(false);
		StartCoroutine (ShowLevelFailDialog ());
	}
	
	IEnumerator ShowLevelFailDialog()
	{

		GameObject levelFailedDialog = GameObject.Find("Canvas").transform.Find("LevelFailDialog").gameObject;
		if(canTakeScreenShot){
			// For example, level 3 saves as /Level3Fail.png.
			string imageName = "/Level"+Constansts.levelNum+"Fail.png";
			StartCoroutine(screenShotScript.TakeSnapshotAndUse(Screen.width, Screen.height, levelFailedDialog.GetComponent<LevelFailScript>().screenShot, imageName));
			yield return new WaitForSeconds(0.2f);
		}
		// Only messages containing crashed lead to the rewind dialog; kills get the plain fail
		// dialog. Both appear after a 2 s wait.
		if (Constansts.levelFailedText.Contains ("crashed")) {
			yield return new WaitForSeconds (2f);
			rewindScript.ShowRewindLevelFailDialog ();
		} else {
			yield return new WaitForSeconds(2f);
			levelFailedDialog.gameObject.SetActive(true);
		}

	}


	void OnTriggerEnter(Collider collider){
		if(collider.transform.tag.Equals("City") || collider.transform.tag.Equals("CarIgnoreObjects") || Constansts.ignoreCollision || Constansts.isNeutral || Constansts.isRewinding){
			return;
		}
		// A Gangster is killed without failing the level: its trigger collider is destroyed, and
		// the parent is retagged and sent Dead.
		if(collider.transform.parent.name.Contains("Gangster")){
			GameObject gangstar = collider.transform.parent.gameObject;
			Destroy(collider.gameObject);
			gangstar.tag = "CarIgnoreObjects";
			gangstar.SendMessage("Dead");
			return;
		}else if(collider.name.Contains("CheckPoint")){
			GameObject checkPoint = collider.transform.parent.gameObject;
			// A checkpoint entered again before it is gone counts no second star.
			if(prevCheckpoint != collider.gameObject){
			GameObject starFX =	(GameObject)Instantiate(starParticles, collider.transform.position, collider.transform.rotation);
				checkPoint.GetComponent<AudioSource>().Play();
				Constansts.starCount++;
			}
			prevCheckpoint = collider.gameObject;
			Destroy(collider.gameObject);
			return;
		}
		else if(collider.transform.name.Contains("Policeman")){
			GameObject policeMan = collider.gameObject;
			// Destroy(collider) removes only the Collider component, so the object stays and its
			// Animator can play Dead. Clearing canShowHitPoint sends this and later failures
			// straight to the dialog.
			Destroy(collider);
			policeMan.GetComponent<Animator>().SetBool("Dead", true);
			canShowHitPoint = false;
			Constansts.levelFailedText = "You killed the Cop";
		}else if(collider.transform.name.Contains("Prisoner")){
			GameObject prisoner = collider.gameObject;
			Destroy(collider);
			prisoner.GetComponent<Animator>().SetBool("Dead", true);
			canShowHitPoint = false;
			Constansts.levelFailedText = "You ran over the Prisoner";
		}
		else{
			// Any other trigger counts as a crash, which leads to the rewind dialog.
			Constansts.levelFailedText = "Bus crashed";
		}
		if(collider.name.Contains("Water")){
			isDrown=true;
			mainCamera.SendMessage("StopCamera");
		}
		// A null collision carries no contact point, so GameOver skips the hit camera.
		GameOver(null);
	}

	void GameOver(Collision other)
	{
		// Latch: only the first failure runs until ContinueFromCrash resets the flag.
		if (Constansts.isLevelFail) {
			return;
		}
		if (!isDrown) {
			carCrash.Play ();
		}
		Constansts.isLevelFail = true;
		gamePlayUI.SetActive(false);
		if(canShowHitPoint && other != null){
			// Uses the first contact point as the spot the hit camera looks at; Update aims at it
			// until ShowHitPoint takes over.
			targetPos = other.contacts[0].point;
			canLook = true;
			// Places the camera beyond the contact on the far side from the car. Example: contact
			// x 10 with the car at x 8 puts the camera at x 19.7, raised 3.6 above the contact.
			if(targetPos.x > transform.position.x){
				hitCamera.position = new Vector3(targetPos.x + 9.7f, targetPos.y + 3.6f , targetPos.z);
			}else{
				hitCamera.position = new Vector3(targetPos.x - 9.7f, targetPos.y + 3.6f , targetPos.z);
			}
			if(other.gameObject.name.Contains("building")){
				isHitToBuilding = true;
			}
			StartCoroutine(ShowHitPoint());
		} else{
			StartCoroutine(ShowLevelFailDialog());
		}



	}

	public void ContinueFromCrash()
	{
		Constansts.isLevelFail = false;
		Constansts.isNeutral = true;
		// Unity's SendMessage requires some component on this object to handle RecoverCar, or it
		// logs an error.
		gameObject.SendMessage ("RecoverCar");
		canLook = true;
		isHitToBuilding = false;
		mainCamera.SetActive (true);
		hitCamera.gameObject.SetActive (false);
		gameObject.GetComponent<Rigidbody> ().isKinematic = false;
		parkingPoint.SetActive (true);
		gamePlayUI.SetActive (true);
		GameObject carRecoverTimer = GameObject.Find ("Canvas").transform.Find ("CarRecoverTimer").gameObject;
		carRecoverTimer.SetActive (true);
		// A bus rewound out of the water gets its camera view back, and crash sounds again.
		if (isDrown) {
			isDrown = false;
			mainCamera.SendMessage ("StartCamera");
		}

		StartCoroutine (DismissNeutral());
	}

	IEnumerator DismissNeutral()
	{
		// If ContinueFromCrash runs again within 5 s, this earlier coroutine still clears
		// isNeutral on its own schedule.
		yield return new WaitForSeconds (5f);
		GameObject carRecoverTimer = GameObject.Find ("Canvas").transform.Find ("CarRecoverTimer").gameObject;
		carRecoverTimer.SetActive (false);
		Constansts.isNeutral = false;
	}

	float ClampAngle (float angle) {
		// Wraps by one turn only: 400 becomes 40, but 800 becomes 440.
		if (angle > 360) {
			angle -= 360;
		} else if (angle < -360) {
			angle += 360;
		}
		return angle;
	}
}
