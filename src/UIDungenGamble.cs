/*
 * Runs the paid draw panel inside a dungeon: the player picks one of three cost options by
 * checkbox, the panel shows that option's price, checks that the player can pay and then sends a
 * draw request carrying the chosen cost index. Prices are read once in Awake from a dungeon sheet
 * into red, blue and points. showCostTip rebuilds the price line from the same sheet whenever the
 * selection or the owned item count changes. Item add and remove listeners are registered in
 * OnShow and dropped in OnClose, while the dungeon-run listener lives from Awake to OnRemove.
 * Leaving goes through a confirm dialog that exits the dungeon.
 */
using UnityEngine;
using T3Sheets;
using FenteDex;

public class UIDungenGamble : GameUIPanelBase
{
    #region Layer1
    private GameObject mWindow;
    private GameObject mWindow1;
    private ExUICheckbox redCost;
    private ExUICheckbox blueCost;
    private ExUICheckbox pointCost;
    private ExUIRichLabel costInfo;
    /// <summary>
    /// Dungeon sheet whose gamble rows give each cost option's money type and price; if it is null,
    /// all prices stay 0 and the tip text is never set.
    /// </summary>
    private T3Sheets.DungeonSheet mDungeonGamble;
    /// <summary>
    /// Cached prices from setCostCache: red from the BoundYuanbao row, blue from UnBoundYuanbao and
    /// points from FriendPoints; blue is compared against the owned item count rather than a money
    /// balance.
    /// </summary>
    private int red;
    private int blue;
    private int points;
    /// <summary>
    /// Cost index sent with the draw request: 0 for red, 1 for blue, 2 for points, -1 while nothing
    /// is selected.
    /// </summary>
    private int mCostType;
    /// <summary>
    /// Name of the item sheet whose bag count is kept in mOwnItem.
    /// </summary>
    private string msheetStr;
    /// <summary>
    /// Bag count of that item, refreshed in OnShow and on every item add or remove event; the blue
    /// option can be paid once it reaches blue.
    /// </summary>
    private int mOwnItem;
    #endregion

    #region MONO
    /// <summary>
    /// Wires the buttons and checkboxes, each only if it is found, then loads the cost sheet and
    /// caches the prices; setCostCache must run before any click handler compares against red, blue
    /// or points.
    /// </summary>
    private void Awake()
    {
        mWindow = ObjectCommon.GetChild(gameObject, "Anchor/Window");
        mWindow1 = ObjectCommon.GetChild(gameObject, "Anchor1/Window");
        GameObject gambleGO = ObjectCommon.GetChild(mWindow, "b1");
        if (gambleGO != null)
        {
            UIEventListener listener = UIEventListener.Get(gambleGO);
            listener.onClick = OnClickGambleButton;
        }
        GameObject spoilsGO = ObjectCommon.GetChild(mWindow, "b2");
        if (spoilsGO != null)
        {
            UIEventListener listener = UIEventListener.Get(spoilsGO);
            listener.onClick = OnClickSpoilsButton;
        }
        GameObject closeGO = ObjectCommon.GetChild(mWindow, "bquit");
        if (closeGO != null)
        {
            UIEventListener listener = UIEventListener.Get(closeGO);
            listener.onClick = OnClickCloseButton;
        }

        redCost = ObjectCommon.GetChildComponent<ExUICheckbox>(mWindow, "lv2/ro1");
        if (redCost != null)
        {
            redCost.onClickEvent = OnRedClick;
        }

        blueCost = ObjectCommon.GetChildComponent<ExUICheckbox>(mWindow, "lv2/ro2");
        if (blueCost != null)
        {
            blueCost.onClickEvent = OnBlueClick;
        }

        pointCost = ObjectCommon.GetChildComponent<ExUICheckbox>(mWindow, "lv2/ro3");
        if (pointCost != null)
        {
            pointCost.onClickEvent = OnPointClick;
        }

        GameObject rewardGo = ObjectCommon.GetChild(mWindow1, "b_add");
        if(rewardGo != null)
        {
            UIEventListener listener = UIEventListener.Get(rewardGo);
            listener.onClick = OnShowReward;
        }
        costInfo = ObjectCommon.GetChildRichLabel(mWindow, "lv2/l3");
        mDungeonGamble = Singleton<SheetManager>.GetInstance().GetSheetByName("m007_1_cj.dungeon") as T3Sheets.DungeonSheet;
        msheetStr = string.Empty;
        msheetStr = "g_xy_003.sitem";
        mOwnItem = 0;
        setCostCache();
        showCostTip();
        // Registered here and removed in OnRemove, so this listener stays active while the panel
        // is hidden.
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GEUIDungeonRunChanged, OnDungeonRunChanged);
    }

    /// <summary>
    /// Removes the item listeners added in OnShow, so count updates only reach the panel while it
    /// is shown.
    /// </summary>
    public override void OnClose()
    {
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.enGEItemAdd, OnCountChanged);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.enGEItemRemove, OnCountChanged);
    }

    /// <summary>
    /// Reads the current item count before drawing the tip so that the blue option's owned/needed
    /// figure is current, selects red, then subscribes to item changes; each OnShow adds the
    /// listeners that the next OnClose removes.
    /// </summary>
    public override void OnShow(object showParam = null)
    {
        T3Sheets.ItemSheet itemSheet = Singleton<SheetManager>.GetInstance().GetItemSheet(msheetStr);
        if (itemSheet != null)
        {
            mOwnItem = Singleton<PlayerInvManager>.GetInstance().GetItemCount(itemSheet, TItemAssemble.enBag);
        }
        redCost.isChecked = true;
        showCostTip();
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.enGEItemAdd, OnCountChanged);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.enGEItemRemove, OnCountChanged);
    } 

    public override void OnRemove()
    {
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.GEUIDungeonRunChanged, OnDungeonRunChanged);
    }
    #endregion

    #region innerMethod
    /// <summary>
    /// Checks the options in the order red, blue, points, so only the first checked one counts. Red
    /// and points show a message and stop when the player is short. Blue with too few items opens a
    /// dialog leading to the shop instead of drawing. Only a path that can pay reaches
    /// ReleaseSkill. Example: with blue = 5, mOwnItem = 3 opens the dialog, while mOwnItem = 5
    /// sends a draw with index 1.
    /// </summary>
    private void OnClickGambleButton(GameObject go)
    {
        mCostType = -1;//初始化 判断否有选中
        if (redCost.isChecked)
        {
            mCostType = 0;
            if (!Singleton<MoneyManger>.GetInstance().CanAfford(T3MoneyType.BOUND_YUANBAO, red))//能否满足但钱的需求
            {
                RSingleton<Common.MessageCodeMgr>.GetInstance().ShowMessage("GAMBLE_BOUNDYUANBAO");
                return;
            }
            ReleaseSkill();
        }
        else if (blueCost.isChecked)
        {
            mCostType = 1;
            if (mOwnItem >= blue)
            {
                ReleaseSkill();
            }
            else
            {
                Singleton<AffrimManager>.GetInstance().ShowAffrimWindow(T3StringManager.StringManagerParser.instance().GetStaticStringVal("XianYunCostInfo_4"), OnBtnBuy, OnBtnBackCancel);
            }
        }
        else if (pointCost.isChecked)
        {
            mCostType = 2;
            if (Singleton<Riches>.GetInstance().GetRiches(Common.TRichesType.FriendPoint) < points)
            {
                RSingleton<Common.MessageCodeMgr>.GetInstance().ShowMessage("GAMBLE_FRIENDPOINT");
                return;
            }
            ReleaseSkill();
        }
        // mCostType is still -1 only when no box was checked, because each checked branch sets it
        // first.
        if (mCostType == -1)
        {
            RSingleton<Common.MessageCodeMgr>.GetInstance().ShowMessage("GAMBLE_NOTSELECT");
            return;
        }
    }

    /// <summary>
    /// Triggers the shortcut effect first, then sends the draw request with the mCostType that
    /// OnClickGambleButton set just before.
    /// </summary>
    private void ReleaseSkill()
    {
        skillXP();
        T3MsgHandle.MsgDungeon.SendDungeonLottery(mCostType);
    }

    /// <summary>
    /// 进入战利品界面
    /// </summary>
    /// <param name="go"></param>
    private void OnClickSpoilsButton(GameObject go)
    {
        // Opens the spoils list only when it isn't already visible, so a second click does nothing
        // while it is open.
        if (!GameUIManager.instance.IsPanelVisible("PCt_Capture"))
        {
            GameUIManager.instance.ShowWindow("PCt_Capture", true);
        }
            }

    /// <summary>
    /// 关闭消耗界面，弹出离开确认界面
    /// </summary>
    /// <param name="go"></param>
    private void OnClickCloseButton(GameObject go)
    {
        // Confirm goes to OnBtnBackOK; cancel goes to the empty OnBtnBackCancel, which does
        // nothing.
        Singleton<AffrimManager>.GetInstance().ShowAffrimWindow(T3StringManager.StringManagerParser.instance().GetStaticStringVal("XianYunDungeon"), OnBtnBackOK, OnBtnBackCancel);
    }

    /// <summary>
    /// Leaves the dungeon first, then hides the PXY_XianYun panel if it is visible.
    /// </summary>
    private void OnBtnBackOK()
    {
        Singleton<DungeonManager>.GetInstance().LeaveDungeon();
        if (GameUIManager.instance.IsPanelVisible("PXY_XianYun"))
        {
            GameUIManager.instance.ShowWindow("PXY_XianYun", false);
        }
    }

    /// <summary>
    /// Empty callback, used as the cancel handler of both the leave dialog and the buy dialog.
    /// </summary>
    private void OnBtnBackCancel()
    { }

    /// <summary>
    /// Clicking an unchecked box checks it and refreshes the tip; clicking a checked box refreshes
    /// the tip.
    /// </summary>
    private void OnRedClick()
    {
        // The box is only ever set to checked here, never cleared; the tip is refreshed on both
        // paths.
        if (!redCost.isChecked)
        {
            redCost.isChecked = true;
            showCostTip();
        }
        else
        {
            showCostTip();
        }
    }

    private void OnBlueClick()
    {
        if (!blueCost.isChecked)
        {
            blueCost.isChecked = true;
            showCostTip();
        }
        else
        {
            showCostTip();
        }
    }

    private void OnPointClick()
    {
        if (!pointCost.isChecked)
        {
            pointCost.isChecked = true;
            showCostTip();
        }
        else
        {
            showCostTip();
        }
    }

    //if dungeon not finished we play game directly
    private void OnDungeonRunChanged(ClientEvent eve)
    {
        // This draw uses index 3 instead of a checkbox choice and skips the cost checks and
        // skillXP; it is sent on each dungeon-run change while the dungeon reports that it is
        // playing.
        bool bStartGame = Singleton<DungeonManager>.GetInstance().DungeonPlaying();
        if (bStartGame)
        {
            T3MsgHandle.MsgDungeon.SendDungeonLottery(3);
        }
    }

    //设置消耗缓存变量
    private void setCostCache()
    {
        // Does nothing unless both the label and the sheet were found, which leaves all three
        // prices at 0. Rows with other money types are ignored, and if a money type appears twice,
        // the later row's cost wins.
        if(costInfo != null && mDungeonGamble != null)
        {
            int len = mDungeonGamble.GetDfnGamble().Length;
            T3Sheets.DfnGamble[] costLib = mDungeonGamble.GetDfnGamble();
            for (int ii = 0; ii < len; ii++)
            {
                if(costLib[ii].moneyType == "BoundYuanbao")
                {
                    red = costLib[ii].cost;
                }
                else if(costLib[ii].moneyType == "UnBoundYuanbao")
                {
                    blue = costLib[ii].cost;
                }
                else if(costLib[ii].moneyType == "FriendPoints")
                {
                    points = costLib[ii].cost;
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the price line for whichever option is checked, testing red first; with no box
    /// checked, the label keeps its old text.
    /// </summary>
    private void showCostTip()
    {
        if (redCost.isChecked)
        {
            if (costInfo != null && mDungeonGamble != null)
            {
                int len = mDungeonGamble.GetDfnGamble().Length;
                T3Sheets.DfnGamble[] costLib = mDungeonGamble.GetDfnGamble();
                for (int ii = 0; ii < len; ii++)
                {
                    if (costLib[ii].moneyType == "BoundYuanbao")
                    {
                        // Red text is a static prefix, the cost, an inline icon tag and a static
                        // suffix.
                        costInfo.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("XianYunCostInfo_1") + costLib[ii].cost.ToString() + "<I=1,30,30>#item_1:red</I>" + T3StringManager.StringManagerParser.instance().GetStaticStringVal("XianYunCostInfo_2");
                    }
                }
            }
        }
        else if (blueCost.isChecked)
        {
            if (mDungeonGamble != null)
            {
                int len = mDungeonGamble.GetDfnGamble().Length;
                T3Sheets.DfnGamble[] costLib = mDungeonGamble.GetDfnGamble();
                for (int ii = 0; ii < len; ii++)
                {
                    if (costLib[ii].moneyType == "UnBoundYuanbao")
                    {
                        // Blue shows owned over needed followed by an item icon tag, e.g. mOwnItem
                        // 3 and cost 5 give "3/5".
                        if(costInfo != null)
                        costInfo.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("XianYunCostInfo_3") + mOwnItem + "/" + costLib[ii].cost.ToString() + "<I=1,30,30>#item_12:xianyun</I>";
                    }
                }
            }
        }
        else if (pointCost.isChecked)
        {
            if (mDungeonGamble != null)
            {
                int len = mDungeonGamble.GetDfnGamble().Length;
                T3Sheets.DfnGamble[] costLib = mDungeonGamble.GetDfnGamble();
                for (int ii = 0; ii < len; ii++)
                {
                    if (costLib[ii].moneyType == "FriendPoints")
                    {
                        // Points reuse red's prefix and suffix with a different icon tag.
                        if(costInfo != null)
                        costInfo.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("XianYunCostInfo_1") + costLib[ii].cost.ToString() + "<I=1,30,30>#item_1:xin</I>" + T3StringManager.StringManagerParser.instance().GetStaticStringVal("XianYunCostInfo_2");
                    }
                }
            }
        }
    }

    //刷初始值
    private void skillXP()
    {
        // Walks shortcut indices from 0 and stops at the first missing shortcut; the first
        // shortcut whose Slot is 0 gets OnSpring(1, true) and ends the loop, so at most one
        // shortcut is triggered.
        for (int ii = 0; ii < ZenraLix.DBNodeCount.SHORTCUT__COUNT; ii++)
        {
            Shortcut shortCut = Singleton<ShortcutManager>.GetInstance().GetShotcut(ii);
            if (null == shortCut)
            {
                break;
            }
            if (shortCut.Slot == 0)
            {
                shortCut.OnSpring(1, true);
                break;
            }
        }
    }

    private void OnShowReward(GameObject go)
    {
        if (!GameUIManager.instance.IsPanelVisible("PRD_RewardDetails"))
        {
            // Sets the reward id before opening the details panel; nothing happens if that panel
            // is already visible.
            Singleton<GeneralRewardManager>.GetInstance().setShowRewardId("1001");
            GameUIManager.instance.ShowWindow("PRD_RewardDetails", true);
        }
    }

    /// <summary>
    /// Buy path from the blue option's dialog: opens the mall, then sets the shop type.
    /// </summary>
    private void OnBtnBuy()
    {
        GameUIManager.instance.ShowWindow("PMl_Mall", true);
        Singleton<SuperTradeManager>.GetInstance().SetShopType(Common.TShopType.Vip);
    }

    //道具数量发生变化
    private void OnCountChanged(ClientEvent eve)
    {
        // Runs on any item add or remove, not only for this item: it re-reads the bag count and
        // redraws the tip so that the blue figure stays current.
        T3Sheets.ItemSheet itemSheet = Singleton<SheetManager>.GetInstance().GetItemSheet(msheetStr);
        if (itemSheet != null)
        {
            mOwnItem = Singleton<PlayerInvManager>.GetInstance().GetItemCount(itemSheet, TItemAssemble.enBag);
        }
        showCostTip();
    }
    #endregion
}
