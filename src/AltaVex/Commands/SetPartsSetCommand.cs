/*
 * Switches a grid's parts set as one undoable step. It records a RemoveCommand for each part the
 * grid drops because of the switch.
 */
using AltaVex.Color;
using AltaVex.Logic;
using AltaVex.PartsSets;

namespace AltaVex.Commands
{
    public class SetPartsSetCommand : BigUndoableCommand
    {
        private LogicGrid logicGrid;
        private PartsSet newPartsSet;
        private PartsSet oldPartsSet;

        public SetPartsSetCommand(LogicGrid logicGrid, PartsSet newPartsSet)
        {
            this.logicGrid = logicGrid;
            this.newPartsSet = newPartsSet;
            this.oldPartsSet = logicGrid.PartsSet;
        }

        public override bool Execute()
        {
            if (oldPartsSet == newPartsSet)
                return false;

            
            // Listening only during the assignment ties the recorded removals to this switch, and
            // Redo sets the set again without adding duplicates.
            logicGrid.PartRemoved += HandlePartRemoved;
            logicGrid.PartsSet = newPartsSet;
            logicGrid.PartRemoved -= HandlePartRemoved;

            return true;
        }

        public override void Redo()
        {
            base.Redo();
            logicGrid.PartsSet = newPartsSet;
        }

        public override void Undo()
        {
            // The old set is restored first, so undoing the removals from last to first puts the
            // parts back under the set they were removed from.
            logicGrid.PartsSet = oldPartsSet;
            base.Undo();
        }

        private void HandlePartRemoved(object sender, LogicPart e)
        {
            commands.Add(new RemoveCommand(logicGrid, e));
            // The part leaves the container pool at the moment it is removed.
            CommandInvoker.Instance.ContainerPool.RemoveReferenceToContainer(e);
        }
    }
}
