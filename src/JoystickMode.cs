using UnityEngine;

/// <summary>
/// Lists the axis modes a joystick can use: both axes, horizontal only, or vertical only.
/// </summary>
public enum JoystickMode { AllAxis, Horizontal, Vertical}
