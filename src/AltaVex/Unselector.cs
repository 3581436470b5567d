/*
 * Each frame, clears the event system's selection if it is this object, so it never stays
 * selected.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace AltaVex
{
    public class Unselector : MonoBehaviour
    {
        private void Update()
        {
            if (EventSystem.current.currentSelectedGameObject == gameObject)
            {
                EventSystem.current.SetSelectedGameObject(null);
            }
        }
    }
}
