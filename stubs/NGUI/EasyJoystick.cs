// Stand-in for the EasyJoystick plug-in: a joystick whose axis a driver sets; each frame it reports its area and knob to On_JoystickGUI.
using UnityEngine;

public class EasyJoystick : MonoBehaviour
{
    public delegate void JoystickGUIHandler(Rect zone, Rect touch);

    public static event JoystickGUIHandler On_JoystickGUI;

    /// <summary>Centre of the joystick on the screen, in pixels.</summary>
    public Vector2 joystickPosition;
    public float zoneRadius = 100f;
    public float touchSize = 30f;

    /// <summary>The knob's deflection, -1..1 on each axis (set by the driver, as a finger would).</summary>
    public Vector2 JoystickAxis;

    void Update()
    {
        if (On_JoystickGUI != null)
        {
            Rect zone = new Rect(joystickPosition.x - zoneRadius, joystickPosition.y - zoneRadius, zoneRadius * 2f, zoneRadius * 2f);
            Vector2 knob = joystickPosition + JoystickAxis * zoneRadius;
            Rect touch = new Rect(knob.x - touchSize, knob.y - touchSize, touchSize * 2f, touchSize * 2f);
            On_JoystickGUI(zone, touch);
        }
    }
}
