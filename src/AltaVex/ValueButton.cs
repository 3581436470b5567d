/*
 * Holds references to a button and its text; Start and Update are empty.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace AltaVex
{
    public class ValueButton : MonoBehaviour
    {
        [SerializeField] private Button button;
        [SerializeField] private TMP_Text text;

        private void Start()
        {
        }


        private void Update()
        {
        }
    }
}
