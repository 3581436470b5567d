/*
 * Resizes a grid as one undoable step. It records a RemoveCommand for each PartRemoved the grid
 * raises during the resize, so undo can bring those parts back.
 */
using AltaVex.Color;
using AltaVex.Logic;
using AltaVex.PartsSets;
using UnityEngine;

namespace AltaVex.Commands
{
    public class SetGridSizeCommand : BigUndoableCommand
    {
        private LogicGrid logicGrid;
        private Vector3Int newSize;
        private Vector3Int oldSize;

        public SetGridSizeCommand(LogicGrid logicGrid, Vector3Int newSize)
        {
            this.logicGrid = logicGrid;
            this.newSize = newSize;
            this.oldSize = logicGrid.Size;
        }

        public override bool Execute()
        {
            if (oldSize == newSize)
                return false;

            // The handler is attached only around this assignment, so removals during later Redo
            // calls are not recorded again.
            logicGrid.PartRemoved += HandlePartRemoved;
            logicGrid.Size = newSize;
            logicGrid.PartRemoved -= HandlePartRemoved;

            return true;
        }

        public override void Redo()
        {
            base.Redo();
            logicGrid.Size = newSize;
        }

        public override void Undo()
        {
            // The size goes back before the removed parts are restored, and Redo removes them
            // before shrinking, so parts return to the grid size they were removed from.
            logicGrid.Size = oldSize;
            base.Undo();
        }

        private void HandlePartRemoved(object sender, LogicPart e)
        {
            commands.Add(new RemoveCommand(logicGrid, e));
            CommandInvoker.Instance.ContainerPool.RemoveReferenceToContainer(e);
        }
    }
}
