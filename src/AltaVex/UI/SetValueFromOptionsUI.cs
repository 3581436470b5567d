/*
 * Adds a way to replace the list of choices offered.
 */
using System.Collections.Generic;

namespace AltaVex.UI
{
    public abstract class SetValueFromOptionsUI<T> : SetValueUI<T>
    {
        public abstract void UpdateOptions(List<T> options);
    }
}
