/*
 * Undoable removal of a part from a LogicGrid. The part's data, position, rotation and color are
 * copied at construction, so Undo can place an equal part again. The grid and the part are held
 * through pooled containers. After Undo, the new LogicPart is stored in the same container, so
 * this and other commands that share the container reach the new instance.
 */
using AltaVex.Commands;
using AltaVex.Color;
using AltaVex.Logic;
using AltaVex.Parts;
using UnityEngine;

namespace AltaVex {
    public class RemoveCommand : UndoableCommand {
        private ObjectContainer gridContainer;
        private ObjectContainer logicPartContainer;

        private PartSO part;
        private Vector3Int position;
        private Rotation rotation;
        private ColorSO color;

        public RemoveCommand(LogicGrid grid, LogicPart logicPart) {
            gridContainer = CommandInvoker.Instance.ContainerPool.GetContainer(grid);
            logicPartContainer = CommandInvoker.Instance.ContainerPool.GetContainer(logicPart);

            part = logicPart.Part;
            position = logicPart.Position;
            rotation = logicPart.Rotation;
            color = logicPart.Color;
        }

        public override bool Execute() {
            LogicGrid grid = (LogicGrid)gridContainer.StoredObject;
            LogicPart logicPart = (LogicPart)logicPartContainer.StoredObject;

            // When the grid refuses the removal, false is returned and no container state changes.
            if (!grid.TryRemovePart(logicPart)) {
                return false;
            }

            logicPartContainer.StoredObject = null;
            // The container is emptied and the pool forgets the removed part, so the container no
            // longer maps to a dead object.
            CommandInvoker.Instance.ContainerPool.RemoveReferenceToContainer(logicPart);

            return true;
        }

        public override void Redo() {
            LogicGrid grid = (LogicGrid)gridContainer.StoredObject;
            LogicPart logicPart = (LogicPart)logicPartContainer.StoredObject;

            // The result of TryRemovePart is not checked here; the container is emptied either
            // way.
            grid.TryRemovePart(logicPart);
            logicPartContainer.StoredObject = null;
            CommandInvoker.Instance.ContainerPool.RemoveReferenceToContainer(logicPart);
        }

        public override void Undo() {
            LogicGrid grid = (LogicGrid)gridContainer.StoredObject;
            // TryPlacePart builds a new LogicPart instance from the saved values. The container is
            // pointed at it, and the pool maps the new part to the same container, so a later
            // GetContainer call for it returns this container.
            grid.TryPlacePart(out LogicPart logicPart, part, position, rotation, color);

            logicPartContainer.StoredObject = logicPart;
            CommandInvoker.Instance.ContainerPool.SetReferenceToContainer(logicPart, logicPartContainer);
        }
    }

}
