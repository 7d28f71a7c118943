/*
 * Runs an enemy gunman that turns toward the car and fires while a 20-unit raycast from
 * colliderObj hits it. Update sets isActive from the raycast and calls StartShooting. That starts
 * one Shoot loop, which toggles the "Fire" bool on both animators. While that bool is true,
 * GunSound repeats every 0.1 s, and each shot calls VehicleHealthScript.DecreaseHealth. With
 * alwaysFire the gunman is active from Start, never aims or raycasts, and deals no damage. Dead
 * stops the loops and drops the gun as a physics object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShootigScript : MonoBehaviour {

	public Animator gunAnimator;

	public AudioSource gunSound;
	public AudioClip gunSoundClip;

	public GameObject spot;

	public GameObject colliderObj;

	public bool alwaysFire;

	private bool isActive;
	private Animator animator;
	private Transform target;
	private bool isDead;
	private bool isShooting;
	private VehicleHealthScript vehicleHealthScript;

	// Use this for initialization
	void Start () {
		// The target is cached once, so a "Car"-tagged object must exist when this starts.
		target = GameObject.FindGameObjectWithTag ("Car").transform;
		animator = gameObject.GetComponent<Animator> ();
		if (alwaysFire) {
			isActive = true;
			StartShooting ();
		} else {
			// Looked up only outside alwaysFire mode, because only that mode deals damage.
			vehicleHealthScript = GameObject.Find ("VehicleHealthScript").GetComponent<VehicleHealthScript> ();
		}
	}

	public void StartShooting() {
		// The isShooting guard keeps at most one Shoot loop running; Shoot clears it when it ends.
		if (!isShooting) {
			isShooting = true;
			StartCoroutine (Shoot(0f));
		}
	}

	/// <summary>
	/// Self-rescheduling loop: every 1.5 to 2.5 seconds it toggles the Fire state while active. Once
	/// inactive it forces Fire off and ends, so a later sighting starts one new loop.
	/// </summary>
	private IEnumerator Shoot(float delay) {
		yield return new WaitForSeconds (delay);
		if (!isDead) {
			bool fire = false;
			if (isActive) {
				// Toggling makes an active gunman alternate bursts and pauses, each lasting a
				// random 1.5 to 2.5 s.
				fire = !animator.GetBool ("Fire");
			}
			gunAnimator.SetBool ("Fire", fire);
			animator.SetBool ("Fire", fire);
			float rotateDelay = Random.Range (1.5f, 2.5f);
			if (isActive) {
				StartCoroutine (Shoot (rotateDelay));
			} else {
				isShooting = false;
			}
			if (fire) {
				StartCoroutine (GunSound (0f));
			}
		}
	}

	/// <summary>
	/// Fires ten shots a second while "Fire" stays true. At 0.005 health per shot, one gunman
	/// empties a full bar in 200 shots, about 20 s of firing.
	/// </summary>
	private IEnumerator GunSound(float delay) {
		yield return new WaitForSeconds (delay);
		gunSound.PlayOneShot (gunSoundClip);
		bool fire = animator.GetBool ("Fire");
		if (fire && !isDead) {
			if (!alwaysFire) {
				vehicleHealthScript.DecreaseHealth ();
			}
			StartCoroutine(GunSound(0.1f));
		}
	}

	// Update is called once per frame
	void Update () {
		if (alwaysFire) {
			return;
		}
		if (!isDead) {
			transform.LookAt (target);
			// Zeroing the x angle keeps the body upright when the car is above or below it.
			transform.eulerAngles = new Vector3 (0f, transform.eulerAngles.y, transform.eulerAngles.z);
		}
		if (colliderObj) {
			RaycastHit hit;
			if (Physics.Raycast(colliderObj.transform.position, colliderObj.transform.forward, out hit, 20f)) {
				// Comparing the root's tag lets any child collider of the car count as a hit.
				if (hit.transform.root.tag.Equals("Car") && !isActive) {
					isActive = true;
					StartShooting();
				} else if (!hit.transform.root.tag.Equals("Car") && isActive) {
					isActive = false;
				}
			} else {
				// A miss deactivates the gunman; the next Shoot tick turns Fire off and ends the
				// loop.
				isActive = false;
			}
		}
	}

	public void Dead() {
		// Repeated calls do nothing, so the death setup runs only once.
		if (isDead) {
			return;
		}
		isDead = true;
		spot.SetActive (false);
		animator.SetBool ("Dead", true);
		animator.Play ("death");
		gunAnimator.enabled = false;
		// Unparenting, a solid collider and a non-kinematic Rigidbody let the gun fall on its own.
		gunAnimator.transform.SetParent (null);
		gunAnimator.gameObject.GetComponent<BoxCollider> ().enabled = true;
		gunAnimator.gameObject.GetComponent<BoxCollider> ().isTrigger = false;
		gunAnimator.gameObject.GetComponent<Rigidbody> ().isKinematic = false;
		colliderObj.GetComponent<BoxCollider> ().isTrigger = false;

		Destroy (gunAnimator.transform.Find ("MuzzleFlash").gameObject);
		// The 2 s delay before removal leaves time for the death animation.
		Destroy (gameObject, 2f);
	}

}
