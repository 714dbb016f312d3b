/*
 * Base for UI windows: subclasses supply OnShow, OnRemove and OnClose, and this class runs the
 * show and close steps around an optional ExUITweenWindowEffect. InitGameUIPanelBase records the
 * time, hooks the tween callbacks and finds an AudioListener; until it runs, the tween paths are
 * skipped. Showing calls OnShow at once. Closing deactivates the object, calls OnClose and stamps
 * closeTime, either after the tween completes or at once when there is none. Shared helpers find
 * children under Anchor/Window to set text, read positions and bind buttons. Others tween child
 * positions and play particles through a UIPanelFxManager added on first use.
 */
using UnityEngine;

public abstract class GameUIPanelBase : MonoBehaviour
{
    #region  method

    // 界面开启接口函数
    public abstract void OnShow(object showParam = null);
    // 界面移除接口函数
    public abstract void OnRemove();
    // 界面关闭接口函数
    public abstract void OnClose();
    #endregion

    #region  members
    // 是否是下载界面
    protected bool mIsDownloadWindow = true;
    // 界面效果
    protected ExUITweenWindowEffect mTweenWindowEffect = null;
    // 界面资源获取对象
    protected PanelResources mPanelResources = null;
    // 界面关闭的时间
    protected float gv;
    /// <summary>
    /// Holds the Time.time value from when the window finished closing. The setter assigns only
    /// when the value differs, which ends the same as a plain set.
    /// </summary>
    public float closeTime
    {
        get { return gv; }
        set
        {
            if (gv != value)
            {
                gv = value;
            }
        }
    }
    protected AudioListener mAudioListener = null;
    // ui特效管理
    private UIPanelFxManager mPanelFxManager = null;

    /// <summary>
    /// Set to false by OnResRelease once the panel's resources have been released.
    /// </summary>
    public bool mResExist = true;
    /// <summary>
    /// Set in InitGameUIPanelBase, right after the window is instantiated.
    /// </summary>
    private float mInstantiateTime = 0f;
    public float InstantiateTime
    {
        get { return mInstantiateTime; }
    }
    /// <summary>
    /// Caches the PanelResources component the first time one is found. While none is attached,
    /// each access repeats the lookup and returns null.
    /// </summary>
    public PanelResources panelResources
    {
        get
        {
            if (mPanelResources == null)
            {
                mPanelResources = gameObject.GetComponent<PanelResources>();
            }
            return mPanelResources;
        }
    }

    public bool downloadWindow
    {
        get { return mIsDownloadWindow; }
        set
        {
            if (mIsDownloadWindow != value)
            {
                mIsDownloadWindow = value;
            }
        }
    }

    #endregion

    #region 系统函数
    /// <summary>
    /// Registers OnTweenWindowCloseEffectComplete as the tween's close callback; when a tween
    /// exists, that callback is where OnClose runs.
    /// </summary>
    public virtual void InitGameUIPanelBase()
    {
        mInstantiateTime = Time.time;
        mTweenWindowEffect = gameObject.GetComponent(typeof(ExUITweenWindowEffect)) as ExUITweenWindowEffect;
        if (mTweenWindowEffect != null)
        {
            mTweenWindowEffect.InitTransform();
            mTweenWindowEffect.OnCloseComplete = OnTweenWindowCloseEffectComplete;
            mTweenWindowEffect.OnShowComplete = OnTweenWindowShowEffectComplete;
        }

        // The AudioListener found among the children is kept here for EnableAudioListener.
        mAudioListener = gameObject.GetComponentInChildren(typeof(AudioListener)) as AudioListener;
    }
    #endregion

    #region 框架事件处理
    public void OnTweenWindowShowEffect()
    {
        if (mTweenWindowEffect != null)
        {
            mTweenWindowEffect.OnShow();
            // OnShow runs right after the tween starts, not when it finishes;
            // OnTweenWindowShowEffectComplete does nothing.
            OnShow(null);
        }
        else
        {
            OnShow(null);
        }
    }

    public void OnTweenWindowShowEffectComplete()
    {
    }

    /// <summary>
    /// With a tween, deactivation, OnClose and closeTime wait for OnTweenWindowCloseEffectComplete;
    /// without one they all happen here at once.
    /// </summary>
    public void OnTweenWindowCloseEffect()
    {
        if (mTweenWindowEffect != null)
        {
            mTweenWindowEffect.OnClose();
        }
        else
        {
            if ( gameObject.activeInHierarchy)
            {
                gameObject.SetActive(false);
            }
            OnClose();

            closeTime = Time.time;
        }
    }

    public void OnTweenWindowCloseEffectComplete()
    {
        if (gameObject.activeInHierarchy)
        {
            gameObject.SetActive(false);
        }
        OnClose();

        closeTime = Time.time;
    }

    void OnDestroy()
    {
        mTweenWindowEffect = null;
        mAudioListener = null;
        mPanelResources = null;
        mPanelFxManager = null;
    }
    #endregion

    #region other callback

    protected virtual void OnStart()
    {

    }

    public virtual void OnRetureLogin()
    {
    }

    public virtual void OnClear()
    {

    }
    #endregion

    /// <summary>
    /// Does nothing when no PanelResources component exists. Otherwise it marks the resources as
    /// gone, releases them, and unregisters the window under its GameObject name.
    /// </summary>
    public void OnResRelease()
    {
        if (panelResources != null)
        {
            mResExist = false;
            panelResources.OnResRelease();
            UIResourceManager.instance.RemoveLoadWindow(gameObject.name);
        }
    }

    public void SetAlpha(float alpha)
    {
        // This overload returns only widgets on active objects, so inactive children keep their
        // alpha.
        UIWidget[] iws = gameObject.GetComponentsInChildren<UIWidget>();

        foreach (var item in iws)
        {
            item.alpha = alpha;
        }
    }

    // 查找窗口体
    protected GameObject FindWindow()
    {
        return ObjectCommon.GetChild(gameObject, "Anchor/Window", false);
    }

    // 设置文本
    protected void SetText(string name, string text)
    {
        // Does nothing if the window or the named child is missing. Any UILabel, ExUIRichLabel and
        // ExUIButton found on the child all receive the same text.
        GameObject window = FindWindow();
        if (window == null)
        {
            return;
        }

        GameObject par = ObjectCommon.GetChild(window, name, false);
        if (par == null)
        {
            return;
        }

        UILabel label = par.GetComponent(typeof(UILabel)) as UILabel;
        if (label != null)
        {
            label.text = text;
        }

        ExUIRichLabel richLabel = par.GetComponent(typeof(ExUIRichLabel)) as ExUIRichLabel;
        if (richLabel != null)
        {
            richLabel.text = text;
        }

        ExUIButton button = par.GetComponent(typeof(ExUIButton)) as ExUIButton;
        if (button != null)
        {
            button.text = text;
        }
    }

    protected Vector3 GetLocalPosition(string name)
    {
        GameObject window = FindWindow();
        if (window == null)
        {
            // A miss returns Vector3.zero, which cannot be told apart from a child that really
            // sits at the origin.
            return Vector3.zero;
        }

        GameObject par = ObjectCommon.GetChild(window, name, false);
        if (par == null)
        {
            return Vector3.zero;
        }

        return par.transform.localPosition;
    }

    protected void SetExUIButtonEvent(ref ExUIButton rButton, string name,
        TmUiEvent OnClick = null)
    {
        GameObject window = FindWindow();
        if (window == null)
        {
            return;
        }

        GameObject par = ObjectCommon.GetChild(window, name, false);
        if (par == null)
        {
            return;
        }

        // rButton keeps its old value when the window or child is missing, but becomes null when
        // the child has no ExUIButton. A null OnClick clears any existing click handler.
        rButton = par.GetComponent(typeof(ExUIButton)) as ExUIButton;
        if (rButton == null)
        {
            return;
        }

        rButton.OnButtonClick = OnClick;
    }

    /// <summary>
    /// 面板间信息通知
    /// </summary>
    public virtual void OnImpulsePanelMsg(string msg)
    { 
    }

    public virtual void EnableAudioListener(bool turnOff)
    {
        if (mAudioListener != null)
        {
            // The enabled flag is set to the argument, so passing true turns the listener on.
            mAudioListener.enabled = turnOff;
        }
    }

    #region ui动画播放

    protected int PlayUIEffects(string name, Transform parent = null)
    {
        if(mPanelFxManager == null)
        {
            // The effect manager is added on first use. If adding it fails, 0 is returned in place
            // of an effect id.
            mPanelFxManager = gameObject.AddComponent(typeof(UIPanelFxManager)) as UIPanelFxManager;

            if (mPanelFxManager == null)
            {
                return 0;
            }
        }
        if(parent == null)
        {
            parent = gameObject.transform;
        }

        // StopUIEffects takes the id returned here, and it does nothing until an effect has been
        // played.
        return mPanelFxManager.PlayParticle(name, parent);
    }

    protected void StopUIEffects(int Id)
    {
        if(mPanelFxManager == null)
        {
            return;
        }

        mPanelFxManager.StopParticle(Id);
    }

    #endregion

    /// <summary>
    /// 给定一个控件返回它相对于此窗口的全路径
    /// EX: /s2/s3/s4/
    /// </summary>
    protected string GetFullElePath(GameObject go)
    {
        if (go == null)
        {
            return string.Empty;
        }

        string path = string.Empty;
        // Walks upward and stops at the topmost object, which is left out of the path. For
        // Root/P/s2/s3 with go = s3, the path grows as s3/, then s2/s3/, then P/s2/s3/, and the
        // result is /P/s2/s3/.
        for (Transform trans = go.transform; trans != null && trans.parent != null; trans = trans.parent)
        {
            path = string.Format("{0}/{1}", trans.name, path);
        }
        path = "/" + path;
        return path;
    }

    /// <summary>
    /// 给定一个控件返回它相对于此窗口的路径
    /// EX: s2/s3/s4/
    /// </summary>
    protected string GetElePath(GameObject go)
    {
        if (go == null)
        {
            return string.Empty;
        }

        string path = string.Empty;
        for (Transform trans = go.transform; trans != null && trans.parent != null; trans = trans.parent)
        {
            path = string.Format("{0}/{1}", trans.name, path);

            // Stops once the parent is this panel's object, so for Panel/s2/s3/s4 with go = s4 the
            // result is s2/s3/s4/. An object outside this panel gives an empty string.
            if (trans.parent.gameObject == gameObject)
            {
                return path;
            } 
        }

        return string.Empty;
    }

    /// <summary>
    /// 移动控件位置
    /// </summary>
    protected bool MoveEle(string comPath, Vector3 deltaVector,float duration, float delay = 0)
    {
        // A negative duration fails, a zero delta succeeds without changing anything, and a
        // missing child fails.
        if (duration < 0)
        {
            return false;
        }

        if (deltaVector == Vector3.zero)
        {
            return true;
        }

        GameObject go = ObjectCommon.GetChild(gameObject, comPath, false);
        if (go == null)
        {
            return false;
        }

        Vector3 destPosition = go.transform.localPosition + deltaVector;
        // With zero duration the object jumps now, and the tween below is still set up from the
        // new position to the same destination. Example: starting at (10,0,0) with delta (5,0,0)
        // and duration 0.3, the tween runs x from 10 to 15.
        if (duration == 0)
        {
            go.transform.localPosition = destPosition;
        }

        TweenPosition oldWP = go.GetComponent<TweenPosition>();
        if (oldWP != null)
        {
            // An existing TweenPosition is rewound and reused, so the object never gets a second
            // one.
            oldWP.ResetToBeginning();
        }

        TweenPosition tp = oldWP;
        if (tp == null)
        {
            tp= go.AddComponent<TweenPosition>();
        }

        tp.worldSpace = false;
        tp.delay = delay;
        tp.duration = duration;
        tp.from = go.transform.localPosition;
        tp.to = destPosition;
        tp.Play(true);
        return true;
    }

    /// <summary>
    /// 移动控件至
    /// </summary>
    protected bool MoveEleTo(string comPath, Vector3 destPosition, float duration, float delay = 0)
    {
        if (duration < 0)
        {
            return false;
        }

        GameObject go = ObjectCommon.GetChild(gameObject, comPath, false);
        if (go == null)
        {
            return false;
        }

        // If the object is already at the target, the call reports success and starts no tween.
        if (destPosition == go.transform.localPosition)
        {
            return true;
        }

        if (duration == 0)
        {
            go.transform.localPosition = destPosition;
        }

        TweenPosition oldWP = go.GetComponent<TweenPosition>();
        if (oldWP != null)
        {
            oldWP.ResetToBeginning();
        }

        TweenPosition tp = oldWP;
        if (tp == null)
        {
            tp = go.AddComponent<TweenPosition>();
        }

        tp.worldSpace = false;
        tp.delay = delay;
        tp.duration = duration;
        tp.from = go.transform.localPosition;
        tp.to = destPosition;
        tp.Play(true);
        return true;
    }


}
