/*
 * Base for UIs that pick a colour asset from a list of options.
 */
using AltaVex.Color;

namespace AltaVex.UI
{
    public abstract class ColorUI : SetValueFromOptionsUI<ColorSO>
    {

    }
}
