/*
 * Shows a minimum and maximum run length on two integer sliders with value labels. A controller
 * pushes the limits and current values through UpdateValues, and when the user drags a slider, the
 * matching event reports the new whole number.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;

namespace AltaVex
{
    public class RunLengthUI : MonoBehaviour
    {
        /// <summary>
        /// Outer limits shared by both sliders; minValue and maxValue are the chosen values inside
        /// them.
        /// </summary>
        private int min;
        private int minValue;
        private int maxValue;
        private int max;

        [SerializeField] private Slider minSlider;
        [SerializeField] private Slider maxSlider;

        [SerializeField] private TextMeshProUGUI minValueText;
        [SerializeField] private TextMeshProUGUI maxValueText;

        public void Start()
        {
            minSlider.wholeNumbers = true;
            maxSlider.wholeNumbers = true;

            minSlider.onValueChanged.AddListener(HandleMinValueChanged);
            maxSlider.onValueChanged.AddListener(HandleMaxValueChanged);
        }

        public event EventHandler<int> MinValueChanged;
        private void HandleMinValueChanged(float value)
        {
            // Redraws from the stored values before raising the event, so the slider returns to
            // the old value until a listener calls UpdateValues with the new one.
            UpdateVisuals();
            MinValueChanged?.Invoke(this, (int)value);
        }

        public event EventHandler<int> MaxValueChanged;
        private void HandleMaxValueChanged(float value)

        {
            UpdateVisuals();
            MaxValueChanged?.Invoke(this, (int)value);
        }

        public void UpdateValues(int min, int minValue, int maxValue, int max)
        {
            this.min = min;
            this.minValue = minValue;
            this.maxValue = maxValue;
            this.max = max;
            UpdateVisuals();
        }

        private void UpdateVisuals()
        {
            minSlider.minValue = min;
            minSlider.maxValue = max;

            maxSlider.minValue = min;
            maxSlider.maxValue = max;



            // Without notify, so resetting the sliders does not loop back into the change
            // handlers.
            minSlider.SetValueWithoutNotify(minValue);
            maxSlider.SetValueWithoutNotify(maxValue);

            minValueText.text = minValue.ToString();
            maxValueText.text = maxValue.ToString();
        }
    }
}
