/*
 * An empty MonoBehaviour that declares no fields or methods.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace AltaVex {
    public class GridObjectCommented : MonoBehaviour {
    }
}
