/*
 * Lowers health on hard collisions and, once it reaches zero, ends the game and replaces the car
 * with a wreck. Each contact point above collisionIgnoreHeight in local space subtracts the speed
 * in km/h divided by 100. At zero or below it sets the shared Constants.isGameOver flag, shows
 * fire, switches to the destroyed-car camera after 2 seconds, and spawns destroyedCar after 5
 * seconds.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class CarDamageScript : MonoBehaviour
{
    private float minForceToBreak;
    public GameObject fireParticles;
    public GameObject destroyedCar;
    public float health = 100f;
    public float collisionIgnoreHeight;
    private Transform myTransform;

    private GameObject carDestroyedCamera;

    public virtual void Awake()
    {
        // The camera is found before it is deactivated, because GameObject.Find does not return
        // inactive objects.
        carDestroyedCamera = GameObject.Find("CarDestroyedCamera");
        carDestroyedCamera.SetActive(false);
        myTransform = transform;
    }

    public virtual void Start()
    {
    }

    public virtual void OnCollisionEnter(Collision collision)
    {
        if (Constants.isGameOver)
        {
            return;
        }
        foreach (ContactPoint contact in collision.contacts)
        {
            // Contacts at or below this local height are skipped and cost no health.
            if (myTransform.InverseTransformPoint(contact.point).y <= collisionIgnoreHeight) continue;

            // m/s times 3.6 gives km/h, then divided by 100: 20 m/s becomes 72 km/h and 0.72
            // damage, subtracted once per qualifying contact.
            float collisionForce = (transform.root.GetComponent<Rigidbody>().velocity.magnitude * 3.6f) / 100;
            health -= Mathf.Abs(collisionForce);

            if (!(health > 0))
            {
                Constants.isGameOver = true;
                fireParticles.SetActive(true);
                StartCoroutine(ActivateTheCamera(2f));
                StartCoroutine(BlastTheCar(5f));
                gameObject.SendMessage("GameOver", collision);
                // Further contacts are not processed after game over, and later collisions return
                // early through the flag check.
                break;
            }
        }
    }

    public virtual IEnumerator ActivateTheCamera(float delay)
    {
        yield return new WaitForSeconds(delay);
        Constants.isGameOver = true;
        // The new camera starts from the main camera's pose, so the view does not jump.
        carDestroyedCamera.transform.position = Camera.main.transform.position;
        carDestroyedCamera.transform.eulerAngles = Camera.main.transform.eulerAngles;
        carDestroyedCamera.SetActive(true);
        carDestroyedCamera.SendMessage("Move");
    }

    public virtual IEnumerator BlastTheCar(float delay)
    {
        yield return new WaitForSeconds(delay);
        // Unparenting keeps the camera active when this object is deactivated below, should it
        // have been a child.
        carDestroyedCamera.transform.parent = null;
        carDestroyedCamera.SendMessage("ShakeCamera");
        Instantiate(destroyedCar, transform.position, transform.rotation);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Logs how much the rigidbody's velocity changed across three frames.
    /// </summary>
    public virtual IEnumerator OnImpulse()
    {
        Vector3 initialVelocity = transform.GetComponent<Rigidbody>().velocity;
        yield return null;
        yield return null;
        yield return null;
        Vector3 newVelocity = transform.GetComponent<Rigidbody>().velocity;

        Vector3 result = initialVelocity - newVelocity;

        Debug.Log("Impulse taken: " + result.magnitude);
    }
}
