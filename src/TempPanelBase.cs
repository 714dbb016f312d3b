/*
 * Maps Unity events to panel callbacks: enable shows, disable closes, destroy removes.
 */
using UnityEngine;

public abstract class TempPanelBase : GameUIPanelBase
{
    void OnDestroy()
    {
        OnRemove();
    }
    void OnEnable()
    {
        OnShow();
    }

    void OnDisable()
    {
        OnClose();
    }
}
