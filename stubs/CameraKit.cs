// Replacement for the camera kit (outside library): CamFixTo and CamSmoothLookAtFromPos as plain switchable components.
using UnityEngine;

public class CamFixTo : MonoBehaviour
{
}

public class CamSmoothLookAtFromPos : MonoBehaviour
{
}
