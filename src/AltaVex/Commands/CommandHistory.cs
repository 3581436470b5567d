/*
 * Keeps undo and redo history. New commands go on the undo list, Undo moves the latest one to the
 * redo stack and Redo moves it back. It only moves commands; the caller must perform them.
 */
using System.Collections.Generic;

namespace AltaVex.Commands
{
    public class CommandHistory
    {
        private LinkedList<UndoableCommand> undoStack = new LinkedList<UndoableCommand>();
        private Stack<UndoableCommand> redoStack = new Stack<UndoableCommand>();

        public CommandHistory()
        {

        }
        public int Count
        {
            get { return undoStack.Count + redoStack.Count; }
        }

        public void Add(UndoableCommand command)
        {
            undoStack.AddLast(command);
            // A new action invalidates any undone commands, so they can no longer be redone.
            redoStack.Clear();
        }

        public UndoableCommand Undo()
        {
            if (undoStack.Count <= 0)
                return null;

            UndoableCommand command = undoStack.Last.Value;
            undoStack.RemoveLast();
            redoStack.Push(command);
            return command;
        }

        public UndoableCommand Redo()
        {
            if (redoStack.Count <= 0)
                return null;

            UndoableCommand command = redoStack.Pop();
            undoStack.AddLast(command);
            return command;
        }
    }
}
