/*
 * Command that triggers an undo; returning false marks it as not an action of its own.
 */
namespace AltaVex.Commands
{
    public class UndoCommand : Command
    {
        public override bool Execute()
        {
            CommandInvoker.Instance.Undo();
            return false;
        }
    }
}
