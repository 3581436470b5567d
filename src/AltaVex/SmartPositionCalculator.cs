/*
 * Turns a pointer hit into the cell where a part of a given size should start. The hit is shifted
 * outward along the face normal by half the part size, pushed inside the grid bounds, and then
 * moved from centre to corner and rounded. Example: hit (3, 0, 2.7), normal (1, 0, 0), part (2, 1,
 * 2), grid (10, 5, 10) gives (4, 0, 2.7), then (3, -0.4, 1.7), which rounds to (3, 0, 2).
 */
using UnityEngine;
using AltaVex.Utility;

namespace AltaVex
{
    public class SmartPositionCalculator : IPositionCalculator
    {
        public Vector3Int CalculatePosition(Vector3 position, Vector3 normal, Vector3Int partSize, Vector3Int gridSize)
        {
            Vector3 scaledPartSize = (Vector3)partSize / 2;
            Vector3Int alignedNormal = AlignNormal(normal);
            // Vertical normals are reduced by one: a top face (y = 1) gives no vertical offset,
            // and a bottom face (y = -1) becomes -2, which moves the point down by the whole part
            // height.
            if (alignedNormal.y != 0)
                alignedNormal.y -= 1;
            Vector3 partOffset = Vector3.Scale(alignedNormal, scaledPartSize);
            Vector3 positionWithOffset = position + partOffset;
            Vector3 correctedPosition = PushFromBorders(positionWithOffset, partSize, gridSize);

            return CenterPosition(correctedPosition, partSize);
        }

        private Vector3Int CenterPosition(Vector3 position, Vector3Int partSize)
        {
            Vector3 scaledPartSize = (Vector3)partSize / 2;
            // Subtracts 0.4 instead of half the height in y, so a point on a surface at height 1
            // becomes 0.6 and rounds back to 1.
            scaledPartSize.y = 0.4f;
            return Vector3Int.RoundToInt(position - scaledPartSize);
        }

        private Vector3Int AlignNormal(Vector3 normal)
        {
            // Divides by the largest absolute component and rounds. For example, (0.3, 0.9, 0.1)
            // becomes (0, 1, 0), and a diagonal (0.7, 0.7, 0) becomes (1, 1, 0).
            float longestAxis = Mathf.Max(Mathf.Abs(normal.x), Mathf.Abs(normal.y), Mathf.Abs(normal.z));
            float scale = 1 / longestAxis;
            return Vector3Int.RoundToInt(normal * scale);
        }


        private Vector3 PushFromBorders(Vector3 position, Vector3Int partSize, Vector3Int gridSize)
        {
            Vector3 scaledPartSize = (Vector3)partSize / 2;
            // x and z may range from half the part size to the grid size minus half the part size,
            // so the centred part stays inside. y ranges from 0 to the grid height minus the part
            // height.
            Vector3 minPosition = Vector3.zero + scaledPartSize;
            minPosition.y = 0;
            Vector3 maxPosition = (Vector3)gridSize - scaledPartSize;
            maxPosition.y = gridSize.y - partSize.y;

            return position.Clamp(minPosition, maxPosition);
        }
    }
}
