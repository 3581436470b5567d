using System;
using UnityEngine;

/// <summary>
/// Functions as a data class.
/// Contains the position and direction of a connector.
/// </summary>
[Serializable]
public struct ConnectorOLD
{
    public Dir direction;
    public Vector3Int position;
    public ConnectorTypeEnum connectorType;

    public ConnectorOLD(Vector3Int position, Dir direction, ConnectorTypeEnum connectorType)
    {
        this.position = position;
        this.direction = direction;
        this.connectorType = connectorType;
    }

    /// <summary>
    /// Returns a new Connector with the same direction but a position moved one block in the
    /// connectors direction. Keeps input/output inversed.
    /// </summary>
    public ConnectorOLD GetCounterConnector()
    {
        // Only the direction is copied here; type and position are set below, so a default struct
        // never leaves this method half-filled.
        var counter = new ConnectorOLD();
        counter.direction = direction;
        Vector3Int movePosition;
        switch (direction)
        {
            case Dir.East:
                movePosition = new Vector3Int(-1, 0, 1);
                break;
            case Dir.South:
                movePosition = new Vector3Int(1, 0, 1);
                break;
            case Dir.West:
                movePosition = new Vector3Int(1, 0, -1);
                break;
            default:
                movePosition = new Vector3Int(-1, 0, -1);
                break;
        }

        // An input's counter is an output at the given offset; an output's counter is an input at
        // the negated offset. Example: an East output at (5,0,5) gives an input at (6,0,4).
        if (connectorType == ConnectorTypeEnum.input)
        {
            counter.connectorType = ConnectorTypeEnum.output;
        }
        else
        {
            counter.connectorType = ConnectorTypeEnum.input;
            // Negating keeps counter connectors symmetric: the counter of an input's counter lands
            // back on the starting position.
            movePosition *= -1;
        }

        counter.position = position + movePosition;

        return counter;
    }

    /// <summary>
    /// Returns a new Connector with the same direction and type but a position moved one block away.
    /// Direction stays the same.
    /// </summary>
    public ConnectorOLD GetMirroredConnector()
    {
        ConnectorOLD mirrored = new ConnectorOLD();
        mirrored.direction = direction;
        mirrored.connectorType = connectorType;
        Vector3Int movePosition;

        // Each direction moves along a single axis, unlike the diagonal offsets in
        // GetCounterConnector.
        switch (direction)
        {
            case Dir.East:
                movePosition = new Vector3Int(0, 0, 1);
                break;
            case Dir.South:
                movePosition = new Vector3Int(1, 0, 0);
                break;
            case Dir.West:
                movePosition = new Vector3Int(0, 0, -1);
                break;
            default:
                movePosition = new Vector3Int(-1, 0, 0);
                break;
        }

        // Outputs move the opposite way from inputs. Example: a South input at (2,0,2) mirrors to
        // (3,0,2), a South output to (1,0,2).
        if (connectorType == ConnectorTypeEnum.output)
            movePosition *= -1;

        mirrored.position = position + movePosition;

        return mirrored;
    }
}
