/*
 * Holds mouse callbacks for a character object and a double-click timer that Awake, Init and Reset
 * all set to 0.25 seconds.
 */
using UnityEngine;


class CharacterGameObjectTracker:MonoBehaviour
{
    #region cb
    public delegate void MouseDBDownDelegate(GameObject go, int mouseID);
    public MouseDBDownDelegate MouseDBDown;
    public delegate void MouseDownDelegate(GameObject go, int mouseID);
    public MouseDownDelegate MouseDown;
    #endregion
    void Awake()
    {
        Init();
    }

    public void Init()
    {
        InitCommon();
    }

    public void Reset()
    {
        InitCommon();
    }

    void InitCommon()
    {
        mDoubleClickTime = 0.25f;
    }



    void DoubleClickCharater()
    {
        // The event fires only while the timer is below 0.25. The 0.25 set by InitCommon therefore
        // blocks the first call. Dropping the timer to 0 afterwards lets a following call fire
        // unless something raises it again.
        if(mDoubleClickTime < 0.25f && MouseDBDown != null)
        {
            MouseDBDown(gameObject,0);
        }
        mDoubleClickTime = 0.0f;
    }
    

    float mDoubleClickTime = 0.0f;

    bool mCanDoubleClick = false;
    bool mMouseIn = false;
}
