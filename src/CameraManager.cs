using UnityEngine;

/// <summary>
/// Switches this camera between views by enabling one controller script at a time. Cockpit and
/// bonnet views also parent the camera to the car. Needs an object tagged "Car", plus the follow,
/// top-view and look-at scripts on this object.
/// </summary>
public class CameraManager : MonoBehaviour {
	public GameObject pauseDialog;
	public Material windScreen;

	private RCCCameraOrbit orbitScript;
	private CameraOrbitScript touchOrbitScript;
	private Transform cockpitCamera;
	private Transform bonnetCamera;
	private Transform wheelCamera;
    private Transform sinkingCamera;
	private CamSmoothFollowScript smoothFollow;
	private TopViewCameraScript topViewCam;
	private LookAtTargetScript lookAtTarget;
	internal int cameraChangeCount;
	internal Transform target;
    internal float dist = 10.0f;
    internal float height = 5.0f;

	void  Awake () {
		cameraChangeCount = 0;
		// Throws if no object is tagged "Car", because the null result is dereferenced.
		target = GameObject.FindGameObjectWithTag ("Car").transform;
		//	Assigning orbit script if headlookcamera was attached
		if(GetComponent<RCCCameraOrbit> ()){
			orbitScript = GetComponent<RCCCameraOrbit> ();
		}else{
			orbitScript = gameObject.AddComponent<RCCCameraOrbit>();
		}
		// None of the views turns this orbit back on, so it stays off.
		orbitScript.enabled = false;
		touchOrbitScript = gameObject.GetComponent<CameraOrbitScript>();

		smoothFollow = gameObject.GetComponent<CamSmoothFollowScript> ();
        topViewCam = gameObject.GetComponent<TopViewCameraScript> ();
        lookAtTarget = gameObject.GetComponent<LookAtTargetScript> ();
        lookAtTarget.target = target;
		smoothFollow.target = target;
		// The anchors are looked up by name among the car's direct children. A missing one stays
		// null, and its view throws when selected.
		cockpitCamera = target.Find ("CockpitCamera");
		wheelCamera = target.Find ("WheelCamera");
		bonnetCamera = target.Find ("BonnetCamera");
        sinkingCamera = target.Find("SinkingCamera");
	}

	// Update is called once per frame
	void Update () {
        
		if(Input.GetKeyDown("r")){
			Time.timeScale-= 2.0f;
		}
        // Escape pauses only while the dialog is hidden and no fail, complete or rewind state is
        // set. A second press while it is shown resumes.
        if(Input.GetKeyDown(KeyCode.Escape) && !pauseDialog.activeSelf && !Constansts.isLevelFail && !Constansts.isLevelComplete && !Constansts.isRewinding)
        {
            // Send a message to the level manager what one call pause button
            if (!target.GetComponent<Rigidbody>().isKinematic) {
                // Pausing is offered only while the car's rigidbody is not kinematic.
                pauseDialog.SetActive(true);
                // Send a message to the level manager what one call for pause the game
                pauseDialog.SendMessage("PauseClicked");
            }
        }
        else if (Input.GetKeyDown(KeyCode.Escape) && pauseDialog.activeSelf && !Constansts.isLevelFail && !Constansts.isLevelComplete && !Constansts.isRewinding && pauseDialog.activeSelf){
            // Send a message to the level manager what one call resume button
            pauseDialog.SendMessage("ResumeClicked");
        }
	}

	//	When player change camera call this function and active following camera
	public void ChangeCamera(){
		if(!target)
			return;

		// Button cycling runs 0, 1, 2, 3, 0. Views 5 to 8 are reached only through ShowCameraType.
		if(cameraChangeCount < 3){
			cameraChangeCount++;
		}else{
			cameraChangeCount = 0;
		}
		SelectCamera(cameraChangeCount);
	}

	//	Button listener for set individual camera
	public void ShowCameraType(int num){
		// Stored so StartCamera can restore it. A number with no case changes nothing. After a
		// value of 3 or more, the next ChangeCamera goes back to 0.
		cameraChangeCount = num;
		SelectCamera(num);
	}

	//	Selecting camera using count index from Changecamera function
	void SelectCamera(int num){
		switch(num){
			case 0:
				// Behind view
				orbitScript.enabled = false;
				touchOrbitScript.enabled = false;
				topViewCam.enabled = false;
				smoothFollow.enabled = true;
				// Detaching undoes the parenting done by the cockpit and bonnet views;
				// smoothFollow sits on this same object.
				smoothFollow.transform.parent = null;
				break;
			case 8:
				touchOrbitScript.enabled = true;
				touchOrbitScript.target = target;
				orbitScript.enabled = false;
				topViewCam.enabled = false;
				smoothFollow.enabled = false;
				smoothFollow.transform.parent = null;
				transform.GetComponent<Camera>().fieldOfView = 60.0f;		
				break;

			case 1:
				smoothFollow.enabled = false;
				smoothFollow.transform.parent = null;
				transform.GetComponent<Camera>().fieldOfView = 60.0f;
				orbitScript.enabled = false;
				touchOrbitScript.enabled = false;
				smoothFollow.enabled = false;
				smoothFollow.transform.parent = null;
				topViewCam.enabled = true;
				break;	
			case 2:
				//	Turn off all other scripts and set cockpit camera as parent
				//	Set local position zero and set field of view to normal
				orbitScript.enabled = false;
				touchOrbitScript.enabled = false;
				topViewCam.enabled = false;
				smoothFollow.enabled = false;
				// As a child of the car the camera moves with it. The anchor is also a child, so
				// copying its local pose places the camera exactly there.
				transform.parent=target;
				transform.localPosition = cockpitCamera.transform.localPosition;
				transform.localRotation = cockpitCamera.transform.localRotation;
				transform.GetComponent<Camera>().fieldOfView = 60.0f;	
				// Alpha 0.05 makes the windscreen almost see-through from inside. The other views
				// set it back to opaque.
				windScreen.color = new Color(0,0,0,0.05f);
				break;
			case 3:
			//	Turn off all other scripts and set bonnet camera as parent
			//	Set local position zero and set field of view to normal
				orbitScript.enabled = false;
				touchOrbitScript.enabled = false;
				topViewCam.enabled = false;
				smoothFollow.enabled = false;
				transform.parent=target;
				transform.localPosition = bonnetCamera.transform.localPosition;
				transform.localRotation = bonnetCamera.transform.localRotation;
				transform.GetComponent<Camera>().fieldOfView = 60.0f;	
				windScreen.color = new Color(0,0,0,1);
				break;

			case 5:
				orbitScript.enabled = false;
				touchOrbitScript.enabled = false;
				topViewCam.enabled = false;
				smoothFollow.enabled = false;
				// Like the cockpit view, the wheel anchor's local pose only holds as a child of the car.
				transform.parent=target;
				transform.localPosition = wheelCamera.transform.localPosition;
				transform.localRotation = wheelCamera.transform.localRotation;
				transform.GetComponent<Camera>().fieldOfView = 60.0f;	
				break;
			case 6:
				orbitScript.enabled = false;
				touchOrbitScript.enabled = false;
				break;
            case 7:
                orbitScript.enabled = false;
                touchOrbitScript.enabled = false;
                smoothFollow.enabled = false;
                smoothFollow.transform.parent = null;
                topViewCam.enabled = false;
            	GetComponent<Camera>().fieldOfView = 60.0f;
                windScreen.color = new Color(0,0,0,1);
                transform.localPosition = sinkingCamera.transform.position;
                transform.localRotation = sinkingCamera.transform.rotation;
                transform.GetComponent<Camera>().fieldOfView = 60.0f;
                break;
		}
	}

    /// <summary>
    /// Stops every follower and hands control to the look-at script. cameraChangeCount is kept, so
    /// StartCamera returns to the same view.
    /// </summary>
    public void StopCamera(){
	   	orbitScript.enabled = false;
	   	touchOrbitScript.enabled = false;
        smoothFollow.enabled = false;
        smoothFollow.transform.parent = null;
        topViewCam.enabled = false;
        GetComponent<Camera>().fieldOfView = 60.0f;
        lookAtTarget.enabled = true;
        windScreen.color = new Color(0,0,0,1);
    	transform.GetComponent<Camera>().fieldOfView = 60.0f;	
    }

    public void StartCamera() {
    	lookAtTarget.enabled = false;
    	SelectCamera(cameraChangeCount);
    }
}
