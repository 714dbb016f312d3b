using UnityEngine;

public abstract class TempPanelBase : MonoBehaviour
{
    public abstract void OnShow(object showParam = null);
    public abstract void OnRemove();
    public abstract void OnClose();

    void OnDestroy()
    {
        OnRemove();
    }
    /// <summary>
    /// OnShow and OnClose follow enable and disable, so they run on every activation toggle, not
    /// only the first.
    /// </summary>
    void OnEnable()
    {
        OnShow();
    }

    void OnDisable()
    {
        OnClose();
    }
}
