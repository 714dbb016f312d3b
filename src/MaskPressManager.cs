/*
 * Static gate for UI presses while one object holds focus, plus an optional log of clicked object
 * paths. Callers set mFocusGameObj, mFocusEnd and mForcefocus. CanPress returns true only when
 * forced focus is on and the mouse ray misses the focus object. CheckCanPress releases the focus
 * and runs mFocusEnd when the ray hits it. Both cast the ray from UICamera.currentCamera through
 * the mouse position.
 */
using System;
using UnityEngine;

internal class MaskPressManager
{
    public delegate void OnFocusEnd();
    public static MaskPressManager.OnFocusEnd mFocusEnd;
    public static GameObject mFocusGameObj = null;
    public static BetterList<GameObject> mSkipObjs = new BetterList<GameObject>();
    public static bool mForcefocus = false;

    public MaskPressManager()
    {
    }

    public static bool mRecordClick = false;
    private static GameObject mLastClickObj = null;
    public static string mRecordStr = string.Empty;

    /// <summary>
    /// 是否可以进入点击
    /// </summary>
    public static bool CanPress(GameObject currentObj)
    {
        // While recording, builds the object's path by walking up the parents to the child of an
        // object named "UI Root". For example, Button under Panel under UI Root gives
        // "Panel/Button", which is appended on a new line. The walk requires such an ancestor.
        if (mRecordClick && (currentObj != mLastClickObj) && (currentObj != null))
        {
            string text = currentObj.name;
            GameObject gameObject = currentObj;
            while (gameObject.transform.parent.gameObject.name != "UI Root")
            {
                gameObject = gameObject.transform.parent.gameObject;
                text = gameObject.name + "/" + text;
            }
            MaskPressManager.mRecordStr += "\r\n" +  text;
        }

        // 有焦点，且当前点击的不是焦点对象，且当前点击的不在忽略列表中
        if (mFocusGameObj != null && mFocusGameObj != currentObj && !mSkipObjs.Contains(currentObj))
        {
            // Without mForcefocus this branch falls through to false, so only forced focus can
            // yield true.
            if (mForcefocus)
            {
                Ray lastWorldRay = UICamera.currentCamera.ScreenPointToRay(Input.mousePosition);
                // RaycastAll returns every collider along the ray, so the focus object counts as
                // hit even when another collider lies in front of it.
                RaycastHit[] hits = Physics.RaycastAll(lastWorldRay, float.PositiveInfinity); 
                bool isFocusOjb = false; 
                for (int i = 0; i < hits.Length; i++)
                { 
                    RaycastHit hit = hits[i]; 
                    if (hit.collider != null && hit.collider.gameObject == mFocusGameObj)
                    {
                        isFocusOjb = true;
                    }
                }
                if (!isFocusOjb)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public static bool CheckCanPress(GameObject currentObj)
    {
        // Returns false and does nothing else when no focus is set.
        if (mFocusGameObj != null)
        {
            Ray lastWorldRay = UICamera.currentCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit[] hits = Physics.RaycastAll(lastWorldRay, float.PositiveInfinity);
            bool isFocusOjb = false;
            for (int i = 0; i < hits.Length; i++)
            {
                RaycastHit hit = hits[i];
                if (hit.collider != null && hit.collider.gameObject == mFocusGameObj)
                {
                    isFocusOjb = true;
                }
            }
            if (isFocusOjb)
            {
                MaskPressManager.OnFocusEnd focusEnd = mFocusEnd;
                // Cleared before the call, so a new mFocusEnd or focus assigned inside the
                // callback is kept.
                mFocusEnd = null;
                mFocusGameObj = null;
                if (focusEnd != null)
                {
                    focusEnd();
                }
                return true;
            }
        }
        return false;
    }
}
