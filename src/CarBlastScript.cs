/*
 * Launches the car upward with a randomly sized spin, then after 0.1 seconds detaches every child
 * of "Wheels" and pushes each one sideways as a free physics body. The parameterless BlastCar
 * starts the coroutine with no delay; callers wanting a delay start BlastCar(float) themselves.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class CarBlastScript : MonoBehaviour
{
    public float force = 50;
    public float minRelativeTorqueForce = 10000f;
    public float maxRelativeTorqueForce = 50000f;

    public virtual void Awake()
    {
    }

    public virtual void Start()
    {
    }

    public virtual void BlastCar()
    {
        StartCoroutine(BlastCar(0f));
    }

    public virtual IEnumerator BlastCar(float delay)
    {
        yield return new WaitForSeconds(delay);

        Vector3 forcePos = new Vector3(0f, 5f, 0f);

        GetComponent<Rigidbody>().AddForce(forcePos * force);
        GetComponent<Rigidbody>().mass = 25000f;

        // The torque axis takes random X and Z components in [-1, 1] and a random magnitude
        // between the min and max fields, e.g. (0.5, 0, -1) * 20000 gives (10000, 0, -20000).
        Vector3 relativeTorque = new Vector3(UnityEngine.Random.Range(-1f, 1f), 0f, UnityEngine.Random.Range(-1f, 1f));
        float relativeTorqueForce = UnityEngine.Random.Range(minRelativeTorqueForce, maxRelativeTorqueForce);
        GetComponent<Rigidbody>().AddRelativeTorque(relativeTorque * relativeTorqueForce);

        yield return new WaitForSeconds(0.1f);

        var wheels = transform.Find("Wheels");

        // The loop ends only because each pass sets wheel.parent to null, removing child 0 from
        // "Wheels".
        while (wheels.childCount > 0)
        {
            Transform wheel = wheels.GetChild(0);
            MeshCollider meshCollider = wheel.gameObject.AddComponent<MeshCollider>();
            meshCollider.convex = true;
            Destroy(wheel.GetComponent<WheelAlignment>());
            wheel.parent = null;
            wheel.gameObject.AddComponent(typeof(Rigidbody));
            wheel.GetComponent<Rigidbody>().mass = 200f;

            // Wheels whose name contains "R" go along their local right and the rest to the left,
            // at half the blast force (25 with the default 50).
            forcePos = (-1 * wheel.transform.right);
            if (wheel.name.Contains("R"))
            {
                forcePos = wheel.transform.right;
            }
            wheel.GetComponent<Rigidbody>().AddForce(forcePos * (force / 2));
        }

        yield return new WaitForSeconds(1.85f);
    }
}
