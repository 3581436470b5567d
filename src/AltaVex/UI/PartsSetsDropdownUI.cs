/*
 * Lets the user choose a parts set from a dropdown whose first entry is blank and means none. A
 * controller supplies the sets and the selection; a user pick is reported through SetValueRequest
 * and shown only once UpdateSelectedOption is called, because the handler first restores the
 * stored selection.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using AltaVex.PartsSets;


namespace AltaVex.UI
{
    public class PartsSetsDropdownUI : PartsSetUI
    {
        [SerializeField] private TMP_Dropdown dropdown;

        private PartsSet selectedOption = null;
        private List<PartsSet> options = null;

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
            PartsSet newValue;

            if (i == 0)
            {
                newValue = null;
            }
            else
            {
                newValue = options[i - 1];
            }

            OnValueChanged(newValue);
        }

        public override void UpdateSelectedOption(PartsSet value)
        {
            this.selectedOption = value;
            UpdateSelectedOptionVisuals();
        }

        public override void UpdateOptions(List<PartsSet> newOptions)
        {
            this.options = newOptions;


            // The blank first entry stands for no set, so set k in the list is dropdown entry k +
            // 1.
            List<string> newList = new List<string> { string.Empty };

            if (this.options != null)
            {
                foreach (PartsSet partsSet in this.options)
                {
                    // Uses the asset's object name, not PartsSetName.
                    newList.Add(partsSet.name);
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
                // A set not in the list gives IndexOf -1, so the blank entry is shown.
                index = options.IndexOf(selectedOption) + 1;
            }
            dropdown.SetValueWithoutNotify(index);
        }
    }
}
