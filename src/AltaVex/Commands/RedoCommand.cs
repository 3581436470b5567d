/*
 * Command that triggers a redo; returning false marks it as not an action of its own.
 */
namespace AltaVex.Commands
{
    public class RedoCommand : Command
    {
        public override bool Execute()
        {
            CommandInvoker.Instance.Redo();
            return false;
        }
    }
}
