/*
 * Groups an object's and a camera's position and rotation vectors into one serializable record.
 */
using UnityEngine;

[System.Serializable]
public class TransformValues
{
    public Vector3 position, rotation, camPosition, camRotation;
}
