/*
 * Turns pointer callbacks on its game object into either a delegate call or a message to the
 * parent object. Clicks and hovers pass through disposalEvent to the handler given to SetDelegate,
 * and only when the trigger field matches the event. A click carries the object's name and which
 * button was released, while a hover carries only the over flag. Drag, press, drop and (in the
 * macOS editor only) tooltip callbacks go to the parent through SendMessage whatever trigger and
 * enabled are. No handler runs until SetDelegate is called, and OnDestroy puts every field back to
 * its start value.
 */
using UnityEngine;
using System.Collections.Generic;

public class SendEventBase : MonoBehaviour 
{
    public enum Trigger
    {
        OnClick,
        OnMouseOver,
        OnMouseOut,
        OnPress,
        OnRelease,
        OnLeftClick,
        OnLeftDbclick,
        OnRightClick,
        OnRightDBclick,
    }

    /// <summary>
    /// Stays null until SetDelegate runs; disposalEvent also needs isDelegate to be true before it
    /// calls this.
    /// </summary>
    protected VoidDelegate mDelegateFun = null;
    public delegate void VoidDelegate(List<object> parameters);
    public Trigger trigger = Trigger.OnClick;
    public bool isDelegate = false;
    float mLastClickTime = 0f;
    /// <summary>
    /// Double-click window in seconds, used by InInterval.
    /// </summary>
    float mDBClickTime = 0.25f;
    /// <summary>
    /// -1 means no button has been recorded yet.
    /// </summary>
    int mLastMouseID = -1;
    private void OnDestroy()
    {
        mDelegateFun = null;
        isDelegate = false;
        mLastClickTime = 0.0f;
        mDBClickTime = 0.25f;
        mLastMouseID = -1;
    }

    /// <summary>
    /// Turns on dispatch and replaces any earlier handler; it does not add to it.
    /// </summary>
    public void SetDelegate(VoidDelegate fun)
    {
        isDelegate = true;
        mDelegateFun = fun;
    }

    void Start()
    {

    }

    /// <summary>
    /// Payload is [object name, trigger]; a left click on an object named "btnOk" gives the handler
    /// ["btnOk", Trigger.OnLeftClick].
    /// </summary>
    void Click(Trigger click)
    {
        List<object> parameter = new List<object>();
        parameter.Add(gameObject.name);
        parameter.Add(click);
        disposalEvent(parameter);
    }

    /// <summary>
    /// True only when the same button as the last recorded one comes again within mDBClickTime of
    /// mLastClickTime, e.g. 0.2 s later with the 0.25 s window; if no button is recorded or the
    /// button differs, it returns false.
    /// </summary>
    bool InInterval(int nButton)
    {
        if (mLastMouseID == -1 || (nButton != mLastMouseID))
        {
            return false;
        }
        if (Time.time - mLastClickTime <= mDBClickTime)
            return true;
        return false;
    }

    /// <summary>
    /// Runs only when the component is enabled and trigger is OnClick. Button 0 is checked first,
    /// so if both buttons are released in the same frame it counts as a left click; any other
    /// button returns without dispatch.
    /// </summary>
    void OnClick()
    {
        if (enabled)
        {
            if (trigger == Trigger.OnClick)
            {
                int eventid = -1;

                if(Input.GetMouseButtonUp(0))
                {
                    eventid = 0;
                }
                else if(Input.GetMouseButtonUp(1))
                {
                    eventid = 1;
                }
                else
                    return;

                if (eventid == 0)
                {
                    Click(Trigger.OnLeftClick);
                }
                else if (eventid == 1)
                {
                    Click(Trigger.OnRightClick);
                }
            }
        }
    }

    /// <summary>
    /// Unlike clicks, the hover payload holds only the bool, with no object name.
    /// </summary>
    void OnHover(bool isOver)
    {
        if (enabled)
         {
            if (trigger == Trigger.OnMouseOver)
            {
                List<object> parameter = new List<object>();
                parameter.Add(isOver);
                disposalEvent(parameter);
            }
         }
    }

    void disposalEvent(List<object> parameters)
    {
        if (isDelegate && mDelegateFun != null)
        {
            mDelegateFun(parameters);
        }
    }

    /// <summary>
    /// Relays only when the platform setting is the macOS editor; on any other platform tooltips
    /// are ignored.
    /// </summary>
    void OnTooltip(bool val)
    {
        if (xyjClient.Setting.Platform == RuntimePlatform.OSXEditor)
        {
            GameObject debugWindow = gameObject.transform.parent.gameObject;
            if (debugWindow != null) debugWindow.SendMessage("OnItemGameUITooltip", val, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Drag, press and drop are forwarded to the parent on every call; DontRequireReceiver keeps
    /// SendMessage from raising an error when no parent script handles the message.
    /// </summary>
    void OnDrag(Vector2 delta)
    {
        GameObject drag = gameObject.transform.parent.gameObject;
        if (drag != null) drag.SendMessage("OnItemDrag", delta, SendMessageOptions.DontRequireReceiver);
    }

    void OnPress(bool isPressed)
    {
        GameObject item = gameObject.transform.parent.gameObject;
        if (item != null) item.SendMessage("OnItemPress", isPressed, SendMessageOptions.DontRequireReceiver);
    }

    void OnDrop(GameObject go)
    {
        GameObject item = gameObject.transform.parent.gameObject;
        if (item != null) item.SendMessage("OnItemDrop", go, SendMessageOptions.DontRequireReceiver);
    }

}
