/*
 * Extension methods on Orientation. SwitchOrientation turns Switched into Default and any other
 * value into Switched, and the two checks each compare against a single value.
 */
using UnityEngine;

public static class OrientationMethods
{
    public static Orientation SwitchOrientation(this Orientation orientation)
    {
        return (orientation == Orientation.Switched) ? Orientation.Default : Orientation.Switched;
    }

    public static bool isDefault(this Orientation orientation)
    {
        return orientation == Orientation.Default;
    }

    public static bool isSwitched(this Orientation orientation)
    {
        return orientation == Orientation.Switched;
    }
}
