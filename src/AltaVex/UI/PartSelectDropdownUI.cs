/*
 * Shows parts in a dropdown labelled with their remaining counts, after a first entry meaning no
 * part. The options and remainingCounts lists are paired by index, so the counts must be set
 * before or together with the options, and UpdateCount later rewrites one label in place.
 */
using System;
using System.Collections.Generic;
using AltaVex.Parts;
using AltaVex.Utility;
using TMPro;
using UnityEngine;

namespace AltaVex.UI
{
    public class PartSelectDropdownUI : PartSelectUI
    {
        [SerializeField] private TMP_Dropdown dropdown;

        private PartSO selectedOption = null;
        private List<PartSO> options = null;
        private List<Count> remainingCounts = null;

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
            UpdateSelectedOptionVisuals();
            // Entry 0 means no part and maps to null; entry i maps to options[i - 1].
            PartSO value = (i == 0) ? null : options[i - 1];
            OnValueChanged(value);
        }

        public override void UpdateSelectedOption(PartSO newSelectedOption)
        {
            this.selectedOption = newSelectedOption;
            UpdateSelectedOptionVisuals();
        }

        public override void UpdateCount(PartSO option, Count remainingCount)
        {

            // Example: options [A, B] and UpdateCount(B, c) give i = 1 and dropdown entry j = 2,
            // past the no-part entry.
            int i = options.IndexOf(option);
            
            remainingCounts[i] = remainingCount;

            string text = GetOptionText(options[i], remainingCounts[i]);

            int j = i + 1;
            dropdown.options[j].text = text;

            // The caption is set directly so the visible text for the selected part shows the new
            // count.
            if(option == selectedOption)
            {
                dropdown.captionText.text = text;
            }

            UpdateSelectedOptionVisuals();
        }

        public override void UpdateOptions(List<PartSO> newOptions, List<Count> newRemainingCounts)
        {
            this.remainingCounts = newRemainingCounts;
            UpdateOptions(newOptions);
        }

        /// <summary>
        /// Reads remainingCounts[i] for each option, so the count list needs at least as many
        /// entries; Awake passes null and skips the loop.
        /// </summary>
        public override void UpdateOptions(List<PartSO> newOptions)
        {
            this.options = newOptions;

            List<string> newList = new List<string> { $"No part selected" };
            if (this.options != null)
            {
                for (int i = 0; i < options.Count; i++)
                {
                    string text = GetOptionText(options[i], remainingCounts[i]);
                    newList.Add(text);
                }
            }

            dropdown.ClearOptions();
            dropdown.AddOptions(newList);

            UpdateSelectedOptionVisuals();
        }

        private void UpdateSelectedOptionVisuals()
        {
            int index = 0;
            if (selectedOption != null && options != null)
            {
                index = options.IndexOf(selectedOption) + 1;
            }
            dropdown.SetValueWithoutNotify(index);
        }

        /// <summary>
        /// Formats as the asset name followed by the count in brackets.
        /// </summary>
        private string GetOptionText(PartSO part, Count remainingCount)
        {
            return string.Format("{0} ({1})", part.name, remainingCount);
        }
    }
}
