/*
 * Edits a generation seed: a toggle turns seed use on or off and an integer field holds the value.
 * User edits raise request events, and the controller answers by setting UseSeed and Seed, whose
 * setters redraw the widgets without raising events again.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

namespace AltaVex
{
    public class SeedUI : MonoBehaviour
    {
        [SerializeField] private TMP_InputField seedInput;
        [SerializeField] private Toggle useSeedToggle;


        public event EventHandler<int> SeedChangedValueRequest;
        public event EventHandler<bool> UseSeedValueRequest;

        public void Start()
        {
            seedInput.contentType = TMP_InputField.ContentType.IntegerNumber;
            useSeedToggle.onValueChanged.AddListener(HandleOnToggleValueChanged);
            seedInput.onValueChanged.AddListener(HandleOnInputFieldValueChanged);
        }

        private void HandleOnInputFieldValueChanged(string e)
        {
            // Resets the shown text to the stored seed before the event; the text changes only
            // when a listener sets Seed.
            UpdateVisuals();
            // Text that is not a whole number in int range, such as an empty field or a lone minus
            // sign, raises nothing.
            if (!int.TryParse(e, out int value))
            {
                return;
            }
            SeedChangedValueRequest?.Invoke(this, value);
        }

        private void HandleOnToggleValueChanged(bool e)
        {
            UpdateVisuals();
            UseSeedValueRequest?.Invoke(this, e);
        }

        private bool useSeed;
        public bool UseSeed
        {
            get
            {
                return useSeed;
            }
            set
            {
                useSeed = value;
                UpdateVisuals();
            }
        }

        private int seed;
        public int Seed
        {
            get
            {
                return seed;
            }
            set
            {
                seed = value;
                UpdateVisuals();
            }
        }

        private void UpdateVisuals()
        {
            useSeedToggle.SetIsOnWithoutNotify(useSeed);
            seedInput.interactable = useSeed;
            seedInput.SetTextWithoutNotify(seed.ToString());
        }
    }
}
