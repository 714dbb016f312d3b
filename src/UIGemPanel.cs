/*
 * Runs a gem panel with three jobs: it shows the gems socketed in each equipment slot row with
 * their summed stat bonuses, it composes a bag gem into the next level, and it transforms a stack
 * of gems into another gem type of the same level. Awake binds widgets by child path, wires the
 * buttons and registers the lasting client-event handlers. OnShow builds the slot rows through a
 * coroutine and subscribes to bag add and remove events. OnClose unsubscribes those events and
 * clears both selections, and OnRemove drops references and unregisters the handlers that Awake
 * added. Compose and transform requests pass through VItemManager.WantConsume, which receives a
 * Send method as the callback that sends the message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Common;
using T3Sheets;
using FenteDex;
using T3StringManager;
using INVENTORY;
using Object = UnityEngine.Object;

/// <summary>
/// Panel lifecycle: Awake binds and registers, OnShow and OnClose bracket each display, and
/// OnRemove tears down. Compose state lives in mComposeItem and mGemCompose. Transform state lives
/// in mTransformItemSheet, mTransformTargetItemSheet, mGemTransformRule and the two transform
/// counts.
/// </summary>
internal class UIGemPanel : GameUIPanelBase
{
    #region 常量
    /// <summary>
    /// Lower bound for the transform count. The input handler clamps to it, the decrement button
    /// stops at it, a fresh selection starts at it and SendTransform refuses anything below it.
    /// </summary>
    protected const int MIN_TRANSFORM_COUNT = 1;
    #endregion
    #region 成员变量
    /// <summary>
    /// Hidden row template; InitGemSlots clones it once per slot type into the same grid parent.
    /// </summary>
    protected GameObject mItTemplet;

    /// <summary>
    /// Scroll view of slot rows; OnShow scrolls it back to the position recorded in
    /// mDragPanelStartPos during Awake.
    /// </summary>
    protected ExUIDraggablePanel mDragPanel;
    protected Vector3 mDragPanelStartPos = Vector3.zero;

    /// <summary>
    /// Grid asked to reposition after each row clone is added.
    /// </summary>
    protected ExUIGrid mGrid;

    /// <summary>
    /// One row per TGemSlotType value below GemSlotNum, indexed by the slot type cast to a number;
    /// entries stay null until InitGemSlots creates them, and readers skip nulls.
    /// </summary>
    protected UIEquip_GemSlot[] mEquipGemSlotArray = new UIEquip_GemSlot[(int)Common.TGemSlotType.GemSlotNum];
    private UILabel mMaxHPLabel;
    private UILabel mMaxMPLabel;
    private UILabel mPhysicalAttackLabel;
    private UILabel mMagicAttackLabel;
    private UILabel mPhysicalDefenceLabel;
    private UILabel mMagicDefenceLabel;
    private UILabel mPhysicalDodgeLabel;
    private UILabel mMagicDodgeLabel;
    private UILabel mPhysicalAccurateLabel;
    private UILabel mMagicAccurateLabel;

    /// <summary>
    /// 破甲
    /// </summary>
    private UILabel mPhysicalBound;
    /// <summary>
    /// 反甲
    /// </summary>
    private UILabel mMagicBound;
    /// <summary>
    /// 穿伤
    /// </summary>
    private UILabel mPhysicalBreak;
    /// <summary>
    /// 格挡
    /// </summary>
    private UILabel mPhysicalParry;

    /// <summary>
    /// 按钮打开分页时，摸到的类型
    /// </summary>
    protected Common.TGemSlotType mCurType;
    /// <summary>
    /// 按钮打开分页时，摸到的索引
    /// </summary>
    protected byte mCurIndex;

    /// <summary>
    /// Number of rows InitGemSlots has created so far; a later OnShow starts the coroutine again
    /// only while this is below GemSlotNum, and the loop resumes from this value.
    /// </summary>
    private int mInitGemSlotsCount = 0;

    #region 宝石合成
    /// <summary>
    /// Sheet of the chosen compose source gem; null means the compose area is empty and the compose
    /// buttons do nothing.
    /// </summary>
    protected ItemSheet mComposeItem;
    /// <summary>
    /// 当前宝石的合成规则
    /// </summary>
    protected DfnGemCompose mGemCompose;

    /// <summary>
    /// Shown while no compose gem is chosen and hidden once one is set.
    /// </summary>
    protected UISlicedSprite mComposeLockSprite;
    /// <summary>
    /// Shows the chosen gem's icon; its atlas reference count is released when the selection is
    /// cleared.
    /// </summary>
    protected UISlicedSprite mComposeSelectedSprite;
    /// <summary>
    /// Both compose labels are emptied when the selection is cleared.
    /// </summary>
    protected UILabel mComposeLabel1;
    protected UILabel mComposeLabel2;

    /// <summary>
    /// Disabled while no compose gem is chosen.
    /// </summary>
    private ExUIButton mComposeButton;
    private ExUIButton mComposeBatchButton;
    #endregion

    #region 宝石转换
    /// <summary>
    /// Source gem sheet for transform; null means no source, and the count fields are then zero.
    /// </summary>
    protected ItemSheet mTransformItemSheet;
    /// <summary>
    /// Target gem sheet, set through OnTransformTargetItemClick when a target cell is selected.
    /// </summary>
    protected ItemSheet mTransformTargetItemSheet;
    /// <summary>
    /// Transform rule for the source gem's level, giving per-unit lingqi and money costs and the
    /// candidate target gems.
    /// </summary>
    protected DfnGemTransform mGemTransformRule;
    /// <summary>
    /// 转换图标
    /// </summary>
    protected SimpleIcon mTransformIcon;
    /// <summary>
    /// Shows the quantity of the selected source stack, which is also mMaxTransformCount.
    /// </summary>
    protected UILabel mTransformItemLabel;

    /// <summary>
    /// Upper and current transform counts; with a source selected the current count stays between
    /// MIN_TRANSFORM_COUNT and the maximum.
    /// </summary>
    protected int mMaxTransformCount = 0;
    protected int mCurrentTransformCount = 0;

    /// <summary>
    /// Show the total transform cost, which is the current count times the per-unit cost.
    /// </summary>
    protected ExUIRichLabel mTransformLingqiCostLabel;
    protected ExUIRichLabel mTransformMoneyCostLabel;

    /// <summary>
    /// Text mirror of mCurrentTransformCount; its onChange event routes to OnTransformNumChange.
    /// </summary>
    protected UIInput mTransformInput;

    /// <summary>
    /// Disabled until a transform source gem is chosen.
    /// </summary>
    private ExUIButton mTransformButton;

    /// <summary>
    /// Highlight frame moved onto the parent position of the chosen target cell.
    /// </summary>
    protected GameObject mTransformSelectObj;
    /// <summary>
    /// Placeholder text visible only while no source gem is shown.
    /// </summary>
    protected GameObject mIconTextObj;
    /// <summary>
    /// The nine target cells bound to children it1 through it9.
    /// </summary>
    private TransformTargetItem[] mTransformTargetItemArray;

    /// <summary>
    /// Bag gem waiting for the enchase confirmation; OnSendGemEnchase reads it and then clears it,
    /// and it is also cleared on show and close.
    /// </summary>
    private GameItemSlot mCurrentGemItem = null;
    /// <summary>
    /// Compose cost labels filled by FlushLingQiAndPrice.
    /// </summary>
    protected ExUIRichLabel mLingqiCostLabel;
    protected ExUIRichLabel mMoneyCostLabel;

    /// <summary>
    /// One candidate target cell. ResetItem fills it with a gem sheet and a click callback,
    /// ClearItem empties it, and a click reports the gem type through OnButtonClick.
    /// </summary>
    private class TransformTargetItem
    {
        /// <summary>
        /// Receives the gem type of the cell's sheet when the cell is selected.
        /// </summary>
        public delegate void OnClick(TGemType type);
        public OnClick OnButtonClick;

        /// <summary>
        /// 显示图标的Parent对象
        /// </summary>
        public GameObject mParentObj;

        /// <summary>
        /// 图标
        /// </summary>
        public SimpleIcon mItemIcon;

        /// <summary>
        /// 道具的数据
        /// </summary>
        public ItemSheet mItemSheet;

        /// <summary>
        /// 图标显示的文字
        /// </summary>
        public GameObject mIconText;

        public TransformTargetItem()
        {

        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="parent"></param>
        public void InitItem(GameObject parent)
        {
            // With a null parent every field stays null, and GetParentObjLocalPosition then
            // returns zero.
            if (parent == null)
            {
                return;
            }
            mParentObj = parent;

            // Hides the child ss5 in each cell.
            GameObject ss1 = ObjectCommon.GetChild(parent, "ss5", false);
            if (ss1 != null)
            {
                ss1.SetActive(false);
            }

            // The panel also puts a UIEventListener on this same b1 object, so one click both
            // selects the gem here and moves the panel's highlight frame.
            ExUIButton b1 = ObjectCommon.AddChildComponent<ExUIButton>(parent, "b1");
            if (b1 != null)
            {
                b1.OnButtonClick = OnBtnClick;
            }

            // The icon draws through the cell's ss3 sliced sprite.
            mItemIcon = ObjectCommon.AddChildSimpleIcon(parent, "ss3");
            if (mItemIcon != null)
            {
                mItemIcon.mSprite = ObjectCommon.GetChildUISlicedSprite(parent, "ss3");
            }
            // Placeholder text, hidden while the cell holds a gem and shown again by ClearItem.
            mIconText = ObjectCommon.GetChild(parent, "l1", false);
        }

        /// <summary>
        /// 重置道具信息
        /// </summary>
        /// <param name="itemSheet"></param>
        public void ResetItem(ItemSheet itemSheet, OnClick onClick)
        {
            // A null sheet leaves the cell's existing contents and callback unchanged.
            if (itemSheet == null)
            {
                return;
            }

            mItemSheet = itemSheet;
            mItemIcon.SetIcon(itemSheet.m_Atlas, itemSheet.m_Icon);
            OnButtonClick = onClick;

            if (mIconText != null)
            {
                mIconText.SetActive(false);
            }
        }

        /// <summary>
        /// 清除道具信息
        /// </summary>
        public void ClearItem()
        {
            // After clearing, SelectItem does nothing because both the callback and the sheet are
            // null.
            if (mItemIcon != null)
            {
                mItemIcon.ClearIcon();
            }
            if (mIconText != null)
            {
                mIconText.SetActive(true);
            }

            OnButtonClick = null;
            mItemSheet = null;
        }

        /// <summary>
        /// 获得父对象的本地坐标
        /// </summary>
        /// <returns></returns>
        public Vector3 GetParentObjLocalPosition()
        {
            // Falls back to the origin when the cell has no parent object.
            if (mParentObj != null)
            {
                return mParentObj.transform.localPosition;
            }
            return Vector3.zero;
        }

        /// <summary>
        /// Acts only when both a callback and a sheet are set. It reports the sheet's gem type and
        /// optionally opens the gem's default tooltip; the panel's default selection passes false
        /// so that no tooltip appears.
        /// </summary>
        public void SelectItem(bool isShowTip = true)
        {
            if (OnButtonClick != null && mItemSheet != null)
            {
                OnButtonClick(mItemSheet.gemType);
                if (isShowTip)
                {
                    Singleton<UIToolTipManagerEx>.GetInstance().OpenToolTip(mItemSheet.GetDefaultToolTip());
                }
            }
        }

        /// <summary>
        /// Button clicks always show the tooltip.
        /// </summary>
        private void OnBtnClick()
        {
            SelectItem();
        }
    }
    #endregion

    /// <summary>
    /// Stat labels indexed by TGemType; SetPropertyLabel fills indices 0 to 9 and FlushProperty
    /// writes the summed values into them.
    /// </summary>
    private UILabel[] mPropertyLabelArray = new UILabel[(int)Common.TGemType.GemNum];

    #endregion

    #region Internal
    /// <summary>
    /// Binding order matters: the compose widgets must be looked up before
    /// SetComposeItemSelect(null) runs, because it writes to them.
    /// </summary>
    private void Awake()
    {
        // Outside play mode nothing is bound or registered.
        if (!Application.isPlaying)
        {
            return;
        }

        SetPropertyLabel();

        // Template hidden so that only its clones appear in the grid.
        mItTemplet = ObjectCommon.GetChild(gameObject, "Anchor/Window/lv1/sv/ExUIGrid/it0", false);

        if (mItTemplet != null)
        {
            mItTemplet.SetActive(false);
        }

        // The start position lets OnShow measure how far the list has scrolled.
        mDragPanel = ObjectCommon.GetChildComponent<ExUIDraggablePanel>(gameObject, "Anchor/Window/lv1/sv");
        if (mDragPanel != null)
        {
            mDragPanelStartPos = mDragPanel.transform.localPosition;
        }

        mGrid = ObjectCommon.GetChildComponent<ExUIGrid>(gameObject, "Anchor/Window/lv1/sv/ExUIGrid");

        // 关闭按钮
        ExUIButton b1btn = ObjectCommon.GetChildExUIButton(gameObject, "Anchor/Window/lv0/b1");
        if (b1btn != null)
        {
            b1btn.OnButtonClick = OnCloseButtonClick;
        }

        // 镶嵌Tab
        ExUITab xiangqianTab = ObjectCommon.GetChildExUITab(gameObject, "Anchor/Window/lv0/t_xiangqian");
        if (xiangqianTab != null)
        {
            // The inlay tab starts pressed.
            xiangqianTab.pressed = true;
            xiangqianTab.OnClickHandler = OnXiangQianTabClick;
        }

        // 转换Tab
        ExUITab transformTab = ObjectCommon.GetChildExUITab(gameObject, "Anchor/Window/lv0/t_zhuanhuan");
        if (transformTab != null)
        {
            transformTab.OnClickHandler = OnTransFormTabClick;
        }
        #region 合成
        // 合成点击
        b1btn = ObjectCommon.GetChildExUIButton(gameObject, "Anchor/Window/lv1/shuxing/it1/b1");
        if (b1btn != null)
        {
            b1btn.OnButtonClick = OnComposeGemClick;
        }

        // 合成按钮
        mComposeButton = ObjectCommon.GetChildExUIButton(gameObject, "Anchor/Window/lv1/b1");
        if (mComposeButton != null)
        {
            mComposeButton.OnButtonClick = OnComposeClick;
        }

        // 批量合成按钮
        mComposeBatchButton = ObjectCommon.GetChildExUIButton(gameObject, "Anchor/Window/lv1/b2");
        if (mComposeBatchButton != null)
        {
            mComposeBatchButton.OnButtonClick = OnComposeBatchClick;
        }

        mComposeLockSprite = ObjectCommon.GetChildUISlicedSprite(gameObject, "Anchor/Window/lv1/shuxing/it1/ss5");
        mComposeSelectedSprite = ObjectCommon.GetChildUISlicedSprite(gameObject, "Anchor/Window/lv1/shuxing/it1/ss3");
        mComposeLabel1 = ObjectCommon.GetChildUILabel(gameObject, "Anchor/Window/lv1/shuxing/it1/l1");
        mComposeLabel2 = ObjectCommon.GetChildUILabel(gameObject, "Anchor/Window/lv1/shuxing/it1/lqh");
        mLingqiCostLabel = ObjectCommon.GetChildRichLabel(gameObject, "Anchor/Window/lv1/rl3");
        mMoneyCostLabel = ObjectCommon.GetChildRichLabel(gameObject, "Anchor/Window/lv1/rl4");

        // Puts the compose area into its empty state: lock sprite shown, labels and costs blank,
        // compose button disabled.
        SetComposeItemSelect(null);
        #endregion
        #region 转换
        // 转换按钮
        mTransformButton = ObjectCommon.GetChildExUIButton(gameObject, "Anchor/Window/lv2/b1");
        if (mTransformButton != null)
        {
            mTransformButton.OnButtonClick = OnTransformGemClick;

            // Transform stays disabled until SetTransformItemSelect receives a gem.
            mTransformButton.disable = true;
        }

        // 自动匹配按钮
        b1btn = ObjectCommon.GetChildExUIButton(gameObject, "Anchor/Window/lv2/b2");
        if (b1btn != null)
        {
            // The auto-match button is hidden rather than wired.
            b1btn.gameObject.SetActive(false);
        }

        // 左加按钮
        b1btn = ObjectCommon.GetChildExUIButton(gameObject, "Anchor/Window/lv2/b+");
        if (b1btn != null)
        {
            b1btn.OnButtonClick = OnIncreaseTransformGemNumClick;
        }

        // 右减按钮
        b1btn = ObjectCommon.GetChildExUIButton(gameObject, "Anchor/Window/lv2/b-");
        if (b1btn != null)
        {
            b1btn.OnButtonClick = OnDecreaseTransformGemNumClick;
        }

        // 从物品栏中点击移动物品
        b1btn = ObjectCommon.GetChildExUIButton(gameObject, "Anchor/Window/lv2/item/b1");
        if (b1btn != null)
        {
            // Toggles the source slot: if empty it opens the picker, and if filled it clears the
            // selection.
            b1btn.OnButtonClick = OnPutTransformGemClick;
        }

        mTransformSelectObj = ObjectCommon.GetChild(gameObject, "Anchor/Window/lv2/ss6", false);
        mTransformItemLabel = ObjectCommon.GetChildUILabel(gameObject, "Anchor/Window/lv2/item/l2");
        mTransformIcon = ObjectCommon.AddChildSimpleIcon(gameObject, "Anchor/Window/lv2/item/ss3");
        mIconTextObj = ObjectCommon.GetChild(gameObject, "Anchor/Window/lv2/item/l1", false);
        if (mTransformIcon != null)
        {
            mTransformIcon.mSprite = ObjectCommon.GetChildUISlicedSprite(gameObject, "Anchor/Window/lv2/item/ss3");
        }

        mTransformLingqiCostLabel = ObjectCommon.GetChildRichLabel(gameObject, "Anchor/Window/lv2/rl3");
        if (mTransformLingqiCostLabel != null)
        {
            // Cost labels start blank until a source gem sets them.
            mTransformLingqiCostLabel.text = string.Empty;
        }
        mTransformMoneyCostLabel = ObjectCommon.GetChildRichLabel(gameObject, "Anchor/Window/lv2/rl4");
        if (mTransformMoneyCostLabel != null)
        {
            mTransformMoneyCostLabel.text = string.Empty;
        }

        mTransformInput = ObjectCommon.GetChildComponent<UIInput>(gameObject, "Anchor/Window/lv2/Input/ss1");
        if (mTransformInput != null)
        {
            // Every edit of the count text goes through OnTransformNumChange for clamping.
            EventDelegate.Add(mTransformInput.onChange, OnTransformNumChange);
        }

        // Cells map to it1 through it9; index i uses child number i + 1.
        mTransformTargetItemArray = new TransformTargetItem[9];
        StringBuilderEx strBuilder = new StringBuilderEx();

        for (int i = 0, imax = mTransformTargetItemArray.Length; i < imax; ++i)
        {
            // The builder is reset before each path is built, so the paths never accumulate.
            strBuilder.Length = 0;
            strBuilder.AppendFormat("Anchor/Window/lv2/it{0}", i + 1);
            mTransformTargetItemArray[i] = new TransformTargetItem();
            mTransformTargetItemArray[i].InitItem(ObjectCommon.GetChild(gameObject, strBuilder.ToString(), false));

            strBuilder.Length = 0;
            strBuilder.AppendFormat("Anchor/Window/lv2/it{0}/b1", i + 1);
            // This listener sits on the same b1 object that InitItem wired and only moves the
            // highlight frame.
            UIEventListener listener = UIEventListener.Get(ObjectCommon.GetChild(gameObject, strBuilder.ToString(), false));
            if (listener != null)
            {
                listener.onClick = OnTransformTargetItemButtonClick;
            }
        }
        #endregion
        // These handlers are registered once for the panel's lifetime and removed only in
        // OnRemove, unlike the bag add and remove handlers tied to OnShow and OnClose.
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEGemSlotChanged, OnGemSlotChanged);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEEnchaseGemSelect, OnGemSlotEnchase);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEComposeGemSelect, OnGemSlotComposeSelect);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GETransformGemSelect, OnGemSlotTransformSelect);

        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GETransformGemAns, OnTransformGemAns);
    }

    /// <summary>
    /// Coroutine that adds one slot row per frame, starting from mInitGemSlotsCount; once every row
    /// exists it recomputes the stat totals.
    /// </summary>
    private IEnumerator InitGemSlots()
    {
        // Without a template no rows can be built, and the count stays where it is.
        if (mItTemplet == null)
        {
            yield break;
        }
        UIEquip_GemSlot uiEquipGemSlot = null;
        for (int i = mInitGemSlotsCount; i < (int)Common.TGemSlotType.GemSlotNum; ++i)
        {
            string gObjName = string.Format("it_{0}", i.ToString());
            // The clone copies the template's inactive state, so it is activated only after setup.
            GameObject gObj = (GameObject)Object.Instantiate(mItTemplet);
            uiEquipGemSlot = gObj.AddComponent<UIEquip_GemSlot>();
            uiEquipGemSlot.gemSlotType = (TGemSlotType)i;
            mEquipGemSlotArray[i] = uiEquipGemSlot;
            uiEquipGemSlot.gemPanel = this;

            gObj.name = gObjName;
            // Parented beside the template with its local transform reset, leaving placement to
            // the grid.
            gObj.transform.parent = mItTemplet.transform.parent;
            gObj.transform.localPosition = Vector3.zero;
            gObj.transform.localScale = Vector3.one;
            gObj.transform.localRotation = Quaternion.Euler(Vector3.zero);
            gObj.SetActive(true);

            if (mGrid != null)
            {
                mGrid.repositionNow = true;
            }

            ++mInitGemSlotsCount;
            // Yielding hands control back until the next frame, which spreads row creation across
            // frames.
            yield return 0;
        }
        FlushProperty();
    }
    #endregion
    #region 重载函数
    protected override void OnStart()
    {


    }

    public override void OnShow(object showParam = null)
    {
        // When IsGuideUsed reports true, the inlay story guide is shown and guide flag 23 is set;
        // the inlay tab and OnDisplaying repeat the same block.
        if (Singleton<UIUseFlag>.GetInstance().IsGuideUsed(GuideType.XiangQian))
        {
            T3MsgHandle.MsgDebug.setGuide_Use(GuideType.XiangQian);
            Singleton<StoryGuideManager>.GetInstance().ShowStoryGuideWindow(StoryGuideKey.xiang_qian);
            Singleton<UIUseFlag>.GetInstance().setGuideUse(23);
        }
        // Rows are only built while some are missing.
        if (mInitGemSlotsCount < (int)Common.TGemSlotType.GemSlotNum)
        {
            StartCoroutine(InitGemSlots());
        }

        if (mDragPanel != null)
        {
            // Scrolls the list back to its start position. Example: with a start y of 0 and a
            // current y of 120, fHight is 120, so the clip range y shifts by +120 and the panel
            // returns to y 0.
            float fHight = mDragPanel.transform.localPosition.y - mDragPanelStartPos.y;
            if (mDragPanel.panel != null)
            {
                Vector4 vRange = mDragPanel.panel.clipRange;
                vRange.y += fHight;
                mDragPanel.panel.clipRange = vRange;

                mDragPanel.transform.localPosition = mDragPanelStartPos;
            }
        }
        mCurrentGemItem = null;

        // Bag changes are only watched while the panel is shown; OnClose removes these same
        // handlers.
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.enGEItemAdd, OnGemCountChanged);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.enGEItemRemove, OnGemCountChanged);

        // Totals cover only the rows that already exist; InitGemSlots flushes again when it
        // finishes.
        FlushProperty();
    }

    /// <summary>
    /// Clears the pending enchase gem and both selections so that the next show starts empty.
    /// </summary>
    public override void OnClose()
    {
        mCurrentGemItem = null;

        SetComposeItemSelect(null);
        SetTransformItemSelect(null);

        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.enGEItemAdd, OnGemCountChanged);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.enGEItemRemove, OnGemCountChanged);
    }

    /// <summary>
    /// Drops widget references, including the slot row and stat label arrays that FlushProperty and
    /// SetTabClick index, and unregisters the handlers that Awake added.
    /// </summary>
    public override void OnRemove()
    {
        mItTemplet = null;

        mDragPanel = null;

        mGrid = null;

        mEquipGemSlotArray = null;

        #region 合成相关
        mComposeItem = null;
        mGemCompose = null;

        mComposeLockSprite = null;
        mComposeSelectedSprite = null;
        mComposeLabel1 = null;
        mComposeLabel2 = null;
        #endregion
        #region 转换相关
        mTransformItemSheet = null;
        mTransformTargetItemSheet = null;
        mGemTransformRule = null;

        mTransformIcon = null;
        mTransformItemLabel = null;

        mTransformLingqiCostLabel = null;
        mTransformMoneyCostLabel = null;

        mTransformInput = null;

        mTransformSelectObj = null;

        mTransformTargetItemArray = null;

        #endregion

        mLingqiCostLabel = null;
        mMoneyCostLabel = null;
        mComposeButton = null;

        mComposeBatchButton = null;
        mTransformButton = null;

        mCurrentGemItem = null;
        mMaxHPLabel = null;
        mMaxMPLabel = null;
        mPhysicalAttackLabel = null;
        mMagicAttackLabel = null;
        mPhysicalDefenceLabel = null;
        mMagicDefenceLabel = null;
        mPhysicalDodgeLabel = null;
        mMagicDodgeLabel = null;
        mPhysicalAccurateLabel = null;
        mMagicAccurateLabel = null;
        mPhysicalBound = null;
        mMagicBound = null;
        mPhysicalBreak = null;
        mPhysicalParry = null;

        mPropertyLabelArray = null;
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEGemSlotChanged, OnGemSlotChanged);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEEnchaseGemSelect, OnGemSlotEnchase);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEComposeGemSelect, OnGemSlotComposeSelect);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GETransformGemSelect, OnGemSlotTransformSelect);

        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GETransformGemAns, OnTransformGemAns);
    }

    /// <summary>
    /// Closes the sell and picker window if it is open, then hides this panel's window.
    /// </summary>
    public void OnHidding()
    {
        if (GameUIManager.instance.IsPanelVisible("PSI_Sell"))
        {
            GameUIManager.instance.ShowWindow("PSI_Sell", false);
        }
        GameUIManager.instance.ShowWindow("PGe_GemSelf", false);
    }

    /// <summary>
    /// Runs the same inlay guide check as OnShow, then asks GemManager to show the gem window.
    /// </summary>
    public void OnDisplaying()
    {
        if (Singleton<UIUseFlag>.GetInstance().IsGuideUsed(GuideType.XiangQian))
        {
            T3MsgHandle.MsgDebug.setGuide_Use(GuideType.XiangQian);
            Singleton<StoryGuideManager>.GetInstance().ShowStoryGuideWindow(StoryGuideKey.xiang_qian);
            Singleton<UIUseFlag>.GetInstance().setGuideUse(23);
        }

        Singleton<GemManager>.GetInstance().ShowGemWindow();
    }
    #endregion
    #region 响应函数

    /// <summary>
    /// 宝石栏位状态改变了
    /// </summary>
    /// <param name="eve"></param>
    private void OnGemSlotChanged(ClientEvent eve)
    {
        // These defaults stand until a parameter is read. A slot type of GemSlotNum fails the
        // range check below, so the event is ignored unless parameter 0 supplies a real type.
        TGemSlotType slotType = TGemSlotType.GemSlotNum;
        byte index = 128;
        bool gemEnable = false;
        uint id = 0;

        // The event carries the slot type, the position in the row, an enabled flag and the gem
        // sheet id.
        eve.GetParameter(ref slotType, 0);
        eve.GetParameterByte(ref index, 1);
        eve.GetParameterBool(ref gemEnable, 2);
        // GemSlotManager sends whether it can be unlocked (3) before the gem's id.
        eve.GetParameterUInt32(ref id, 4);

        // The slot type becomes an index into mEquipGemSlotArray; rows not yet built are null, and
        // the event is then dropped.
        UIEquip_GemSlot slot = ((byte)slotType < (int)TGemSlotType.GemSlotNum) ? mEquipGemSlotArray[(byte)slotType] : null;
        if (slot == null)
        {
            return;
        }

        UIGemSlot gemSlot = slot.GetGemSlot(index);
        if (gemSlot == null)
        {
            return;
        }

        // Stores the new state on the socket, then recomputes every stat total.
        gemSlot.slotEnable = gemEnable;
        gemSlot.gemSheetID = id;

        FlushProperty();
    }

    /// <summary>
    /// 点击了宝石的镶嵌
    /// </summary>
    /// <param name="eve"></param>
    private void OnGemSlotEnchase(ClientEvent eve)
    {
        // Records the bag gem, builds a confirmation text from the enchase rule for its level, and
        // registers OnSendGemEnchase to run on confirmation.
        int gemUid = 0;
        // GemItem sends the bag (container) first, then the slot.
        eve.GetParameterInt32(ref gemUid, 1);

        // The item stays recorded even when a check below fails, until the next send, show or
        // close.
        mCurrentGemItem = Singleton<PlayerInvManager>.GetInstance().GetItem(TInventory.enBag, gemUid);

        if (mCurrentGemItem == null || mCurrentGemItem.GetSheet() == null || mCurrentGemItem.GetSheet().m_ItemType != TItemType.Gem)
        {
            return;
        }

        GemRuleSheet gemRuleSheet = Singleton<SheetManager>.GetInstance().GetGemRuleSheet();
        if (gemRuleSheet == null)
        {
            return;
        }
        // The enchase rule is looked up by the gem's level.
        DfnGemEnchase enchase = gemRuleSheet.GetDfnGemEnchase(mCurrentGemItem.GetSheet().gemLevel);
        if (enchase == null)
        {
            return;
        }
        // The confirmation text is given the colored gem name, the money cost with its currency
        // icon, and the lingqi cost with its icon.
        Singleton<AffrimManager>.GetInstance().WarningWords = string.Format(StringManagerParser.instance().GetStaticStringVal("GemExcavate_ClueOnInfo"), mCurrentGemItem.GetSheet().GetNameWithColor(), enchase.cost, GetMoneyImage(enchase.moneyType), enchase.lingQi, "<I=1,30,30>#item_1:zhenqi</I>");
        Singleton<AffrimManager>.GetInstance().OnAffirmed = OnSendGemEnchase;
        GameUIManager.instance.ShowWindow("PAF_Affirm", true);
    }

    /// <summary>
    /// Sends the enchase for the socket tracked by GemSlotManager, using the recorded gem's sheet
    /// id.
    /// </summary>
    private void OnSendGemEnchase()
    {
        if (mCurrentGemItem == null || mCurrentGemItem.GetSheet() == null)
        {
            return;
        }
        // The socket target is the one whose click (GemItem) opened the gem choice.
        T3MsgHandle.MsgGem.SendGemEnchase(Singleton<GemSlotManager>.Instance.GetCurGemSlotType(), Singleton<GemSlotManager>.Instance.GetCurGemIndex(), mCurrentGemItem.GetSheet().sheetID.ID);
        // Cleared so that a second confirmation sends nothing.
        mCurrentGemItem = null;
    }

    /// <summary>
    /// 选择了要合成的宝石
    /// </summary>
    /// <param name="eve"></param>
    private void OnGemSlotComposeSelect(ClientEvent eve)
    {
        // Looks up the chosen bag gem from the uid in parameter 1 and makes its sheet the compose
        // source.
        int gemUid = 0;
        // GemComposePanel sends the bag (container) first, then the slot.
        eve.GetParameterInt32(ref gemUid, 1);

        GameItemSlot item = Singleton<PlayerInvManager>.GetInstance().GetItem(TInventory.enBag, gemUid);

        if (item == null)
        {
            return;
        }

        SetComposeItemSelect(item.GetSheet());
    }

    /// <summary>
    /// Looks up the bag gem from the uid in parameter 0 and makes it the transform source.
    /// </summary>
    private void OnGemSlotTransformSelect(ClientEvent eve)
    {
        if (eve == null)
        {
            return;
        }

        int gemUid = 0;
        eve.GetParameterInt32(ref gemUid, 0);

        GameItemSlot item = Singleton<PlayerInvManager>.GetInstance().GetItem(TInventory.enBag, gemUid);

        if (item == null)
        {
            return;
        }

        SetTransformItemSelect(item);
    }

    /// <summary>
    /// A transform reply clears the source selection and target cells, and the next transform
    /// starts from a fresh pick.
    /// </summary>
    private void OnTransformGemAns(ClientEvent eve)
    {
        SetTransformItemSelect(null);
    }

    private void OnCloseButtonClick()
    {
        GameUIManager.instance.ShowWindow("PGe_GemSelf", false);
    }
    #endregion
    #region 接口
    /// <summary>
    /// Releases the pressed tab on every other built row; the row whose index equals type is left
    /// as it is.
    /// </summary>
    public void SetTabClick(byte type)
    {
        for (byte i = 0; i < (int)Common.TGemSlotType.GemSlotNum; ++i)
        {
            if (mEquipGemSlotArray[i] == null)
            {
                continue;
            }
            if (i != type)
            {
                mEquipGemSlotArray[i].SetTabPressed(false);
            }
        }
    }

    /// <summary>
    /// Records the slot type and position of the socket the user touched.
    /// </summary>
    public void SetCurGemSlot(Common.TGemSlotType slotType, byte index)
    {
        mCurType = slotType;
        mCurIndex = index;
    }
    #endregion

    #region 属性显示相关
    /// <summary>
    /// 设置属性名
    /// </summary>
    protected void SetPropertyLabel()
    {
        // Binds each stat label by its child path under shuxing.
        mMaxHPLabel = ObjectCommon.GetChildUILabel(gameObject, "Anchor/Window/lv1/shuxing/l10");
        mMaxMPLabel = ObjectCommon.GetChildUILabel(gameObject, "Anchor/Window/lv1/shuxing/l11");
        mPhysicalAttackLabel = ObjectCommon.GetChildUILabel(gameObject, "Anchor/Window/lv1/shuxing/l1");
        mMagicAttackLabel = ObjectCommon.GetChildUILabel(gameObject, "Anchor/Window/lv1/shuxing/l2");
        mPhysicalDefenceLabel = ObjectCommon.GetChildUILabel(gameObject, "Anchor/Window/lv1/shuxing/l7");
        mMagicDefenceLabel = ObjectCommon.GetChildUILabel(gameObject, "Anchor/Window/lv1/shuxing/l8");
        mPhysicalDodgeLabel = ObjectCommon.GetChildUILabel(gameObject, "Anchor/Window/lv1/shuxing/l5");
        mMagicDodgeLabel = ObjectCommon.GetChildUILabel(gameObject, "Anchor/Window/lv1/shuxing/l6");
        mPhysicalAccurateLabel = ObjectCommon.GetChildUILabel(gameObject, "Anchor/Window/lv1/shuxing/l9");
        mMagicAccurateLabel = ObjectCommon.GetChildUILabel(gameObject, "Anchor/Window/lv1/shuxing/l13");
        mPhysicalBound = ObjectCommon.GetChildUILabel(gameObject, "Anchor/Window/lv1/shuxing/l3");
        mMagicBound = ObjectCommon.GetChildUILabel(gameObject, "Anchor/Window/lv1/shuxing/l4");
        mPhysicalBreak = ObjectCommon.GetChildUILabel(gameObject, "Anchor/Window/lv1/shuxing/l14");
        mPhysicalParry = ObjectCommon.GetChildUILabel(gameObject, "Anchor/Window/lv1/shuxing/l12");

        // 破甲
        if (mPhysicalBound != null)
        {
            mPhysicalBound.text = "0";
        }

        // 反甲
        if (mMagicBound != null)
        {
            mMagicBound.text = "0";
        }

        // 穿伤
        if (mPhysicalBreak != null)
        {
            mPhysicalBreak.text = "0";
        }

        // 格挡
        if (mPhysicalParry != null)
        {
            mPhysicalParry.text = "0";
        }

        // This order fixes which gem type feeds which label. For example, type index 0 totals go
        // to the physical attack label and index 8 totals to max HP.
        mPropertyLabelArray[0] = mPhysicalAttackLabel;
        mPropertyLabelArray[1] = mMagicAttackLabel;
        mPropertyLabelArray[2] = mPhysicalDefenceLabel;
        mPropertyLabelArray[3] = mMagicDefenceLabel;
        mPropertyLabelArray[4] = mPhysicalDodgeLabel;
        mPropertyLabelArray[5] = mMagicDodgeLabel;
        mPropertyLabelArray[6] = mPhysicalAccurateLabel;
        mPropertyLabelArray[7] = mMagicAccurateLabel;
        mPropertyLabelArray[8] = mMaxHPLabel;
        mPropertyLabelArray[9] = mMaxMPLabel;

        // Every mapped label starts at "0" until the first flush.
        for (int i = 0; i < (int)Common.TGemType.GemNum; ++i)
        {
            if (mPropertyLabelArray[i] != null)
            {
                mPropertyLabelArray[i].text = "0";
            }
        }
    }

    /// <summary>
    /// 刷新属性面板
    /// </summary>
    public void FlushProperty()
    {
        // Sums the gemValue of each socketed gem by gem type and writes every total into its
        // label. Example: two enabled sockets holding type 2 gems worth 15 and 20 make the
        // physical defence label show 35.
        uint[] propertyValueArray = new uint[(int)Common.TGemType.GemNum];

        for (int i = 0; i < (int)Common.TGemType.GemNum; ++i)
        {
            propertyValueArray[i] = 0;
        }

        for (int i = 0; i < (int)Common.TGemSlotType.GemSlotNum; ++i)
        {
            UIEquip_GemSlot slot = mEquipGemSlotArray[i];
            if (slot == null)
            {
                continue;
            }

            // Each row is checked at positions 0 to 5; a null socket is skipped.
            for (byte j = 0; j < 6; ++j)
            {
                UIGemSlot gemSlot = slot.GetGemSlot(j);
                if (gemSlot == null)
                {
                    continue;
                }
                // Disabled sockets, empty sockets, non-gems and gem types at or beyond GemNum add
                // nothing.
                if (!gemSlot.slotEnable)
                {
                    continue;
                }
                if (gemSlot.itemSheet == null)
                {
                    continue;
                }
                if (gemSlot.itemSheet.m_ItemType != TItemType.Gem)
                {
                    continue;
                }
                if ((byte)gemSlot.itemSheet.gemType >= (int)TGemType.GemNum)
                {
                    continue;
                }
                propertyValueArray[(byte)gemSlot.itemSheet.gemType] += (uint)gemSlot.itemSheet.gemValue;
            }
        }

        // Overwrites every mapped label, so a type with no gems goes back to 0.
        for (int i = 0; i < (int)TGemType.GemNum; ++i)
        {
            if (mPropertyLabelArray[i] != null)
            {
                mPropertyLabelArray[i].text = propertyValueArray[i].ToString();
            }
        }
    }
    #endregion
    #region 合成相关
    /// <summary>
    /// 当背包中的宝石增减时，刷新一下所选宝石的数量
    /// </summary>
    /// <param name="eve"></param>
    private void OnGemCountChanged(ClientEvent eve)
    {
        // Reapplies the current compose selection so that its rule and costs refresh; with no
        // selection this repeats the empty state.
        SetComposeItemSelect(mComposeItem);
    }

    /// <summary>
    /// Expects mGemCompose to be set; it is only called after SetComposeItemSelect has found the
    /// rule.
    /// </summary>
    private void FlushLingQiAndPrice()
    {
        int lingQi = 0;
        // When user entity 0 is not a UserEntity, the lingqi balance stays 0, and any positive
        // cost is then drawn in the TextDecrease style.
        UserEntity user = Singleton<EntityManager>.GetInstance().GetEntity(0) as UserEntity;
        if (user != null)
        {
            lingQi = Singleton<Riches>.GetInstance().GetRiches(TRichesType.LingQi);
        }
        if (mLingqiCostLabel != null)
        {
            // An affordable lingqi cost is drawn plainly; a cost above the balance is wrapped in
            // TextDecrease.
            if (lingQi >= mGemCompose.lingQi)
            {
                mLingqiCostLabel.text = string.Format("{0}{1}", mGemCompose.lingQi.ToString(), "<I=1,30,30>#item_1:zhenqi</I>");
            }
            else
            {
                mLingqiCostLabel.text = string.Format("<S=TextDecrease>{0}</S>{1}", mGemCompose.lingQi.ToString(), "<I=1,30,30>#item_1:zhenqi</I>");
            }
        }
        if (mMoneyCostLabel != null)
        {
            // The money cost is drawn plainly whatever the balance, followed by the icon for the
            // rule's currency.
            mMoneyCostLabel.text = string.Format("{0}{1}", mGemCompose.cost, GetMoneyImage(mGemCompose.moneyType));
        }
    }

    /// <summary>
    /// 设置了合成的宝石原料
    /// </summary>
    /// <param name="sheetItem"></param>
    private void SetComposeItemSelect(ItemSheet sheetItem)
    {
        // A null sheet puts the compose area into its empty state; otherwise it shows the gem,
        // loads the compose rule for the next level up and enables composing.
        if (sheetItem == null)
        {
            mComposeItem = null;
            mGemCompose = null;

            if (mComposeLockSprite != null && mComposeLockSprite.gameObject != null)
            {
                mComposeLockSprite.gameObject.SetActive(true);
            }

            if (mComposeSelectedSprite != null)
            {
                // The atlas reference count is released before the sprite loses its atlas.
                if (mComposeSelectedSprite.atlas != null)
                {
                    UIResourceManager.instance.ReduceAtlasCount(mComposeSelectedSprite, mComposeSelectedSprite.atlas.name);
                }
                mComposeSelectedSprite.atlas = null;
                mComposeSelectedSprite.spriteName = string.Empty;
            }
            if (mComposeLabel1 != null)
            {
                mComposeLabel1.text = string.Empty;
            }
            if (mComposeLabel2 != null)
            {
                mComposeLabel2.text = string.Empty;
            }

            if (mLingqiCostLabel != null)
            {
                mLingqiCostLabel.text = string.Empty;
            }
            if (mMoneyCostLabel != null)
            {
                mMoneyCostLabel.text = string.Empty;
            }

            if (mComposeButton != null)
            {
                mComposeButton.disable = true;
            }
        }
        else
        {
            mComposeItem = sheetItem;

            if (mComposeLockSprite != null && mComposeLockSprite.gameObject != null)
            {
                mComposeLockSprite.gameObject.SetActive(false);
            }

            if (mComposeSelectedSprite != null)
            {
                // The atlas may load later: if it is already available the sprite is set here, and
                // otherwise OnLoadComposeSelectedIconCoplete sets it when loading completes.
                UIAtlas comAtlas = UIResourceManager.instance.GetAtlasResource(mComposeItem.m_Atlas, mComposeLockSprite, OnLoadComposeSelectedIconCoplete);
                if (comAtlas != null)
                {
                    mComposeSelectedSprite.atlas = comAtlas;
                    mComposeSelectedSprite.spriteName = mComposeItem.m_Icon;
                }
            }

            GemRuleSheet sheet = Singleton<SheetManager>.GetInstance().GetGemRuleSheet();
            if (sheet == null)
            {
                return;
            }
            // Composing uses the rule of the level above the source. Example: a level 3 gem uses
            // compose rule 4.
            mGemCompose = sheet.GetGemCompose(mComposeItem.gemLevel + 1);
            // Without a rule the method returns early, so mGemCompose stays null and
            // OnComposeClick does nothing.
            if (mGemCompose == null)
            {
                return;
            }
            FlushLingQiAndPrice();
            // The compose button, disabled while no gem is chosen, takes clicks again.
            if (mComposeButton != null)
            {
                mComposeButton.disable = false;
            }
        }
    }

    /// <summary>
    /// Load callback that asks for the atlas again and applies the icon; it skips the work if the
    /// selection was cleared before loading finished.
    /// </summary>
    private void OnLoadComposeSelectedIconCoplete(AssetCollectDepEx assetDep)
    {
        if (mComposeItem == null || mComposeLockSprite == null)
        {
            return;
        }
        UIAtlas comAtlas = UIResourceManager.instance.GetAtlasResource(mComposeItem.m_Atlas, mComposeLockSprite, OnLoadComposeSelectedIconCoplete);
        if (comAtlas != null)
        {
            mComposeSelectedSprite.atlas = comAtlas;
            mComposeSelectedSprite.spriteName = mComposeItem.m_Icon;
        }
    }

    /// <summary>
    /// Toggles the compose source: an empty area opens the bag picker, and a filled one is cleared.
    /// </summary>
    private void OnComposeGemClick()
    {
        if (mComposeItem == null)
        {
            // The picker reads its list and callback from ItemSelectManager; the bag's gems are
            // offered and the one chosen fills the compose area.
            PlayerInvManager.CItemFilterParam filterParam = Singleton<PlayerInvManager>.GetInstance().GetFormulaFilterParam(TItemSelectType.ComposeGem);
            // The picker returns a bag location; if no item is found there, the sheet is null and
            // the area stays empty.
            Singleton<ItemSelectManager>.GetInstance().ShowItemSelect(ItemSelectManager.TSelectUIType.enCommon, Singleton<PlayerInvManager>.GetInstance().GetSortedList(filterParam, TItemAssemble.enBag),
                loc => SetComposeItemSelect(Singleton<PlayerInvManager>.GetInstance().GetItem(loc)?.GetSheet()));
        }
        else
        {
            SetComposeItemSelect(null);
        }
    }

    /// <summary>
    /// Asks VItemManager to consume the lingqi for one compose, with SendCompose as the callback.
    /// </summary>
    private void OnComposeClick()
    {
        if (mComposeItem == null || mGemCompose == null)
        {
            return;
        }

        Singleton<VItemManager>.GetInstance().WantConsume(TConsumeFunction.GemCompose, mGemCompose.lingQi, SendCompose);
    }

    /// <summary>
    /// Requests a single compose of the chosen gem.
    /// </summary>
    private void SendCompose()
    {
        T3MsgHandle.MsgGem.SendGemCompose(mComposeItem.sheetID.ID, 1);
    }

    /// <summary>
    /// Recounts the bag at callback time and sends as many composes as whole material sets allow.
    /// Example: 11 gems with materialCount 3 give 3 composes. A count above 255 cannot fit the byte
    /// field, so a message is shown instead.
    /// </summary>
    private void SendBatchCompose()
    {
        int count = Singleton<PlayerInvManager>.GetInstance().GetItemCount(mComposeItem, TItemAssemble.enBag);
        int batchCount = count / mGemCompose.materialCount;
        if (batchCount > byte.MaxValue)
        {
            RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("GEM_COMPOSE_TOO_MANY");
            return;
        }
        T3MsgHandle.MsgGem.SendGemCompose(mComposeItem.sheetID.ID, (byte)batchCount);
    }

    /// <summary>
    /// Offers a batch only when at least one full material set is in the bag, and charges lingqi
    /// for every compose in the batch.
    /// </summary>
    private void OnComposeBatchClick()
    {
        if (mComposeItem == null || mGemCompose == null)
        {
            return;
        }
        int count = Singleton<PlayerInvManager>.GetInstance().GetItemCount(mComposeItem, TItemAssemble.enBag);
        int batchCount = count / mGemCompose.materialCount;
        if (batchCount >= 1)
        {
            Singleton<VItemManager>.GetInstance().WantConsume(TConsumeFunction.GemCompose, (mGemCompose.lingQi * batchCount), SendBatchCompose);
        }
    }
    #endregion

    #region 转换相关
    /// <summary>
    /// Loads the transform rule for the gem's level into mGemTransformRule and shows the totals as
    /// count times the per-unit cost. Example: count 4 with 50 lingqi and 200 money per unit shows
    /// 200 and 800.
    /// </summary>
    private void FlushTransformLingQiAndPrice(ItemSheet itemSheet)
    {
        if (itemSheet == null)
        {
            return;
        }

        GemRuleSheet sheet = Singleton<SheetManager>.GetInstance().GetGemRuleSheet();
        if (sheet == null)
        {
            return;
        }
        mGemTransformRule = sheet.GetDfnGemTransform(itemSheet.gemLevel);
        if (mGemTransformRule == null)
        {
            return;
        }

        if (mTransformLingqiCostLabel != null)
        {
            int lingQi = 0;
            int transformLingqiCost = mCurrentTransformCount * mGemTransformRule.lingQi;

            // Without a user entity the lingqi balance stays 0, and any positive cost is then
            // drawn in the TextDecrease style.
            UserEntity user = Singleton<EntityManager>.GetInstance().GetUserEntity();
            if (user != null)
            {
                lingQi = Singleton<Riches>.GetInstance().GetRiches(TRichesType.LingQi);
            }

            if (lingQi >= transformLingqiCost)
            {
                mTransformLingqiCostLabel.text = string.Format("{0}{1}", transformLingqiCost, "<I=1,30,30>#item_1:zhenqi</I>");
            }
            else
            {
                mTransformLingqiCostLabel.text = string.Format("<S=TextDecrease>{0}</S>{1}", transformLingqiCost, "<I=1,30,30>#item_1:zhenqi</I>");
            }
        }

        if (mTransformMoneyCostLabel != null)
        {
            // The money cost is compared with the unbound money balance and drawn in TextDecrease
            // when it is larger.
            int money = Singleton<MoneyManger>.GetInstance().GetMoneyValue(T3MoneyType.UNBOUND_MONEY);
            int transformMoneyCost = mCurrentTransformCount * mGemTransformRule.cost;

            if (money >= transformMoneyCost)
            {
                mTransformMoneyCostLabel.text = string.Format("{0}{1}", transformMoneyCost, GetMoneyImage(mGemTransformRule.moneyType));
            }
            else
            {
                mTransformMoneyCostLabel.text = string.Format("<S=TextDecrease>{0}</S>{1}", transformMoneyCost, GetMoneyImage(mGemTransformRule.moneyType));
            }
        }
    }

    /// <summary>
    /// A null item or sheet clears every transform field, widget and target cell. Otherwise the
    /// stack becomes the source, the count resets to the minimum, the target cells are filled from
    /// the rule's other gems, and the first cell is selected.
    /// </summary>
    private void SetTransformItemSelect(GameItemSlot gameItem)
    {
        ItemSheet sheet = null;
        if (gameItem != null)
        {
            sheet = gameItem.GetSheet();
        }

        if (sheet == null)
        {
            mMaxTransformCount = 0;
            mCurrentTransformCount = 0;
            mTransformItemSheet = null;
            mTransformTargetItemSheet = null;

            if (mTransformIcon != null)
            {
                mTransformIcon.ClearIcon();
            }

            if (mIconTextObj != null)
            {
                mIconTextObj.SetActive(true);
            }

            if (mTransformItemLabel != null)
            {
                mTransformItemLabel.text = string.Empty;
            }

            if (mTransformLingqiCostLabel != null)
            {
                mTransformLingqiCostLabel.text = string.Empty;
            }

            if (mTransformMoneyCostLabel != null)
            {
                mTransformMoneyCostLabel.text = string.Empty;
            }

            mGemTransformRule = null;

            if (mTransformInput != null)
            {
                mTransformInput.text = string.Empty;
            }

            if (mTransformButton != null)
            {
                mTransformButton.disable = true;
            }

            // Cleared cells lose their callback and sheet, so clicking them selects nothing.
            for (int i = 0, imax = mTransformTargetItemArray.Length; i < imax; ++i)
            {
                if (mTransformTargetItemArray[i] != null)
                {
                    mTransformTargetItemArray[i].ClearItem();
                }
            }
        }
        else
        {
            mTransformItemSheet = sheet;

            if (mTransformIcon != null)
            {
                mTransformIcon.SetIcon(sheet.m_Atlas, sheet.m_Icon);
            }

            if (mIconTextObj != null)
            {
                mIconTextObj.SetActive(false);
            }

            // The stack quantity is the most that can be transformed at once.
            mMaxTransformCount = gameItem.GetQuantity();

            if (mTransformItemLabel != null)
            {
                mTransformItemLabel.text = mMaxTransformCount.ToString();
            }

            mCurrentTransformCount = MIN_TRANSFORM_COUNT;

            if (mTransformInput != null)
            {
                mTransformInput.text = mCurrentTransformCount.ToString();
            }

            if (mTransformButton != null)
            {
                mTransformButton.disable = false;
            }

            // Also refreshes mGemTransformRule, which the candidate list below depends on.
            FlushTransformLingQiAndPrice(mTransformItemSheet);

            // The rule is fetched again if the cost refresh left it missing or at another level.
            if (mGemTransformRule == null || mGemTransformRule.level != sheet.gemLevel)
            {
                GemRuleSheet gemRuleSheet = Singleton<SheetManager>.GetInstance().GetGemRuleSheet();
                if (gemRuleSheet == null)
                {
                    return;
                }
                mGemTransformRule = gemRuleSheet.GetDfnGemTransform(sheet.gemLevel);
            }

            if (mGemTransformRule == null)
            {
                return;
            }

            int count = mTransformTargetItemArray.Length;
            int index = 0;

            // Each rule entry is kept only if it names a gem of the source level with a different
            // type, placed in order into the next free cell; entries beyond nine are dropped.
            for (int i = 0; mGemTransformRule.otherGem != null && i < mGemTransformRule.otherGem.Length; ++i)
            {
                string otherGemSheetID = mGemTransformRule.otherGem[i];
                ItemSheet otherItemSheet = Singleton<SheetManager>.GetInstance().GetItemSheet(otherGemSheetID);

                // 1.必须是宝石 2.必须是相同级别的 3.不能是原类型
                if (otherItemSheet == null || otherItemSheet.m_ItemType != TItemType.Gem || otherItemSheet.gemLevel != sheet.gemLevel)
                {
                    continue;
                }
                if (sheet.gemType == otherItemSheet.gemType)
                {
                    continue;
                }
                if (index < count && mTransformTargetItemArray[index] != null)
                {
                    mTransformTargetItemArray[index++].ResetItem(otherItemSheet, OnTransformTargetItemClick);
                }
            }

            // 默认选择第一个
            if (count > 0 && mTransformTargetItemArray[0] != null)
            {
                mTransformTargetItemArray[0].SelectItem(false);
                if (mTransformSelectObj != null)
                {
                    mTransformSelectObj.transform.localPosition = mTransformTargetItemArray[0].GetParentObjLocalPosition();
                }
            }
        }
    }

    /// <summary>
    /// Toggles the transform source: an empty slot opens PSI_Sell in TransformGem selection mode,
    /// and a filled one clears the selection.
    /// </summary>
    private void OnPutTransformGemClick()
    {
        if (mTransformItemSheet == null)
        {
            List<string> openParams = new List<string> { TItemSelectType.TransformGem.ToString() };
            GameUIManager.instance.ShowWindow("PSI_Sell", true, openParams);
        }
        else
        {
            SetTransformItemSelect(null);
        }
    }

    /// <summary>
    /// Checks the money cost before going further; the lingqi for the whole count then goes through
    /// WantConsume, which is given SendTransform and OnCanNotAfford.
    /// </summary>
    private void OnTransformGemClick()
    {
        if (mGemTransformRule == null)
        {
            return;
        }

        int money = Singleton<MoneyManger>.GetInstance().GetMoneyValue(T3MoneyType.UNBOUND_MONEY);
        int transformMoneyCost = mCurrentTransformCount * mGemTransformRule.cost;

        if (money < transformMoneyCost)
        {
            RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("TRADE_NOT_ENOUGH_MONEY");
            return;
        }

        // Nothing is requested until a target gem has been chosen.
        if (mGemTransformRule != null && mTransformTargetItemSheet != null)
        {
            Singleton<VItemManager>.GetInstance().WantConsume(TConsumeFunction.GemTransform, mGemTransformRule.lingQi * mCurrentTransformCount, SendTransform, null, OnCanNotAfford);
        }
    }

    private void OnCanNotAfford()
    {
        RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("TRADE_NOT_ENOUGH_MONEY");
    }

    /// <summary>
    /// Checks again at send time that both sheets and their ids exist and that the count lies
    /// between the minimum and the stack size.
    /// </summary>
    private void SendTransform()
    {
        if (mTransformItemSheet == null || mTransformItemSheet.sheetID == null)
        {
            return;
        }

        if (mTransformTargetItemSheet == null || mTransformTargetItemSheet.sheetID == null)
        {
            return;
        }

        if (mCurrentTransformCount > mMaxTransformCount || mCurrentTransformCount < MIN_TRANSFORM_COUNT)
        {
            return;
        }

        T3MsgHandle.MsgGem.SendGemTransform(mTransformItemSheet.sheetID.ID, mTransformTargetItemSheet.sheetID.ID, mCurrentTransformCount);
    }

    /// <summary>
    /// 转换数量改变
    /// </summary>
    private void OnTransformNumChange()
    {
        // Reads the edited text from UIInput.current and clamps it. Example: with a maximum of 5,
        // typing 9 gives 5 and typing 0 gives 1; text that fails to parse gives 1. With no source
        // the maximum is 0, so a typed 3 becomes 0.
        if (int.TryParse(UIInput.current.value, out mCurrentTransformCount))
        {
            if (mCurrentTransformCount > mMaxTransformCount)
            {
                mCurrentTransformCount = mMaxTransformCount;
            }
            else if (mCurrentTransformCount < MIN_TRANSFORM_COUNT)
            {
                mCurrentTransformCount = MIN_TRANSFORM_COUNT;
            }

            if (mTransformInput != null)
            {
                mTransformInput.text = mCurrentTransformCount.ToString();
            }
        }
        else
        {
            mCurrentTransformCount = MIN_TRANSFORM_COUNT;
            if (mTransformInput != null)
            {
                mTransformInput.text = MIN_TRANSFORM_COUNT.ToString();
            }
        }

        // Costs follow every change of the count.
        FlushTransformLingQiAndPrice(mTransformItemSheet);
    }

    /// <summary>
    /// 转换数量+1
    /// </summary>
    private void OnIncreaseTransformGemNumClick()
    {
        // Stops at the stack size; the input text and costs follow.
        if (mCurrentTransformCount >= mMaxTransformCount)
        {
            return;
        }

        ++mCurrentTransformCount;
        if (mTransformInput != null)
        {
            mTransformInput.text = mCurrentTransformCount.ToString();
        }

        FlushTransformLingQiAndPrice(mTransformItemSheet);
    }

    /// <summary>
    /// 转换数量-1
    /// </summary>
    private void OnDecreaseTransformGemNumClick()
    {
        // Stops at MIN_TRANSFORM_COUNT.
        if (mCurrentTransformCount <= MIN_TRANSFORM_COUNT)
        {
            return;
        }

        --mCurrentTransformCount;

        if (mTransformInput != null)
        {
            mTransformInput.text = mCurrentTransformCount.ToString();
        }

        FlushTransformLingQiAndPrice(mTransformItemSheet);
    }

    /// <summary>
    /// Picks as target the gem of the clicked type at the source's level; clicking the source's own
    /// type changes nothing.
    /// </summary>
    private void OnTransformTargetItemClick(TGemType type)
    {
        if (mTransformItemSheet == null)
        {
            return;
        }

        if (type == mTransformItemSheet.gemType)
        {
            return;
        }

        mTransformTargetItemSheet = Singleton<GemManager>.GetInstance().GetGemItemSheetByTypeAndLevel(type, mTransformItemSheet.gemLevel);
    }

    /// <summary>
    /// Moves the highlight frame to the position of the clicked button's parent cell.
    /// </summary>
    private void OnTransformTargetItemButtonClick(GameObject go)
    {
        if (go == null || mTransformSelectObj == null)
        {
            return;
        }
        Transform tran = go.transform;
        if (tran == null)
        {
            return;
        }

        tran = tran.parent;
        if (tran == null)
        {
            return;
        }

        mTransformSelectObj.transform.localPosition = tran.localPosition;
    }
    #endregion

    #region 货币
    /// <summary>
    /// Maps a currency type name to inline icon markup for rich labels. BoundMoney and unknown
    /// names give an empty string, so the amount appears without an icon.
    /// </summary>
    public string GetMoneyImage(string moneyType)
    {
        switch (moneyType)
        {
            case "BoundYuanbao":
                {
                    return "<I=1,30,30>#item_1:red</I>";
                }
            case "UnboundYuanbao":
                {
                    return "<I=1,30,30>#item_1:bule</I>";
                }
            case "BoundMoney":
                {
                    return string.Empty;
                }
            case "UnboundMoney":
                {
                    return "<I=1,30,30>#item_1:tongqian</I>";
                }
            default:
                {
                    return string.Empty;
                }
        }
    }
    #endregion

    #region 故事展示入口
    /// <summary>
    /// Shows the inlay story guide and sets flag 23 when IsGuideUsed reports true.
    /// </summary>
    private void OnXiangQianTabClick()
    {
        if (Singleton<UIUseFlag>.GetInstance().IsGuideUsed(GuideType.XiangQian))
        {
            T3MsgHandle.MsgDebug.setGuide_Use(GuideType.XiangQian);
            Singleton<StoryGuideManager>.GetInstance().ShowStoryGuideWindow(StoryGuideKey.xiang_qian);
            Singleton<UIUseFlag>.GetInstance().setGuideUse(23);
        }
    }

    /// <summary>
    /// Same pattern for the transform tab, with the transform guide and flag 31.
    /// </summary>
    private void OnTransFormTabClick()
    {
        if (Singleton<UIUseFlag>.GetInstance().IsGuideUsed(GuideType.GemTransform))
        {
            T3MsgHandle.MsgDebug.setGuide_Use(GuideType.GemTransform);
            Singleton<StoryGuideManager>.GetInstance().ShowStoryGuideWindow(StoryGuideKey.zhuanhuan);
            Singleton<UIUseFlag>.GetInstance().setGuideUse(31);
        }
    }
    #endregion
    #region 废弃
    private static Dictionary<string, int> gw;
    #endregion
}
