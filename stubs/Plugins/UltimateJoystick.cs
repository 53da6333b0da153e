// Stand-in for the Ultimate Joystick asset: named on-screen sticks read through static calls. The
// host holds or releases a stick by name.
using System.Collections.Generic;

public class UltimateJoystick
{
    static readonly Dictionary<string, (float x, float y)> _Held = new Dictionary<string, (float x, float y)>();

    public static void Hold(string joystickName, float x, float y)
    {
        _Held[joystickName] = (x, y);
    }

    public static void Release(string joystickName)
    {
        _Held.Remove(joystickName);
    }

    public static bool GetJoystickState(string joystickName)
    {
        return _Held.ContainsKey(joystickName);
    }

    public static float GetHorizontalAxis(string joystickName)
    {
        return _Held.TryGetValue(joystickName, out var axis) ? axis.x : 0f;
    }

    public static float GetVerticalAxis(string joystickName)
    {
        return _Held.TryGetValue(joystickName, out var axis) ? axis.y : 0f;
    }
}
