/*
 * Per-component helpers for Vector3: division, a negative-component test and a box clamp.
 */
using UnityEngine;

namespace AltaVex.Utility
{
    public static class Vector3Extension
    {
        public static Vector3 ScaleDivision(this Vector3 a, Vector3 b)
        {
            // Division is per component; a zero component in b yields infinity or NaN under float
            // rules.
            return new Vector3(a.x / b.x, a.y / b.y, a.z / b.z);
        }

        public static bool HasNegativeComponent(this Vector3 value)
        {
            return value.x < 0 || value.y < 0 || value.z < 0;
        }

        public static Vector3 Clamp(this Vector3 value, Vector3 min, Vector3 max)
        {
            // Values already inside the box are returned untouched; otherwise each axis is
            // clamped, so (5,-1,2) within (0,0,0) to (3,3,3) becomes (3,0,2).
            if (value.x < min.x || value.y < min.y || value.z < min.z || value.x > max.x || value.y > max.y || value.z > max.z)
            {
                value.x = Mathf.Clamp(value.x, min.x, max.x);
                value.y = Mathf.Clamp(value.y, min.y, max.y);
                value.z = Mathf.Clamp(value.z, min.z, max.z);
            }

            return value;
        }
    }
}
