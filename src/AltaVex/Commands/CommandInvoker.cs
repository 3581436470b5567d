/*
 * Scene-wide entry point that runs commands and routes undo and redo through one CommandHistory.
 * It also owns the ContainerPool that commands use to track objects.
 */
using UnityEngine;

namespace AltaVex.Commands
{
    public class CommandInvoker : MonoBehaviour
    {
        private CommandHistory commandHistory;
        private ContainerPool containerPool;

        public static CommandInvoker Instance;

        public ContainerPool ContainerPool { get { return containerPool; } }

        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
            else if (Instance != this)
                Destroy(this);

            commandHistory = new CommandHistory();
            containerPool = new ContainerPool();
        }


        /// <summary>
        /// The overload is picked by the argument's static type, so an undoable command passed as a
        /// plain Command takes this path and is never recorded.
        /// </summary>
        public void Execute(Command command)
        {
            if (command == null)
                return;

            command.Execute();
        }

        public void Execute(UndoableCommand command)
        {
            if (command == null)
                return;

            // Only commands that report success are recorded, so a failed placement or a no-op
            // change leaves no undo entry.
            if (command.Execute())
            {               
                commandHistory.Add(command);
            }
        }

        public void Redo()
        {
            UndoableCommand command = commandHistory.Redo();

            if (command == null)
                return;

            command.Redo();
        }

        public void Undo()
        {
            // The history moves the command first; the command then reverts its own effect.
            UndoableCommand command = commandHistory.Undo();

            if (command == null)
                return;

            command.Undo();
        }
    }
}
