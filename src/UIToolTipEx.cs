/*
 * Shows up to three tip boards plus a row of action buttons for whatever tip parameters
 * UIToolTipManagerEx hands over. OnShow fetches the pending parameters, copies them in through
 * InitShowParam, then writes the texts, builds the buttons and places the boards, in that order.
 * Button clicks arrive through CTipButton as slot indexes into mTipButtons. Most names are
 * forwarded to the manager before the panel closes; the internal Compare name instead spreads the
 * boards side by side. All closing goes through CloseWindow, which is suppressed until
 * mCloseProtect. A touch-up outside the panel also closes it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Common;

/// <summary>
/// Binds one list button to a slot number so a single handler can serve every button in the list.
/// </summary>
public class CTipButton
{
    public int mSlot;
    public HandleOnClicked mHandle;
    public ExUIButton mBtn;

    public CTipButton()
    {
        mSlot = -1;
        mHandle = null;
        mBtn = null;

    }
    public void Init(string name, ExUIButton btn, int slot, HandleOnClicked handle)
    {
        mHandle = handle;
        mSlot = slot;
        mBtn = btn;

        if (btn != null)
        {
            // The button's label comes from the static string table keyed by the same name that
            // the click handler later resolves through the slot.
            btn.OnButtonClick = new TmUiEvent(Clicked);
            btn.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal(name);

            // Only the equip-guide button is emphasized; every other name cancels emphasis,
            // because list buttons are reused between shows.
            if (name == UIToolTipManagerEx.CTipBtnCSS.ToString(UIToolTipManagerEx.TTipButtonType.enEquipGuide))
            {
                btn.EnableEmphasize();
            }else
            {
                btn.CancelEmphasize();
            }
        }
    }
    public void Clear()
    {
        // Detaching the click event stops a reused button from calling a handler that belongs to
        // an earlier tip.
        if (mBtn != null)
        {
            mBtn.OnButtonClick = null;
        }
        mBtn = null;
        mHandle = null;
        mSlot = -1;
    }

    void Clicked()
    {
        if (mHandle != null)
        {
            mHandle(mSlot);
        }
    }

    public delegate void HandleOnClicked(int nSlot);
    
}



/// <summary>
/// Wraps one tip board GameObject, holding its rich label rl1 and button b1.
/// </summary>
public class CTipBoard
{
    GameObject mGoRoot;
    ExUIRichLabel mRLabText;
    ExUIButton mBtn;
    Common.VoidDelegate mHandleBtnClicked;

    public CTipBoard()
    {

    }

    /// <summary>
    /// The click handler is stored even if no b1 child exists, but then nothing ever calls it.
    /// </summary>
    public void Init(GameObject goRoot, Common.VoidDelegate handleClicked)
    {
        if (goRoot == null)
        {
            return;
        }
        mGoRoot = goRoot;
        mRLabText = ObjectCommon.GetChildRichLabel(goRoot, "rl1");
        mBtn = ObjectCommon.GetChildExUIButton(mGoRoot, "b1");
        mHandleBtnClicked = handleClicked;

        if (mBtn != null)
        {
            mBtn.OnButtonClick = new TmUiEvent(OnBtnClicked);
        }

    }

    public GameObject GetRootGameObject()
    {
        return mGoRoot;
    }

    public Vector3 GetLocalPos()
    {
        if (mGoRoot == null)
        {
            return Vector3.zero;
        }
        return mGoRoot.transform.localPosition;
    }

    public void SetPosition(Vector3 pos)
    {
        if (mGoRoot == null)
        {
            return;
        }
        mGoRoot.transform.localPosition = pos;
    }

    public void SetActive(bool act)
    {
        if (mGoRoot == null)
        {
            return;
        }
        mGoRoot.SetActive(act);
    }

    public void SetBtnActive(bool act)
    {
        if (mBtn == null)
        {
            return;
        }
        mBtn.gameObject.SetActive(act);
    }

    public void SetText(string text)
    {
        if (mRLabText == null)
        {
            return;
        }
        // A null text is written as an empty string, so boards with no tip show blank.
        if (string.IsNullOrEmpty(text))
        {
            mRLabText.text = string.Empty;
            return;
        }

        mRLabText.text = text;
    }

    public void Clear()
    {
        if (mRLabText != null)
        {
            mRLabText.Clear();
        }
    }

    /// <summary>
    /// Drops the references and detaches the click event; the board GameObject itself is left in
    /// the scene.
    /// </summary>
    public void Rmove()
    {
        mGoRoot = null;
        mRLabText = null;
        if (mBtn != null)
        {
            mBtn.OnButtonClick = null;
        }
        mBtn = null;

    }

    void OnBtnClicked()
    {
        if (mHandleBtnClicked == null)
        {
            return;
        }
        mHandleBtnClicked();

    }
 
}

//////////////////////////////////////////////////////////////////////////
/// TIP控制器
/// /////////////////////////////////////////////////////////////////////
public class UIToolTipEx : GameUIPanelBase  {


    public enum TToolTipPos
    {
        enLeft = 1,             // 最左
        enScLM = 2,             // 居中偏左
        enLeftMiddle = 3,       // 左居中
        enMiddle = 4,           // 中
        enRightMiddle = 5,      // 右居中
        enScRM = 6,             // 居中偏右
        enRight = 7,            // 最右
        
        enDefault = 8,
    }

    const int nMaxTipCount = 3;
    /// <summary>
    /// Position tables read by AutoTipPos. The first two list one slot for a collapsed board; the
    /// others list one slot per board when two or three tips are expanded.
    /// </summary>
    static TToolTipPos[] mPosCSSRm = { TToolTipPos.enScRM };                                // 右中
    static TToolTipPos[] mPosCSSLm = { TToolTipPos.enScLM };                                // 左中
    static TToolTipPos[] mPosCSSLmRm = { TToolTipPos.enRightMiddle, TToolTipPos.enLeftMiddle };// 左右居中
    static TToolTipPos[] mPosCSSLMR = { TToolTipPos.enRight, TToolTipPos.enMiddle, TToolTipPos.enLeft};// 左中右同时显示

    /// <summary>
    /// Real-time-since-startup value before which CloseWindow does nothing.
    /// </summary>
    float mCloseProtect = 0;

    ExUIListViewTest mBtnListRoot;
    CTipBoard[] mBorderList;
    ExUIButton mBtnClose;
    CTipButton[] mBtnList;
    GameObject mGoBtnRoot;

    string[] mTipButtons;
    List<string> mTipString;
    object mHandleParam;
    UIToolTipManagerEx.TTipPlaceType mTipSource;
    Vector3 mTouchPos;

    /// <summary>
    /// Whether the boards are spread out. OnShow resets it to false, and only a successful
    /// ExpandTips sets it to true.
    /// </summary>
    bool mExpaned;
    float mBordWidth;
    float mBordY;

    static float mExpandDuration = 0.2f;           // 扩散动画时长

    float mShowTime;

    /// <summary>
    /// Board 0 reuses the template itself. Each other board is a clone placed under the same parent
    /// with the template's position and scale and renamed it1, it2 and so on. Every board's button
    /// is wired to CloseWindow. The method returns false only when the template or the array is
    /// missing; a failed clone just leaves that board uninitialized.
    /// </summary>
    bool InitBorderList(GameObject goTemplate)
    {
        if (goTemplate == null)
        {
            return false;
        }

        if (mBorderList == null)
        {
            return false;
        }

        for (int i = 0; i < mBorderList.Length; ++i)
        {
            CTipBoard pBoard = new CTipBoard();
            mBorderList[i] = pBoard;

            if (i == 0)
            {
                pBoard.Init(goTemplate, CloseWindow);
                pBoard.SetActive(false);
                continue;
            }

            GameObject goNew = Instantiate(goTemplate) as GameObject;
            if (goNew == null)
            {
                continue;
            }

            // 动态生成，需要设置父相对关系
            goNew.transform.parent = goTemplate.transform.parent;
            goNew.transform.localPosition = goTemplate.transform.localPosition;
            goNew.transform.localScale = goTemplate.transform.localScale;

	        string szName = string.Format("it{0}", i);
            goNew.name= szName;

            pBoard.Init(goNew, CloseWindow);
            pBoard.SetActive(false);
        }

        return true;
    }

    void OnClickMask(GameObject go)
    {
        CloseWindow();
    }

	// Use this for initialization
	void Awake () 
    {
        
        GameObject go = ObjectCommon.GetChild(gameObject, "Anchor/Window", false);
        if (go == null)
        {
            return;
        }
        mExpaned = false;

        mGoBtnRoot = ObjectCommon.GetChild(go, "button", false);
        mBtnListRoot = ObjectCommon.GetChildComponent<ExUIListViewTest>(go, "button/sv/ExUIGrid/ExUIDragPanelContents/lv1");
        mBtnClose = ObjectCommon.GetChildComponent<ExUIButton>(go, "");

        GameObject goMask = ObjectCommon.GetChild(go, "mask", false);
        if (goMask != null)
        {
            BoxCollider mBox = goMask.GetComponent<BoxCollider>();
            if (mBox != null)
            {
                // A disabled collider is ignored by Physics.Raycast, so the mask never counts as a
                // hit on this panel in OnScreenTouch.
                mBox.enabled = false;
            }
        }


        // 初始化boardlist
        mBorderList = new CTipBoard[nMaxTipCount];
        GameObject goTemplate = ObjectCommon.GetChild(go, "it0", false);
        // Boards are cloned before the button root is moved under it0 below, so only the template
        // board ends up carrying the button list.
        InitBorderList(goTemplate);

        // 获取模板的width & pos;
        // 模板初始化为中, 宽度为固定宽度
        mBordWidth = 0;
        if (goTemplate != null)
        {
            UISlicedSprite mSSBorder = ObjectCommon.GetChildUISlicedSprite(goTemplate, "ss1");
            if (mSSBorder != null)
            {
                // Border width and template height become the spacing unit and the shared y for
                // every position in GetScreenPos. If ss1 is missing, the width stays 0 and the y
                // stays at its default.
                mBordWidth = mSSBorder.localSize.x;
                mBordY = goTemplate.transform.localPosition.y;
            }
        }

        // 调整b1按钮位置,让按钮在容器最底层
        if (goTemplate != null && mGoBtnRoot != null)
        {
            mGoBtnRoot.transform.parent = goTemplate.transform;
        }
	}

    public override void OnShow(object showParam)
    {
        mExpaned = false;

        // When the manager has no pending parameters, the panel hides itself instead of showing
        // stale content.
        UIToolTipManagerEx.CTipShowParam pParam = FenteDex.Singleton<UIToolTipManagerEx>.GetInstance().FetchTipShowParam();
        if (pParam == null)
        {
            GameUIManager.instance.ShowWindow("PTi_Tips", false);
            return;
        }

        InitShowParam(pParam);

        // 文字;
        FlushTipUI();

        // size
        InitSize();

        // 设置位置
        InitPosition();

        mShowTime = Time.realtimeSinceStartup;
        // The handler is removed again in OnClose, which keeps each show to one subscription.
        EasyTouch.On_TouchUp += OnScreenTouch;

    }

    void OnScreenTouch(Gesture gesture)
    {
        if (gesture == null)
        {
            return;
        }

        // A touch-up within 0.5 s of OnShow is ignored.
        if (Time.realtimeSinceStartup - mShowTime < 0.5f)
        {
            return;
        }

        Camera pCamera = UICamera.currentCamera;
        if (pCamera == null)
        {
            return;
        }
        Vector2 vScreenPos = gesture.position;
        Ray ray = pCamera.ScreenPointToRay(vScreenPos);
        RaycastHit hit;
        int mask = pCamera.cullingMask;
        // The ray spans the camera's clip depth and only hits layers the UI camera renders.
        float distance = pCamera.farClipPlane - pCamera.nearClipPlane;
        Physics.Raycast(ray, out hit, distance, mask);
        // 啥也没点中
        if (hit.transform == null)
        {
            CloseWindow();
            return;
        }

        // 点中了特定的UI;
        string szPath = GetFullElePath(hit.transform.gameObject);
        // A hit whose full path contains this panel's object name counts as a touch inside the
        // tooltip and keeps it open; a hit on anything else closes it.
        if (szPath != null && 
            szPath.Contains(this.gameObject.name))
        {
            return;
        }

        CloseWindow();
    }

    void InitShowParam(UIToolTipManagerEx.CTipShowParam param)
    {
        if (param == null)
        {
            return;
        }
        mExpaned = false;
        mHandleParam = param.mHandleParam;
        mTipButtons = param.mTipButtons == null ? null: param.mTipButtons.mBtnList;
        mTipString = param.mTipString;
        mTipSource = param.mTipSource;
        mTouchPos = param.mPos;
        // Runs after mTipString is set, because the Compare button depends on the tip count.
        ProbeAppendBtn(ref mTipButtons);

    }

    enum TConsumeBtn
    {
        Compare = 1,            // 比较
    }

    /// <summary>
    /// Returns true when the panel handles the button itself, which keeps OnBtnClicked from
    /// forwarding the name or closing. Compare sets a close guard that lasts as long as the expand
    /// animation, then spreads the boards.
    /// </summary>
    bool ProbeConsumeHandle(string btn)
    {
        if (string.IsNullOrEmpty(btn))
        {
            return false;
        }

        if (btn == TConsumeBtn.Compare.ToString())
        {
            mCloseProtect = Time.realtimeSinceStartup + mExpandDuration;        // 防止误close
            ExpandTips(true);
            return true;
        }

        return false;
    }

    public override void OnRemove()
    {
        ClearButton();
        RemoveBoard();
    }

    public override void OnClose()
    {
        mExpaned = true;
        mHandleParam = null;
        mTipButtons = null;
        mTipString = null;
        mTipSource = UIToolTipManagerEx.TTipPlaceType.enOther;

        ClearBoard();
        EasyTouch.On_TouchUp -= OnScreenTouch;
    }

    void FlushTipUI()
    {
        FlushTips();
        FlushButtons();
    }

    void ClearButton()
    {
        if (mBtnList == null)
        {
            return;
        }
        for (int i = 0; i < mBtnList.Length; ++i)
        {
            if (mBtnList[i] != null)
            {
                mBtnList[i].Clear();
            }
        }
    }

    void ClearBoard()
    {
        if (mBorderList == null)
        {
            return;
        }

        for (int i = 0; i < mBorderList.Length; ++i)
        {
            CTipBoard pBoard = mBorderList[i];
            if (pBoard == null)
            {
                continue;
            }
            pBoard.Clear();
        }
    }

    void RemoveBoard()
    {
        if (mBorderList == null)
        {
            return;
        }

        for (int i = 0; i < mBorderList.Length; ++i)
        {
            CTipBoard pBoard = mBorderList[i];
            if (pBoard == null)
            {
                continue;
            }
            pBoard.Rmove();
        }
    }

    /// <summary>
    /// Slot i of the list view is paired with buttonConf[i], and i is passed on as the click slot.
    /// Slots with no item or no ExUIButton stay null in mBtnList. The list view is only resized
    /// when its count differs.
    /// </summary>
    void ReloadButton(string[] buttonConf)
    {
        if (mBtnListRoot == null)
        {
            return;
        }

        ClearButton();


        int nCount = buttonConf == null? 0: buttonConf.Length;
        if (mBtnListRoot.GetCount() != nCount)
        {
            mBtnListRoot.Tota = (byte)nCount;
            mBtnListRoot.UpdateItem();
        }


        mBtnList = new CTipButton[nCount];
        for (int i = 0; i < nCount; ++i)
        {
            EXUIListItemTest pItem = mBtnListRoot.GetElmBySlot(i);
            if (pItem == null)
            {
                continue;
            }
            GameObject goTemplate = pItem.GetMObj();
            if (goTemplate == null)
            {
                continue;
            }

            ExUIButton pBtn = goTemplate.GetComponent<ExUIButton>();
            if (pBtn == null)
            {
                continue;
            }

            CTipButton pTipBtn = new CTipButton();
            pTipBtn.Init(buttonConf[i], pBtn, i, OnBtnClicked);
            mBtnList[i] = pTipBtn;
        }
    }

    void ProbeAppendBtn(ref string[] btnList)
    {
        // Example: two tip strings and buttons {A, B} become {A, B, Compare}. One string, or a
        // null button list, leaves the list unchanged.
        int nStr = mTipString == null ? 0 : mTipString.Count;
        int nBtn = btnList == null ? 0 : btnList.Length;
        if (nStr <= 1)      // 对比 是2个以上的String
        {
            return;
        }
        if (btnList == null)
        {
            return;
        }

        string[] newBtn = new string[nBtn + 1];
        btnList.CopyTo(newBtn, 0);
        newBtn[nBtn] = TConsumeBtn.Compare.ToString();

        btnList = newBtn;
    }

    void FlushButtons()
    {
        // 初始化button列表

        if (mBtnListRoot == null)
        {
            return;
        }

        ReloadButton(mTipButtons);

    }

    void ReloadTip(List<string> tipList)
    {
        if (mBorderList == null)
        {
            return;
        }
        // 按照当前设置写入

        int nMax = mBorderList.Length;
        int nCurrent = tipList == null ? 0 : tipList.Count;
        for (int i = 0; i < nMax; ++i)
        {
            CTipBoard pBoard = mBorderList[i];
            if (pBoard == null)
            {
                continue;
            }

            // Boards past the number of tips get empty text; only board 0 is shown until the
            // boards are expanded.
            string szText = i < nCurrent ? tipList[i] : string.Empty;

            pBoard.SetText(szText);

            // 只show第一个
            if (i == 0)
            {
                pBoard.SetActive(true);
            }
            else
            {
                pBoard.SetActive(false);
            }
        }
    }

    void FlushTips()
    {
        if (mBorderList == null)
        {
            return;
        }

        // 按照当前设置写入
        ReloadTip(mTipString);

    }

    void InitSize()
    {

    }

    /// <summary>
    /// Collapsed, every one of the nCount entries gets the same single position. Bag tips go left
    /// of centre and equip tips go right of centre. Any other source goes left of centre when the
    /// touch is on the right half of the screen or at the zero vector, and right of centre
    /// otherwise. Expanded, two tips use right-middle and left-middle, and three use right, middle
    /// and left. Zero tips, or more than three when expanded, give null.
    /// </summary>
    Vector3[] AutoTipPos(UIToolTipManagerEx.TTipPlaceType tipSource, int nCount, bool bExpand)
    {
        if (nCount <= 0)
        {
            return null;
        }

        Vector3[] pPos = new Vector3[nCount];
        int nAutoCount = nCount;
        if (!bExpand)
        {
            nAutoCount = 1;
        }

        TToolTipPos[] autoPos = null;
        if (nAutoCount == 1)
        {
            switch (tipSource)
            {
                case UIToolTipManagerEx.TTipPlaceType.enBag: autoPos = mPosCSSLm; break;
                case UIToolTipManagerEx.TTipPlaceType.enEquip: autoPos = mPosCSSRm; break;
                default:
                    {
                        if (mTouchPos == Vector3.zero)
                        {
                            autoPos = mPosCSSLm;
                        }
                        else
                        {
                            if (mTouchPos.x > Screen.width / 2)
                            {
                                autoPos = mPosCSSLm;
                            }
                            else
                            {
                                autoPos = mPosCSSRm;
                            }
                        }
                        break;
                    }
            }
        }
        else if (nAutoCount == 2)
        {
            autoPos = mPosCSSLmRm;
        }
        else if (nAutoCount == 3)
        {
            autoPos = mPosCSSLMR;
        }
        else
        {
            return null;
        }

        if (autoPos == null)
        {
            return null;
        }

        int nSize = autoPos.Length;
        if (nSize < 1)
        {
            return null;
        }

        TToolTipPos defPos = autoPos[0];

        for (int i = 0; i < nCount; ++i)
        {
            if (!bExpand)
            {
                pPos[i] = GetPosition(defPos);
            }
            else
            {
                // Expanded tables have exactly one entry per tip for two or three tips. The
                // two-tip table also makes a one-tip expand fall back to the one-position case
                // above.
                if (nSize <= i)
                {
                    return null;
                }

                pPos[i] = GetPosition(autoPos[i]);
            }
        }
        return pPos;
    }

    void InitPosition()
    {
        if (mBorderList == null)
        {
            return;
        }
        int nCurrent = mTipString == null ? 0 : mTipString.Count;
        int nMax = mBorderList.Length;
        // With no tips AutoTipPos returns null, so the boards keep the visibility ReloadTip gave
        // them.
        Vector3[] pPos = AutoTipPos(mTipSource, nCurrent, mExpaned);
        if (pPos == null)
        {
            return;
        }
        int nSize = pPos.Length;
        for (int i = 0; i < nMax; ++i)
        {
            CTipBoard pBoard = mBorderList[i];
            if (pBoard == null)
            { 
                continue;
            }

            if (nSize <= i)
            {
                continue;
            }

            // Each placed board is hidden first. Afterwards all of them are shown when expanded;
            // otherwise only board 0 is shown.
            pBoard.SetActive(false);
            if (i < nCurrent)
            {
                pBoard.SetPosition(pPos[i]);
            }

            if (mExpaned)
            {
                pBoard.SetActive(true);
                continue;
            }
            if (i == 0)
            {
                pBoard.SetActive(true);
            }
        }
    }

    void ExpandTips(bool bExpand)
    {
        if (mBorderList == null)
        {
            return;
        }

        // Only a collapsed-to-expanded change goes further; a request to collapse does nothing.
        if (mExpaned == bExpand)
        {
            return ;
        }
        if (!bExpand)
        {
            return;
        }

        int nCurrent = mTipString == null ? 0 : mTipString.Count;
        Vector3[] pPos = AutoTipPos(mTipSource, nCurrent, bExpand);
        // Expansion needs one position per tip, so four or more tips, or none, leave the boards
        // collapsed.
        if (pPos == null || pPos.Length != nCurrent)
        {
            return ;
        }


        mExpaned = bExpand;

        for (int i = 0; i < mBorderList.Length; ++i)
        {
            CTipBoard pBoard = mBorderList[i];
            if (pBoard == null)
            {
                continue;
            }
            if (i >= nCurrent)
            {
                pBoard.SetActive(false);
                continue;
            }
            pBoard.SetActive(true);
            string szEle = GetElePath(pBoard.GetRootGameObject());
            // Each visible board is tweened by its element path to its new spot over
            // mExpandDuration. Example: with a border width of 400, two tips move to x = 200 and x
            // = -200.
            MoveEleTo(szEle, pPos[i], mExpandDuration);
        }

    }


    void OnBtnClicked(int nSlot)
    {

        if (mTipButtons == null)
        {
            CloseWindow();
            return;
        }

        // A slot outside the current button names closes the panel without notifying the manager.
        if (nSlot < 0 ||
            nSlot >= mTipButtons.Length)
        {
            CloseWindow();
            return;
        }

        string szBtnName = mTipButtons[nSlot];

        if (ProbeConsumeHandle(szBtnName))
        {
            return;
        }

        // The manager receives the button name and the handle object from the show parameters, and
        // the panel then closes.
        FenteDex.Singleton<UIToolTipManagerEx>.GetInstance().OnTipButtonClicked(szBtnName, mHandleParam);
        CloseWindow();
    }

    void CloseWindow()
    {
        // This check covers every close path: board buttons, the tap-outside test and forwarded
        // button clicks.
        if (Time.realtimeSinceStartup < mCloseProtect)
        {
            return;
        }
        GameUIManager.instance.ShowWindow("PTi_Tips", false);
    }

    // 获取指定的屏幕位置
    Vector3 GetScreenPos(TToolTipPos tipPosType)
    {
        Vector3 pos;
        pos = new Vector3();
        switch (tipPosType)
        {
            // The outer positions sit one border width from centre and the middle ones half a
            // width from centre. The screen-quarter positions use a quarter of the screen width
            // times UIRoot.mScale; for example, a width of 1280 with scale 1 gives x = -320 or
            // 320. enDefault, or any other value, gives the zero vector.
            case TToolTipPos.enLeft: 
                pos.Set(-1 * mBordWidth, mBordY, 0);
                break;
            case TToolTipPos.enScLM:
                pos.Set(-1 * Screen.width * UIRoot.mScale / 4, mBordY, 0);
                break;

            case TToolTipPos.enLeftMiddle:
                pos.Set(-1 * mBordWidth / 2, mBordY, 0);
                break;

            case TToolTipPos.enMiddle:
                pos.Set(0, mBordY, 0);
                break;

            case TToolTipPos.enRightMiddle:
                pos.Set(mBordWidth / 2, mBordY, 0);
                break;

            case TToolTipPos.enScRM:
                pos.Set(Screen.width * UIRoot.mScale / 4, mBordY, 0);
                break;

            case TToolTipPos.enRight:
                pos.Set(1 * mBordWidth, mBordY, 0);
                break;

            default:
                break;
        }

        return pos;
    }

    Vector3 GetPosition(TToolTipPos tipPosType)
    {
        // The camera is only checked for presence: without it every position collapses to the zero
        // vector.
        Camera pCamera = UICamera.mainCamera;
        if (pCamera == null)
        {
            return Vector3.zero;
        }

        Vector3 pos = GetScreenPos(tipPosType);

        return pos;
    }
}
