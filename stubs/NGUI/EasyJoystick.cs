// Stand-in for the EasyJoystick plug-in: a joystick whose axis a driver sets, or its key simulation (the arrow keys); each frame it reports its area and knob to On_JoystickGUI.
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

    bool mKeyed;

    void Update()
    {
        float x = (Input.GetKey(KeyCode.RightArrow) ? 1f : 0f) - (Input.GetKey(KeyCode.LeftArrow) ? 1f : 0f);
        float y = (Input.GetKey(KeyCode.UpArrow) ? 1f : 0f) - (Input.GetKey(KeyCode.DownArrow) ? 1f : 0f);
        if (x != 0f || y != 0f || mKeyed)
        {
            JoystickAxis = new Vector2(x, y);
        }
        mKeyed = x != 0f || y != 0f;
        if (On_JoystickGUI != null)
        {
            Rect zone = new Rect(joystickPosition.x - zoneRadius, joystickPosition.y - zoneRadius, zoneRadius * 2f, zoneRadius * 2f);
            Vector2 knob = joystickPosition + JoystickAxis * zoneRadius;
            Rect touch = new Rect(knob.x - touchSize, knob.y - touchSize, touchSize * 2f, touchSize * 2f);
            On_JoystickGUI(zone, touch);
        }
    }
}
