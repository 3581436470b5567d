/*
 * Tracks which parts occupy each cell of a fixed 3D grid and answers whether a part fits at a
 * position and rotation. Every cell holds a list, so several parts may share a cell as long as
 * their fine-grained VolumeCell contents do not intersect. Place records a part without checking,
 * so CanPlace has to come first; Remove undoes Place.
 */
using System.Collections.Generic;
using UnityEngine;
using AltaVex.Logic;
using AltaVex.Utility;
using AltaVex.Voxels;

namespace AltaVex.Space
{
    public class SpacePositioningManager
    {
        private Vector3Int size;
        private List<LogicPart>[,,] grid;

        public SpacePositioningManager(Vector3Int size)
        {
            this.size = size;
            grid = InitializeGrid(size);
        }

        public BoundsInt Bounds
        {
            get
            {
                return new BoundsInt(Vector3Int.zero, size);
            }
        }

        public Vector3Int Size
        {
            get
            {
                return this.size;
            }
        }

        /// <summary>
        /// Fills every cell with an empty list, so lookups never see null; a size of (4,2,4)
        /// creates 32 lists.
        /// </summary>
        private List<LogicPart>[,,] InitializeGrid(Vector3Int size)
        {
            List<LogicPart>[,,] grid = new List<LogicPart>[size.x, size.y, size.z];
            BoundsInt fullBounds = new BoundsInt(Vector3Int.zero, size);
            foreach (Vector3Int pos in fullBounds.allPositionsWithin)
            {
                grid[pos.x, pos.y, pos.z] = new List<LogicPart>();
            }
            return grid;
        }

        /// <summary>
        /// Returns a copy of the cell's list; a position outside the grid throws from the array
        /// index.
        /// </summary>
        public List<LogicPart> GetObjects(Vector3Int pos)
        {
            return new List<LogicPart>(grid[pos.x, pos.y, pos.z]);
        }


        public bool CanPlace(Vector3Int position, Rotation rotation, VolumeData
            volumeData)
        {
            BoundsInt bounds = new BoundsInt(position, volumeData.GetSize(rotation));
            if (!Bounds.Contains(bounds))
            {
                return false;
            }

            foreach (Vector3Int pos in bounds.allPositionsWithin)
            {
                // Each part's cell is read relative to its own origin and rotation, so both cells
                // describe the same grid position.
                foreach (LogicPart other in grid[pos.x, pos.y, pos.z])
                {
                    VolumeCell otherCell = other.VolumeData.GetCell(pos - other.Position, other.Rotation);
                    VolumeCell cell = volumeData.GetCell(pos - position, rotation);
                    bool intersect = cell.Intersect(otherCell);
                    if (intersect)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        public void Place(LogicPart spatialObject)
        {
            BoundsInt occupationBounds = spatialObject.Bounds;
            foreach (Vector3Int pos in occupationBounds.allPositionsWithin)
            {
                grid[pos.x, pos.y, pos.z].Add(spatialObject);
            }
        }

        /// <summary>
        /// Walks the part's current Bounds, so it clears the entries only if those bounds match the
        /// ones used in Place.
        /// </summary>
        public void Remove(LogicPart spatialObject)
        {
            BoundsInt occupationBounds = spatialObject.Bounds;
            foreach (Vector3Int pos in occupationBounds.allPositionsWithin)
            {
                grid[pos.x, pos.y, pos.z].Remove(spatialObject);
            }
        }



    }
}
