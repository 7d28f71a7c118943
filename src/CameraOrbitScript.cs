/*
 * Orbits the camera around the car's COM child using touch drags. Each enabled frame, touches
 * inside the margin add to the yaw x and the pitch y, and the pitch is clamped. The camera is then
 * placed distance units back from the target along that rotation.
 */
using UnityEngine;

public class CameraOrbitScript : MonoBehaviour
{

    public float xspeed = 0.0f;
    public float yspeed = 0.0f;
    Touch touch;
    public Transform target;
    public float distance = 10.0f;

    private float x = 35.0f;
    private float y = 25.0f;

    public float yMin = 10f;
    public float yMax = 80f;


    private Rect margin;
    bool isEnabled = true;

    void Start()
    {
        
        target = GameObject.FindGameObjectWithTag("Car").transform.Find("COM");
    }

    public void EnableOrbitCam(bool flag)
    {
        isEnabled = flag;
    }

    void Update()
    {
        if (!isEnabled)
            return;
		
        // Touch positions count from the bottom-left, so this rect starts at 20% of screen height
        // and reaches upward, which skips drags in the bottom fifth.
        margin = new Rect(Screen.width * 0.0f, Screen.height * 0.2f, Screen.width, Screen.height * 1.0f);

        for (int i = 0; i < Input.touchCount; i++)
        {
            touch = Input.GetTouch(i);
            if (margin.Contains(touch.position))
            {
                x += touch.deltaPosition.x * xspeed * 0.020f;
                y -= touch.deltaPosition.y * yspeed * 0.020f;

                y = ClampAngle(y, yMin, yMax);
            }
        }

        Quaternion rotation = Quaternion.Euler(y, x, 0);
        Vector3 position = (rotation * new Vector3(0.0f, 0.0f, -distance) + target.position);

        transform.rotation = rotation;
        transform.position = position;
    }

    /// <summary>
    /// Wraps by one turn only past ±360, then clamps; with the defaults, 365 becomes 5 and is then
    /// raised to 10.
    /// </summary>
    static float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360)
            angle += 360;
        if (angle > 360)
            angle -= 360;
        return Mathf.Clamp(angle, min, max);
    }
}
