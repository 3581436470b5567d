/*
 * Per-component checks and adjustments for Vector3Int, such as the negative-size test LogicGrid
 * applies before resizing.
 */
using UnityEngine;

namespace AltaVex.Utility
{
    public static class Vector3IntExtensions
    {
        public static Vector3Int ZeroNegativeComponents(this Vector3Int value)
        {
            // Each negative component becomes 0 and the rest are kept; (-2,3,-1) becomes (0,3,0).
            int x = value.x >= 0 ? value.x : 0;
            int y = value.y >= 0 ? value.y : 0;
            int z = value.z >= 0 ? value.z : 0;
            return new Vector3Int(x, y, z);
        }

        public static bool HasNegativeComponent(this Vector3Int value)
        {
            return value.x < 0 || value.y < 0 || value.z < 0;
        }

        public static bool HasZeroComponent(this Vector3Int value)
        {
            // True when any axis is exactly 0, that is, when a size spans no cells.
            return value.x == 0 || value.y == 0 || value.z == 0;
        }
    }
}
