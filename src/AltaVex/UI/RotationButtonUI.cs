/*
 * Button that shows the current rotation angle and, on click, requests the rotation after the one
 * last shown.
 */
using UnityEngine;
using UnityEngine.UI;
using AltaVex.Utility;
using TMPro;

namespace AltaVex.UI
{
    public class RotationButtonUI : RotationUI
    {
        [SerializeField] private Button button;
        [SerializeField] private TextMeshProUGUI buttonText;

        /// <summary>
        /// Changes only through UpdateSelectedOption, so clicks made before a controller answers
        /// request the same next rotation.
        /// </summary>
        private Rotation value;

        public override void UpdateSelectedOption(Rotation value)
        {
            this.value = value;
            buttonText.text = string.Format($"Rotation: {value.GetAngle()}");
        }

        private void Start()
        {
            button.onClick.AddListener(() =>
            {
                OnValueChanged(value.NextRotation());
            });

            // Shows the rotation already set, R0 unless a controller set another before Start.
            UpdateSelectedOption(value);
        }
    }
}
