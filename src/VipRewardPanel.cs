/*
 * Drives the VIP reward window. It shows the player's VIP experience toward the next level, pages
 * through one reward entry per VIP level, lets the player claim each level's reward quest, and
 * toggles whether the VIP name is shown. Awake binds the widgets and subscribes to experience and
 * level events, which OnRemove drops. OnShow adds a quest-change subscription that OnClose
 * removes. ShowInfo and the page buttons end in RefurbishInfo, which feeds the nested
 * VipRewardItem the quest, description and icon for the current page. Page index i stands for VIP
 * level i+1 throughout.
 */
using System;
using UnityEngine;
using ZentaRix;
using T3MsgHandle;
using Common;
using FenteDex;
using T3Sheets;

class VipRewardPanel : TempPanelBase
{
    #region
    /// <summary>
    /// This is the number of reward item objects looked up in Awake. With 1, only the child "it1"
    /// is used.
    /// </summary>
    private const int SHOW_ITEM_NUMBER = 1;                     // 显示物品个数
    private GameObject mPrefabObj;                              // 奖励项对象
    private ExUIButton mChargeBtn;                              // 充值Button
    private ExUIButton mLeftButton;                             // 左箭头
    private ExUIButton mRightButton;                            // 右箭头
    private ExUIProgressBar mVipExpBar;                         // vip经验进度条
    private ExUIRichLabel mVipRechargeLabel;                    // 充值进度
    private ExUICheckbox mUICheckBox;                           // checkBox
    private ExUIRichLabel mVipExpValueLabel;                    // vip经验值
    private ExUIRichLabel mAccumulativeChargeLabel;             // 累积充值数额
    private SimpleIcon mMyViplevelIcon;                         // 自己等级图标
    /// <summary>
    /// The array is indexed by page index, so entry 0 describes VIP level 1. RefurbishInfo skips
    /// indexes beyond its length.
    /// </summary>
    private string[] desArray;                                  // VIP描述 文字列表
    private GameObject window;                                  // 界面对象
    private VipRewardItem mVipItem = new VipRewardItem();        // Viple奖励项
    private PageInfo mPageInfo = new PageInfo();                // 页数控制及查询类
    #endregion

    /// <summary>
    /// 创建 是初始化类 （相当于是Awake）
    /// </summary>
    void Awake()
    {

        window = this.gameObject;
        if (window == null)
        {
            return;
        }
        mChargeBtn = ObjectCommon.GetChildExUIButton(window, "lv1/b1");
        if (null != mChargeBtn)
        {
            mChargeBtn.OnButtonClick = this.OnClickCharge;
        }
        mLeftButton = ObjectCommon.GetChildExUIButton(window, "lv1/b_left");
        if (mLeftButton != null)
        {
            mLeftButton.OnButtonClick = this.OnButtonPrePageClicked;
        }
        mRightButton = ObjectCommon.GetChildExUIButton(window, "lv1/b_right");
        if (mRightButton != null)
        {
            mRightButton.OnButtonClick = this.OnButtonNextPageClicked;
        }

        // 总进度条
        mVipExpBar = ObjectCommon.GetChildComponent<ExUIProgressBar>(window, "lv1/pb");
        mVipRechargeLabel = ObjectCommon.GetChildRichLabel(window, "lv1/rl1");
        if (mVipRechargeLabel != null)
        {
            mVipRechargeLabel.text = string.Empty;
        }
        mUICheckBox = ObjectCommon.GetChildComponent<ExUICheckbox>(window, "lv1/ro1");
        if (mUICheckBox != null)
        {
            mUICheckBox.onClickEvent = this.OnCheckBoxClick;
        }
        mVipExpValueLabel = ObjectCommon.GetChildRichLabel(window, "lv1/pb/l1");
        if (mVipExpValueLabel != null)
        {
            mVipExpValueLabel.text = string.Empty;
        }

        //  界面右上角的累计充值
        mAccumulativeChargeLabel = ObjectCommon.GetChildRichLabel(window, "lv0/rl1");

        // 获取界面右上角的Vip图标
        mMyViplevelIcon = ObjectCommon.AddChildSimpleIcon(window, "lv1/viplevel");



        // Each child found, from "it1" to "itN", is activated and bound to the single mVipItem. So
        // the last one found is the one it drives.
        for (int i = 0; i < SHOW_ITEM_NUMBER; i++)
        {
            mPrefabObj = ObjectCommon.GetChild(window, "it" + (i + 1), false);
            if(mPrefabObj != null)
            {
                mPrefabObj.SetActive(true);
                if (null != mVipItem)
                {
                    mVipItem.InitItem(mPrefabObj);
                }
            }
        }
        // These two subscriptions last for the panel's lifetime and are removed in OnRemove. The
        // quest subscription is different: it is tied to OnShow and OnClose.
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEVipExpChanged, new ClientEventManager.VoidDelegate(this.OnVipExpChanged));
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEVipLevelChanged, new ClientEventManager.VoidDelegate(this.OnVipLevelChanged));

        // The descriptions are read once here and indexed by page in RefurbishInfo.
        desArray = Singleton<VipManager>.GetInstance().GetDescriptionArray();
    }

    /// <summary>
    /// OnShow
    /// </summary>
    override public void OnShow(object showParam = null)
    {
        // This is paired with the removal in OnClose, so quest changes only redraw the panel while
        // the window is shown.
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEVIPQuestChange, new ClientEventManager.VoidDelegate(OnVIPQuestChanged));
        if(null != mChargeBtn)
        {
            mChargeBtn.EnableEmphasize();
        }
    }

    /// <summary>
    /// 宝箱领取事件
    /// </summary>
    private void OnVIPQuestChanged(ClientEvent eve)
    {
        // Redraws with isEvent false, so the current page is kept while the award states update.
        ShowInfo();
    }

    /// <summary>
    /// 显示信息
    /// </summary>
    public void ShowInfo(bool isEvent = false)
    {
        // It is recreated because OnRemove sets it to null.
        if (mPageInfo == null)
        {
            mPageInfo = new PageInfo();
        }
        UserEntity user = EntityManager.Instance.GetUserEntity();
        if (user != null)
        {
            // The page count is the maximum VIP level, one page per level.
            mPageInfo.Init(Singleton<VipManager>.GetInstance().GetVipMaxLevel(), 1);
            int lvl = user.GetVipLevelValue();
            int curPage = 0;                // 当前奖励页
            // With isEvent the page jumps to the player's own level, so VIP 3 gives page 2. A VIP
            // 0 player gives -1, which RefurbishInfo treats as no reward.
            if(isEvent)
            {
                curPage = user.GetVipLevelValue() - 1;
            }
            else
            {
                // Otherwise the page index already held by mPageInfo is reapplied.
                curPage = mPageInfo.GetPageIndex();
            }
            mPageInfo.PageTo(curPage);
            SetVipExpValue();
            this.OnVipLevelChanged(null);


            // A level of 0, or one above the configured maximum, disables the checkbox. Only level
            // 0 also forces it unchecked.
            if (lvl <= 0 || lvl > Singleton<VipManager>.GetInstance().GetVipMaxLevel())
            {
                if (lvl == 0 && null != mUICheckBox)
                {
                    mUICheckBox.isChecked = false;
                }
                if (null != mUICheckBox)
                {
                    mUICheckBox.enabled = false;
                }
            }
            else
            {
                if (null != mUICheckBox)
                {
                    mUICheckBox.enabled = true;
                }
                // Checked means hidden, so a shown VIP name leaves the box unchecked.
                if (user.IsVipNameShow())
                {
                    if (null != mUICheckBox)
                    {
                        mUICheckBox.isChecked = false;
                    }
                }
                else
                {
                    if (null != mUICheckBox)
                    {
                        mUICheckBox.isChecked = true;
                    }
                }
            }
            // This runs last so the item reflects the page chosen above.
            RefurbishInfo();
        }
    }


    /// <summary>
    /// OnClose
    /// </summary>
    override public void OnClose()
    {
        // Only the quest subscription added in OnShow is removed here. The experience and level
        // ones stay until OnRemove.
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEVIPQuestChange, new ClientEventManager.VoidDelegate(OnVIPQuestChanged));
    }

    /// <summary>
    /// 销毁
    /// </summary>
    override public void OnRemove()
    {

        // It is nulled so that a later ShowInfo builds a fresh PageInfo.
        if (mPageInfo != null)
        {
            mPageInfo = null;
        }
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEVipExpChanged, new ClientEventManager.VoidDelegate(this.OnVipExpChanged));
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEVipLevelChanged, new ClientEventManager.VoidDelegate(this.OnVipLevelChanged));
        mPrefabObj = null;
        mChargeBtn.CancelEmphasize();
        mChargeBtn = null;
        mLeftButton = null;
        mRightButton = null;
        mVipExpBar = null;
        mUICheckBox = null;
        mAccumulativeChargeLabel = null;
        mMyViplevelIcon = null;
        // The item releases its reward slots before the reference is dropped.
        if (null != mVipItem)
        {
            mVipItem.Clear();
            mVipItem = null;
        }
        window = null;	
    }

    /// <summary>
    /// 设置VIP经验值
    /// </summary>
    private void SetVipExpValue()
    {
        UserEntity user = EntityManager.Instance.GetUserEntity();
        if (user != null)
        {
            // The bar measures progress toward the next level's threshold. At or past the maximum
            // level, it uses the current level's threshold instead.
            byte level = user.GetVipLevelValue();
            int maxLevel = Singleton<VipManager>.GetInstance().GetVipMaxLevel();
            Int64 curExp    = user.GetVipExpValue();
            int maxExp = 0;
            if (level < maxLevel)
            {
                // For example, level 2 with maximum 10 compares the experience with
                // GetVipExpByLvl(3).
                maxExp = Singleton<VipManager>.GetInstance().GetVipExpByLvl(level + 1);
            }
            else
            {
                maxExp = Singleton<VipManager>.GetInstance().GetVipExpByLvl(level);
            }
            if (null != mVipRechargeLabel)
            {
                // The text reads current over target, such as 450/1000, followed by a fixed icon
                // tag.
                mVipRechargeLabel.text = string.Format("{0}/{1}{2}", curExp, maxExp, "<I=1,30,30>#item_1:bule</I>");
            }
            // Float division gives the fill ratio, so 450/1000 fills 0.45 of the bar. A zero
            // target takes the else branch and empties the bar instead of dividing.
            if (null != mVipExpBar && maxExp != 0)
            {
                mVipExpBar.sliderValue = (float)curExp / maxExp;
            }
            else
            {
                mVipExpBar.sliderValue = 0;
            }
        }
    }

    /// <summary>
    /// 显示累计充值
    /// </summary>
    private void ShowAccumulativeChargeStr()
    {

        // Page index plus one is the VIP level whose cumulative charge is shown, so page 0 shows
        // VIP 1. For page -1 it asks for level 0.
        int curPage = mPageInfo.GetPageIndex() + 1;
        if (null != mAccumulativeChargeLabel)
        {
            mAccumulativeChargeLabel.text = GetAccumulativeChargeStr(curPage);
        }
    }

    /// <summary>
    /// 得到累计充值 字符串
    /// </summary>
    public string GetAccumulativeChargeStr(int vipLvl)
    {
        StringBuilderEx strBuilder = new StringBuilderEx();
        // The level's charge total is truncated to an int for display, so 1999.9 shows as 1999.
        float vipExp = Singleton<VipManager>.GetInstance().GetVipRealExpByLvl(vipLvl);
        { 
            strBuilder.Length = 0;
            // The string joins three parts: a VIP level icon tag, the localized
            // accumulative_charge text with the amount in its {0} slot, and a fixed icon tag.
            strBuilder.AppendFormat("<I=1,60,60>#icon_ui_2:VIP{0}</I>", vipLvl);
            strBuilder.AppendFormat(T3StringManager.StringManagerParser.instance().GetStaticStringVal("accumulative_charge"), (int)vipExp);
            strBuilder.Append("<I=1,30,30>#item_1:bule</I>");
        }
        return strBuilder.ToString();
    }

    /// <summary>
    /// 改变经验值事件
    /// </summary>
    private void OnVipExpChanged(ClientEvent eve)
    {
        SetVipExpValue();
    }

    /// <summary>
    /// 改变VIP等级事件
    /// </summary>
    private void OnVipLevelChanged(ClientEvent eve)
    {
        UserEntity user = EntityManager.Instance.GetUserEntity();
        if (user != null && null != mMyViplevelIcon)
        {
            // The sprite name is built from the level, so VIP 5 uses "VIP5" in the icon_ui_2
            // atlas. ShowInfo calls this handler with a null event, which works because the
            // argument is not read.
            mMyViplevelIcon.SetIcon("icon_ui_2", "VIP" + user.GetVipLevelValue());
        }
    }
    /// <summary>
    ///  去充值
    /// </summary>
    private void OnClickCharge()
    {
        // This starts the charge flow and also opens the PPA_PayAward window.
        Singleton<ChargeManager>.GetInstance().Go2Charge();
        GameUIManager.instance.ShowWindow("PPA_PayAward", false, null, null);
    }

    /// <summary>
    /// 选这是否隐藏
    /// </summary>
    void OnCheckBoxClick()
    {
        if (null != mUICheckBox)
        {
            UserEntity user = EntityManager.Instance.GetUserEntity();
            if (user != null)
            {
                byte level = user.GetVipLevelValue();
                // Players who are not VIP get a prompt and no request is sent. The checkbox keeps
                // the state they clicked.
                if (level == 0)
                {
                    RSingleton<MessageCodeMgr>.GetInstance().ShowClauseText(T3StringManager.StringManagerParser.instance().GetStaticStringVal("become_vip_get_title"));
                    return;
                }
            }
            
            // Checked sends flag 0 to hide the VIP name, and unchecked sends 1 to show it. This
            // matches ShowInfo's mapping from IsVipNameShow.
            if (mUICheckBox.isChecked)
            {
                // 发包隐藏vip信息
                MsgBotChat.sendChangeVipNameFlag(0);
                RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("HIDE_VIP_SUCCESS");
            }
            else
            {
                //发包显示vip信息
                MsgBotChat.sendChangeVipNameFlag(1);
                RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("SHOW_VIP_SUCCESS");
            }
        }
    }

    /// <summary>
    /// 上一页按钮事件
    /// </summary>
    private void OnButtonPrePageClicked()
    {
        // When PageUpCheck reports true, a head-of-list message is shown and the page does not
        // move.
        if (mPageInfo.PageUpCheck())
        {
            RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("CONSIGN_PAGE_HEAD");
            return;
        }
        mPageInfo.PageUp();
        RefurbishInfo();
    }

    /// <summary>
    /// 下一页按钮事件
    /// </summary>
    private void OnButtonNextPageClicked()
    {
        // When PageDownCheck reports true, a tail-of-list message is shown and the page does not
        // move.
        if (mPageInfo.PageDownCheck())
        {
            RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("CONSIGN_PAGE_TAIL");
            return;
        }
        mPageInfo.PageDown();
        RefurbishInfo();
    }
    /// <summary>
    /// 刷新Item信息
    /// </summary>
    private void RefurbishInfo()
    {
        if (null != mVipItem)
        {
            // Index -1 means there is no valid page. The item then hides its button, rewards and
            // icon instead of loading a quest.
            int index = mPageInfo.GetPageIndex();
            if (index != -1)
            {
                mVipItem.SetRewardState(true);
                // The page index doubles as the VIP quest index.
                mVipItem.SetQuest(Singleton<QuestMgrEx>.GetInstance().GetVIPQuestByIndex(index), index);
            }
            else
            {
                mVipItem.SetRewardState(false);
                mVipItem.Flush();
            }
            // This guards against a description list shorter than the page count. Without a
            // matching entry, the label keeps its previous text.
            if (index >= 0 && index < desArray.Length)
            {
                mVipItem.SetDescLabelText(desArray[index]);
            }
        }
        // The charge text is refreshed on every page change.
        ShowAccumulativeChargeStr();
    }

    #region VipReward
    /// <summary>
    /// VipReward类
    /// </summary>
    private class VipRewardItem
    {
        /// <summary>
        /// The number of reward slots, looked up as the children item/it0 to item/it3.
        /// </summary>
        private const int mRewardCount = 4;     // 奖励显示个数
        private ExUIButton mStateButton;        // 状态按钮
        private GameObject mParentObj;          // 父对象
        private ExUIRichLabel mDescriptionLabel;// 当前等级描述
        private GameObject mDoneObj;            // 完成状态所指向的对象
        private GameObject mEffect;             // 特效引用
        /// <summary>
        /// RefurbishInfo sets this before each Flush. When false, Flush hides the whole reward
        /// area.
        /// </summary>
        private bool mRewardState;              // 奖励状态
        private GameObject mItemObj;            // 物品父对象
        private GameObject mPrompt;             // 提示对象
        private SimpleIcon mRewardIcon;         // 角色奖励图片
        private PBQuest mQuest;                 // 任务
        private int mIndex;                     // 当前记录
        private StringBuilderEx mStrBuilder = new StringBuilderEx();                // 字符串拼接

        private UIGameItemEx2[] mSimpleRewards = new UIGameItemEx2[mRewardCount];   // 奖励物品

        public void SetQuest(PBQuest pbQuest, int index)
        {
            // The icon refreshes even for a null quest. A null quest leaves the previous quest and
            // its display unchanged.
            FlushIcon(index);
            if (null == pbQuest)
            {
                return;
            }
            mIndex = index;
            mQuest = pbQuest;
            Flush();
        }
        private void FlushIcon(int index)
        {
            if(null == mRewardIcon)
            {
                return;
            }
            // The config key is index plus one, so page 0 reads the "1" entry loaded by
            // VipRewardManager.
            string str = (index + 1).ToString();
            RewardIconInfo icon = Singleton<VipRewardManager>.Instance.GetRewardIconInfo(str);
            if(null == icon)
            {
                // A level with no config entry shows the Setting.NameSpriteBox sprite.
                mRewardIcon.SetIcon(Setting.NameSpriteBox, Setting.NameSpriteBox);
                return;
            }
            // A non-empty default icon wins over the role-specific icons.
            if(icon.DefaultIcon != string.Empty && icon.DefaultIcon != string.Empty)
            {
                mRewardIcon.SetIcon(icon.DefaultIcon, icon.DefaultIcon);
                return;
            }

            UserEntity user = EntityManager.Instance.GetUserEntity();
            if(null == user)
            {
                return;
            }
            string str1 = string.Empty;
            // The icon is picked by the player's role. A role outside these four leaves the name
            // empty.
            if (user.mPlayerRole == ERole.WuSheng)
            {
                str1 = icon.WuShengIcon;
            }
            else if (user.mPlayerRole == ERole.WuLing)
            {
                str1 = icon.WuLingIcon;	
            }
            else if (user.mPlayerRole == ERole.XianYi)
            {
                str1 = icon.XianYiIcon;	
            }
            else if (user.mPlayerRole == ERole.FeiYu)
            {
                str1 = icon.FeiYuIcon;	
            }


            mRewardIcon.SetIcon(str1, str1);

        }
        public void Flush()
        {
            if (null != mQuest && null != mDoneObj)
            {
                // The done marker tracks whether the reward has already been claimed, regardless
                // of mRewardState.
                mDoneObj.SetActive(mQuest.award_state == (uint)AWARD_STATE.AWARD_STATE_AWARDED);
            }
            if (mRewardState)
            {
                if (null != mQuest)
                {
                    uint state = mQuest.award_state;
                    if (null != mItemObj)
                    {
                        mItemObj.SetActive(true);
                    }
                    if (null != mSimpleRewards)
                    {
                        for (int i = 0; i < mSimpleRewards.Length; i++)
                        {
                            UIGameItemEx2 SimpleReward = mSimpleRewards[i];
                            if (null == SimpleReward)
                            {
                                continue;
                            }
                            // Slots beyond the quest's reward list are cleared. For example, a
                            // quest with two rewards leaves slots 2 and 3 empty.
                            if (null == mQuest.rewards || i >= mQuest.rewards.Count)
                            {
                                SimpleReward.SetSheet(null, 0);
                                continue;
                            }
                            uint sheetId = mQuest.rewards[i].sheet_id;
                            ItemSheet sheet = Singleton<SheetManager>.GetInstance().GetItemSheet(sheetId);
                            SimpleReward.SetSheet(sheet, mQuest.rewards[i].quantity);
                        }
                    }
                    if (null != mStateButton)
                    {
                        // A claimed reward hides the button, and the not-enough state disables it.
                        // The available state emphasizes the button and, below, turns on the
                        // effect.
                        mStateButton.gameObject.SetActive(!(state == (byte)AWARD_STATE.AWARD_STATE_AWARDED));
                        mStateButton.disable = (state == (byte)AWARD_STATE.AWARD_STATE_NOT_ENOUGH);
                        
                        if (state == (byte)AWARD_STATE.AWARD_STATE_AVAILABLE)
                        {
                            mStateButton.EnableEmphasize();
                        }
                        else
                        {
                            mStateButton.CancelEmphasize();
                        }
                    }
                    // 特效控制
                    if (null != mEffect)
                    {
                        mEffect.gameObject.SetActive(state == (byte)AWARD_STATE.AWARD_STATE_AVAILABLE);
                    }
                }
            }
            else
            {
                // With no reward state, the button, the effect, the item area and the role icon
                // are all hidden.
                if (null != mStateButton)
                {
                    mStateButton.gameObject.SetActive(false);
                }
                // 特效控制
                if (null != mEffect)
                {
                    mEffect.gameObject.SetActive(false);
                }
                if (null != mItemObj)
                {
                    mItemObj.SetActive(false);
                }
                if (null != mRewardIcon)
                {
                    mRewardIcon.ClearIcon();
                }
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void InitItem(GameObject parentObj)
        {
            if (null == parentObj)
            {
                return;
            }
            mParentObj = parentObj;
            mDescriptionLabel = ObjectCommon.GetChildRichLabel(parentObj, "rl1");
            if (null != mDescriptionLabel)
            {
                mDescriptionLabel.gameObject.SetActive(true);
            }
            for (byte i = 0; i < mRewardCount; i++)
            {
                // Each slot object found gets a new UIGameItemEx2 component, and clicking it opens
                // that item's tooltip.
                GameObject go = ObjectCommon.GetChild(parentObj, string.Format("item/it{0}", i), false);
                if (null != go)
                {
                    mSimpleRewards[i] = go.AddComponent<UIGameItemEx2>() as UIGameItemEx2;
                    if (null != mSimpleRewards[i])
                    {
                        mSimpleRewards[i].SetOnClicked(this.OnItemClick);
                    }
                }
            }
            mStateButton = ObjectCommon.GetChildExUIButton(parentObj, "item/b_ok");
            if (null != mStateButton)
            {
                mStateButton.OnButtonClick = this.OnButtonClicked;
            }
            // The remaining parts are looked up under the same parent, and rl2 starts hidden.
            mDoneObj    = ObjectCommon.GetChild(parentObj, "s1", false);
            mEffect     = ObjectCommon.GetChild(mParentObj, "item/effect", false);
            mItemObj    = ObjectCommon.GetChild(mParentObj, "item", false);
            mPrompt     = ObjectCommon.GetChild(mParentObj, "rl2", false);
            if(null != mPrompt)
            {
                mPrompt.SetActive(false);
            }
            mRewardIcon = ObjectCommon.AddChildSimpleIcon(mParentObj, "ss5");
        }

        /// <summary>
        /// 设置描述
        /// </summary>
        public void SetDescLabelText(string str)
        {
            // Null or empty text leaves the current label untouched.
            if(str == null || str == string.Empty || str == string.Empty)
            {
                return;
            }
            // Square brackets become angle brackets, so "[b]" becomes "<b>" in the rich label.
            str = str.Replace("[", "<");
            str = str.Replace("]", ">");
            if (null != mDescriptionLabel)
            {
                mDescriptionLabel.text = str;
            }
        }

        /// <summary>
        /// 设置奖励状态
        /// </summary>
        public void SetRewardState(bool state)
        {
            mRewardState = state;
        }


        /// <summary>
        /// Item点击
        /// </summary>
        private void OnItemClick(UIGameItemEx2 obj)
        {
            if (null == obj)
            {
                return;
            }
            ItemSheet itemSheet = obj.GetSheet();
            if (itemSheet != null)
            {
                // The tooltip text comes from the clicked slot's sheet, using the bag tooltip
                // style. A slot with no sheet opens nothing.
                string strToolTip = itemSheet.GetTooltip(Singleton<UIItemBase.ItemToolTipCSS>.GetInstance().GetBagTPCSS(), true);
                Singleton<UIToolTipManagerEx>.GetInstance().OpenToolTip(strToolTip, null, null, UIToolTipManagerEx.TTipPlaceType.enNB);
            }
        }

        /// <summary>
        /// 按钮的点击事件
        /// </summary>
        private void OnButtonClicked()
        {
            
            if (null != mQuest)
            {
                // This requests the reward for the current quest. The display is not updated here;
                // it is redrawn on the quest-change event.
                Singleton<QuestMgrEx>.GetInstance().AwardVIP(mQuest.quest_id);
            }
        }

        /// <summary>
        /// 得到累计充值 字符串
        /// </summary>
        public string GetAccumulativeChargeStr(int vipLvl)
        {
            float vipExp = Singleton<VipManager>.GetInstance().GetVipRealExpByLvl(vipLvl);
            // Totals of 10000 or more are divided by 10000, rounded to four decimals and given the
            // localized Myriad suffix, so 25000 becomes 2.5. Smaller totals are truncated to an
            // int.
            if (vipExp >= 10000)
            {
                vipExp /= 10000;
                mStrBuilder.Length = 0;
                mStrBuilder.AppendFormat(T3StringManager.StringManagerParser.instance().GetStaticStringVal("accumulative_charge"), Math.Round(vipExp,4));
                mStrBuilder.Append(T3StringManager.StringManagerParser.instance().GetStaticStringVal("Myriad"));
                mStrBuilder.Append("<I=1,30,30>#item_1:bule</I>");
            }
            else
            {
                mStrBuilder.Length = 0;
                mStrBuilder.AppendFormat(T3StringManager.StringManagerParser.instance().GetStaticStringVal("accumulative_charge"), (int)vipExp);
                mStrBuilder.Append("<I=1,30,30>#item_1:bule</I>");
            }
            return mStrBuilder.ToString();
        }

        /// <summary>
        /// 得到父对象
        /// </summary>
        public GameObject GetParentObj()
        {
            return mParentObj;
        }

        /// <summary>
        /// 销毁
        /// </summary>
        public void Clear()
        {
            // This releases the slot contents and drops the widget references. mRewardState goes
            // back to false, so a later Flush would hide the area.
            mStrBuilder.Length = 0;
            for (int i = 0; i < mSimpleRewards.Length; i++)
            {
                if (null != mSimpleRewards[i])
                {
                    mSimpleRewards[i].Clear();
                }
            }
            mStateButton = null;
            mParentObj = null;
            mDescriptionLabel = null;
            mDoneObj = null;
            mEffect = null;
            mRewardState = false;
            mItemObj = null;
            mPrompt = null;
        }
    }
    #endregion
}
