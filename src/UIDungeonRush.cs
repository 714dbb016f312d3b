/*
 * Runs the dungeon sweep window. It switches between a setting panel, where the player picks how
 * many runs to queue and sees their total cost, and a running panel, which shows progress,
 * remaining time, reward totals and a paged list of loot for each run. Awake finds every child
 * widget once, wires the buttons and subscribes seven callbacks to the DungeonRushManager
 * singleton. OnRemove unsubscribes the same seven, so the two lists must stay paired. Most clicks
 * only send a request to the manager or the server, and the window redraws when the manager calls
 * back. Paging state lives in the manager. A single countdown field is cancelled and registered
 * again at each run start, so only one timer feeds the remaining-time label.
 */
using UnityEngine;
using System.Collections.Generic;
using T3Sheets;
using FenteDex;
using Common;

/// <summary>
/// 副本扫荡界面
/// </summary>
public class UIDungeonRush : GameUIPanelBase
{
    //每一页的奖励列表长度
    const int PAGE_SIZE_OF_DUNGEON = 20;
    static string mStaticStrDunBegin;//副本扫荡开始
    static string mStaticStrDunFinish;//本次扫荡完成
    /// <summary>
    /// Loaded from the string table on the first forced stop. Because the field is static, every
    /// later instance reuses the cached text.
    /// </summary>
    static string mStaticStrDunStop;//副本扫荡中止
    //扫荡中界面
    GameObject mParentRushingPanel = null;
    //扫荡设置界面
    GameObject mParentSettingPabel = null;
    //关闭按钮
    ExUIButton mBtnClose = null;
    //增加扫荡按钮
    ExUIButton mBtnAddRushTimes = null;
    //减少扫荡次数按钮
    ExUIButton mBtnDecRushTimes = null;
    //开始扫荡按钮
    ExUIButton mBtnStartRush = null;
    //快速插队按钮
    ExUIButton mBtnAccess = null;
    //终止按钮
    ExUIButton mBtnStop = null;
    /// <summary>
    /// Sets the queued count to as many runs as the current energy allows; see OnBtnMaxClicked.
    /// </summary>
    ExUIButton mBtnMaxTimes = null;
   
    //预扫荡次数Label
    UILabel mLabWantRushTime = null;
    //单次扫荡花费的时间
    UILabel mLabCostTime = null;
    //单次扫荡消耗体力
    UILabel mLabCostEnergy = null;
    //单词扫荡
    ExUIRichLabel mLabCostMoney = null;
    //扫荡日志
    ExUIRichLabel mLabRushLog = null;
    //已扫荡次数
    UILabel mLabRushedTimes = null;
    //剩余预估时间
    UILabel mLabRemainTime = null;
    //获得小铜钱
    ExUIRichLabel mLabObtainMoney = null;
    //获得真气
    ExUIRichLabel mLabObtainZq = null;
    //获得经验
    ExUIRichLabel mLabObtainExp = null;
    //当前title
    string titleHead;
    //title
    UILabel mLabTitle = null;
    // 本地的倒计时对象
    CountDownManager.CountDonwRegisterInfo mClinetCountDownInfo = null;
    //奖励列表
    ExUIListViewTest mDunRushRewardList = null;
    //下一页
    ExUIButton mNextPageButton;
    //上一页
    ExUIButton mPrePageButton;
    //页码
    UILabel mPageLabel;

    /// <summary>
    /// Finds widgets by fixed hierarchy paths under Anchor/Window. If that node is missing, it
    /// returns before wiring any button or subscribing any manager callback.
    /// </summary>
    void Awake()
    {
        GameObject windowNode = ObjectCommon.GetChild(gameObject, "Anchor/Window", false);
        if (windowNode == null) return;

        mLabTitle = ObjectCommon.GetChildUILabel(windowNode, "lv0/$l1");
        // Keeps the title text as authored, so OnShow can rebuild the full title each time instead
        // of appending the dungeon name again and again.
        if (mLabTitle != null) titleHead = mLabTitle.text;
        mParentRushingPanel = ObjectCommon.GetChild(windowNode, "jinxing", false);
        mParentSettingPabel = ObjectCommon.GetChild(windowNode, "kaishi", false);
        // The reward list, the page controls, the stop and queue-skip buttons and the progress
        // labels all sit under the running panel. The count and cost controls sit under the
        // setting panel.
        mDunRushRewardList = ObjectCommon.GetChildExUIListViewTest(mParentRushingPanel, "lv0/sv/ExUIGrid/ExUIDragPanelContents/lv1");
        mBtnClose = ObjectCommon.GetChildExUIButton(windowNode, "bquit");
        if (mBtnClose != null)
        {
            mBtnClose.OnButtonClick = OnBtnCloseClicked;
        }
        //下一页控件
        mPageLabel = ObjectCommon.GetChildUILabel(mParentRushingPanel, "lv0/p1/l1");

        mPrePageButton = ObjectCommon.GetChildExUIButton(mParentRushingPanel, "lv0/p1/bleft");
        if (mPrePageButton != null)
        {
            mPrePageButton.OnButtonClick = OnPrePageButtonClicked;
        }

        mNextPageButton = ObjectCommon.GetChildExUIButton(mParentRushingPanel, "lv0/p1/bright");
        if (mNextPageButton != null)
        {
            mNextPageButton.OnButtonClick = OnNextPageButtonClicked;
        }

        //扫荡设置界面
        //增加扫荡次数按钮
        mBtnAddRushTimes = ObjectCommon.GetChildExUIButton(mParentSettingPabel, "lv3/b+");
        if (mBtnAddRushTimes != null)
        {
            mBtnAddRushTimes.OnButtonClick = OnBtnIncRushTimeClicked;
        }

        //减少扫荡次数按钮
        mBtnDecRushTimes = ObjectCommon.GetChildExUIButton(mParentSettingPabel, "lv3/b-");
        if (mBtnDecRushTimes != null)
        {
            mBtnDecRushTimes.OnButtonClick = OnBtnDecRushTimeClicked;
        }

        //一次开启按钮
        mBtnStartRush = ObjectCommon.GetChildExUIButton(mParentSettingPabel, "lv3/b1");
        if (mBtnStartRush != null)
        {
            mBtnStartRush.OnButtonClick = OnBtnStartClicked;
        }
        //最大化按钮
        mBtnMaxTimes = ObjectCommon.GetChildExUIButton(mParentSettingPabel, "lv3/b2");
        if (mBtnMaxTimes != null)
        {
            mBtnMaxTimes.OnButtonClick = OnBtnMaxClicked;
        }

        //快速插队按钮
        mBtnAccess = ObjectCommon.GetChildExUIButton(mParentRushingPanel, "b2");
        if (mBtnAccess != null)
        {
            mBtnAccess.OnButtonClick = OnBtnAccessClicked;
        }

        //终止按钮
        mBtnStop = ObjectCommon.GetChildExUIButton(mParentRushingPanel, "b1");
        if (mBtnStop != null)
        {
            mBtnStop.OnButtonClick = OnBtnStopClicked;
        }

        // These are the setting-panel labels that FlushTotalTask writes. The ones after them
        // belong to the running panel and are written by ShowRushing, ResumeRusingInfo and the
        // manager callbacks.
        mLabWantRushTime = ObjectCommon.GetChildUILabel(mParentSettingPabel, "lv3/l2");
        mLabCostTime = ObjectCommon.GetChildUILabel(mParentSettingPabel, "lv3/l3");
        mLabCostEnergy = ObjectCommon.GetChildUILabel(mParentSettingPabel, "lv3/l4");
        mLabCostMoney = ObjectCommon.GetChildRichLabel(mParentSettingPabel, "lv3/l5");
        mLabRushedTimes = ObjectCommon.GetChildUILabel(mParentRushingPanel, "l1");
        mLabRemainTime = ObjectCommon.GetChildUILabel(mParentRushingPanel, "l2");
        mLabRushLog = ObjectCommon.GetChildRichLabel(mParentRushingPanel, "rl1");
        mLabObtainExp = ObjectCommon.GetChildRichLabel(mParentRushingPanel, "rl2");
        mLabObtainMoney = ObjectCommon.GetChildRichLabel(mParentRushingPanel, "rl3");
        mLabObtainZq = ObjectCommon.GetChildRichLabel(mParentRushingPanel, "rl4");

        //设置变更
        Singleton<DungeonRushManager>.GetInstance().RegisterDunRushSetting(this.OnDunRushSetting);
        //扫荡开始
        Singleton<DungeonRushManager>.GetInstance().RegisterDunRushBegin(this.OnDunBegin);
        //副本任务开始
        Singleton<DungeonRushManager>.GetInstance().RegisterDunRushStart(this.OnDunRushStart);
        //副板任务完成
        Singleton<DungeonRushManager>.GetInstance().RegisterDunRushFinish(this.OnDunRushFinish);
        //指定扫荡完成
        Singleton<DungeonRushManager>.GetInstance().RegisterDunRushEnd(this.OnDunRushEnd);
        //预约数量比服务器下发少
        Singleton<DungeonRushManager>.GetInstance().RegisterDunRushOrderConfirm(this.OnDunRushOrderConfirm);
        //表示强制停止副本扫荡
        Singleton<DungeonRushManager>.GetInstance().RegisterDunRushStop(this.OnDunRushStop);

    }
    #region GameUIManager 中的接口函数
    /// <summary>
    /// Cancels the local timer and blanks the remaining-time label. If runs are queued but the
    /// sweep is not running, it asks the manager to clear the queued tasks. A running sweep is left
    /// to continue.
    /// </summary>
    public override void OnClose()
    {
        if (mClinetCountDownInfo != null)
        {
            Singleton<CountDownManager>.GetInstance().CancleCountDown(ref mClinetCountDownInfo);
            mClinetCountDownInfo = null;
            // FlushCountDown only writes while the running panel is active, so this call has no
            // effect when the window closes from the setting panel.
            FlushCountDown(0);
        }
        //如果扫荡未进行，并且还需要扫荡，则发消息通知服务器请清除任务
        if (!Singleton<DungeonRushManager>.GetInstance().IsRushing() && Singleton<DungeonRushManager>.GetInstance().GetTotalTaskCount() > 0)
        {
            Singleton<DungeonRushManager>.GetInstance().WantClearDunRushTask();
        }
    }
    /// <summary>
    /// Chooses the panel first, then rebuilds the title. The reward list is rebuilt only while a
    /// sweep is running.
    /// </summary>
    public override void OnShow(object showParam = null)
    {
        SetDungeonRush();
        if (mLabTitle != null)
        {
            DungeonSheet dungeonSheet = Singleton<DungeonRushManager>.GetInstance().GetRushingDungeon();
            if (dungeonSheet != null)
            {
                // The title is the cached head, then the LeftSB string, the dungeon name and the
                // RightSB string, joined with nothing between them.
                mLabTitle.text = System.String.Format("{0}{1}{2}{3}", titleHead, T3StringManager.StringManagerParser.instance().GetStaticStringVal("LeftSB"), dungeonSheet.Name, T3StringManager.StringManagerParser.instance().GetStaticStringVal("RightSB"));

            }
            else
            {
                mLabTitle.text = titleHead;
            }
        }
        if (Singleton<DungeonRushManager>.GetInstance().IsRushing())
        {
            FlushRushReward();
        }
    }
    /// <summary>
    /// 刷新扫荡奖励列表
    /// </summary>
    void FlushRushReward()
    {
        // Rebuilds the list for the page the manager resets to. It then adds one trailing row
        // numbered history count + 1 for the run in progress. For example, a history count of 3
        // gives a trailing row numbered 4.
        if (mDunRushRewardList == null) return;
        //如果当前页，不是当前总任务数量中最后一页，则将要显示的项目的索引清零
        Singleton<DungeonRushManager>.GetInstance().ResetPageInfo();
        // ResetPageInfo runs before the page is read, so the list shows the page after the reset,
        // not the page the player last browsed.
        List<DungeonRushManager.SDunRushFinish> theRewardList = Singleton<DungeonRushManager>.GetInstance().GetCurrentPageList();
        FlushRushReward(theRewardList);

        // This row gets a begin state but no loot. OnDunRushFinish later finds it by its task
        // number and fills in the loot.
        UiDungeonRewardListItem theNewTaskItem = (UiDungeonRewardListItem)mDunRushRewardList.AddElmToList<UiDungeonRewardListItem>();
        if (theNewTaskItem == null) return;
        theNewTaskItem.FlushBeginState((uint)(Singleton<DungeonRushManager>.GetInstance().GetHistoryTaskCount() + 1));
    }
    /// <summary>
    /// Clears the list and fills it from one page of finished runs. Each row's number comes from
    /// the manager's GetSlotByIndex for its position, not from ii itself. A null page leaves the
    /// current rows and the page label untouched.
    /// </summary>
    void FlushRushReward(List<DungeonRushManager.SDunRushFinish> rewadrList)
    {
        if (rewadrList == null || mDunRushRewardList == null) return;
        mDunRushRewardList.Clear();
        for (int ii = 0; ii < rewadrList.Count; ++ii)
        {
            UiDungeonRewardListItem theItem = (UiDungeonRewardListItem)mDunRushRewardList.AddElmToList<UiDungeonRewardListItem>();
            // If a row cannot be created it is skipped, and the rows after it still use their own
            // index for numbering.
            if (theItem == null) continue;
            theItem.FlushBeginState(Singleton<DungeonRushManager>.GetInstance().GetSlotByIndex(ii));
            theItem.FlushRewardList(rewadrList[ii].curLootList);
        }
        if (mPageLabel != null)
        {
            // The page label reads current/total, both taken from the manager.
            mPageLabel.text = string.Format("{0}/{1}", Singleton<DungeonRushManager>.GetInstance().GetCurrentPage(), Singleton<DungeonRushManager>.GetInstance().GetTotalPage());
        }
    }
    /// <summary>
    /// Removes exactly the seven callbacks that Awake registered. A callback added there needs a
    /// matching removal here, or the manager may keep a reference to this panel.
    /// </summary>
    public override void OnRemove()
    {
        Singleton<DungeonRushManager>.GetInstance().UnRegisterDunRushSetting(this.OnDunRushSetting);
        //扫荡开始
        Singleton<DungeonRushManager>.GetInstance().UnRegisterDunRushBegin(this.OnDunBegin);
        //副本任务开始
        Singleton<DungeonRushManager>.GetInstance().UnRegisterDunRushStart(this.OnDunRushStart);
        //副板任务完成
        Singleton<DungeonRushManager>.GetInstance().UnRegisterDunRushFinish(this.OnDunRushFinish);
        //指定扫荡完成
        Singleton<DungeonRushManager>.GetInstance().UnRegisterDunRushEnd(this.OnDunRushEnd);
        //预约数量比服务器下发少
        Singleton<DungeonRushManager>.GetInstance().UnRegisterDunRushOrderConfirm(this.OnDunRushOrderConfirm);
        //强制终止扫荡
        Singleton<DungeonRushManager>.GetInstance().UnRegisterDunRushStop(this.OnDunRushStop);

    }
    #endregion
    #region 按钮回调事件
    //上一页按钮被点击
    void OnPrePageButtonClicked()
    {
        // When PrePage returns false, nothing is redrawn. This handler never adds the in-progress
        // row.
        if (!Singleton<DungeonRushManager>.GetInstance().PrePage())
        {
            return;
        }
        List<DungeonRushManager.SDunRushFinish> theRewardList = Singleton<DungeonRushManager>.GetInstance().GetCurrentPageList();
        if (theRewardList == null) return;
        FlushRushReward(theRewardList);
    }
    //下一页按钮被点击
    void OnNextPageButtonClicked()
    {
        // After the redraw, the pending row is added only while rushing and only on the last page.
        // This matches what FlushRushReward shows.
        if (!Singleton<DungeonRushManager>.GetInstance().NextPage())
        {
            return;
        }
        List<DungeonRushManager.SDunRushFinish> theRewardList = Singleton<DungeonRushManager>.GetInstance().GetCurrentPageList();
        if (theRewardList == null) return;
        FlushRushReward(theRewardList);
        if (!Singleton<DungeonRushManager>.GetInstance().IsRushing())
        {
            return;
        }
        if (Singleton<DungeonRushManager>.GetInstance().IsLastPage())
        {
            // The number is history count + 1, the same as in FlushRushReward, so both paths label
            // the running task the same way.
            UiDungeonRewardListItem theNewTaskItem = (UiDungeonRewardListItem)mDunRushRewardList.AddElmToList<UiDungeonRewardListItem>();
            if (theNewTaskItem == null) return;
            theNewTaskItem.FlushBeginState((uint)(Singleton<DungeonRushManager>.GetInstance().GetHistoryTaskCount() + 1));
        }
    }
    //停止按钮被按下
    private void OnBtnStopClicked()
    {
        // The stop request is sent first. The panel then returns to settings with the unfinished
        // runs pre-filled. If there is no current dungeon detail, the panel does not switch.
        T3MsgHandle.MsgDungeon.SendDungeonRushForceStop();
        //发停止扫荡消息
        DungeonDetail curDungeon = Singleton<DungeonManager>.GetInstance().GetCurrentDungeonDetail();
        if (curDungeon == null) return;
        //获取当前正在进行的扫荡次数
        int rushNum = Singleton<DungeonRushManager>.GetInstance().GetTotalTaskCount() - Singleton<DungeonRushManager>.GetInstance().GetRushedTimes();
        ShowSetting(rushNum);
    }

    //快速插队按钮
    private void OnBtnAccessClicked()
    {
        // With an active VIP card, the queue-skip request is sent at once. Otherwise a confirm
        // dialog shows the dungeon's access cost, and OnClickAccessOK checks funds before sending.
        // If no dungeon is being rushed, nothing happens.
        DungeonSheet dungeonsheet = Singleton<DungeonRushManager>.GetInstance().GetRushingDungeon();
        if (dungeonsheet != null)
        {
            if (Singleton<VipManager>.GetInstance().GetVipCardActived())
            {
                //发送插队消息
                T3MsgHandle.MsgDungeon.SendDungeonAccess();
            }
            else
            {
                int costGold = dungeonsheet.GetAccessRushCost();
                string text = costGold.ToString() + "<I=1,30,30>#item_1:bule</I>";
                string message = System.String.Format(T3StringManager.StringManagerParser.instance().GetStaticStringVal("vitem_consume"), text);
                Singleton<AffrimManager>.GetInstance().ShowAffrimWindow(message, this.OnClickAccessOK, null);
            }
        }

    }

    //最大化按钮
    private void OnBtnMaxClicked()
    {
        DungeonRushManager.SDunRushSetting theSetting = Singleton<DungeonRushManager>.GetInstance().GetDunRushSetting();
        UserEntity userEntity = Singleton<EntityManager>.GetInstance().GetUserEntity();
        if (userEntity == null) return;
        //总精力/每次扫荡消耗的精力==可以扫荡的最大次数，如果当前设置扫荡次数比最大次数少，则直接向设置中添加
        int maxTask = 0;
        // Integer division rounds down. For example, 95 energy at 10 per run gives 9. A cost of
        // zero leaves the maximum at 0 instead of dividing.
        if (theSetting.costEnergy != 0) maxTask = userEntity.GetEnergy() / theSetting.costEnergy;
        int curTask = Singleton<DungeonRushManager>.GetInstance().GetTotalTaskCount();
        // Only a shortfall is requested from the manager. The queued count is never lowered here.
        if (maxTask > curTask)
        {
            Singleton<DungeonRushManager>.GetInstance().WantAddCurTask(maxTask - curTask);
        }
        // The labels are redrawn with the computed maximum even when it is below the current
        // queued count, so they can show less than the manager holds.
        FlushTotalTask(maxTask);
    }



    /// <summary>
    /// 开始扫荡
    /// </summary>
    private void OnBtnStartClicked()
    {
        // Only sends the start request. The switch to the running panel happens in OnDunBegin,
        // which is registered with the manager.
        T3MsgHandle.MsgDungeon.SendDungeonRushStart();
    }
    /// <summary>
    /// 关闭扫荡界面
    /// </summary>
    void OnBtnCloseClicked()
    {
        // Hides the window registered as PSe_Sweep through GameUIManager instead of acting on this
        // panel directly.
        GameUIManager.instance.ShowWindow("PSe_Sweep", false, null, null);
    }
    /// <summary>
    /// 增加扫荡次数
    /// </summary>
    void OnBtnIncRushTimeClicked()
    {
        //计算当前增加一次扫荡的精力消耗是否大于玩家总的精力，如果大于，则提示让玩家添加精力
        UserEntity userEntity = Singleton<EntityManager>.GetInstance().GetUserEntity();
        //自己的任务数量
        int curTask = Singleton<DungeonRushManager>.GetInstance().GetTotalTaskCount();
        // A run is added only if energy covers every queued run plus the new one. For example, 25
        // energy at 10 per run allows going from 1 to 2 (needs 20) but not from 2 to 3 (needs 30).
        DungeonRushManager.SDunRushSetting theSetting = Singleton<DungeonRushManager>.GetInstance().GetDunRushSetting();
        //如果体力不够，并且现在扫荡次数小于1，则提示没有体力了
        if (userEntity.GetEnergy() >= theSetting.costEnergy * (curTask + 1))
        {
            Singleton<DungeonRushManager>.GetInstance().WantIncCurTask();
            return;
        }
        // When the energy is short, the gain-energy prompt appears only if nothing is queued.
        // Otherwise the click does nothing.
        if (curTask < 1)
        {
            Singleton<AffrimManager>.GetInstance().ShowAffrimWindow(T3StringManager.StringManagerParser.instance().GetStaticStringVal("No_Eneygy"), this.OnShowGainPowerPanel, null);    
        }
       
       
    }
    /// <summary>
    /// Confirm callback of the no-energy prompt. It opens the window named PGP_GainPower.
    /// </summary>
    void OnShowGainPowerPanel()
    {
        GameUIManager.instance.ShowWindow("PGP_GainPower", true, null, null);
    }
    /// <summary>
    /// 减少扫荡次数
    /// </summary>
    void OnBtnDecRushTimeClicked()
    {
            // No lower bound is checked before asking the manager to decrease the count.
            Singleton<DungeonRushManager>.GetInstance().WantDecCutTask();

    }
    /// <summary>
    /// Switches to the setting panel, requests times additional runs and draws the costs for
    /// exactly times. The labels show the argument, not the manager's total, until FlushSetting or
    /// OnDunRushOrderConfirm redraws them from the total.
    /// </summary>
    void ShowSetting(int times)
    {
        if (mParentRushingPanel != null)
            mParentRushingPanel.SetActive(false);
        if (mParentSettingPabel == null)
            return;
        if (!mParentSettingPabel.activeSelf)
            mParentSettingPabel.SetActive(true);
        Singleton<DungeonRushManager>.GetInstance().WantAddCurTask(times);
        FlushTotalTask(times);
    }
    /// <summary>
    /// Does the same panel switch as ShowSetting but requests nothing, and draws from the manager's
    /// current total.
    /// </summary>
    void FlushSetting()
    {
        if (mParentRushingPanel != null)
            mParentRushingPanel.SetActive(false);
        if (mParentSettingPabel == null)
            return;
        if (!mParentSettingPabel.activeSelf)
            mParentSettingPabel.SetActive(true);
        int curTask = Singleton<DungeonRushManager>.GetInstance().GetTotalTaskCount();
        FlushTotalTask(curTask);
    }
    /// <summary>
    /// Shows the running panel, writes the done/total label and restores the totals and timer
    /// through ResumeRusingInfo.
    /// </summary>
    void ShowRushing()
    {
        if (mParentSettingPabel != null)
            mParentSettingPabel.SetActive(false);
        if (mParentRushingPanel == null)
            return;
        if (!mParentRushingPanel.activeSelf)
            mParentRushingPanel.SetActive(true);
        if (mLabRushedTimes != null)
        {
            int totalTask = Singleton<DungeonRushManager>.GetInstance().GetTotalTaskCount();
            int rushedTask = Singleton<DungeonRushManager>.GetInstance().GetRushedTimes();
            // The label is written only when total is positive and not below done. Otherwise it
            // keeps its previous text.
            if (totalTask >= rushedTask && totalTask > 0)
            {
                mLabRushedTimes.text = string.Format("{0}/{1}", rushedTask, totalTask);
            }
        }
        ResumeRusingInfo();
    }
    /// <summary>
    /// 恢复扫荡中的信息
    /// </summary>
    void ResumeRusingInfo()
    {
        // Rebuilds the reward totals from the manager's running sums, so reopening the window
        // mid-sweep shows what has been earned so far.
        if (mLabObtainMoney != null)
        {
            mLabObtainMoney.text = Singleton<DungeonRushManager>.GetInstance().GetObtainedUnBoundMoney().ToString()+"<I=1,30,30>#item_1:tongqian</I>";
        }
        if (mLabObtainZq != null)
        {
            mLabObtainZq.text = Singleton<DungeonRushManager>.GetInstance().GetObtainedZq().ToString()+"<I=1,30,30>#item_1:zhenqi_s</I>";
        }
        if (mLabObtainExp != null)
        {
            mLabObtainExp.text = Singleton<DungeonRushManager>.GetInstance().GetObtainedExp().ToString()+"<I=1,30,30>#item_1:EXP_01_s</I>";
        }
        // Any earlier timer is cancelled first, so a single registration drives the remaining-time
        // label.
        if (mClinetCountDownInfo != null)
        {
            Singleton<CountDownManager>.GetInstance().CancleCountDown(ref mClinetCountDownInfo);
            mClinetCountDownInfo = null;
        }
        DungeonRushManager.SDunRushStart theStart = Singleton<DungeonRushManager>.GetInstance().GetDunRushStart();
        // A costTime of zero or less leaves no timer registered after the cancel above.
        if (theStart.costTime <= 0) return;
        // Remaining time is the run's cost minus the real time since the manager stamped
        // mcStartTime. For example, a 60 s run started 45 s ago gives a 15 s countdown.
        float passedSinceStart = Time.realtimeSinceStartup - theStart.mcStartTime;
        float leftTime = theStart.costTime - passedSinceStart;
        mClinetCountDownInfo = Singleton<CountDownManager>.GetInstance().RegisterCountDown(leftTime, FlushCountDown, null, CountDownManager.TimeChangeType.Second, 0.0f, CountDownManager.TimeType.GameClientTime);
    }
    /// <summary>
    /// 设置扫荡界面或扫荡中界面
    /// </summary>
    void SetDungeonRush()
    {
        //如果已经处于开始扫荡状态，则显示正在扫荡中的界面
        bool isRushing = Singleton<DungeonRushManager>.GetInstance().IsRushing();
        // While idle, one run is pre-selected if energy covers at least one. Otherwise zero runs
        // are pre-selected.
        if (isRushing)
        {
            ShowRushing();
        }
        else
        {
            //检查体力是否够扫荡一次，够则预设一次扫荡，否则预设零次
            DungeonRushManager.SDunRushSetting theSetting = Singleton<DungeonRushManager>.GetInstance().GetDunRushSetting();
            UserEntity userEntity = Singleton<EntityManager>.GetInstance().GetUserEntity();
            // With no user entity, it returns without switching to either panel.
            if (userEntity == null) return;
            int rushTime = 0;
            // For example, 5 energy at 10 per run gives 0, and 30 energy at 10 per run still gives
            // 1, not 3.
            if (theSetting.costEnergy != 0) rushTime = userEntity.GetEnergy() / theSetting.costEnergy > 0 ? 1 : 0;
            ShowSetting(rushTime);
        }
    }


    #endregion


    #region 服务器消息回调
    /// <summary>
    /// A settings change redraws whichever panel matches the rush state. In the idle case,
    /// FlushSetting shows the manager's total and sends no request.
    /// </summary>
    void OnDunRushSetting()
    {
        //如果已经处于开始扫荡状态，则显示正在扫荡中的界面
        bool isRushing = Singleton<DungeonRushManager>.GetInstance().IsRushing();
        if (isRushing)
        {
            ShowRushing();
        }
        else
        {
            FlushSetting();
        }
    }
    /// <summary>
    /// Clears the log and any rows from an earlier sweep before showing the running panel. After
    /// this, OnDunRushStart adds one row per run.
    /// </summary>
    void OnDunBegin()
    {
        //如果是继续扫荡，则清空扫荡log，清空奖励列表
        if (mLabRushLog != null)
        {
            mLabRushLog.text = string.Empty;
        }
        if (mDunRushRewardList != null) mDunRushRewardList.Clear();
        ShowRushing();
    }
    /// <summary>
    /// If the player is on an earlier page, FlushRushReward jumps the view to the page after the
    /// reset. On the last page, the new run's row is added directly.
    /// </summary>
    void OnDunRushStart()
    {
        if (mDunRushRewardList == null) return;
        if (!Singleton<DungeonRushManager>.GetInstance().IsLastPage())
        {
            //不在最后一页，则刷新到最后一页
            FlushRushReward();
        }
        else
        {
            //如果当前总任务数量是当前页包含的最大数量的整数倍，则换页，并且将序号重新归零计算新的一页
            if (mDunRushRewardList.GetCount() % PAGE_SIZE_OF_DUNGEON == 0)
            {
                // Reached when the list holds 0, 20, 40 and so on rows. With 20 rows, the 21st run
                // resets the page info, clears the list and starts on a fresh page.
                Singleton<DungeonRushManager>.GetInstance().ResetPageInfo();
                if (mPageLabel != null)
                {
                    mPageLabel.text = string.Format("{0}/{1}", Singleton<DungeonRushManager>.GetInstance().GetCurrentPage(), Singleton<DungeonRushManager>.GetInstance().GetTotalPage());
                }
                mDunRushRewardList.Clear();
            }
            UiDungeonRewardListItem theNewTaskItem = (UiDungeonRewardListItem)mDunRushRewardList.AddElmToList<UiDungeonRewardListItem>();
            if (theNewTaskItem == null) return;
            // The row number is runs done + 1, which is the run now starting. OnDunRushFinish
            // matches this number to fill in the loot, and Move2End keeps the new row in view.
            theNewTaskItem.FlushBeginState((uint)(Singleton<DungeonRushManager>.GetInstance().GetRushedTimes() + 1));
            mDunRushRewardList.Move2End();
        }
        //扫荡次数+1
        if (mLabRushedTimes != null)
        {
            int totalTask = Singleton<DungeonRushManager>.GetInstance().GetTotalTaskCount();
            int rushedTask = Singleton<DungeonRushManager>.GetInstance().GetRushedTimes();
            if (totalTask >= rushedTask && totalTask > 0)
            {
                mLabRushedTimes.text = string.Format("{0}/{1}", rushedTask,totalTask);
            }
        }
        //重新注册倒计时对象
        if (mClinetCountDownInfo != null)
        {
            Singleton<CountDownManager>.GetInstance().CancleCountDown(ref mClinetCountDownInfo);
            mClinetCountDownInfo = null;
        }
        // Uses the same timer rebuild as ResumeRusingInfo, based on the new run's start stamp and
        // cost.
        DungeonRushManager.SDunRushStart theStart = Singleton<DungeonRushManager>.GetInstance().GetDunRushStart();
        if (theStart.costTime <= 0) return;
        float passedSinceStart = Time.realtimeSinceStartup - theStart.mcStartTime;
        float leftTime = theStart.costTime - passedSinceStart;
        mClinetCountDownInfo = Singleton<CountDownManager>.GetInstance().RegisterCountDown(leftTime, FlushCountDown, null, CountDownManager.TimeChangeType.Second, 0.0f, CountDownManager.TimeType.GameClientTime);
    }
    /// <summary>
    /// Writes the finished run's loot into the row whose number equals curTask, then redraws the
    /// three reward totals.
    /// </summary>
    void OnDunRushFinish()
    {
        //扫荡次数+1
        if (mLabRushedTimes != null)
        {
            // This shows only the done count, without the /total that OnDunRushStart and
            // ShowRushing write.
            mLabRushedTimes.text = Singleton<DungeonRushManager>.GetInstance().GetRushedTimes().ToString();
        }
        //将奖励显示到列表中
        DungeonRushManager.SDunRushFinish theFinish = Singleton<DungeonRushManager>.GetInstance().GetDunRushFinish();
        // The lookup only covers rows on screen. If the player is on another page, this run's loot
        // is not drawn into any row here.
        UiDungeonRewardListItem theRewardItem = GetRewardListBySlot(theFinish.curTask);
        if (theRewardItem != null) theRewardItem.FlushRewardList(theFinish.curLootList);


        if (mLabObtainMoney != null)
        {
            mLabObtainMoney.text = Singleton<DungeonRushManager>.GetInstance().GetObtainedUnBoundMoney().ToString() + "<I=1,30,30>#item_1:tongqian</I>";
        }
        if (mLabObtainZq != null)
        {
            mLabObtainZq.text = Singleton<DungeonRushManager>.GetInstance().GetObtainedZq().ToString() + "<I=1,30,30>#item_1:zhenqi_s</I>";
        }
        if (mLabObtainExp != null)
        {
            mLabObtainExp.text = Singleton<DungeonRushManager>.GetInstance().GetObtainedExp().ToString() + "<I=1,30,30>#item_1:EXP_01_s</I>";
        }
        // Ends the countdown for the finished run. The next OnDunRushStart registers a new one.
        Singleton<CountDownManager>.GetInstance().CancleCountDown(ref mClinetCountDownInfo);
      
    }
    /// <summary>
    /// Looks up the row whose task number equals slot. If none matches, it returns null, so a
    /// finish for an unseen slot writes no loot into any row.
    /// </summary>
    UiDungeonRewardListItem GetRewardListBySlot(ushort slot)
    {
        UiDungeonRewardListItem theItem = null;
        if (mDunRushRewardList == null) return null;
        // Scans only the rows currently in the list, in display order, and returns the first row
        // whose task count equals slot.
        for (byte ii = 0; ii < mDunRushRewardList.GetCount(); ++ii)
        {
            theItem = mDunRushRewardList.GetElmBySlot(ii) as UiDungeonRewardListItem;
            if (theItem == null)
            {
                continue;
            }
            if (theItem.GetTaseCount() == slot)
            {
                return theItem;
            }
        }
        return null;
    }
    /// <summary>
    /// At the end of the ordered runs, it zeroes the remaining-time label if the running panel is
    /// showing.
    /// </summary>
    void OnDunRushEnd()
    {
        FlushCountDown(0);
    }
    /// <summary>
    /// 强制终止副本扫荡
    /// </summary>
    void OnDunRushStop()
    {
        //取消进度条
        if (mClinetCountDownInfo != null)
        {
            // The timer is cancelled and cleared before the log is written, so no further ticks
            // reach the label.
            Singleton<CountDownManager>.GetInstance().CancleCountDown(ref mClinetCountDownInfo);
            mClinetCountDownInfo = null;
        }
        //加入终止扫荡原因log
        if (mLabRushLog != null)
        {
            // Loaded once from the string table and reused on every later stop.
            if (string.IsNullOrEmpty(mStaticStrDunStop))
            {
                mStaticStrDunStop = T3StringManager.StringManagerParser.instance().GetStaticStringVal("dun_stop");
            }
            // Lines are appended to the existing log text, so earlier entries of the same sweep
            // stay visible.
            mLabRushLog.text += "\n";
            mLabRushLog.text += mStaticStrDunStop;
            //手动停止不添加原因，手动停止的原因码是0
            if (Singleton<DungeonRushManager>.GetInstance().GetDunRushStop().mStopCode != 0)
            {
                //原因
                mLabRushLog.text += "\n";
                // The reason is looked up by the key dun_stop_code followed by the stop code. For
                // example, code 3 reads dun_stop_code3. The text is wrapped in the TextDecrease
                // style tag.
                string reasonStr = T3StringManager.StringManagerParser.instance().GetStaticStringVal("dun_stop_code" + Singleton<DungeonRushManager>.GetInstance().GetDunRushStop().mStopCode.ToString());
                mLabRushLog.text += string.Format("<S=TextDecrease>{0}</S>", reasonStr);
            }
            
            // Scrolls the log to its end so the newest stop line is visible.
            mLabRushLog.Move2End();
        }
        FlushCountDown(0);
    }
    /// <summary>
    /// 收到打开扫荡界面消息后，处理单次扫荡需要的钱，消耗时间，精力
    /// </summary>
    void OnDunRushOrderConfirm()
    {
        // Redraws the costs for the total the manager now holds, which can be lower than what was
        // requested.
        int taskCount = Singleton<DungeonRushManager>.GetInstance().GetTotalTaskCount();
        FlushTotalTask(taskCount);
    }
    /// <summary>
    /// Each cost is the per-run setting times taskCount. For example, 3 runs at 500 coins, 120 s
    /// and 10 energy show 1500 coins, 360 s formatted by CountDownManager, and 30 energy.
    /// </summary>
    void FlushTotalTask(int taskCount)
    {
        DungeonRushManager.SDunRushSetting theSetting = Singleton<DungeonRushManager>.GetInstance().GetDunRushSetting();
        //预约总次数
        if (mLabWantRushTime != null)
        {
            mLabWantRushTime.text = taskCount.ToString();
        }
        //总消耗铜钱
        if (mLabCostMoney != null)
        {
            int needMoney = theSetting.costMoney * taskCount;
            // The colour is set back to white before the check, so a later affordable count clears
            // an earlier red.
            mLabCostMoney.text = needMoney.ToString()+"<I=1,30,30>#item_1:tongqian</I>";
            mLabCostMoney.color = Color.white;
            int nowMoney = Singleton<FenteDex.MoneyManger>.GetInstance().GetMoneyValue(FenteDex.T3MoneyType.UNBOUND_MONEY);
            // Compares against unbound money only. Red marks the case where the coins on hand are
            // below the total need.
            if (nowMoney < needMoney)//判断背包中的铜钱是不是够
            {
                mLabCostMoney.color = Color.red;
            }
        }
        //总消耗时间
        if (mLabCostTime != null)
        {
            mLabCostTime.text = Singleton<CountDownManager>.GetInstance().GetSecondMinuteHourStr(theSetting.costTime * taskCount);
        }
        //总消耗的体力
        if (mLabCostEnergy != null)
        {
            mLabCostEnergy.text = (theSetting.costEnergy * taskCount).ToString();
        }
    }
    /// <summary>
    /// Used as the CountDownManager tick callback and also called with 0 to blank the label. It
    /// writes nothing while the setting panel is showing.
    /// </summary>
    void FlushCountDown(float remainTime)
    {
        //如果是不在扫荡界面，则不用刷新
        if (mParentRushingPanel == null || !mParentRushingPanel.activeSelf) return;
        if (mLabRemainTime == null) return;
        mLabRemainTime.text = Singleton<CountDownManager>.GetInstance().GetSecondMinuteHourStr(remainTime);
    }

    //===========================on事件===
    /// <summary>
    /// 快速插队消耗绑金
    /// </summary>
    void OnClickAccessOK()
    {
        // Reads the dungeon and its access cost again at confirm time. It checks UNBOUND_YUANBAO
        // funds before sending, and a shortfall shows a message code instead.
        DungeonSheet dungeonsheet = Singleton<DungeonRushManager>.GetInstance().GetRushingDungeon();
        if (dungeonsheet == null)
            return;
        int costGold = dungeonsheet.GetAccessRushCost();
        if (!Singleton<FenteDex.MoneyManger>.GetInstance().CanAfford(FenteDex.T3MoneyType.UNBOUND_YUANBAO, costGold))
        {
            RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("GMPETHATCHFIALTIPS");
            return;
        }
        T3MsgHandle.MsgDungeon.SendDungeonAccess();
    }

    #endregion
}
