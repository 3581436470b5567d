/*
 * Maps a world hit point to a grid cell by flooring each coordinate, ignoring normal, part size
 * and grid size; for example (2.7, 0.2, -0.5) becomes (2, 0, -1).
 */
using UnityEngine;

namespace AltaVex
{
    public class SimplePositionCalculator : IPositionCalculator
    {
        public Vector3Int CalculatePosition(Vector3 position, Vector3 normal, Vector3Int partSize, Vector3Int gridSize)
        {
            return Vector3Int.FloorToInt(position);
        }
    }
}
