/*
 * Serializable hinge settings: anchor and axis, optional angle limits with bounciness, and an
 * optional spring with target, force and damper.
 */
using System;
using UnityEngine;

[Serializable]
public class PartJoint
{
    public Vector3 hingeAnchor;

    public Vector3 hingeAxis = Vector3.right;

    public bool useLimits;

    public float minLimit = 0f;

    public float maxLimit = 0f;

    public float bounciness = 0f;

    public bool useSpring;

    public float springTargetPosition = 0f;

    public float springForce = 0f;

    public float springDamper = 0f;
}
