/*
 * Places a part on a grid as an undoable step. The grid and the placed part are reached through
 * pool containers. Redo places the part again and points the same container at the part returned,
 * so anything holding that container follows it.
 */
using AltaVex.Color;
using AltaVex.Logic;
using AltaVex.Parts;
using UnityEngine;

namespace AltaVex.Commands
{
    public class PlaceCommand : UndoableCommand
    {
        private ObjectContainer gridContainer;
        private ObjectContainer logicPartContainer;
        private PartSO part;
        private Vector3Int position;
        private Rotation rotation;
        private ColorSO color;

        public PlaceCommand(LogicGrid grid, PartSO part, Vector3Int position, Rotation rotation, ColorSO color)
        {
            // Creates the grid's container on first use; this needs CommandInvoker.Instance to be
            // set.
            this.gridContainer = CommandInvoker.Instance.ContainerPool.GetContainer(grid);
            this.part = part;
            this.position = position;
            this.rotation = rotation;
            this.color = color;    
        }

        public override bool Execute()
        {
            if (!(gridContainer.StoredObject as LogicGrid).TryPlacePart(out LogicPart placedPart, part, position, rotation, color))
                return false;

            // With no color given, the color the grid chose is kept, so a redo recreates the same
            // color.
            if (color == null)
                color = placedPart.Color;

            logicPartContainer = new ObjectContainer(placedPart);
            CommandInvoker.Instance.ContainerPool.SetReferenceToContainer(placedPart, logicPartContainer);
            logicPartContainer.StoredObject = placedPart;

            return true;
        }

        public override void Redo()
        {
            (gridContainer.StoredObject as LogicGrid).TryPlacePart(out LogicPart placedPart, part, position, rotation, color);
            CommandInvoker.Instance.ContainerPool.SetReferenceToContainer(placedPart, logicPartContainer);
            logicPartContainer.StoredObject = placedPart;
        }

        public override void Undo()
        {
            LogicGrid grid = gridContainer.StoredObject as LogicGrid;
            LogicPart logicPart = logicPartContainer.StoredObject as LogicPart;
            grid.TryRemovePart(logicPart);

            // Clearing the container and the pool entry lets the next Redo register its newly
            // placed part under the same container.
            logicPartContainer.StoredObject = null;
            CommandInvoker.Instance.ContainerPool.RemoveReferenceToContainer(logicPart);
        }
    }
}
