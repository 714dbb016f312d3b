using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An icon that can be pressed, clicked (it springs), dropped on another icon (they swap) and,
/// unless locked, dragged away (it is discarded).
/// </summary>
public class UIDragableIcon : UIIconBase
{
    public UIInventoryIndex mIndex;
    private bool mPressed;
    private bool mDragged;
    private bool mDragLock;

    public void SetDragLock(bool dragLock)
    {
        mDragLock = dragLock;
    }

    protected virtual void OnItemPress(bool isPressed)
    {
        if (!isPressed && mDragged && UICamera.hoveredObject == null)
        {
            OnDiscardItem();
        }
        mPressed = isPressed;
        mDragged = false;
    }

    void OnItemDrag(Vector2 delta)
    {
        mDragged = mPressed && !mDragLock;
    }

    /// <summary>
    /// Another icon was dropped on this one.
    /// </summary>
    void OnItemDrop(GameObject go)
    {
        UIDragableIcon other = go == null ? null : go.GetComponent<UIDragableIcon>();
        if (other == null && go != null && go.transform.parent != null)
        {
            other = go.transform.parent.GetComponent<UIDragableIcon>();
        }
        if (other != null && other != this)
        {
            OnReplace(other.mIndex);
        }
    }

    protected virtual void OnReplace(UIInventoryIndex index)
    {
    }

    public void OnMouseClick(List<object> parameters)
    {
        OnSpring();
    }

    public virtual void OnDiscardItem()
    {
    }
}
