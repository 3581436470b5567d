using System;
using UnityEngine;

/// <summary>
/// A voxel is empty when its alpha is zero. Sizes are stored Y-up, so size.y is the input's third
/// dimension.
/// </summary>
public class VoxelModel
{
    // Voxels per cell. The horizontal dimensions are 3 to allow characters to tightly occupy a cell
    // with their feet. The height is 4 voxels per cell.
    public static readonly Vector3Int VoxelsPerCell = new Vector3Int(3, 4, 3);

    // Indexed as voxelGrid[x_dim, z_dim, y_dim] because character models are designed for
    // Y-up coordinates.
    private Color32[,,] voxelGrid;
    private RotationalSymmetry symmetry;
    private Vector3Int size;

    /// <summary>
    /// A null grid leaves voxelGrid and size unset, so size is zero and every lookup returns
    /// transparent.
    /// </summary>
    public VoxelModel(int[,,] intGrid, uint[] uintPallete)
    {
        if (intGrid == null)
        {
            // Create empty model.
            return;
        }

        int x = intGrid.GetLength(0);
        int y = intGrid.GetLength(1);
        int z = intGrid.GetLength(2);

        voxelGrid = new Color32[x, z, y];

        // uintPallete must hold at least 256 entries and every grid value must be 0 to 255, or
        // indexing throws.
        Color32[] pallete = new Color32[256];
        for (int i = 0; i < 256; i++)
        {
            // Bytes follow machine endianness; on little-endian the lowest byte becomes red and
            // the highest alpha.
            byte[] c = System.BitConverter.GetBytes(uintPallete[i]);
            pallete[i] = new Color32(c[0], c[1], c[2], c[3]);
        }

        for (int j = 0; j < y; j++)
        {
            for (int k = 0; k < z; k++)
            {
                for (int i = 0; i < x; i++)
                {
                    int value = intGrid[i, j, k];
                    // Swaps the last two axes so the stored grid is Y-up.
                    voxelGrid[i, k, j] = pallete[value];
                }
            }
        }

        size = new Vector3Int(x, z, y);

        // Computed once here, so the grid must not change afterwards.
        symmetry = RotationalSymmetryMethods.GetRotationalSymmetry(voxelGrid);
    }

    public RotationalSymmetry Symmetry => symmetry;

    public Vector3Int GetSize(Rotation rotation)
    {
        return RotationMethods.RotatedSize(rotation, size);
    }

    public BoundsInt GetBounds(Rotation rotation)
    {
        return new BoundsInt(Vector3Int.zero, GetSize(rotation));
    }

    /// <summary>
    /// Returns size in cell dimensions, with any partially-filled cells rounded up.
    /// </summary>
    public Vector3Int GetSizeInCells(Rotation rotation)
    {
        return VoxelToCell(GetSize(rotation));
    }

    /// <summary>
    /// Bounds in cell dimensions, with any partially-filled cells rounded up.
    /// </summary>
    public BoundsInt GetBoundsInCells(Rotation rotation)
    {
        return new BoundsInt(Vector3Int.zero, GetSizeInCells(rotation));
    }

	public bool IsEmpty(Vector3Int rotatedPosition, Rotation rotation)
	{
		return GetValue(rotatedPosition, rotation).a == 0;
	}

    public Color32 GetValue(Vector3Int rotatedPosition, Rotation rotation)
    {
        BoundsInt bounds = GetBounds(rotation);
        // Positions outside the rotated bounds read as empty rather than throwing.
        if (!bounds.Contains(rotatedPosition))
        {
            return new Color32(0, 0, 0, 0);
        }

        // UnrotatePosition flips the y-axis before rotating.
        Vector3Int position = RotationMethods.UnrotatePosition(rotation, bounds, rotatedPosition, true);
        return voxelGrid[position.x, position.y, position.z];
    }

    public bool[,,] GetCell(Vector3Int rotatedCellPosition, Rotation rotation)
    {
        // The cell contains VoxelsPerCell voxels, so the returned cell is VoxelsPerCell in size.
        bool[,,] cell = new bool[VoxelsPerCell.x, VoxelsPerCell.y, VoxelsPerCell.z];

        // For example, cell (1,2,0) starts at voxel (3,8,0).
        Vector3Int voxelOffset = Vector3Int.Scale(VoxelsPerCell, rotatedCellPosition);

        // Enumerate through all the voxels in this cell and return the result.
        BoundsInt cellBounds = new BoundsInt(Vector3Int.zero, VoxelsPerCell);
        foreach (Vector3Int p in cellBounds.allPositionsWithin)
        {
            // Voxels past the model's edge in a partially filled cell come back false.
            cell[p.x, p.y, p.z] = !IsEmpty(p + voxelOffset, rotation);
        }
        return cell;
    }

    public static Vector3Int VoxelToCell(Vector3Int voxelCoord)
    {
        // Rounds up, so a 7-voxel height gives 2 cells; float division is exact for typical model
        // sizes.
        return Vector3Int.CeilToInt(new Vector3(
            (float)voxelCoord.x / VoxelsPerCell.x,
            (float)voxelCoord.y / VoxelsPerCell.y,
            (float)voxelCoord.z / VoxelsPerCell.z));
    }

    public static Vector3Int CellToVoxel(Vector3Int cellCoord)
    {
        Vector3Int voxelCoord = new Vector3Int(
            cellCoord.x,
            cellCoord.y,
            cellCoord.z);
        voxelCoord.Scale(VoxelsPerCell);
        return voxelCoord;
    }
}
