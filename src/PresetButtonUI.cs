/*
 * Raises OnPresetButtonClick with a fixed X and Z size each time the Button on the same object is
 * clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class PresetButtonUI : MonoBehaviour
{
    public event System.EventHandler<OnPresetButtonClickEventArgs> OnPresetButtonClick;
    public class OnPresetButtonClickEventArgs : System.EventArgs
    {
        public int sizeX;
        public int sizeZ;
    }

    [SerializeField] private int sizeX;
    [SerializeField] private int sizeZ;
    private Button button;

    private void Start()
    {
        // Without a Button component nothing is wired and the event is never raised.
        if (TryGetComponent<Button>(out button))
        {
            // Built once here, so every click passes this same instance with the sizes read at
            // Start; later changes to sizeX or sizeZ are not seen.
            OnPresetButtonClickEventArgs spawnEventArgs = new OnPresetButtonClickEventArgs()
            {
                sizeX = this.sizeX,
                sizeZ = this.sizeZ,
            };
            button.onClick.AddListener(() =>
            {
                OnPresetButtonClick?.Invoke(this, spawnEventArgs);
            });
        }
    }
}
