/*
 * Holds a 3D grid of T that Unity can serialize: before serialization the live T[,,] is flattened
 * into the serialized array, and after deserialization it is rebuilt from that array, with size
 * stored alongside so the dimensions can be restored.
 */
using UnityEngine;

[System.Serializable]
public class SerializableGrid<T> : ISerializationCallbackReceiver
{
    [SerializeField] private Vector3Int size;
    [SerializeField] private T[] array;
    /// <summary>
    /// Not serialized by Unity; it lives only in memory and is recreated in OnAfterDeserialize.
    /// </summary>
    private T[,,] grid;

    /// <summary>
    /// 비어져있는 3차원 배열 생성자
    /// </summary>
    public SerializableGrid(Vector3Int size)
    {
        this.size = size;
        grid = new T[size.x, size.y, size.z];
    }
    /// <summary>
    /// 값으로 채워진 3차원 배열 생성자
    /// </summary>
    public SerializableGrid(T[,,] grid)
    {
        size = new Vector3Int(
            grid.GetLength(0),
            grid.GetLength(1),
            grid.GetLength(2));
        // Copies element by element, so later changes to the source array do not reach this grid.
        this.grid = new T[size.x, size.y, size.z];
        for (int k = 0; k < size.z; k++)
        {
            for (int j = 0; j < size.y; j++)
            {
                for (int i = 0; i < size.x; i++)
                {
                    this.grid[i, j, k] = grid[i, j, k];
                }
            }
        }
    }
    /// <summary>
    /// Returns the internal array itself, so writes through it change this grid.
    /// </summary>
    public T[,,] Grid => grid;
    public Vector3Int Size => size;
    public T this[int x, int y, int z]
    {
        get { return grid[x, y, z]; }
        set { grid[x, y, z] = value; }
    }
    public void OnAfterDeserialize()
    {
        grid = new T[size.x, size.y, size.z];
        for (int k = 0; k < size.z; k++)
        {
            for (int j = 0; j < size.y; j++)
            {
                for (int i = 0; i < size.x; i++)
                {
                    // Flat index with x varying fastest: for size (2,3,4), cell (1,2,3) sits at 1
                    // + 2*2 + 3*2*3 = 23.
                    grid[i, j, k] = array[i + (j * size.x) + (k * size.x * size.y)];
                }
            }
        }
    }
    public void OnBeforeSerialize()
    {
        // Reallocated on every serialization to match the current size.
        array = new T[size.x * size.y * size.z];
        for (int k = 0; k < size.z; k++)
        {
            for (int j = 0; j < size.y; j++)
            {
                for (int i = 0; i < size.x; i++)
                {
                    array[i + (j * size.x) + (k * size.x * size.y)] = grid[i, j, k];
                }
            }
        }
    }
}
