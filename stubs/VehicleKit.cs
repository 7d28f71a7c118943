// Replacement for the vehicle kits (outside libraries: EVP vehicle input, CarControl, WheelAlignment); plain components, no physics.
using UnityEngine;

namespace EVP
{
	public class VehicleStandardInput : MonoBehaviour
	{
		public float steerValue;
		public float handbrakeValue;
		public float motorInput;
	}
}

public class CarControl : MonoBehaviour
{
	public bool reverseWithGear;
	public bool isReverseGear;
	public bool isHandBrakePressed;
	public bool isAcceleratorPressed;
	public bool isReversePressed;
	public float steerValue;
	public float handbrakeValue;
	public float motorInput;
}

public class WheelAlignment : MonoBehaviour
{
}
