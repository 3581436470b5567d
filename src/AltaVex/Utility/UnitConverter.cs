/*
 * Converts between stud units and Unity world units by scaling each axis by a fixed cell size.
 */
using UnityEngine;

namespace AltaVex.Utility
{
    public static class UnitConverter
    {
        public static Vector3 CellSize = new Vector3(1.6f, 1.92f, 1.6f);
        public static Vector3Int VoxelsPerCell = new Vector3Int(3, 4, 3);

        public static Vector3 StudsToUnity(Vector3 studsValue)
        {
            // Each axis is scaled separately; (1,1,1) studs become (1.6,1.92,1.6) Unity units.
            return new Vector3(studsValue.x * CellSize.x, studsValue.y * CellSize.y, studsValue.z * CellSize.z);
        }

        public static Vector3 UnityToStuds(Vector3 unityValue)
        {
            // Exact inverse of StudsToUnity, dividing by the same cell size.
            return new Vector3(unityValue.x / CellSize.x, unityValue.y / CellSize.y, unityValue.z / CellSize.z);
        }
    }
}
