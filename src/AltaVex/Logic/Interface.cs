using System;
using AltaVex.Color;
using AltaVex.Parts;
using UnityEngine;

namespace AltaVex.Logic
{
    /// <summary>
    /// T must be an ILogicPart, so parts handed back by lookups and events expose position, size,
    /// rotation and colour.
    /// </summary>
    public interface ILogicGrid<T> where T : ILogicPart
    {
        // Size in grid units
        Vector3Int Size { get; }

        // Checks if the part can be placed
        bool CanPlace(PartSO part, Vector3Int position, Rotation rotation);

        // Places new part and returns placed logic part
        public T PlacePart(PartSO part, Vector3Int position, Rotation rotation);

        // Checks if the logic grid contains the part (faster than trying to get it with GetPart())
        bool ContainsPart(T logicPart);

        // Gets part at given position (if nothing was placed at the position, null is returned)
        public T GetPart(Vector3Int position);

        // Removes part, returns true if success (false when passed part is not called PlacePart before)
        bool RemovePart(T logicPart);

        // Called when it is save to render it
        event EventHandler<T> OnPartPlaced;

        // Called when it is about to destroy (not called when the grid is removed at once)
        event EventHandler<T> OnPartRemoving;
    }

    /// <summary>
    /// A placed part as the grid sees it; the instance returned by PlacePart is the key for
    /// ContainsPart and RemovePart.
    /// </summary>
    public interface ILogicPart
    {
        // Part data
        PartSO Part { get; }

        // Position in the grid (indices)
        Vector3Int Position { get; }

        // Size in grid units
        Vector3Int Size { get; }

        // Rotation
        Rotation Rotation { get; }

        // Color
        ColorSO Color { get; }

        // Called right before destroying
        event EventHandler Removing;
    }
}
