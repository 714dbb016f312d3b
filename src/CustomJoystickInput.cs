using UnityEngine;

/// <summary>
/// The movement joystick on the screen (an EasyJoystick on the same object): where it rests, and
/// whether a screen point falls on it.
/// </summary>
public class CustomJoystickInput : MonoBehaviour
{
    public EasyJoystick easyJoystick;

    private Vector2 mRestPosition;

    void Awake()
    {
        easyJoystick = GetComponent<EasyJoystick>();
        if (easyJoystick == null)
        {
            easyJoystick = gameObject.AddComponent<EasyJoystick>();
        }
        mRestPosition = easyJoystick.joystickPosition;
    }

    public bool screenPointInUI(Vector2 point)
    {
        return easyJoystick != null && (point - easyJoystick.joystickPosition).magnitude <= easyJoystick.zoneRadius;
    }

    public void ResetJoystickPos()
    {
        if (easyJoystick != null)
        {
            easyJoystick.joystickPosition = mRestPosition;
            easyJoystick.JoystickAxis = Vector2.zero;
        }
    }
}
