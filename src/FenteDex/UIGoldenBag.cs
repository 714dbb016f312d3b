/*
 * Drives the golden bag panel and its counter manager. GoldenBagManager keeps the opening count
 * reported by the server. On each use response it stores the new count and queues a
 * GEFlushGoldenBag event that carries the response. The panel listens for that event: it rewrites
 * the free and paid counters from the VIP level, refreshes the bag item count and lays the rewards
 * into a loot grid. Pressing OK sends a use request for the slot given in the show arguments,
 * directly while free openings remain and through a consume check once they are spent.
 */
using FenteDex;
using ZentaRix;
using Common;
using UnityEngine;
using System;
using System.Collections.Generic;
using T3Sheets;

public class GoldenBag : GameUIPanelBase
{
    /// <summary>
    /// Number of loot cells built up front by InitLootItemUI and kept in mGainItemArray; rewards
    /// past this count get list entries added as they arrive.
    /// </summary>
    private const int InitShowNumber = 16;
    private UnityEngine.GameObject mWindow;
    private ExUIRichLabel mTotalTimes;
    private ExUIRichLabel mFreeTimes;
    private ExUIRichLabel mPayTimes;
    private ExUIRichLabel mUpdateVipNotice;
    private ExUIRichLabel mConsumeNotice;
    private ExUIButton mBtnOK;
    private ExUIButton mBtnClose;
    private string itemSheetID;
    /// <summary>
    /// Bag slot sent with every use request; only GetOpenArg sets it, and it keeps its value across
    /// shows when no new argument is given.
    /// </summary>
    private int mItemSlot = 0;
    private EXUIListItemTest mGoldenBagItem;
    private UIGameItemEx2 mGoldenBagItemUI;
    private ExUIListViewTest mGainItemList;
    private UIGameItemEx2[] mGainItemArray = new UIGameItemEx2[InitShowNumber];
    /// <summary>
    /// Loot cells filled so far. It grows across successive use responses and returns to zero only
    /// in ClearLootItemUI, so rewards from several openings pile up in the grid.
    /// </summary>
    private int mGainItemCount;

	private void Awake()
	{
        // If the window is missing, the method returns before binding buttons or registering the
        // refresh handler.
        mWindow = ObjectCommon.GetChild(this.gameObject, "Anchor/Window", false);
        if (null == mWindow) return;

        mTotalTimes = ObjectCommon.GetChildRichLabel(mWindow, "lv2/count1");
        mFreeTimes = ObjectCommon.GetChildRichLabel(mWindow, "lv2/count2");
        mPayTimes = ObjectCommon.GetChildRichLabel(mWindow, "lv2/count3");
        mUpdateVipNotice = ObjectCommon.GetChildRichLabel(mWindow, "lv2/vip");
        mConsumeNotice = ObjectCommon.GetChildRichLabel(mWindow, "lv3/counts");

        mBtnOK = ObjectCommon.GetChildExUIButton(mWindow, "lv3/b1");

        if (mBtnOK != null)
		{
			mBtnOK.OnButtonClick = OnBtnOKClicked;
        }

        mBtnClose = ObjectCommon.GetChildExUIButton(mWindow, "lv1/b_quxiao");

        if (mBtnClose != null)
		{
			mBtnClose.OnButtonClick = OnBtnCloseClicked;
        }

        GameObject itembox = ObjectCommon.GetChild(mWindow, "lv3/it1", false);

        mGoldenBagItem = new EXUIListItemTest();

        if (mGoldenBagItem != null)
        {
            mGoldenBagItem.Init(itembox);
        }
        itemSheetID = CommonLogicCfg.GoldenBagItemSheetID;
        mGainItemList = ObjectCommon.GetChildExUIListViewTest(mWindow, "sv/ExUIGrid/ExUIDragPanelContents/list");
        //监听消息 消息回来就要显示个人金库界面
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEFlushGoldenBag, OnShowGoldenBag);
	}

    public override void OnShow(object showParam = null)
    {
        // Order matters: the slot argument is read first, and the bag item component must exist
        // before OnShowGoldenBag calls SetSheet on it. Passing null updates texts and the bag item
        // while ShowLootItem returns at once.
        GetOpenArg();
        InitGoldenBagUI();
        InitLootItemUI();
        OnShowGoldenBag(null);
    }

    private void GetOpenArg()
    {
        // Arguments are taken only when exactly one string is present. A value that
        // Convert.ToInt32 rejects is logged and mItemSlot keeps its previous value. The arguments
        // are removed afterwards, so each set is read once.
        List<string> args = GameUIManager.instance.GetShowArgs("PGB_GoldBag") as List<string>;
        if (args != null && args.Count == 1)
        {
            try
            {
                mItemSlot = System.Convert.ToInt32(args[0]);
            }
            catch (Exception e)
            {
                DebugLog.LogException(e.Message);
            }
            GameUIManager.instance.RemoveShowArgs("PGB_GoldBag");
        }
    }

    /// <summary>
    /// Runs both as the GEFlushGoldenBag handler and as the refresh on show; eve carries the use
    /// response only when it comes from the manager.
    /// </summary>
    private void OnShowGoldenBag(ClientEvent eve)
    {
        ShowTexts();
        FlushGoldenBag();
        ShowLootItem(eve);
    }

    private void ShowTexts()
    {
        UserEntity userEntity = Singleton<EntityManager>.GetInstance().GetUserEntity();
        // With no user entity the method returns before touching any label or the loot grid.
        if (userEntity == null)
        {
            return;
        }

        int vipLevel = 0;
        {
            vipLevel = userEntity.GetVipLevelValue();
        }

        uint totalTimes = Singleton<VipManager>.GetInstance().GetGoldenBagTotalTimes(vipLevel);
        uint freeTimes = Singleton<VipManager>.GetInstance().GetGoldenBagFreeTimes(vipLevel);

        if ((null != mTotalTimes))
        {
            mTotalTimes.text = totalTimes.ToString();
        }
        uint alreadyUsedTimes = Singleton<GoldenBagManager>.GetInstance().GetGoldenBagUseTimes();


        if (null == mFreeTimes || null == mPayTimes || null == mConsumeNotice)
        {
            return;
        }

        // With freeTimes 3, totalTimes 5 and 1 used, the free label reads 2/3 in white, the paid
        // label 2/2 and the cost 0. With 4 used, the else branch shows 0/3 in red, paid 1/2 (5-4
        // of 5-3) and the cost GoldenBagRequireItemCount.
        if (alreadyUsedTimes < freeTimes)
        {
            uint canUsedFreeTimes = freeTimes - alreadyUsedTimes;
            uint canUsedPayTimes = totalTimes - freeTimes;

            int consumeStone = 0;

            mFreeTimes.text = string.Format("{0}/{1}", canUsedFreeTimes.ToString(), freeTimes.ToString());
            mFreeTimes.color = Color.white;
            mPayTimes.text = string.Format("{0}/{1}", canUsedPayTimes.ToString(), canUsedPayTimes.ToString());
            // The cost number is followed by fixed rich-label icon markup.
            mConsumeNotice.text = string.Format("{0}{1}", consumeStone.ToString(), "<I=1,30,30>#item_1:bule</I>");

        }
        else
        {
            uint canUsedFreeTimes = 0;
            uint tickedFreeTimes = totalTimes - freeTimes;
            uint canUsedPayTimes = totalTimes - alreadyUsedTimes;

            int consumeStone = CommonLogicCfg.GoldenBagRequireItemCount;


            mFreeTimes.text = string.Format("{0}/{1}", canUsedFreeTimes.ToString(), freeTimes.ToString());
            mFreeTimes.color = Color.red;
            mPayTimes.text = string.Format("{0}/{1}", canUsedPayTimes.ToString(), tickedFreeTimes.ToString());
            mConsumeNotice.text = string.Format("{0}{1}", consumeStone.ToString(), "<I=1,30,30>#item_1:bule</I>");
        }

        string msg = Singleton<VipManager>.GetInstance().GetNextGoldenBagTimsText();
        if (null != mUpdateVipNotice)
        {
            mUpdateVipNotice.text = msg;
        }
        // A use count of zero wipes the rewards shown earlier and rebuilds the preset empty cells.
        if (0 == alreadyUsedTimes)
        {
            ClearLootItemUI();
            InitLootItemUI();
        }
    }

    //刷新带开的金币袋
    private void FlushGoldenBag()
    {
        // Shows the bag item with the player's bag count and a selection of 1; mGoldenBagItemUI
        // must already have been set by InitGoldenBagUI.
        ItemSheet item = Singleton<SheetManager>.GetInstance().GetItemSheet(itemSheetID);
        int mHasItemSum = Singleton<PlayerInvManager>.GetInstance().GetItemCount(item, TItemAssemble.enBag);
		{
			int mSelectSum = 1;

			mGoldenBagItemUI.SetSheet(item, mHasItemSum, mSelectSum);
		}
		
    }

    private void InitGoldenBagUI()
    {
        if (mGoldenBagItem == null || null == mGoldenBagItem.GetMObj())
        {
            return;
        }
        // Called on every show, so the component already on the object is reused and one is only
        // added on the first open.
        mGoldenBagItemUI = mGoldenBagItem.GetMObj().GetComponent<UIGameItemEx2>();
        if (null == mGoldenBagItemUI)
        {
            mGoldenBagItemUI = mGoldenBagItem.GetMObj().AddComponent<UIGameItemEx2>();
        }
        if (null == mGoldenBagItemUI)
        {
            return;
        }
        mGoldenBagItemUI.SetOnClicked(OnItemUIClicked);
    }

    private void InitLootItemUI()
    {
        if (null != mGainItemList)
        {
            // Adds InitShowNumber entries to the list and keeps their item components in
            // mGainItemArray by index. If an entry cannot be created, that array slot is left
            // unchanged.
            for (int i = 0; i < InitShowNumber; ++i)
            {
                //可能不需要添加
                EXUIListItemTest tAddElm = mGainItemList.AddElmToList<EXUIListItemTest>();

                if (tAddElm == null || null == tAddElm.GetMObj())
                {
                    continue;
                }
                UIGameItemEx2 itemUI = tAddElm.GetMObj().GetComponent<UIGameItemEx2>();
                if (null == itemUI)
                {
                    itemUI = tAddElm.GetMObj().AddComponent<UIGameItemEx2>();
                }
                if (null == itemUI)
                {
                    continue;
                }
                itemUI.SetOnClicked(OnItemUIClicked);
                mGainItemArray[i] = itemUI;
            }
        }
    }

    private void OnItemUIClicked(UIGameItemEx2 currentSelect)
    {
        // Opens the bag-style tooltip for the sheet the clicked cell holds; a cell with no sheet
        // opens nothing.
        ItemSheet item = currentSelect.GetSheet();
        if (item != null)
        {
            Singleton<UIToolTipManagerEx>.GetInstance().OpenToolTip(item.GetTooltip(Singleton<UIItemBase.ItemToolTipCSS>.GetInstance().GetBagTPCSS(), true), null, null, UIToolTipManagerEx.TTipPlaceType.enNB);
        }
    }

    private void ShowLootItem(ClientEvent eve)
    {
        // The response is expected as the event's first parameter; events without parameters, such
        // as the null passed from OnShow, leave the grid untouched.
        if (eve == null || eve.GetParametersCout() == 0)
        {
            return;
        }
        PBMsgGoldenBagUseResponse msg = null;
        eve.GetParameter(ref msg, 0);
        if (msg == null)
        {
            return;
        }
        List<PBMsgItemQuantity> itemQuantytyList = msg.item_list;
        if (null == itemQuantytyList)
        {
            return;
        }
        int count = itemQuantytyList.Count;
        //10为金库最大奖励物品个数
        for (int i = 0; i < count && i < 10; i++)
        {
            PBMsgItemQuantity itemQuantyty = itemQuantytyList[i];
            if (null == itemQuantyty)
            {
                continue;
            }
            ItemSheet item = Singleton<SheetManager>.GetInstance().GetItemSheet(itemQuantyty.sheet_id);
            if (item == null)
            {
                continue;
            }
            //物品个数
            int loot_count = itemQuantyty.count;
            if (loot_count == 0)
            {
                continue;
            }
            //超过预计设置的个数
            if (mGainItemCount >= InitShowNumber)
            {
                EXUIListItemTest tAddElm = mGainItemList.AddElmToList<EXUIListItemTest>();
                if (tAddElm == null || null == tAddElm.GetMObj())
                {
                    continue;
                }
                UIGameItemEx2 itemUI = tAddElm.GetMObj().GetComponent<UIGameItemEx2>();
                if (null == itemUI)
                {
                    itemUI = tAddElm.GetMObj().AddComponent<UIGameItemEx2>();
                }
                if (null == itemUI)
                {
                    continue;
                }
                itemUI.SetOnClicked(OnItemUIClicked);
                itemUI.SetSheet(item, loot_count, true);
                mGainItemList.MoveToIndex(mGainItemCount - InitShowNumber + 1);
            }
            else if (null != mGainItemArray[mGainItemCount])
            {
                mGainItemArray[mGainItemCount].SetSheet(item, loot_count, true);
            }
            mGainItemCount++;
        }
    }

    public override void OnClose()
    {
        // Closing wipes the loot grid and the bag item display, so later rewards fill from the
        // first cell again.
        ClearLootItemUI();
    }

    public override void OnRemove()
    {
        // Unregisters the refresh handler added in Awake.
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEFlushGoldenBag, OnShowGoldenBag);
    }

    private void OnBtnCloseClicked()
    {
        GameUIManager.instance.ShowWindow("PGB_GoldBag", false);
    }

    private void OnBtnOKClicked()
    {
        //没有道具弹出框，提示没有道具，操作完成
        ItemSheet item = Singleton<SheetManager>.GetInstance().GetItemSheet(itemSheetID);
        int mHasItemSum = Singleton<PlayerInvManager>.GetInstance().GetItemCount(item, TItemAssemble.enBag);
        // The bag must hold the golden bag item before any opening count is checked.
        if (mHasItemSum <= 0)
        {
            RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("GOLDEN_BAG_NOITEM");
            return;
        }
        else
        {
            UserEntity userEntity = Singleton<EntityManager>.GetInstance().GetUserEntity();

            if (userEntity == null)
            {
                return;
            }

            int vipLevel = 0;
            {
                vipLevel = userEntity.GetVipLevelValue();
            }
            uint freeTimes = Singleton<VipManager>.GetInstance().GetGoldenBagFreeTimes(vipLevel);
            uint totalTimes = Singleton<VipManager>.GetInstance().GetGoldenBagTotalTimes(vipLevel);
            uint alreadyUsedTimes = Singleton<GoldenBagManager>.GetInstance().GetGoldenBagUseTimes();
            // Free openings go straight to the server. Paid ones go to VItemManager.WantConsume
            // with GoldenBagRequireItemCount and SendGoldenBagUseRequest as the callback. At or
            // beyond totalTimes only a message is shown.
            if (alreadyUsedTimes < freeTimes)
            {
                //使用免费次数
                SendGoldenBagUseRequest();
            }
            else if (alreadyUsedTimes >= freeTimes && alreadyUsedTimes < totalTimes)
            {
                int consumeStone = CommonLogicCfg.GoldenBagRequireItemCount;
                Singleton<VItemManager>.GetInstance().WantConsume(TConsumeFunction.CallPet2, consumeStone, SendGoldenBagUseRequest, null);
            }
            else
            {
                //您的优惠次数已使用完,只能消耗道具开启了
                RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("GOLDEN_BAG_UPPER_LIMIT");
            }
        }
    }

    private void SendGoldenBagUseRequest()
    {
        Singleton<GoldenBagManager>.GetInstance().GoldenBagUseRequest(mItemSlot);
    }

    /// <summary>
    /// 清楚UI上一些item，Clear之后要重新InitUI
    /// </summary>
    private void ClearLootItemUI()
    {
        mGoldenBagItemUI.Clear();
        if (null != mGainItemList)
        {
            mGainItemList.Clear();
        }
        // Resetting the count makes the next rewards fill from the first preset cell again.
        mGainItemCount = 0;
        for (int i = 0; i < InitShowNumber; ++i)
        {
            if (null != mGainItemArray[i])
            {
                mGainItemArray[i].Clear();
            }
        }
    }
}

namespace FenteDex
{
    /// <summary>
    /// Keeps the server-reported opening count for the golden bag panel and turns use responses
    /// into panel refresh events.
    /// </summary>
    class GoldenBagManager : Singleton<GoldenBagManager>
    {
        private uint mGoldenBagUseTimes = 0;     //个人金库已开启次数

        public void Init()
        {
            // Once the user is created it asks the server for the opening count; the count stays
            // zero until SetGoldenBagUseTimes is called.
            RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEUserCreated, OnUserReady);
            mGoldenBagUseTimes = 0;
        }

        void OnUserReady(ClientEvent eve)
        {
            T3MsgHandle.MsgGoldenBag.AskOpenGoldenBagTimes();
        }

        public void OnClear()
        {
            mGoldenBagUseTimes = 0;
        }

        public void Clear()
        {

        }
        
        /// <summary>
        /// 设置次数
        /// </summary>
        public void SetGoldenBagUseTimes(uint nTimes)
        {
            mGoldenBagUseTimes = nTimes;
        }
        
        /// <summary>
        /// 获取次数
        /// </summary>
        public uint GetGoldenBagUseTimes()
        {
            return mGoldenBagUseTimes;
        }
        /// <summary>
        /// 开始请求
        /// </summary>
        /// <param name="nSlot"></param>
        public void GoldenBagUseRequest(int nSlot)
        {
            T3MsgHandle.MsgGoldenBag.GoldenBagUseRequest(nSlot);
        }


        /// <summary>
        /// 个人金库返回消息(接受次数和个人金库消息)
        /// </summary>
        /// <param name="pbMsg"></param>
        public void OnMsgItemInfo(PBMsgGoldenBagUseResponse pbMsg)
        {
                if (pbMsg == null)
                {
                    return;
                }
                
                // The response's times replace the stored count before the event is queued, so
                // ShowTexts reads the new value. The response itself becomes the event's first
                // parameter for ShowLootItem.
                bool eventResult = pbMsg.result;
                //获取次数
				uint times = pbMsg.times;
				//设置次数
				SetGoldenBagUseTimes(times);

				//刷新个人金库界面
				ClientEvent tEvt = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEFlushGoldenBag);
				if (tEvt != null)
				{
					tEvt.AddParameter(pbMsg);
				}
        }

    }
}
