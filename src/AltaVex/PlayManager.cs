/*
 * Empty MonoBehaviour whose Start and Update do nothing.
 */
using UnityEngine;

namespace AltaVex
{
    public class PlayManager : MonoBehaviour
    {
        private void Start()
        {
        }

        private void Update()
        {
        }
    }
}
