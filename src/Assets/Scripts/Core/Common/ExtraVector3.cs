/*
 * Adds a Vector3 extension that returns a copy with each component made non-negative.
 */
using UnityEngine;

public static class ExtraVector3
{
    public static Vector3 GetAbs(this Vector3 vector3)
    {
        return new Vector3(vector3.x < 0 ? -vector3.x : vector3.x,
            vector3.y < 0 ? -vector3.y : vector3.y,
            vector3.z < 0 ? -vector3.z : vector3.z);
    }
}
