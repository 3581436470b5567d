/*
 * Maps a world point and surface normal to an integer grid position.
 */
using UnityEngine;

namespace AltaVex
{
    //Implementation for buildingManager
    public interface IPositionCalculator
    {
        Vector3Int CalculatePosition(Vector3 position, Vector3 normal, Vector3Int partSize, Vector3Int gridSize);
    }
}
