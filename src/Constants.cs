/*
 * Shared static skid thresholds and game-state flags that other code reads directly;
 * minAccelSkidValue and both flags start at 0 and false.
 */
using System;

[Serializable]
public class Constants
{
    [NonSerialized]
    public static float minAccelSkidValue;

    [NonSerialized]
    public static float maxAccelSkidValue = 5;

    [NonSerialized]
    public static float minBrakeSkidValue = 30;

    [NonSerialized]
    public static float maxBrakeSkidValue = 30;

    [NonSerialized]
    public static bool isGameOver;

    [NonSerialized]
    public static bool isSlowMotion;
}
