/*
 * Registered before the first scene loads so input bindings can name it. On Windows it divides
 * each value by 120, so 120 becomes 1; elsewhere it leaves the value unchanged.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class WindowsScrollFixProcessor : InputProcessor<float>
{
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Initialize()
    {
        InputSystem.RegisterProcessor<WindowsScrollFixProcessor>();
    }

    bool _isWindows = Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer;

    public override float Process(float value, InputControl control)
    {
        if (!_isWindows) return value;
        return value / 120;
    }
}
