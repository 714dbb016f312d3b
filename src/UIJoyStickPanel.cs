/*
 * Moves the on-screen joystick markers to follow EasyJoystick's On_JoystickGUI event, which
 * reports the area and touch rectangles in screen coordinates that are converted to world
 * positions through UICamera.currentCamera. After a touch ends, Update fades the markers from
 * alpha 1 toward 0 over mTime seconds, then marks them hidden and resets the joystick position.
 * The "T3.PLAYERTOUCHMOVE" setting decides whether the window object is hidden. When that setting
 * is off at show time, Update reads it again after the first GUI event that follows.
 */
using UnityEngine;
using FenteDex;

public class UIJoyStickPanel : GameUIPanelBase 
{

    private Transform joystickAreaZone;
    private Transform joystickDeadZone;
    private Transform joystickTouchZone;

    /// <summary>
    /// True while the fade after a touch-up is running.
    /// </summary>
    private bool mAutoAlpha = false;
    /// <summary>
    /// Time.time at the moment the fade began.
    /// </summary>
    private float mCurTime = 0;
    /// <summary>
    /// Fade length in seconds.
    /// </summary>
    private float mTime = 1;
    /// <summary>
    /// Stops OnJoystickTouchUp from starting a fade; set in Awake and when a fade completes,
    /// cleared by OnJoystickTouchStart.
    /// </summary>
    private bool mHide = false;
    private bool mFirst = false;
    /// <summary>
    /// Last area rectangle applied, so the area marker moves only when its corner changes.
    /// </summary>
    private Rect mZone;

    private bool mIsOnShow = false;
    private bool mIsOnJoystickGUI = false;


    private GameObject window;

    private void Awake()
    {
        window = ObjectCommon.GetChild(gameObject, "Window", false);

        GameObject tempObj = ObjectCommon.GetChild(window, "touch", false);
        if (tempObj != null)
        {
            joystickTouchZone = tempObj.transform;
        }

        tempObj = ObjectCommon.GetChild(window, "ss1", false);
        if (tempObj != null)
        {
            joystickAreaZone = tempObj.transform;
        }

        // Subscribed here and removed in OnRemove; OnJoystickGUI itself returns while the
        // GameObject is inactive.
        EasyJoystick.On_JoystickGUI += OnJoystickGUI;

        mHide = true;
    }

    public void OnJoystickTouchUp()
    {
        if (mHide)
        {
            return;
        }

        if (mAutoAlpha)
        {
            return;
        }
        
        // Starts the fade once per release; another touch-up while fading is ignored.
        mAutoAlpha = true;
        mCurTime = Time.time;
    }

    public void OnJoystickTouchStart()
    {
        mAutoAlpha = false;
        // Cancels any running fade and restores full alpha at once.
        SetAlpha(1);

        mHide = false;
    }

    public override void OnShow(object showParam = null)
    {
        string autoPlayerTouchMoveKey = "T3.PLAYERTOUCHMOVE";
        if (Singleton<CustomManager>.GetInstance().CustomJoystickInput != null)
        {
            Singleton<CustomManager>.GetInstance().CustomJoystickInput.ResetJoystickPos();
        }

        if (Singleton<SysSetPlayerPrefsManager>.GetInstance().GetSysConfigBool(autoPlayerTouchMoveKey))
        {
            HideWindowObj(true);
            mIsOnShow = false;
        }
        else
        {
            mIsOnShow = true;
        }
    }

    public override void OnClose()
    {
        mIsOnShow = false;
        mIsOnJoystickGUI = false;

        if (joystickAreaZone != null && Singleton<CustomManager>.GetInstance().CustomJoystickInput != null && Singleton<CustomManager>.GetInstance().CustomJoystickInput.easyJoystick != null)
        {
            // On close both markers are moved to easyJoystick's current joystickPosition,
            // converted from screen to world coordinates.
            tempPos.Set(Singleton<CustomManager>.GetInstance().CustomJoystickInput.easyJoystick.joystickPosition.x, Singleton<CustomManager>.GetInstance().CustomJoystickInput.easyJoystick.joystickPosition.y, 0);
            joystickAreaZone.position = UICamera.currentCamera.ScreenToWorldPoint(tempPos);
        } 
        
        if (joystickTouchZone != null && Singleton<CustomManager>.GetInstance().CustomJoystickInput != null && Singleton<CustomManager>.GetInstance().CustomJoystickInput.easyJoystick != null)
        {
            tempPos.Set(Singleton<CustomManager>.GetInstance().CustomJoystickInput.easyJoystick.joystickPosition.x, Singleton<CustomManager>.GetInstance().CustomJoystickInput.easyJoystick.joystickPosition.y, 0);
            joystickTouchZone.position = UICamera.currentCamera.ScreenToWorldPoint(tempPos);
        }
    }

    public override void OnRemove()
    {
        EasyJoystick.On_JoystickGUI -= OnJoystickGUI;
    }
    
    private Vector3 tempPos = Vector3.zero;
    private void Update()
    {
        if (mAutoAlpha)
        {
            // Linear fade: with mTime 1, a is 0.75 a quarter second after touch-up and reaches 0
            // after one second.
            float a = 1 - (Time.time - mCurTime) / mTime;
            if (a > 0)
            {
                SetAlpha(a);
            }
            else
            {
                // The fade ends with alpha back at 1 and the joystick position reset; mHide then
                // blocks further fades until a new touch start.
                mAutoAlpha = false;
                mHide = true;
                SetAlpha(1);
                Singleton<CustomManager>.GetInstance().CustomJoystickInput.ResetJoystickPos();
            }
        }

        // Both flags are cleared so the setting is applied once per show, on the first GUI event
        // after it.
        if (mIsOnShow && mIsOnJoystickGUI)
        {
            mIsOnShow = false;
            mIsOnJoystickGUI = false;
            string autoPlayerTouchMoveKey = "T3.PLAYERTOUCHMOVE";
            HideWindowObj(Singleton<SysSetPlayerPrefsManager>.GetInstance().GetSysConfigBool(autoPlayerTouchMoveKey));
        }
    }
    

    public void OnJoystickGUI(Rect zone, Rect touch)
    {
        if (!gameObject.activeSelf)
        {
            return;
        }

        if (mHide && mFirst)
        {
            return;
        }
        mFirst = false;

        if (joystickAreaZone != null)
        {
            // Only the lower-left corner is compared, so a change in size alone does not move the
            // area marker.
            if (mZone.xMin != zone.xMin || mZone.yMin != zone.yMin)
            {
                tempPos.Set(zone.xMin, zone.yMin, 0);
                joystickAreaZone.position = UICamera.currentCamera.ScreenToWorldPoint(tempPos);

                mZone = zone;
            }
        }

        if (joystickTouchZone != null)
        {
            // Unlike the area marker, the touch marker is repositioned on every event.
            tempPos.Set(touch.xMin, touch.yMin, 0);
            joystickTouchZone.position = UICamera.currentCamera.ScreenToWorldPoint(tempPos);
        }
         
        mIsOnJoystickGUI = true;        
    }

    public void HideWindowObj(bool hide)
    {
        if (window == null)
        {
            return;
        }
        // Passing true deactivates the whole Window child, including both markers.
        window.SetActive(!hide);
    } 
}
