/*
 * Applies the serialized time scale on Awake and again whenever Keypad0 is pressed, logging the
 * resulting values.
 */
using UnityEngine;

public class TimeChangerSystem : MonoBehaviour
{
    [SerializeField] private float fixedDeltaTime = 0.02f;
    [SerializeField] private float timeScale = 2f;


    private void Awake()
    {
        Time.timeScale = timeScale;
        // Scaling fixedDeltaTime by timeScale keeps the physics steps per real second unchanged:
        // 0.02 * 2 = 0.04 scaled seconds is still 0.02 real seconds.
        Time.fixedDeltaTime = fixedDeltaTime * Time.timeScale;
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Keypad0))
        {
            Time.timeScale = timeScale;
            Time.fixedDeltaTime = fixedDeltaTime * Time.timeScale;
            Debug.Log(Time.timeScale);
            Debug.Log(Time.fixedDeltaTime);
        }
    }
}
