/*
 * Undoable command that sets a LogicPart's color and restores the earlier color on Undo. The part
 * is reached through a pooled container, so the command keeps working if the part object is
 * replaced while it sits in the undo history.
 */
using AltaVex.Commands;
using AltaVex.Color;
using AltaVex.Logic;

namespace AltaVex {
    public class ChangeColorCommand : UndoableCommand {
        private ObjectContainer logicPartContainer;
        private ColorSO newColor;
        private ColorSO previousColor;
        public ChangeColorCommand(LogicPart logicPart, ColorSO newColor) {
            logicPartContainer = CommandInvoker.Instance.ContainerPool.GetContainer(logicPart);
            this.newColor = newColor;
            // The previous color is captured when the command is built, not when it executes.
            previousColor = logicPart.Color;
        }

        public override bool Execute() {
            LogicPart logicPart = (LogicPart)logicPartContainer.StoredObject;
            // Returns false when the part is gone or already has the new color, so nothing
            // changes.
            if (logicPart == null || logicPart.Color == newColor) {
                return false;
            }
            logicPart.Color = newColor;
            return true;
        }

        public override void Redo() {
            LogicPart logicPart = (LogicPart)logicPartContainer.StoredObject;
            logicPart.Color = newColor;
        }

        public override void Undo() {
            LogicPart logicPart = (LogicPart)logicPartContainer.StoredObject;
            logicPart.Color = previousColor;
        }
    }
}
