/*
 * Base for UIs that set a rotation value.
 */
using AltaVex.Utility;

namespace AltaVex.UI
{
    public abstract class RotationUI : SetValueUI<Rotation>
    {
    }
}
