/*
 * Turns on-screen button presses and legacy Input axes into smoothed motor, handbrake and steering
 * values, and pushes them into the VehicleStandardInput on the object tagged "Car" every
 * FixedUpdate. UI handlers come in Down/Up pairs that set boolean flags, and the pedal variants
 * also send "Rotate" to the pressed pedal object. Awake must run before any handler or
 * FixedUpdate, since it finds the vehicle, the camera object and the button sound. The gear state
 * changes what the accelerator does: in reverse gear it raises the reverse flag instead of the
 * forward one.
 */
using UnityEngine;
using UnityEngine.UI;

namespace EVP 
{
	public class InputManager : MonoBehaviour {

		float motorInput;
		float forwardValue;
		float reverseValue;
		float steerValue;
		float handbrakeValue;

		private CameraControl cameraController;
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

		private VehicleStandardInput vehicleControl = null;
		private GameObject camManager;
		private AudioSource buttonSound;
	    bool isTimerStarted = false;

		void Awake()
		{
			// "Controls" is stored 1-based with a default of 1, so the default gives controlNum 0,
			// the button scheme.
			controlNum = PlayerPrefs.GetInt("Controls",1)-1;
			// Time.timeScale is global and survives a level reload, so a Restart after SlowMotion
			// would otherwise keep running at 0.1.
			Time.timeScale = 1;
			camManager = GameObject.Find("Main Camera");
			buttonSound = GameObject.Find("ButtonSound").GetComponent<AudioSource>();
			vehicleControl = GameObject.FindGameObjectWithTag ("Car").GetComponent<VehicleStandardInput> ();
		}

		public void SteerLeftDown (){
			isSteerLeftPressed = true;
		}

		public void SteerLeftUp (){
			isSteerLeftPressed = false;
		}

		public void SteerRightDown(){
			isSteerRightPressed = true;
		}


		public void SteerRightUp(){
			isSteerRightPressed = false;
		}

		public void AcceleratorDown(GameObject pedal)
		{
			pedal.SendMessage("Rotate", new Vector3(35, 0, 0));
			
			if (!isReverseGear)
			{
			    /* START THE RACE TIMER HERE WHEN FIRST ACCELERATED*/
			    if (!isTimerStarted) {
			        // The flag is set even when no "Time" object exists, so the timer start is
			        // attempted only on the first forward press.
			        isTimerStarted = true;
			        if (GameObject.Find("Time"))
			        {
			            GameObject.Find("Time").SendMessage("StartTimer");
			        }
			    }
                isAcceleratorPressed = true;
				isReversePressed = false;
			}
			else
	        {
		            isAcceleratorPressed = false;
			        isReversePressed = true;
	        }
		}

		public void AcceleratorUp(GameObject pedal)
		{
			pedal.SendMessage("Rotate", new Vector3(0, 0, 0));
			// Only reverse gear clears the reverse flag here, because only then did
			// AcceleratorDown set it.
			if (isReverseGear)
			{
                isReversePressed = false;
			}
            isAcceleratorPressed = false;
		}


		public void ReverseDown(GameObject pedal)
		{
			pedal.SendMessage("Rotate", new Vector3(35, 0, 0));
			isReversePressed = true;
		}
		public void ReverseUp(GameObject pedal)
		{
			pedal.SendMessage("Rotate", new Vector3(0, 0, 0));
			isReversePressed = false;
		}

		public void HandbrakeDown(GameObject pedal)
		{
			pedal.SendMessage("Rotate", new Vector3(35, 0, 0));
			isHandBrakePressed = true;
		}
		
		public void HandbrakeUp(GameObject pedal){
			pedal.SendMessage("Rotate", new Vector3(0, 0, 0));
			isHandBrakePressed = false;
		}

		public void HandbrakeDown()
		{
			isHandBrakePressed = true;
		}

		public void HandbrakeUp()
		{
			isHandBrakePressed = false;
		}

		/// <summary>
		/// The keyboard axis wins when positive; otherwise the on-screen button flag decides.
		/// </summary>
		public bool IsAcceleratorPressed(){
			if (Input.GetAxis ("Vertical") > 0) {
				return true;
			}
			return isAcceleratorPressed;
		}
		
		public bool IsReversePressed(){
            if (Input.GetAxis("Vertical") < 0)
            {
                return true;
            }
			return isReversePressed;
		}

		public bool IsHandBrakePressed(){
			if (Input.GetAxis ("Jump") > 0) {
				return true;
			}
			return isHandBrakePressed;
		}

		public void SwitchControls (int _controlNum){
			// This uses the same 1-based convention as Awake, and it clears both steer flags so a
			// button held under the old scheme doesn't keep steering.
			controlNum = _controlNum - 1;
			isSteerLeftPressed = false;
			isSteerRightPressed = false;
		}

		public void SwitchCamera(){
			// The click plays only while "Sfx" is 0, which is also its default.
			if(PlayerPrefs.GetInt ("Sfx", 0)   == 0 )
				buttonSound.Play ();
			camManager.SendMessage ("ChangeCamera");
		}
		

		public void SlowMotion(){
			// Any scale other than exactly 1 is reset to 1, so this toggles between 1 and 0.1.
			if (Time.timeScale == 1) {
				Time.timeScale = 0.1f;
			} else {
				Time.timeScale = 1;
			}
		}

		public void Restart(){
			Application.LoadLevel(Application.loadedLevel);
		}
		
		public void SwitchGear(Image buttonImage)
		{
			gearSound.Play();
			if (isReverseGear)
			{
				isReverseGear = false;
				buttonImage.sprite = gearDImage;
			}
			else
			{
				isReverseGear = true;
				buttonImage.sprite = gearRImage;
			}
		}

		/// <summary>
		/// In mode 3, FixedUpdate does not recompute steerValue, so this value passes straight to
		/// the vehicle; in modes 0 to 2 it is overwritten on the next step.
		/// </summary>
		public void SetSteerValue (float sValue)
		{
			steerValue = sValue;	
		}

		void FixedUpdate()
		{
			if (Input.GetKeyDown ("t")) {
				if (Time.timeScale == 1) {
					Time.timeScale = 0.1f;
				} else {
					Time.timeScale = 1;
				}
			} else if (Input.GetKeyDown("c")) {
				SwitchCamera();
			}

		    float accelSpeed = 20;
		    float steerSpeed = .055f;
            // Branch order matters. At a 0.02 s step, each step moves by 0.4, so holding the
            // button gives 0.4, then 0.8, then 1 after clamping.
            if (isAcceleratorPressed)
			{
				motorInput += accelSpeed*Time.deltaTime;
				motorInput = Mathf.Clamp(motorInput, -1, 1);
			}
			else if (!isAcceleratorPressed && motorInput > 0 && Input.GetAxis("Vertical") == 0)
			{
				// With the button released and no keyboard input, the value eases back, and the
				// lower clamp of 0 stops it at zero instead of going negative.
				motorInput -= accelSpeed*Time.deltaTime;
				motorInput = Mathf.Clamp(motorInput, 0, 1);
			}
			else if (isReversePressed){
				motorInput -= accelSpeed*Time.deltaTime;
				motorInput = Mathf.Clamp(motorInput, -1, 1);
			}
			else if (!isReversePressed && motorInput < 0 && Input.GetAxis("Vertical") == 0)
			{
				motorInput += accelSpeed*Time.deltaTime;
				motorInput = Mathf.Clamp(motorInput, -1, 0);
			}
			else
			{
				// Keyboard-only driving uses the raw axis without the ramp.
				motorInput = Mathf.Clamp(Input.GetAxis("Vertical"),-1,1);
			}

			if (isHandBrakePressed){
				handbrakeValue += accelSpeed*Time.deltaTime;
				handbrakeValue = Mathf.Clamp(handbrakeValue, 0, 1);
			}
			else if (!isHandBrakePressed && handbrakeValue > 0 && Input.GetAxis("Jump") == 0)
			{
				handbrakeValue -= accelSpeed*Time.deltaTime;
				handbrakeValue = Mathf.Clamp(handbrakeValue, 0, 1);
			}
			else
			{
				handbrakeValue = Mathf.Clamp(Input.GetAxis("Jump"),0,1);
			}

			if (controlNum == 0 || controlNum == 1) { // Button || Tilt
				if (isSteerRightPressed) {
					// Each step adds 0.055, so full lock takes about 19 steps. Pressing right
					// while steerValue is -0.5 gives -0.445, which the clamp snaps to 0.
					steerValue = Mathf.Clamp (steerValue + steerSpeed, 0, 1);
				} else if (!isSteerRightPressed && steerValue > 0 && !isSteerLeftPressed && Input.GetAxis ("Horizontal") == 0) {
					// After release, steering recentres at 0.1 per step.
					steerValue = Mathf.Clamp (steerValue - 0.1f, 0, 1);
				} else if (isSteerLeftPressed) {
					steerValue = Mathf.Clamp (steerValue - steerSpeed, -1, 0);
				} else if (!isSteerLeftPressed && steerValue < 0 && !isSteerRightPressed && Input.GetAxis ("Horizontal") == 0) {
					steerValue = Mathf.Clamp (steerValue + 0.1f, -1, 0);
				} else {
					steerValue = Mathf.Clamp (Input.GetAxis ("Horizontal"), -1, 1);
				}
			} else if (controlNum == 2) { // Gyroscope
				// Device tilt along x steers directly, with no easing.
				steerValue = Mathf.Clamp(Input.acceleration.x, -1, 1);
			} else if (controlNum == 3) { // Steering Wheel
				print (steerValue);
			}
			// These three fields are overwritten every fixed step, so any value set elsewhere
			// lasts only until the next step.
			vehicleControl.steerValue = steerValue;
			vehicleControl.handbrakeValue = handbrakeValue;
			vehicleControl.motorInput = motorInput;
		}

	}
}
