/*
 * Declares a four-value colour enumeration and one static best-time value.
 */
using UnityEngine;

public enum EnumColorType
{
    Red,
    Grean,
    Blue,
    Null,
}

public static class SettengClass
{
    public static float BestTime;
}
