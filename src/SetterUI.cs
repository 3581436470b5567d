/*
 * Keeps an integer tied to a TMP input field and to plus and minus buttons. The value is held
 * within a range given by SetRange, by clamping or, when overflow is on, by wrapping around. Every
 * write to Value rewrites the field text.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class SetterUI : MonoBehaviour
{
    [SerializeField] private Button plusButton;
    [SerializeField] private Button minusButton;
    [SerializeField] private TMP_InputField inputField;
    [SerializeField] private bool overflow;
    private int value;
    /// <summary>
    /// Both limits are zero until SetRange runs, so any value set before that becomes 0.
    /// </summary>
    private int minValue;
    private int maxValue;

    public int Value
    {
        get { return value; }
        set 
        {
            if (overflow)
            {
                // Wraps within minValue..maxValue: with 4..56 the range is 53, so 57 becomes 4 and
                // 3 becomes 56.
                var range = maxValue - minValue + 1;
                var result = (value - minValue) % range;
                // The C# remainder can be negative, so the range is added back to bring it into
                // 0..range-1.
                result = result < 0 ? result + range : result;
                this.value = result + minValue;
            }
            else
            {
                this.value = Mathf.Clamp(value, minValue, maxValue);
            }
            UpdateVisuals();
        }
    }

    private void Start()
    {
        inputField.contentType = TMP_InputField.ContentType.IntegerNumber;

        plusButton.onClick.AddListener(() =>
        {
            Value += 1;
        });

        minusButton.onClick.AddListener(() =>
        {
            Value -= 1;
        });

        inputField.onEndEdit.AddListener((string s) =>
        {
            // Text that does not parse is replaced by the current value instead of being kept.
            if (int.TryParse(s, out int parsed))
                Value = parsed;
            else
                UpdateVisuals();
        });

        UpdateVisuals();
    }

    private void UpdateVisuals()
    {
        inputField.text = value.ToString();
    }

    public void SetRange(int minValue, int maxValue)
    {
        // An inverted range is ignored, leaving the old limits and value in place.
        if (minValue > maxValue)
            return;

        this.minValue = minValue;
        this.maxValue = maxValue;
        // Resets the value to the new minimum each time the range changes.
        Value = minValue;
    }
}
