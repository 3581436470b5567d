/*
 * Empty behaviour: its Start and Update methods run but do nothing.
 */
using UnityEngine;

namespace AltaVex
{
    public class Directions : MonoBehaviour
    {
        private void Start()
        {

        }

        private void Update()
        {

        }
    }
}
