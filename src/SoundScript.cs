/*
 * Drives two engine AudioSources from the mean rpm of the rear wheels: onSound while the
 * accelerator is held and offSound while it is released. Each InputValues call sets both pitches
 * and fades their volumes. ChangeGear drops the pitch by 0.2 and blocks InputValues for 0.1 s,
 * until GearChanged clears isChangingGear.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundScript : MonoBehaviour {

	public AudioSource onSound;
	public AudioSource offSound;

	public WheelCollider rearLeft;
	public WheelCollider rearRight;

	bool pressed;
	bool isChangingGear;
	float gearValue = 0;
	float MaxEngineRPM = 6000;
	float pitchOffset = 0.8f;

	// Use this for initialization
	void Start () {
		if (PlayerPrefs.GetInt ("Sfx", 0) == 1) {
			transform.Find ("Sounds").gameObject.SetActive (false);
			transform.Find ("Skid Sound AudioSource").gameObject.SetActive (false);
		}
	}

	public void EnableSounds() {
		if (PlayerPrefs.GetInt ("Sfx", 0) == 0) {
			transform.Find ("Sounds").gameObject.SetActive (true);
		}
	}

	public void InputValues(float inputValue, bool isAccPressed) {
		if (isChangingGear) {
			return;
		}

		// Take avg of both rear wheels
		float wheelsRpm = (rearLeft.rpm + rearRight.rpm) / 2;
		// At a mean of 600 rpm, the pitch is 600/6000×5+0.8 = 1.3. offSound's offset is lowered by
		// 0.25, giving 1.05.
		float rpm = (wheelsRpm / MaxEngineRPM) * 5f + pitchOffset;
		onSound.pitch = Mathf.Clamp (rpm, 0.6f, 1.4f);
		rpm = (wheelsRpm / MaxEngineRPM) * 5f + (pitchOffset - (0.8f / 3.2f));
		offSound.pitch = Mathf.Clamp (rpm, 0.35f, 1.4f);

		if (pitchOffset < 0.8f) {
			// After a gear change lowers the offset by 0.2, it climbs back to 0.8 at 0.1 per
			// second, which takes about 2 s.
			pitchOffset += 0.1f * Time.deltaTime;
			pitchOffset = Mathf.Clamp (pitchOffset, 0f, 0.8f);
		}

		if ((!pressed && isAccPressed)) {
			pressed = true;
			// At the moment of pressing, the volume starts from how far the pitch is from 0.8; for
			// example, pitch 1.3 gives 0.5.
			onSound.volume = Mathf.Clamp (Mathf.Abs(onSound.pitch - 0.8f), 0.06f, 0.6f);
		} else if (pressed && !isAccPressed) {
			pressed = false;
		}

		if (pressed) {
			offSound.volume = 0f;
			float value = onSound.volume + 1f * Time.deltaTime;
			// The 0.3 to 0.6 clamp means onSound is at least 0.3 on the first held frame, then
			// rises by 1 per second.
			onSound.volume = Mathf.Clamp (value, 0.3f, 0.6f);
		} else {
			offSound.volume = 0.25f;
			float value = onSound.volume - 0.1f * Time.deltaTime;
			// Released, onSound settles into a quiet 0.06 to 0.08 band while offSound plays at
			// 0.25.
			onSound.volume = Mathf.Clamp (value, 0.06f, 0.08f);
		}
	}

	public void ChangeGear() {

		if (isChangingGear) {
			return;
		}
		isChangingGear = true;
		offSound.volume = 0.4f;
		onSound.volume = 0f;
		onSound.pitch = onSound.pitch - 0.2f;
		pitchOffset = pitchOffset - 0.2f;
		StartCoroutine (GearChanged(0.1f));
	}

	private IEnumerator GearChanged(float delay) {
		yield return new WaitForSeconds (delay);
		offSound.volume = 0f;
		offSound.pitch = 1.2f;
		onSound.volume = onSound.volume - 0.1f;
		gearValue = 1.8f;
		isChangingGear = false;
	}
}
