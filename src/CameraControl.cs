/*
 * Keeps the camera behaviour scripts on this object in a list and cycles through them, enabling
 * one at a time. Start must run before SwitchCamera, since it builds the list and trims the count.
 */
using System;
using UnityEngine;

[Serializable]
public class CameraControl : MonoBehaviour
{
    public int numOfCamerasScripts;

    private MonoBehaviour[] cameraScriptArray;

    private int currentCameraNum;

    public virtual void Start()
    {
        // The inspector count only sizes the array; it must be at least the number of scripts
        // gathered below, or an assignment throws IndexOutOfRangeException.
        cameraScriptArray = new MonoBehaviour[numOfCamerasScripts];
        int i = 0;
        // The fill order sets the cycle order: smooth follow, each CamFixTo, the two look-at
        // scripts, then each DungeonCamera.
        cameraScriptArray[i] = (MonoBehaviour)transform.GetComponent("CamSmoothFollowScript");
        i++;
        Component[] scripts = transform.GetComponents(typeof(CamFixTo));
        for (int j = 0; j < scripts.Length; j++)
        {
            cameraScriptArray[i] = (CamFixTo)scripts[j];
            i++;
        }
        cameraScriptArray[i] = (MonoBehaviour)transform.GetComponent("CamSmoothLookAt");
        i++;
        cameraScriptArray[i] = (MonoBehaviour)transform.GetComponent("CamSmoothLookAtFromPos");
        i++;
        scripts = transform.GetComponents(typeof(DungeonCamera));
        for (int j = 0; j < scripts.Length; j++)
        {
            cameraScriptArray[i] = (DungeonCamera)scripts[j];
            i++;
        }
        // Switching cycles only through the slots filled, however large the array.
        numOfCamerasScripts = i;
    }

    public virtual void SwitchCamera()
    {
        cameraScriptArray[currentCameraNum].enabled = false;
        // Wraps around: with five filled slots, index 4 goes back to 0.
        if (currentCameraNum < (numOfCamerasScripts - 1))
            currentCameraNum++;
        else
            currentCameraNum = 0;
        // Every switch resets the field of view to 60 before the next script is enabled.
        transform.GetComponent<Camera>().fieldOfView = 60;
        cameraScriptArray[currentCameraNum].enabled = true;
    }
}
