/*
 * Sets this renderer's backlight material each frame from driver input and the wheel's spin
 * direction, until LightBroke pins it to the broken material.
 */
using System;
using UnityEngine;

[Serializable]
public class CarLightsScript : MonoBehaviour
{
    public Material idleBacklightMaterial;

    public Material brakeBacklightMaterial;

    public Material reverseBacklightMaterial;

    public Material brokenBacklightMaterial;

    public WheelCollider wheelCollider;

    private InputManager inputManager;

    private bool isLightBroke;

    public virtual void Start()
    {
        // The input manager is looked up once by object name, and Update reads it every frame.
        if (GameObject.Find("InputManager"))
            inputManager = GameObject.Find("InputManager").GetComponent<InputManager>();
    }

    public virtual void Update()
    {
        // Nothing clears this flag, so a broken light keeps its broken material.
        if (isLightBroke) return;
        // Branch order decides the material: accelerator with rpm -30 gives brake, reverse with
        // rpm 120 gives brake, and reverse with rpm -50 gives reverse. At rpm exactly 0 these four
        // branches are skipped, leaving the handbrake or idle case.
        if (inputManager.IsAcceleratorPressed() && (wheelCollider.rpm < 0))
            GetComponent<Renderer>().material = brakeBacklightMaterial;
        else if (inputManager.IsAcceleratorPressed() && (wheelCollider.rpm > 0))
            GetComponent<Renderer>().material = idleBacklightMaterial;
        else if (inputManager.IsReversePressed() && (wheelCollider.rpm > 0))
            GetComponent<Renderer>().material = brakeBacklightMaterial;
        else if (inputManager.IsReversePressed() && (wheelCollider.rpm < 0))
            GetComponent<Renderer>().material = reverseBacklightMaterial;
        else if (inputManager.IsHandBrakePressed())
            GetComponent<Renderer>().material = brakeBacklightMaterial;
        else
            GetComponent<Renderer>().material = idleBacklightMaterial;
    }

    public virtual void LightBroke()
    {
        isLightBroke = true;
        GetComponent<Renderer>().material = brokenBacklightMaterial;
    }
}
