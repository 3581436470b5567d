/*
 * Adds Undo and Redo for commands that CommandInvoker keeps in its history.
 */
using UnityEngine;

namespace AltaVex.Commands
{
    public abstract class UndoableCommand : Command
    {
        public abstract void Undo();
        public abstract void Redo();
    }
}
