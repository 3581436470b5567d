/*
 * Base for actions run by CommandInvoker; Execute returns whether the action took effect.
 */
namespace AltaVex.Commands
{
    public abstract class Command
    {
        public abstract bool Execute();
    }
}
