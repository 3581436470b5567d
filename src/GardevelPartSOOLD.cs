/*
 * Describes one placeable part as a ScriptableObject asset: its name, prefab, box size in cells,
 * default input and output connectors, and category. GetDefault is the hub that every geometry
 * method goes through. When the part is switchable and the orientation is Switched, it swaps the
 * input and output connectors and turns their direction twice. GetGridPositionList and GetOutput
 * treat the resulting input connector as the anchor. A placed part is therefore given by the cell
 * and direction of its input, and everything else is worked out relative to that.
 */
using System.Collections.Generic;
using UnityEngine;

public class GardevelPartSOold : ScriptableObject
{
    [SerializeField] private string nameString;
    [SerializeField] private Transform prefab;
    [SerializeField] private Transform visual;
    [SerializeField] private int sizeX;
    [SerializeField] private int sizeY;
    [SerializeField] private int sizeZ;
    [SerializeField] private ConnectorOLD inputDefault;
    [SerializeField] private ConnectorOLD outputDefault;
    [SerializeField] private bool switchable;
    [SerializeField] private PieceCategory pieceCategory;

    /// <summary>
    /// Returns a new connector, so callers can change it without touching the serialized defaults.
    /// Example: a switchable part asked for its input while Switched gets outputDefault's position,
    /// with that direction passed through RotateTimes(direction, 2).
    /// </summary>
    private ConnectorOLD GetDefault(ConnectorTypeEnum connectorType, Orientation orientation)
    {
        ConnectorOLD connector = new ConnectorOLD();
        connector.connectorType = connectorType;
        ConnectorOLD aux;

        if (switchable && orientation.isSwitched())
        {
            aux = (connectorType == ConnectorTypeEnum.output) ? inputDefault : outputDefault;
        }
        else
        {
            aux = (connectorType == ConnectorTypeEnum.input) ? inputDefault : outputDefault;
        }

        connector.position = aux.position;
        connector.direction = (switchable && orientation.isSwitched()) ? DirMethods.RotateTimes(aux.direction, 2) : aux.direction;
        return connector;
    }

    public Vector3Int InputOffset(Orientation orientation)
    {
        ConnectorOLD connectorAux = GetDefault(ConnectorTypeEnum.input, orientation);
        // Negating x and z shifts the box so the input connector's cell becomes the local origin.
        // Example: an input at (1,0,2) gives (-1,0,-2), so cell (1,y,2) maps to (0,y,0). Height is
        // never shifted.
        return new Vector3Int(-connectorAux.position.x, 0, -connectorAux.position.z);
    }

    public Vector3Int GetSizes()
    {
        return new Vector3Int(sizeX, sizeY, sizeZ);
    }

    public List<Vector3Int> GetGridPositionList(Vector3Int position, Dir direction, Orientation orientation)
    {
        Vector3Int gridPosition, inputOffset = InputOffset(orientation);
        List<Vector3Int> gridPositionList = new List<Vector3Int>();
        ConnectorOLD inputConnectorAux = GetDefault(ConnectorTypeEnum.input, orientation);

        // Yields sizeX*sizeY*sizeZ cells, ordered by y, then x, then z. Any size of zero gives an
        // empty list.
        for (int i = 0; i < sizeY; i++)
        {
            for (int j = 0; j < sizeX; j++)
            {
                for (int k = 0; k < sizeZ; k++)
                {
                    gridPosition = new Vector3Int(j, i, k) + inputOffset;
                    gridPositionList.Add(position + DirMethods.GetRotatedPosition(
                        gridPosition, inputConnectorAux.direction, direction));
                }
            }
        }

        return gridPositionList;
    }

    public List<Vector3Int> GetGridPositionList(ConnectorOLD input, Orientation orientation)
    {
        return GetGridPositionList(input.position, input.direction, orientation);
    }

    public override string ToString()
    {
        return nameString;
    }

    public ConnectorOLD GetOutput(ConnectorOLD input, Orientation orientation)
    {
        ConnectorOLD output = new ConnectorOLD();
        ConnectorOLD inputConnectorAux = GetDefault(ConnectorTypeEnum.input, orientation),
                  outputConnectorAux = GetDefault(ConnectorTypeEnum.output, orientation);

        output.connectorType = ConnectorTypeEnum.output;

        output.direction = DirMethods.RotateTimes(outputConnectorAux.direction,
                                DirMethods.GetRotationDifference(inputConnectorAux.direction, input.direction));

        // The output is placed by the offset between the default connectors, turned by the same
        // rotation that takes the default input direction to the actual input direction.
        Vector3Int positionDifference = outputConnectorAux.position - inputConnectorAux.position;

        output.position = input.position + DirMethods.GetRotatedPosition(positionDifference, inputConnectorAux.direction, input.direction);

        return output;
    }

    public Transform GetPrefab()
    {
        return prefab;
    }

    public int GetRotationDifference(Dir direction, Orientation orientation)
    {
        return DirMethods.GetRotationDifference(GetDefault(ConnectorTypeEnum.input, orientation).direction, direction);
    }

    public bool IsType(PieceCategory pieceCategory)
    {
        return pieceCategory == this.pieceCategory;
    }

    /// <summary>
    /// Any category other than BuildingBlock counts, Terminal included.
    /// </summary>
    public bool IsRunBlock()
    {
        return !IsType(PieceCategory.BuildingBlock);
    }

    public bool IsSwitchable()
    {
        return switchable;
    }

    public bool HasName(string name)
    {
        return nameString.Equals(name);
    }
}
