/*
 * Lets the user pick a colour from a dropdown whose first entry means the default colour. Awake
 * builds that one-entry list; the options and the selection arrive from a controller, and user
 * picks are reported through SetValueRequest.
 */
using System;
using TMPro;
using System.Collections.Generic;
using UnityEngine;
using AltaVex.Color;

namespace AltaVex.UI
{
    public class ColorDropdownUI : ColorUI
    {
        [SerializeField] private TMP_Dropdown dropdown;

        private ColorSO selectedOption = null;
        private List<ColorSO> options = null;

        private void Awake()
        {
            UpdateOptions(null);
            UpdateSelectedOption(null);
        }

        private void Start()
        {
            dropdown.onValueChanged.AddListener(HandleOnValueChanged);
        }

        private void HandleOnValueChanged(int i)
        {
            // Snaps back to the stored selection first; the dropdown shows the pick only once
            // UpdateSelectedOption is called.
            UpdateSelectedOptionVisuals();
            // Entry 0 maps to null; with options [Red, Blue], entry 2 maps to options[1], Blue.
            ColorSO value = (i == 0) ? null : options[i-1];
            OnValueChanged(value);
        }

        public override void UpdateSelectedOption(ColorSO value)
        {
            this.selectedOption = value;
            UpdateSelectedOptionVisuals();
        }

        public override void UpdateOptions(List<ColorSO> newOptions)
        {
            this.options = newOptions;
            List<string> newList = new List<string> { $"Default colour" };
            if (this.options != null)
            {
                foreach (ColorSO o in this.options)
                {
                    newList.Add(o.name);
                }
            }

            dropdown.ClearOptions();
            dropdown.AddOptions(newList);

            UpdateSelectedOptionVisuals();
        }

        private void UpdateSelectedOptionVisuals()
        {
            int index = 0;
            if(selectedOption != null && options != null)
            {
                // Adds one to skip the default entry; a selection missing from the list gives
                // IndexOf -1, so entry 0.
                index = options.IndexOf(selectedOption) + 1;
            }
            dropdown.SetValueWithoutNotify(index);
        }
    }
}
