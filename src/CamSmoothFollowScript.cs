using UnityEngine;

/// <summary>
/// Chase camera that swings behind the direction the car travels, not the way it faces. LateUpdate
/// does nothing until EnableCamera(true) is called.
/// </summary>
public class CamSmoothFollowScript : MonoBehaviour
{
    public Transform target;
    public float distance = 10.0f;
    public float height = 5.0f;
    public float viewHeightRatio = 0.5f;

    [Space(5)]
    public float heightDamping = 2.0f;
    public float rotationDamping = 3.0f;

    [Space(5)]
    public bool  followVelocity = true;
    public float velocityDamping = 5.0f;

    Vector3 m_smoothLastPos = Vector3.zero;
    Vector3 m_smoothVelocity = Vector3.zero;
    float m_smoothTargetAngle = 0;
    
    //	To enable camera we set isEnable variable true
    private bool isEnable = false;

    private Transform m_transform;

    void Start()
    {
        
        target = GameObject.FindGameObjectWithTag("Car").transform.Find("COM");
    }

    /// <summary>
    /// Cached here so that DoSmoothFollow, which runs later, has it. The follow restarts from where
    /// the car stands, so a move made while disabled does not count as speed.
    /// </summary>
    void OnEnable()
    {
        // Cache quickly accessible components
        m_transform = GetComponent<Transform>();
        ResetSmoothFollow();
    }

   

    public void EnableCamera(bool flag)
    {
        isEnable = flag;
        // Starts from where the car stands now, not from the world origin.
        if (flag)
            ResetSmoothFollow();
    }

	void LateUpdate()
    {
        if (isEnable)
            DoSmoothFollow();
    }

    void ResetSmoothFollow()
    {
        if (target == null)
            return;

        m_smoothLastPos = target.position;
        m_smoothVelocity = target.forward * 2;
        m_smoothTargetAngle = target.eulerAngles.y;
    }

    void DoSmoothFollow()
    {
        if (target == null)
            return;

        Vector3 velocity = (target.position - m_smoothLastPos) / Time.deltaTime;
        m_smoothLastPos = target.position;

        // Only horizontal motion steers the heading, so climbs and drops do not tilt it.
        velocity.y = 0; 

        // Below 1 unit per second the old heading is kept, so jitter of a stopped car does not
        // spin the view.
        if (velocity.magnitude > 1.0f)
        {
            m_smoothVelocity = Vector3.Lerp(m_smoothVelocity, velocity, velocityDamping * Time.deltaTime);
            m_smoothTargetAngle = Mathf.Atan2(m_smoothVelocity.x, m_smoothVelocity.z) * Mathf.Rad2Deg;
        }

        if (!followVelocity)
            m_smoothTargetAngle = target.eulerAngles.y;

        float targetHeight = target.position.y + height;
        float angle  = m_transform.eulerAngles.y;
        float currentHeight = m_transform.position.y;

        // The damping times deltaTime is the fraction closed per frame. For example, 3 × 0.02
        // covers 6% of the gap at 50 fps.
        angle = Mathf.LerpAngle(angle, m_smoothTargetAngle, rotationDamping * Time.deltaTime);
        currentHeight = Mathf.Lerp(currentHeight, targetHeight, heightDamping * Time.deltaTime);

        Quaternion rot = Quaternion.Euler(0, angle, 0);
        m_transform.position = target.position;
        // Sets the camera distance units behind along the heading, then replaces only the height
        // with the damped value.
        m_transform.position -= rot * Vector3.forward * distance;
        Vector3 position = m_transform.position;
        position.y = currentHeight;
        m_transform.position = position;

        // Aims above the target by height × viewHeightRatio, which is 5 × 0.5 = 2.5 units by
        // default.
        m_transform.LookAt(target.position + Vector3.up * this.height * viewHeightRatio);
    }
}
