/*
 * Base for UIs that set a 3D integer size.
 */
using UnityEngine;

namespace AltaVex.UI
{
    public abstract class SizeUI : SetValueUI<Vector3Int>
    {
    }
}
