/*
 * Draws a software cursor and hides the system cursor while it is shown. The texture is chosen by
 * path or by CursorType, loaded from Resources and drawn 32 by 32 pixels at the mouse in OnGUI.
 * Awake publishes this component as the static instance and fills the type-to-path table, so the
 * enum overload works only after Awake.
 */
using UnityEngine;
using System.Collections.Generic;
using Common;


public class CursorManager : MonoBehaviour
{

    public enum CursorType
    {
        Cursor_Normal,//正常的
        Cursor_Attack,//攻击
        Cursor_Drag,//拖放
        Cursor_Pick,//拾取
        Cursor_Count,
    }

    Texture mCursor = null;

    private static CursorManager mInst = null;
    Dictionary<CursorType, string> mCursors = new Dictionary<CursorType, string>();

    public static CursorManager instance
    {
        get
        {
            return mInst;
        }
    }

    public void SetCursor(string path)
    {
        mCursor = Resources.Load(path) as Texture;
    }

    public void SetCursor(CursorType type)
    {
        // Cursor_Count has no table entry, so passing it throws KeyNotFoundException.
        string path = mCursors[type];
        mCursor = Resources.Load(path) as Texture;
    }

    void Awake()
    {
        mInst = this;

        mCursors[CursorType.Cursor_Normal] = "Cursor/cursor_normal";
        mCursors[CursorType.Cursor_Attack] = "Cursor/mouse_attack";
        mCursors[CursorType.Cursor_Drag] = "Cursor/cursor_drag";
        mCursors[CursorType.Cursor_Pick] = "Cursor/cursor_normal";
    }

    void OnGUI()
    {
        if (mCursor != null)
        {
            Vector3 pos = Input.mousePosition;
            // Input.mousePosition counts y from the bottom while GUI rects count from the top, so
            // y is flipped. The texture's top-left corner sits at the mouse point.
            Rect rt = new Rect(pos.x, Screen.height - pos.y, 32.0f, 32.0f);
            GUI.DrawTexture(rt, mCursor);
        }
    }

    public void ShowDragCursor(bool val)
    {
        if (val)
        {
            Screen.showCursor = false;
            this.SetCursor(CursorType.Cursor_Drag);
        }
        else
        {
            Screen.showCursor = true;
            mCursor = null;
        }
    }

    public void ShowCursor(CursorType type, bool show)
    {
        if(show)
        {
            Screen.showCursor = false;
            this.SetCursor(type);
        }
        else
        {
            Screen.showCursor = true;
            mCursor = null;
        }
    }

}
