/*
 * Groups sub-commands into one undoable step; subclasses fill the list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AltaVex.Commands
{
    public abstract class BigUndoableCommand : UndoableCommand
    {
        protected List<UndoableCommand> commands = new List<UndoableCommand>();

        public override void Redo()
        {
            for (int i = 0; i < commands.Count; i++)
            {
                commands[i].Redo();
            }
        }

        public override void Undo()
        {
            // Reverse order undoes the latest sub-command first, so each one is reverted against
            // the state its own step left.
            for (int i = commands.Count - 1; i >= 0; i--)
            {
                commands[i].Undo();
            }
        }
    }
}
