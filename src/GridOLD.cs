/*
 * Holds a fixed three-dimensional array of cells of any type and converts between cell indices and
 * world positions. Spacing is cellSize on x and z and cellHeight on y, measured from
 * originPosition. The constructor fills every cell through the supplied factory, which receives
 * the grid and the cell's indices. Writes through SetObject raise OnGridObjectChanged. Writes
 * outside the bounds are ignored, and reads outside them return the type's default value.
 */
using System;
using Unity.VisualScripting;
using UnityEngine;

public class GridOLD<TGridObject>
{
    private Vector3Int size;
    private float cellSize;
    private float cellHeight;
    private Vector3 originPosition;
    private TGridObject[,,] gridArray;
    private TextMesh[,,] debugTextArray;

    public event EventHandler<OnGridObjectChangedEventArgs> OnGridObjectChanged;

    public class OnGridObjectChangedEventArgs : EventArgs
    {
        public int x;
        public int y;
        public int z;
    }

    public GridOLD(Vector3Int size, float cellSize, float cellHeight, Vector3 originPosition, Func<GridOLD<TGridObject>, int, int, int, TGridObject> createGridObject)
    {
        this.size = size;
        this.cellSize = cellSize;
        this.cellHeight = cellHeight;
        this.originPosition = originPosition;

        gridArray = new TGridObject[size.x, size.y, size.z];
        debugTextArray = new TextMesh[size.x, size.y, size.z];

        for (int y = 0; y < size.y; y++)
        {
            for (int x = 0; x < size.x; x++)
            {
                for (int z = 0; z < size.z; z++)
                {
                    gridArray[x, y, z] = createGridObject(this, x, y, z);
                }
            }
        }
    }

    public Vector3 GetWorldPosition(int x, int y, int z)
    {
        return originPosition + new Vector3(x * cellSize, y * cellHeight, z * cellSize);
    }

    public Vector3 GetWorldPosition(Vector3Int position)
    {
        return originPosition + new Vector3(position.x * cellSize, position.y * cellHeight, position.z * cellSize);
    }

    /// <summary>
    /// Flooring maps a world point to the cell that contains it. Example: with origin zero and
    /// cellSize 2, x 3.9 falls in cell 1 and x -0.1 in cell -1, which IsInBounds then rejects.
    /// </summary>
    public void GetXYZ(Vector3 worldPosition, out int x, out int y, out int z)
    {
        x = Mathf.FloorToInt((worldPosition - originPosition).x / cellSize);
        z = Mathf.FloorToInt((worldPosition - originPosition).z / cellSize);
        y = Mathf.FloorToInt((worldPosition - originPosition).y / cellHeight);
    }

    /// <summary>
    /// Callers that change a cell's object in place, without SetObject, can call this to raise the
    /// event for that cell.
    /// </summary>
    public void TriggerGridObjectChanged(int x, int y, int z)
    {
        if (OnGridObjectChanged != null) OnGridObjectChanged(this, new OnGridObjectChangedEventArgs { x = x, y = y, z = z });
    }

    public bool IsInBounds(int x, int y, int z)
    {
        return x >= 0 && x < size.x && y >= 0 && y < size.y && z >= 0 && z < size.z;
    }

    public void SetObject(int x, int y, int z, TGridObject gridObject)
    {
        // Out-of-bounds indices leave the grid unchanged and raise no event.
        if (IsInBounds(x, y, z))
        {
            gridArray[x, y, z] = gridObject;
            TriggerGridObjectChanged(x, y, z);
        }
    }

    public void SetObject(Vector3 worldPosition, TGridObject gridObject)
    {
        int x, y, z;
        GetXYZ(worldPosition, out x, out y, out z);
        SetObject(x, y, z, gridObject);
    }

    // Method to get an object given its coords
    public TGridObject GetObject(int x, int y, int z)
    {
        if (IsInBounds(x, y, z))
        {
            return gridArray[x, y, z];
        }
        else
        {
            return default;
        }
    }

    // Method to get an object given a World Position
    public TGridObject GetObject(Vector3 worldPosition)
    {
        int x, y, z;
        GetXYZ(worldPosition, out x, out y, out z);
        return GetObject(x, y, z);
    }
}
