/*
 * Edits a three-axis size with one SetterUI per axis and fills X and Z from preset buttons. When
 * the Set button is clicked, it passes the combined size to the inherited OnValueChanged.
 */
using AltaVex.UI;
using UnityEngine;
using UnityEngine.UI;

public class SizeSetterUI : SizeUI
{
    /// <summary>
    /// Per-axis limits handed to each setter in Start.
    /// </summary>
    private const int SizeXMin = 4;
    private const int SizeXMax = 56;
    private const int SizeYMin = 2;
    private const int SizeYMax = 15;
    private const int SizeZMin = 4;
    private const int SizeZMax = 56;

    [SerializeField] private SetterUI SetterX;
    [SerializeField] private SetterUI SetterY;
    [SerializeField] private SetterUI SetterZ;

    [SerializeField] private Button setSizeButton;
    [SerializeField] private PresetButtonUI[] presetButtons;

    public Vector3Int Size
    {
        // Read fresh from the setters every time, so it reflects their clamped or wrapped values.
        get { return new Vector3Int(SetterX.Value, SetterY.Value, SetterZ.Value); }
        private set
        {
            SetterX.Value = value.x;
            SetterY.Value = value.y;
            SetterZ.Value = value.z;
        }
    }

    private void Start()
    {
        // SetRange resets each setter to its minimum, so a size applied through
        // UpdateSelectedOption before Start is replaced by (4, 2, 4).
        SetterX.SetRange(SizeXMin, SizeXMax);
        SetterY.SetRange(SizeYMin, SizeYMax);
        SetterZ.SetRange(SizeZMin, SizeZMax);

        // A preset only fills the X and Z setters; the size is still asked for with the Set button.
        foreach (PresetButtonUI presetButton in presetButtons)
        {
            presetButton.OnPresetButtonClick += (object o, PresetButtonUI.OnPresetButtonClickEventArgs e) =>
            {
                // Preset values still pass through each setter's range rule.
                SetterX.Value = e.sizeX;
                SetterZ.Value = e.sizeZ;
            };
        }

        setSizeButton.onClick.AddListener(() =>
        {
            OnValueChanged(Size);
        });
    }

    public override void UpdateSelectedOption(Vector3Int value)
    {
        // Each axis goes through its setter's limits, so the size shown can differ from value.
        Size = value;
    }
}
