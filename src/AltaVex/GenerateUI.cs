/*
 * Raises GenerateRequest when the generate button is clicked, passing whether generation should be
 * visualised, as last set by the toggle.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace AltaVex
{
    public class GenerateUI : MonoBehaviour
    {
        [SerializeField] private Toggle visualizeGenerationToggle;
        [SerializeField] private Button generateButton;

        public event EventHandler<bool> GenerateRequest;

        /// <summary>
        /// Starts false and follows only the toggle's change events, not its initial state.
        /// </summary>
        private bool visualizeGeneration;

        private void Start()
        {
            generateButton.onClick.AddListener(HandleOnClick);
            visualizeGenerationToggle.onValueChanged.AddListener(
                (bool b) => 
                {
                    visualizeGeneration = b;
                });
        }

        private void HandleOnClick()
        {
            GenerateRequest?.Invoke(this, visualizeGeneration);
        }
    }
}
