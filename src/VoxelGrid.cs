/*
 * Converts a grid of palette indices into a grid of Color32 values, swapping the y and z axes so
 * the result is indexed [x, z, y] from the source's [x, y, z].
 */
using System;
using UnityEngine;

public class VoxelGrid
{
    private Color32[,,] grid;

    public VoxelGrid(int[,,] voxGrid, uint[] voxPallete)
    {
        var sizeX = voxGrid.GetLength(0);
        var sizeY = voxGrid.GetLength(1);
        var sizeZ = voxGrid.GetLength(2);

        grid = new Color32[sizeX, sizeZ, sizeY];
        // voxPallete must hold at least 256 entries, and every index in voxGrid must fall in
        // 0..255.
        var pallete = new Color32[256];
        for (int i = 0; i < 256; i++)
        {
            // The bytes follow BitConverter's order (lowest byte first on little-endian machines)
            // and are taken as red, green, blue and alpha.
            var bytes = BitConverter.GetBytes(voxPallete[i]);
            var r = bytes[0];
            var g = bytes[1];
            var b = bytes[2];
            var a = bytes[3];
            pallete[i] = new Color32(r, g, b, a);
        }

        for (int y = 0; y < sizeY; y++)
        {
            for (int z = 0; z < sizeZ; z++)
            {
                for (int x = 0; x < sizeX; x++)
                {
                    int index = voxGrid[x, y, z];
                    grid[x, z, y] = pallete[index];
                }
            }
        }
    }

    // [, ,] 3차원 배열 접근
    public Color32 this[int x, int y, int z]
    {
        get => grid[x, y, z];
    }

    public bool IsEmpty(int x, int y, int z)
    {
        // A voxel counts as empty when its color has zero alpha.
        return grid[x, y, z].a == 0;
    }
}
