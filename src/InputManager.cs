/*
 * Turns on-screen button events and Unity input axes into smoothed driving values, and pushes them
 * into the CarControl on the object tagged Car every frame. UI callbacks only set or clear press
 * flags. Update ramps motorInput and handbrakeValue, eases or reads steering according to the
 * control scheme, and then copies the results and derived press flags to the car. Start must run
 * before the other calls, since it finds the car, the camera and the button sound they use. Slow
 * motion, toggled by key or button, scales time and skips all input handling while it is on.
 */
using UnityEngine;
[System.Serializable]
public class InputManager : MonoBehaviour {
	CameraControl cameraController;
	float motorInput;
	float forwardValue;
	float reverseValue;
	float steerValue;
	float handbrakeValue;
	bool isNeutral;
	bool isSteerRightPressed;
	bool isSteerLeftPressed;
	bool isAcceleratorPressed;
	bool isReversePressed;
	bool isHandBrakePressed;
	bool isReverseGear;
	int controlNum;
	public Sprite gearDImage;
	public Sprite gearRImage;
	public bool reverseWithGear;
	public AudioSource gearSound;
	private CarControl carControl;
	private GameObject camManager;
	private AudioSource buttonSound;
	private bool isTimerStarted;
	void  Start (){
		// The stored scheme is one-based with a default of 1, so subtracting one makes the default
		// 0, matching the values 0 to 3 that Update tests.
		controlNum = PlayerPrefs.GetInt("Controls", 1) - 1;
		// Time.timeScale and the flags outlive scene loads, so slow motion and a wreck's game over
		// are cleared on every (re)load.
		Time.timeScale = 1;
		Constants.isSlowMotion = false;
		Constants.isGameOver = false;
		camManager = GameObject.Find("Main Camera");
		buttonSound = GameObject.Find("ButtonSound").GetComponent<AudioSource>();
		carControl = GameObject.FindGameObjectWithTag("Car").GetComponent<CarControl>();
		carControl.reverseWithGear = reverseWithGear;
	}
	
	
	
	public void Reset(){
		//When going to levels screen need to reset the input booleans
		isSteerRightPressed = false;
		isSteerLeftPressed = false;
		isAcceleratorPressed = false;
		isReversePressed = false;
		isHandBrakePressed = false;
	}
	
	//Specific button presses
	public void SteerLeftDown (){
		isSteerLeftPressed = true;
	}
	
	public void SteerLeftUp (){
		isSteerLeftPressed = false;
	}
	
	public void SteerRightDown (){
		isSteerRightPressed = true;
	}
	
	public void SteerRightUp (){
		isSteerRightPressed = false;
	}
	
	/// <summary>
	/// In reverse gear the accelerator pedal drives backwards instead. The first forward press also
	/// starts the timer once, if an object named Time exists.
	/// </summary>
	public void AcceleratorDown (GameObject pedal){
		pedal.SendMessage("Rotate", new Vector3(35, 0, 0));
		if(!isReverseGear){
			if(!isTimerStarted){
				isTimerStarted = true;
				if(GameObject.Find("Time"))
				GameObject.Find("Time").SendMessage("StartTimer");
			}
			isAcceleratorPressed = true;
			isReversePressed = false;
		} else {
			isAcceleratorPressed = false;
			isReversePressed = true;
		}
	}
	
	public void AcceleratorUp (GameObject pedal){
		pedal.SendMessage("Rotate", new Vector3(0, 0, 0));
		// In reverse gear the accelerator set the reverse flag, so releasing it has to clear that
		// flag too.
		if(isReverseGear)
			isReversePressed = false;
		isAcceleratorPressed = false;
	}
	
	public void ReverseDown (GameObject pedal){
		pedal.SendMessage("Rotate", new Vector3(35, 0, 0));
		isReversePressed = true;
	}
	
	public void ReverseUp (GameObject pedal){
		pedal.SendMessage("Rotate", new Vector3(0, 0, 0));
		isReversePressed = false;
	}
	
	public void HandbrakeDown (GameObject pedal){
		pedal.SendMessage("Rotate", new Vector3(35, 0, 0));
		isHandBrakePressed = true;
	}
	
	public void HandbrakeUp (GameObject pedal){
		pedal.SendMessage("Rotate", new Vector3(0, 0, 0));
		isHandBrakePressed = false;
	}
	
	public void HandbrakeDown (){
		isHandBrakePressed = true;
	}
	
	public void HandbrakeUp (){
		isHandBrakePressed = false;
	}
	
	//Some checking methods for input
	public bool IsAcceleratorPressed (){
		// A positive or negative axis wins; otherwise the on-screen button state is reported.
		if(Input.GetAxis("Vertical") > 0)
			return true;
		else
			return isAcceleratorPressed;
	}
	
	public bool IsReversePressed (){
		if(Input.GetAxis("Vertical") < 0)
			return true;
		else
			return isReversePressed;
	}
	
	public bool IsHandBrakePressed (){
		if(Input.GetAxis("Jump") > 0)
			return true;
		else
			return isHandBrakePressed;
	}
	
	/// <summary>
	/// Clears the steering flags so that a press held during the switch does not keep steering
	/// under the new scheme.
	/// </summary>
	public void SwitchControls(int _controlNum){
		controlNum = _controlNum - 1;
		isSteerLeftPressed = false;
		isSteerRightPressed = false;
	}
	
	public void SwitchCamera (){
		if(PlayerPrefs.GetInt("Sfx", 0) == 0)
			buttonSound.Play();
		camManager.SendMessage("ChangeCamera");
	}
	
	public void SlowMotion(){
		// An exact comparison with 1 works because the shown code only ever assigns 1 or 0.1.
		if(Time.timeScale == 1){	
			Time.timeScale = 0.1f;
			Constants.isSlowMotion = true;
		} else {
			Time.timeScale = 1;
			Constants.isSlowMotion = false;
		}
	}
	
	public void Restart(){
		Constants.isGameOver = false;
		// Reloading the scene runs Start again, which also resets the time scale and slow motion.
		Application.LoadLevel(Application.loadedLevel);
	}
	
	public void SwitchGear(UnityEngine.UI.Image buttonImage){
		gearSound.Play();
		// Gear state is kept both here and on the car, and the button sprite shows D or R to
		// match.
		if(isReverseGear){
			isReverseGear = false;
			carControl.isReverseGear = false;
			buttonImage.sprite = gearDImage;
			
		} else {
			isReverseGear = true;
			carControl.isReverseGear = true;
			buttonImage.sprite = gearRImage;
		}
	}
	public void SetSteerValue(float sValue){
		steerValue = sValue;
	}
	void Update () {
		//Check to see if user has enabled slow motion
		if(Input.GetKeyDown("t")) {
			if(Time.timeScale == 1) {	
				Time.timeScale = 0.1f;
				Constants.isSlowMotion = true;
			} else {
				Time.timeScale = 1;
				Constants.isSlowMotion = false;
			}
		} else if(Input.GetKeyDown("c")){
			SwitchCamera();
		}
		
		//If in slow motion then do not check for any input
		if(Constants.isSlowMotion){
			return;
		}
		// At 20 per second, a full 0-to-1 ramp takes 0.05 s of game time; at 60 fps each frame
		// adds about 0.33, so the value reaches 1 on the third frame.
		float reponseTime = 20;
		//Accelerator and Reverse
		float steerButtonResponseTime = 0.055f;
		// Branch order matters. If reverse is held while motorInput is still positive, the decay
		// branch first brings it to 0, and only then does the reverse branch drive it negative.
		// The decay branches run only while the axis is idle, so keyboard input falls through to
		// the last branch, which copies the axis directly.
		if(isAcceleratorPressed) {
			motorInput += reponseTime * Time.deltaTime;
			motorInput = Mathf.Clamp(motorInput, -1, 1);
		} else if(!isAcceleratorPressed && motorInput > 0 && Input.GetAxis("Vertical") == 0) {
			motorInput -= reponseTime * Time.deltaTime;
			motorInput = Mathf.Clamp(motorInput, 0, 1);
		} else if(isReversePressed) {
			motorInput -= reponseTime * Time.deltaTime;
			motorInput = Mathf.Clamp(motorInput, -1, 1);
		} else if(!isReversePressed && motorInput < 0 && Input.GetAxis("Vertical") == 0) {
			motorInput += reponseTime * Time.deltaTime;
			motorInput = Mathf.Clamp(motorInput, -1, 0);
		} else {
			motorInput = Mathf.Clamp(Input.GetAxis ("Vertical"), -1, 1);
		}
		
		if(isHandBrakePressed) {
			handbrakeValue += reponseTime * Time.deltaTime;
			handbrakeValue = Mathf.Clamp(handbrakeValue, 0, 1);
		} else if(!isHandBrakePressed && handbrakeValue > 0 && Input.GetAxis("Jump") == 0) {
			handbrakeValue -= reponseTime * Time.deltaTime;
			handbrakeValue = Mathf.Clamp(handbrakeValue, 0, 1);
		} else {
			handbrakeValue = Mathf.Clamp (Input.GetAxis ("Jump"), 0, 1);
		}
		// Schemes 0 and 1 use steering buttons. A held button adds 0.055 per frame, not scaled by
		// deltaTime, so full lock takes 19 frames, and release recentres by 0.1 per frame.
		// Pressing the opposite side snaps past centre: at 0.6, pressing left clamps the value to
		// 0.
		if((controlNum == 0 || controlNum == 1)) {
			if(isSteerRightPressed) {
				steerValue = Mathf.Clamp(steerValue + steerButtonResponseTime, 0, 1);
			} else if(!isSteerRightPressed && steerValue > 0 && !isSteerLeftPressed && Input.GetAxis("Horizontal") == 0){
				steerValue = Mathf.Clamp(steerValue - 0.1f, 0, 1);
			} else if(isSteerLeftPressed) {
				steerValue = Mathf.Clamp(steerValue - steerButtonResponseTime, -1, 0);
			} else if(!isSteerLeftPressed && steerValue < 0 && !isSteerRightPressed && Input.GetAxis("Horizontal") == 0){
				steerValue = Mathf.Clamp(steerValue + 0.1f, -1, 0);
			} else {
				steerValue = Mathf.Clamp (Input.GetAxis ("Horizontal"), -1, 1);
			}
		} else if(controlNum == 2) {
			steerValue = Mathf.Clamp (Input.acceleration.x, -1, 1);
		} else if(controlNum == 3) {
			print(steerValue);
		}
		carControl.steerValue = steerValue;
		carControl.handbrakeValue = handbrakeValue;
		// The car's handbrake flag turns on only once the ramped value passes 0.1.
		if(handbrakeValue > 0.1f) {
			carControl.isHandBrakePressed = true;
		} else {
			carControl.isHandBrakePressed = false;
		}
		
		carControl.motorInput = motorInput;
		
		// The sign of motorInput alone sets the car's direction flags; exactly 0 clears both.
		if(motorInput > 0) {
			carControl.isAcceleratorPressed = true;
			carControl.isReversePressed = false;
		} else if(motorInput < 0) {
			carControl.isAcceleratorPressed = false;
			carControl.isReversePressed = true;
		} else {
			carControl.isAcceleratorPressed = false;
			carControl.isReversePressed = false;
		}
		
	}
}
