/*
 * Stores a part's occupied volume as four grids of VolumeCell, one per rotation, built once from a
 * voxel model and serialised with the asset. GetSize and GetCell pick the grid by casting the
 * rotation to an index, relying on the R0 to R3 slot order used in CreateBitmaps.
 */
using System;
using AltaVex.Voxels;
using UnityEngine;

namespace AltaVex.Space
{
    [Serializable]
    public class VolumeData
    {
        [SerializeField]
        private SerializableGrid<VolumeCell>[] bitmaps;

        public VolumeData(VoxelModel voxelModel)
        {
            bitmaps = CreateBitmaps(voxelModel);
        }

        public Vector3Int GetSize(Rotation rotation)
        {
            return bitmaps[(int)rotation].Size;
        }

        public VolumeCell GetCell(Vector3Int position, Rotation rotation)
        {
            return bitmaps[(int)rotation][position.x, position.y, position.z];
        }

        private SerializableGrid<VolumeCell>[] CreateBitmaps(VoxelModel voxelModel)
        {
            // Assigns the field and returns the same array, which the constructor then assigns
            // again.
            this.bitmaps = new SerializableGrid<VolumeCell>[4];
            this.bitmaps[0] = CreateBitmap(voxelModel, Rotation.R0);
            this.bitmaps[1] = CreateBitmap(voxelModel, Rotation.R1);
            this.bitmaps[2] = CreateBitmap(voxelModel, Rotation.R2);
            this.bitmaps[3] = CreateBitmap(voxelModel, Rotation.R3);
            return this.bitmaps;
        }

        private SerializableGrid<VolumeCell> CreateBitmap(VoxelModel voxelModel, Rotation rotation)
        {
            // Each grid cell wraps the sub-cell boolean array the model gives for that cell and
            // rotation.
            Vector3Int size = voxelModel.GetSizeInCells(rotation);
            SerializableGrid<VolumeCell> bitmap = new SerializableGrid<VolumeCell>(size);
            BoundsInt bounds = new BoundsInt(Vector3Int.zero, size);
            foreach (Vector3Int pos in bounds.allPositionsWithin)
            {
                bool[,,] bitmapUnit = voxelModel.GetCell(pos, rotation);
                VolumeCell cell = new VolumeCell(bitmapUnit);
                bitmap[pos.x, pos.y, pos.z] = cell;
            }
            return bitmap;
        }

    }
}
