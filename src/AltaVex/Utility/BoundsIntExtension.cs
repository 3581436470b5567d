/*
 * Box tests and construction for integer bounds, which treat max as exclusive like BoundsInt
 * itself.
 */
using UnityEngine;

namespace AltaVex.Utility
{
    public static class BoundsIntExtension
    {
        /// <summary>
        /// The comparisons are strict, so boxes that only share a face do not intersect: x spans
        /// [0,2) and [2,4) fail because 2 &gt; 2 is false.
        /// </summary>
        public static bool Intersects(this BoundsInt a, BoundsInt b)
        {
            return a.xMin < b.xMax && a.xMax > b.xMin &&
                a.yMin < b.yMax && a.yMax > b.yMin &&
                a.zMin < b.zMax && a.zMax > b.zMin;
        }

        /// <summary>
        /// Inclusive on both ends, so equal bounds contain each other.
        /// </summary>
        public static bool Contains(this BoundsInt a, BoundsInt b)
        {
            return a.xMin <= b.xMin && b.xMax <= a.xMax &&
                a.yMin <= b.yMin && b.yMax <= a.yMax &&
                a.zMin <= b.zMin && b.zMax <= a.zMax;
        }

        /// <summary>
        /// Builds the box spanned by two corners in any order; (3,0,1) and (1,2,0) give min (1,0,0)
        /// and max (3,2,1).
        /// </summary>
        public static BoundsInt Bounds(Vector3Int a, Vector3Int b)
        {
            return new BoundsInt()
            {
                min = Vector3Int.Min(a, b),
                max = Vector3Int.Max(a, b),
            };
        }
    }
}
