/*
 * Stores the solid voxels of one cell as bits of a single 64-bit value, so two cells can be
 * overlap-tested or merged with one bitwise operation.
 */
using System;
using System.Collections;
using AltaVex.Utility;
using UnityEngine;

namespace AltaVex.Voxels
{
    [System.Serializable]
    public struct VolumeCell
    {
        public long cellBitmap;

        public VolumeCell(long cellBitmap)
        {
            this.cellBitmap = cellBitmap;
        }

        public VolumeCell(bool[,,] cell)
        {
            // The voxel count of a cell must not exceed 64, or BitArray.Set throws for an index
            // out of range.
            var size = UnitConverter.VoxelsPerCell;
            BitArray bitArray = new BitArray(64);
            for (int z = 0; z < size.z; z++)
            {
                for (int y = 0; y < size.y; y++)
                {
                    for (int x = 0; x < size.x; x++)
                    {
                        bool cellType = cell[x, y, z];
                        // x varies fastest, then z, then y. With a size of 4 by 4 by 4, voxel (1,
                        // 2, 3) maps to bit 1 + 3·4 + 2·16 = 45.
                        bitArray.Set(x + z * size.x + y * size.x * size.z, cellType);
                    }
                }
            }

            byte[] bytes = new byte[8];
            bitArray.CopyTo(bytes, 0);
            // BitArray.CopyTo puts bit 0 in the lowest bit of byte 0, so on little-endian
            // platforms bit i of the array becomes bit i of the long.
            cellBitmap = BitConverter.ToInt64(bytes, 0);
        }
    }

    public static class VolumeCellExtension
    {
        public static bool Intersect(this VolumeCell a, VolumeCell b)
        {
            // True when at least one voxel is set in both cells.
            return (a.cellBitmap & b.cellBitmap) != 0;
        }

        public static VolumeCell Combine(this VolumeCell a, VolumeCell b)
        {
            // ORs the bitmaps, so it keeps the voxels of both cells.
            return new VolumeCell(a.cellBitmap | b.cellBitmap);
        }
    }
}
