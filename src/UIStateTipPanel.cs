/*
 * Shows a strip of state tip buttons beside a background bar that expands and collapses, driven by
 * the list StateTipManager returns. Awake finds the window, the open and close buttons, five
 * slide-in buttons and six StateItem wrappers. It registers for tip-change, user-created and
 * scene-load events and collapses the bar's x scale to zero. OnStateTipChanged fills the items
 * from the list, works out how many extra buttons to show and the bar width they need, and snaps
 * the layout to open or closed. The open and close buttons set mCanMove and a direction, and
 * Update then grows or shrinks the bar each frame, revealing or hiding buttons as its edge passes
 * them.
 */
using UnityEngine;
using FenteDex;
using Common;
using System.Collections.Generic;

public class UIStateTipPanel : GameUIPanelBase
{
    /// <summary>
    /// Wraps one tip button: shows the element's description and icon and, on click, acts according
    /// to the element's type.
    /// </summary>
    public class StateItem
    {
        private ExUIButton mButton;
        private SimpleIcon mIcon;
        private GameObject mEffect;
        private StateTipManager.StateElement mStateElement;

        /// <summary>
        /// A null object leaves every field null, so the item then does nothing. Only the item
        /// given an effect object can show the highlight.
        /// </summary>
        public StateItem(GameObject go, GameObject effect = null)
        {
            if (go == null)
            {
                return;
            }

            mEffect = effect;
            mButton = go.GetComponent<ExUIButton>();
            if (mButton != null)
            {
                mButton.OnButtonClick = new TmUiEvent(OnButtonClick);
            }

            UISprite ss2 = ObjectCommon.GetChildUISprite(go, "ss2");
            if (ss2 != null)
            {
                // The icon component is added to child ss2 and pointed at that sprite so SetIcon
                // draws into it.
                mIcon = ss2.gameObject.AddComponent<SimpleIcon>();
                if (mIcon != null)
                {
                    mIcon.mSprite = ss2;
                }
            }
        }

        /// <summary>
        /// A null element is ignored and the previous one kept. The effect is switched on whenever
        /// a different element object arrives, including the first one, but not when the same
        /// object is set again.
        /// </summary>
        public void SetItem(StateTipManager.StateElement se)
        {
            if (se == null)
            {
                return;
            }

            if (mButton != null)
            {
                mButton.text = se.mDescription;
            }

            if (mIcon != null)
            {
                mIcon.SetIcon(se.mAtlas, se.mSprite);
            }

            if (mStateElement != se)
            {
                ShowEffect(true);
            }

            mStateElement = se;
        }

        public void ShowEffect(bool isShow)
        {
            if (mEffect != null)
            {
                mEffect.SetActive(isShow);
            }
        }

        /// <summary>
        /// Dispatches by tip type; when a branch finishes without returning early, the element's
        /// flags then decide whether the effect is hidden and the state removed.
        /// </summary>
        private void OnButtonClick()
        {
            if (mStateElement == null)
            {
                return;
            }
            switch (mStateElement.mType)
            {
                case StateTipType.MultiPveActivity:
                    {
                        // If no team PvE activity has this sheet id, the click stops here,
                        // skipping the effect and removal steps too.
                        DbTeamPvE dbTeamPvE = Singleton<TeamPvEManager>.GetInstance().GetActivityBySheetId(mStateElement.mSheetId);
                        if (dbTeamPvE == null)
                        {
                            return;
                        }
                        Singleton<ActivityInfoManager>.GetInstance().SetNewActivityType(EActivityType.PVE);
                        Singleton<ActivityInfoManager>.GetInstance().SetShowDbTeamPvE(dbTeamPvE);
                        if (!GameUIManager.instance.IsPanelVisible("PAT_Activitydetails"))
                        {
                            GameUIManager.instance.ShowWindow("PAT_Activitydetails", true, null, null);
                        }
                    }
                    break;
                case StateTipType.MultiActivity:
                    {
                        // The activity found by sheet id is handed to ActivityInfoManager, and the
                        // details panel is opened only if it is not already visible.
                        DbActivity dbActivity = Singleton<ActivityManager>.GetInstance().GetActivityBySheetId(mStateElement.mSheetId);
                        Singleton<ActivityInfoManager>.GetInstance().SetNewActivityType(EActivityType.Multi);
                        Singleton<ActivityInfoManager>.GetInstance().SetShowDbActivity(dbActivity);
                        if (!GameUIManager.instance.IsPanelVisible("PAT_Activitydetails"))
                        {
                            GameUIManager.instance.ShowWindow("PAT_Activitydetails", true, null, null);
                        }
                    }
                    break;
                case StateTipType.ExtraExp:
                    {
                        if (mStateElement != null)
                        {
                            // The sheet id goes to the extra-experience window as its single
                            // string parameter.
                            List<string> opList = new List<string>();
                            opList.Add(mStateElement.mSheetId.ToString());
                            GameUIManager.instance.ShowWindow("PME_MultyExp", true, opList, null);
                        }
                    }
                    break;
                default:
                    {
                        // Other types carry an event string of the form id:p1,p2; the number
                        // before the colon is cast to GameEventID and each comma-separated part
                        // after it becomes a string parameter. For example 12:a,b raises event 12
                        // with parameters a and b.
                        if (string.IsNullOrEmpty(mStateElement.mEvent))
                        {
                            return;
                        }
                        string[] values = mStateElement.mEvent.Split(':');
                        if (values == null || values.Length < 1)
                        {
                            return;
                        }
                        // A non-numeric id makes int.Parse throw; the message is logged and the
                        // click still goes on to the effect and removal steps below.
                        try
                        {
                            if (mStateElement.mType == StateTipType.GroupBoss)
                            {
                                // GroupBoss tips also record their sheet id as the current
                                // activity before the event is raised.
                                Singleton<GroupBossManager>.GetInstance().CurActSheetId = mStateElement.mSheetId;
                            }
                            int nID = int.Parse(values[0]);
                            ClientEvent clientEvent = RealSingleton<ClientEventManager>.GetInstance().AddEvent((GameEventID)nID);
                            if (clientEvent != null)
                            {
                                clientEvent.SetID((GameEventID)nID);

                                if (values.Length > 1)
                                {
                                    string[] paras = values[1].Split(',');
                                    if (paras != null)
                                    {
                                        for (int i = 0; i < paras.Length; i++)
                                        {
                                            clientEvent.AddParameter(paras[i]);
                                        }
                                    }
                                }
                            }
                        }
                        catch (System.Exception e)
                        {
                            ClientCommon.Log(e.Message);
                        }
                    }
                    break;
            }

            // Per-element flags decide whether a click hides the highlight and whether the state
            // is handed to ChangeState with false, identified by type, status and sheet id.
            if (mStateElement.mClickEffectHide)
            {
                ShowEffect(false);
            }

            if (mStateElement.mClickStateRemove)
            {
                Singleton<StateTipManager>.GetInstance().ChangeState(false, mStateElement.mType, mStateElement.mStatus, mStateElement.mSheetId);
            }
        }
    }

    /// <summary>
    /// Number of slide-in buttons, b2 to b6; the first list entry is shown by b1 and is not counted
    /// here.
    /// </summary>
    private const int MAX_BUTTONS = 5;       // öÿõˋêƒguiõ¥Iˋö÷ã´ã´ × Ú

    /// <summary>
    /// Seconds a full-width open or close takes: the bar's x scale changes by MAX_BG_SIZE /
    /// MAX_MOVE_TIME per second.
    /// </summary>
    private const float MAX_MOVE_TIME = 0.2f;       // õ ì₤á■ijŠ´Ì£ÿ2-5ˆ₤öò£Ùâ
    
    /// <summary>
    /// A bar x scale below this makes CheckScale hide the background object entirely.
    /// </summary>
    private const float MIN_BG_SIZE = 0.1f;         // ’îÜû’õö ˜Ã§©™ãÜÑÇˆ¢õˋêã¡ç✓Úö°óüù0

    /// <summary>
    /// Full background x scale, read from the scene in Awake; it is static, so all instances share
    /// it.
    /// </summary>
    private static float MAX_BG_SIZE = 0;

    private GameObject mStateTipWin;

    private ExUIButton mUIBtnClose;                 // ó´ÙˋöÏõö ˜Ã§©™ãòÎ▄ÕçÌö°

    private ExUIButton mUIBtnOpen;                  // ó´ÙˋöÏõö ˜Ã§©™ãö╛ÇÕÏ⁄ö°

    /// <summary>
    /// Transforms of b2 to b6 in order; index i is revealed when the growing bar's edge passes its
    /// position.
    /// </summary>
    private Transform[] mTransArray = new Transform[MAX_BUTTONS];          // ÒÕÌã▓ö▐öö

    /// <summary>
    /// Extra buttons to show: list size minus one, capped at MAX_BUTTONS; zero or less keeps the
    /// open button hidden and blocks opening.
    /// </summary>
    private int mShowArrayCount = 0;            // ÒÕÌãÆ┤Ó™├õ╗ˆî∩Ñÿô˝û¡; mTransArray.count - õ╗Úõ╗ü£Í▀îÝûé

    /// <summary>
    /// Close button's x offset from the full-width bar, used to place it at the edge of a narrower
    /// bar.
    /// </summary>
    private float mCloseBtnDistance = 0f;

    /// <summary>
    /// b6's x position plus the full bar scale; a button at x is shown once x plus the current
    /// scale exceeds this.
    /// </summary>
    private float mDeltaDistance = 0f;

    //ÒÕ═Í░ÇÍÏúã∩êÒÕ═Í░ÇÍÏúã¿Í▀û
    private float mMaxBgSize;

    private Transform mBgTrans;

    /// <summary>
    /// True while Update is animating the bar; cleared when the target width or zero is reached.
    /// </summary>
    private bool mCanMove;

    /// <summary>
    /// Animation direction and the state a tip change snaps to; true means expanded.
    /// </summary>
    private bool mShowButtons;

    /// <summary>
    /// Scratch vector reused for scale and position edits.
    /// </summary>
    private Vector3 mVec;

    private TweenPosition mTweenPositionLeft = null;

    private Vector3 mLeftHidePosition = Vector3.zero;

    private Vector3 mLeftShowPosition = Vector3.zero;

    /// <summary>
    /// Tween on the window that slides it between the show and hide positions; Awake reads those
    /// from the tween's from and to values.
    /// </summary>
    private TweenPosition mTweenPositionRight = null;

    private Vector3 mRightHidePosition = Vector3.zero;

    private Vector3 mRightShowPosition = Vector3.zero;

    /// <summary>
    /// Wrappers for b1 to b6, matching the first six entries of the tip list.
    /// </summary>
    StateItem[] mStateItemArray = new StateItem[6];
    
    /// <summary>
    /// If the window child is missing, this returns before any event handler is registered.
    /// </summary>
    void Awake()
    {
        mStateTipWin = ObjectCommon.GetChild(gameObject, "Anchor/Window", false);

        if (mStateTipWin == null)
        {
            return;
        }

        mUIBtnClose = ObjectCommon.GetChildExUIButton(mStateTipWin, "b_close");

        if (mUIBtnClose != null)
        {
            // The bar starts closed, so only the open button is visible at first.
            mUIBtnClose.OnButtonClick = OnCloseBtnClick;
            mUIBtnClose.gameObject.SetActive(false);
        }

        mUIBtnOpen = ObjectCommon.GetChildExUIButton(mStateTipWin, "b_open");
        
        if (mUIBtnOpen != null)
        {
            mUIBtnOpen.OnButtonClick = OnOpenBtnClick;
            mUIBtnOpen.gameObject.SetActive(true);
        }

        //ijŠºÍTipÒÍÖÞ╝ˋÕÌ¯
        ClientEventManager.GetInstance().AddProcessFunction(GameEventID.GEStateTipChange, OnStateTipChanged);
        ClientEventManager.GetInstance().AddProcessFunction(GameEventID.GEUserCreated, OnUserReady);
        ClientEventManager.GetInstance().AddProcessFunction(GameEventID.GELoadSceneEnd, OnLoadSceneEnd);
        // Buttons b2 to b6 start hidden; a missing one leaves a null slot that every loop skips.
        for (int i = 0; i < mTransArray.Length; i++)
        {
            GameObject go = ObjectCommon.GetChild(mStateTipWin, "b" + (i + 2));

            if (go != null)
            {
                mTransArray[i] = go.transform;

                go.SetActive(false);
            }
            else
            {
                Debug.LogWarning("i ================= " + i);
            }
        }

        // b6, the farthest button, and the background ss1 set the geometry; without either,
        // mBgTrans stays null and Update, CheckScale and the layout snap do nothing.
        GameObject goMax = ObjectCommon.GetChild(mStateTipWin, "b6", false);

        GameObject goBg = ObjectCommon.GetChild(mStateTipWin, "ss1", false);

        if (goMax != null && goBg != null)
        {
            mBgTrans = goBg.transform;

            // The authored x scale is taken as the full width before the bar is collapsed to zero
            // below.
            MAX_BG_SIZE = mMaxBgSize = mBgTrans.localScale.x;       // ñÊó´mMaxBgSizeÌùhÚóñÌ¿Ñ

            // For example, with b6 at x = -300 and a full scale of 400, mDeltaDistance is 100, so
            // b6 appears only once the scale exceeds 400.
            mDeltaDistance = goMax.transform.localPosition.x + MAX_BG_SIZE;

            if (mUIBtnClose != null)
            {
                // Close button offset relative to full width; OnStateTipChanged subtracts the
                // target width from it to place the button.
                mCloseBtnDistance = MAX_BG_SIZE + mUIBtnClose.transform.localPosition.x;
            }

            mVec = mBgTrans.localScale;

            mVec.x = 0f;

            mBgTrans.localScale = mVec;

            CheckScale();
        }

        mShowButtons = false;

        GameObject effect = ObjectCommon.GetChild(mStateTipWin, "effect", false);

        // Only the b1 wrapper receives the effect object.
        for (int i = 0; i < mStateItemArray.Length; i++)
        {
            GameObject itemGo = ObjectCommon.GetChild(mStateTipWin, "b" + (i + 1));
            if (itemGo != null)
            {
                StateItem stateItem = null;
                if (i == 0)
                {
                     stateItem = new StateItem(itemGo, effect);
                }
                else
                {
                    stateItem = new StateItem(itemGo);
                }
                mStateItemArray[i] = stateItem;
            }
        }

        // The tween holds the show position in from and the hide position in to; it is disabled so
        // it does not play at start, and the window is placed at once depending on whether a
        // dungeon is running.
        mTweenPositionRight = ObjectCommon.GetChildComponent<TweenPosition>(gameObject, "Anchor/Window");
        if (null != mTweenPositionRight)
        {
            mTweenPositionRight.enabled = false;
            mRightHidePosition = mTweenPositionRight.to;

            mRightShowPosition = mTweenPositionRight.from;
            if (DungeonManager.GetInstance().DungeonPlaying())
            {
                mTweenPositionRight.gameObject.transform.localPosition = mRightHidePosition;
            }
            else
            {
                mTweenPositionRight.gameObject.transform.localPosition = mRightShowPosition;
            }
        }
    }

    /// <summary>
    /// Animates only while mCanMove is set and the bar and both buttons exist.
    /// </summary>
    void Update()
    {
        if (mBgTrans == null || mUIBtnOpen == null || mUIBtnClose == null)
        {
            return;
        }

        if (!mCanMove)
        {
            return;
        }

        mVec = mBgTrans.localScale;

        if (mShowButtons)
        {
            // With MAX_BG_SIZE 400 and 0.2 s, the scale rises 2000 per second, about 33 per frame
            // at 60 fps; a smaller target mMaxBgSize finishes sooner at the same rate.
            mVec.x += Time.deltaTime * MAX_BG_SIZE / MAX_MOVE_TIME;

            if (mVec.x < mMaxBgSize)
            {
                mBgTrans.localScale = mVec;

                for (int i = 0, imax = mTransArray.Length; i < imax; i++)
                {
                    if (i >= mShowArrayCount)
                    {
                        break;
                    }

                    // Only the first mShowArrayCount buttons are revealed, each once its position
                    // plus the scale passes mDeltaDistance.
                    if (mTransArray[i] != null && !mTransArray[i].gameObject.activeSelf)
                    {
                        if (mTransArray[i].localPosition.x + mVec.x > mDeltaDistance)
                        {
                            mTransArray[i].gameObject.SetActive(true);
                        }
                    }
                }
            }
            else
            {
                // On reaching the target, the scale is clamped, movement stops, every wanted
                // button is forced visible, those beyond the count are hidden, and the close
                // button appears.
                mVec.x = mMaxBgSize;

                mBgTrans.localScale = mVec;

                mCanMove = false;

                for (int i = 0, imax = mTransArray.Length; i < imax; i++)
                {
                    if (i >= mShowArrayCount)
                    {
                        break;
                    }

                    if (mTransArray[i] != null && !mTransArray[i].gameObject.activeSelf)
                    {
                        mTransArray[i].gameObject.SetActive(true);
                    }
                }

                for (int i = mShowArrayCount, imax = mTransArray.Length; i < imax; i++)
                {
                    if (mTransArray[i] != null && mTransArray[i].gameObject.activeSelf)
                    {
                        mTransArray[i].gameObject.SetActive(false);
                    }
                }

                mUIBtnClose.gameObject.SetActive(true);
            }
        }
        else
        {
            // Shrinks at the same rate; buttons hide as the edge passes back below them, and at
            // zero all are hidden and the open button returns.
            mVec.x -= Time.deltaTime * MAX_BG_SIZE / MAX_MOVE_TIME;

            if (mVec.x > 0)
            {
                mBgTrans.localScale = mVec;
                
                for (int i = 0, imax = mTransArray.Length; i < imax; i++)
                {
                    if (mTransArray[i] != null && mTransArray[i].gameObject.activeSelf)
                    {
                        if (mTransArray[i].localPosition.x + mVec.x < mDeltaDistance)
                        {
                            mTransArray[i].gameObject.SetActive(false);
                        }
                    }
                }
            }
            else
            {
                mVec.x = 0f;

                mBgTrans.localScale = mVec;

                mCanMove = false;

                for (int i = 0, imax = mTransArray.Length; i < imax; i++)
                {
                    if (mTransArray[i] != null && mTransArray[i].gameObject.activeSelf)
                    {
                        mTransArray[i].gameObject.SetActive(false);
                    }
                }

                mUIBtnOpen.gameObject.SetActive(true);
            }
        }

        // Runs on every animated frame so the background hides once its scale falls below
        // MIN_BG_SIZE.
        CheckScale();
    }
    
    /// <summary>
    /// Rebuilds the strip from the current tip list, with no event argument.
    /// </summary>
    public override void OnShow(object showParam = null)
    {
        OnStateTipChanged(null);
    }

    public override void OnClose()
    {
    }
    
    /// <summary>
    /// Unregisters the three handlers added in Awake.
    /// </summary>
    public override void OnRemove()
    {
        //ijíöøööÍÏúømõ═Í░ÇÍÏúøñþTip
        ClientEventManager.GetInstance().RemoveProcessFunction(GameEventID.GEStateTipChange, OnStateTipChanged);
        ClientEventManager.GetInstance().RemoveProcessFunction(GameEventID.GEUserCreated, OnUserReady);
        ClientEventManager.GetInstance().RemoveProcessFunction(GameEventID.GELoadSceneEnd, OnLoadSceneEnd);
    }

    /// <summary>
    /// Slides the window in or out with the position tween; ignored while a dungeon is running.
    /// Showing also sets the window active only if the tip list is non-empty.
    /// </summary>
    public void MoveWindow(bool isShow)
    {
        if (DungeonManager.GetInstance().DungeonPlaying())
        {
            return;
        }
        if (isShow)
        {
            List<StateTipManager.StateElement> stateList = StateTipManager.GetInstance().GetStateTipList();
            
            if (stateList == null || stateList.Count <= 0)
            {
                mStateTipWin.SetActive(false);
            }
            else
            {
                mStateTipWin.SetActive(true);
            }
            if (null != mTweenPositionRight)
            {
                mTweenPositionRight.from = mRightHidePosition;
                mTweenPositionRight.to = mRightShowPosition;
                // ResetToBeginning before enabling makes the tween start again from the newly set
                // from value.
                mTweenPositionRight.ResetToBeginning();
                mTweenPositionRight.enabled = true;
            }
        }
        else
        {
            if (null != mTweenPositionRight)
            {
                mTweenPositionRight.from = mRightShowPosition;
                mTweenPositionRight.to = mRightHidePosition;
                mTweenPositionRight.ResetToBeginning();
                mTweenPositionRight.enabled = true;
            }
        }
    }

    void OnHideAnimaFinish()
    {
        if (null != mTweenPositionRight) mTweenPositionRight.gameObject.SetActive(false);
    }

    /// <summary>
    /// Once the user is created, refreshes the strip through OnShow.
    /// </summary>
    void OnUserReady(ClientEvent eve)
    {
        OnShow();
    }

    /// <summary>
    /// After a scene loads only the window's visibility is updated; item contents and layout wait
    /// for the next tip change.
    /// </summary>
    void OnLoadSceneEnd(ClientEvent eve)
    {
        if (mStateTipWin == null)
        {
            return;
        }
        List<StateTipManager.StateElement> stateList = StateTipManager.GetInstance().GetStateTipList();

        if (stateList == null || stateList.Count <= 0)
        {
            mStateTipWin.SetActive(false);
        }
        else
        {
            mStateTipWin.SetActive(true);
        }
    }
    
    /// <summary>
    /// Starts the collapse; the open button reappears in Update once the bar reaches zero.
    /// </summary>
    void OnCloseBtnClick()
    {
        if (mUIBtnOpen == null || mUIBtnClose == null)
        {
            return;
        }

        mUIBtnClose.gameObject.SetActive(false);

        mCanMove = true;

        mShowButtons = false;
    }
    
    /// <summary>
    /// Starts the expansion, unless there are no extra buttons to reveal.
    /// </summary>
    void OnOpenBtnClick()
    {
        if (mUIBtnOpen == null || mUIBtnClose == null)
        {
            return;
        }

        if (mShowArrayCount <= 0)
        {
            return;
        }

        mUIBtnOpen.gameObject.SetActive(false);

        mCanMove = true;

        mShowButtons = true;
    }
    
    /// <summary>
    /// ÕÌÀÕÌ interface
    /// </summary>
    /// <param name="eve"></param>
    void OnStateTipChanged(ClientEvent eve)
    {
        if (mStateTipWin == null)
        {
            return;
        }

        List<StateTipManager.StateElement> stateList = StateTipManager.GetInstance().GetStateTipList();

        if (stateList == null || stateList.Count <= 0)
        {
            mStateTipWin.SetActive(false);

            return;
        }

        // The window stays hidden while the loading-scene panel is visible; OnLoadSceneEnd shows
        // it afterwards.
        if(!GameUIManager.instance.IsPanelVisible("PLS_LoadScene"))
        {
            mStateTipWin.SetActive(true);            
        }
        else
        {
            mStateTipWin.SetActive(false);
        }
        
        // b1 shows the first entry, so the slide-in count is one less than the list size; e.g.
        // four tips give three buttons, b2 to b4, and seven are capped at five.
        mShowArrayCount = stateList.Count - 1;   // õ╗Úõ╗ü£ Í▀îÝûé

        if (mShowArrayCount > MAX_BUTTONS)
        {
            mShowArrayCount = MAX_BUTTONS;
        }

        if (mShowArrayCount <= 0)
        {
            // With a single tip there is nothing to slide out, so the width is zero and the strip
            // is forced closed.
            mMaxBgSize = 0f;

            mShowButtons = false;
        }
        else if (mShowArrayCount < mTransArray.Length + 1 && mTransArray[mShowArrayCount - 1] != null)
        {
            // The target width reaches just far enough for the last wanted button: with
            // mDeltaDistance 100 and b4 at x = -150, mMaxBgSize is 250.
            mMaxBgSize = mDeltaDistance - mTransArray[mShowArrayCount - 1].localPosition.x;
        }

        // Moves the close button to the edge of the target width; e.g. an offset of 450 and width
        // 250 put it at x = 200.
        if (mMaxBgSize != 0f && mUIBtnClose != null)
        {
            mVec = mUIBtnClose.transform.localPosition;

            mVec.x = mCloseBtnDistance - mMaxBgSize;

            mUIBtnClose.transform.localPosition = mVec;
        }
        
        // Fills up to six items in list order; null entries or missing items are skipped and keep
        // their previous content.
        for (int i = 0, imax = stateList.Count; i < imax; i++)
        {
            if (i >= mStateItemArray.Length)
            {
                break;
            }

            StateTipManager.StateElement se = stateList[i];

            if (se == null || mStateItemArray[i] == null)
            {
                continue;
            }
            mStateItemArray[i].SetItem(se);
        }
        
        if (mBgTrans == null || mUIBtnClose == null || mUIBtnOpen == null || mTransArray == null)
        {
            return;
        }

        // Snaps the layout to the current open or closed state at once, without animating.
        if (mShowButtons)
        {
            mUIBtnClose.gameObject.SetActive(true);

            mUIBtnOpen.gameObject.SetActive(false);

            mVec = mBgTrans.localScale;

            mVec.x = mMaxBgSize;

            mBgTrans.localScale = mVec;

            for (int i = 0, imax = mTransArray.Length; i < imax; i++)
            {
                if (i >= mShowArrayCount)
                {
                    break;
                }

                if (mTransArray[i] != null && !mTransArray[i].gameObject.activeSelf)
                {
                    mTransArray[i].gameObject.SetActive(true);
                }
            }

            for (int i = mShowArrayCount, imax = mTransArray.Length; i < imax; i++)
            {
                if (mTransArray[i] != null && mTransArray[i].gameObject.activeSelf)
                {
                    mTransArray[i].gameObject.SetActive(false);
                }
            }
        }
        else
        {
            mUIBtnClose.gameObject.SetActive(false);

            // The open button appears only when there is at least one extra button to reveal.
            if (mShowArrayCount > 0)
            {
                mUIBtnOpen.gameObject.SetActive(true);
            }
            else
            {
                mUIBtnOpen.gameObject.SetActive(false);
            }

            mVec = mBgTrans.localScale;

            mVec.x = 0f;

            mBgTrans.localScale = mVec;

            for (int i = 0, imax = mTransArray.Length; i < imax; i++)
            {
                if (mTransArray[i] != null && mTransArray[i].gameObject.activeSelf)
                {
                    mTransArray[i].gameObject.SetActive(false);
                }
            }
        }

        CheckScale();
    }

    /// <summary>
    /// Checkscale
    /// </summary>
    private void CheckScale()
    {
        if (mBgTrans == null)
        {
            return;
        }



        // Hides the background when its x scale is below MIN_BG_SIZE, such as the collapsed scale
        // of 0, and shows it otherwise.
        if (mBgTrans.localScale.x < MIN_BG_SIZE)
        {
            mBgTrans.gameObject.SetActive(false);
        }
        else
        {
            mBgTrans.gameObject.SetActive(true);
        }
    }
}
