/*
 * Base for UIs that pick a parts set from options.
 */
using AltaVex.PartsSets;

namespace AltaVex.UI
{
    public abstract class PartsSetUI : SetValueFromOptionsUI<PartsSet>
    {

    }
}
