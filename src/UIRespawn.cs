/*
 * Drives the respawn window, which offers a free point respawn with a countdown, a paid respawn
 * using bag items or money, and giving up the dungeon. Awake binds one click delegate per
 * TRespawnType to buttons found by path under the "Window" child and caches the labels. It also
 * subscribes to countdown, respawn, user-created and battle-score events, which OnRemove removes.
 * OnShow fills the widgets from UserEntity.UserRespawnInfo through FlushUI, and countdown events
 * keep one label updated. The window hides "PRI_Resurrection" right after a click if the user is
 * already alive, or when GEUserRespawned arrives.
 */
using UnityEngine;
using FenteDex;
using Common;
using T3Sheets;

public class UIRespawn : GameUIPanelBase
{
    ExUIButton mBtnClose = null;

    UILabel mPRLabelInfo = null;
    UILabel mLabCost     = null;
    UILabel mMoneyCost = null;
    UILabel mRemainTimes = null;

    GameObject mMoneyIcon = null;

    ExUIRichLabel mLabTip = null;
    ExUIRichLabel mLabRespawnCountDown = null;

    UIGameItemEx2 mRespawnItem = null;

    ExUIButton mBeStrongerButton;//变得強大按鈕

    ExUIRichLabel mBattleScoreLabel;

    /// <summary>
    /// Cached player entity. It is replaced on GEUserCreated and reloaded in OnShow when null, and
    /// every click handler checks it for null before use.
    /// </summary>
    FenteDex.UserEntity user;

    /// <summary>
    /// Rich-label style markup wrapped around the formatted countdown time.
    /// </summary>
    private const string styCountDown = "<S=TextGreen>{0}</S>";

    /// <summary>
    /// Loaded once in Awake from the string table. FlushUI puts one of the two texts on the
    /// point-respawn label depending on whether a free respawn is allowed.
    /// </summary>
    string staticPRAllow = string.Empty;//"选择立即复活";
    string staticPRDeny  = string.Empty;//"选择幸运复活";

    /// <summary>
    /// Set only after a paid respawn request goes out. OnUserRespawned shows a message and resets
    /// it, and Update, OnClose and the point-respawn handler also clear it, so the message appears
    /// only when the respawn follows the payment.
    /// </summary>
    private bool mPayButtonClicked = false;//是否点击过付费的按钮

    /// <summary>
    /// Both arrays are indexed by the TRespawnType value cast to int and sized by NB_RespawnType.
    /// </summary>
    ExUIButton[] btnRespawn = new ExUIButton[(int)TRespawnType.NB_RespawnType];
    TmUiEvent[] respawnDels = new TmUiEvent[(int)TRespawnType.NB_RespawnType];

    /// <summary>
    /// Requests the free respawn and closes at once only if the user is already alive; otherwise
    /// the window waits for GEUserRespawned.
    /// </summary>
    void BtnPointRespawnClicked()
    {
        if (user != null)
        {
            user.WantPointRespawn();
            mPayButtonClicked = false;
            if (!user.EntityIsDead())
            {
                CloseMe();
            }
        }
    }

    /// <summary>
    /// Pays with bag items when the bag holds at least costCount of the cost item; for example,
    /// costCount 2 with 3 in the bag goes straight to OnPayRespawnOk. With fewer items, or when the
    /// item sheet is not found, VItemManager is asked to charge moneyCount instead. It calls
    /// OnPayRespawnOk on success and OnCanNotAfford when the money is short.
    /// </summary>
    void BtnPayRespawnClicked()
    {
        RespawnInfo rsi = FenteDex.UserEntity.UserRespawnInfo;
        ItemSheet isheet = SheetManager.GetInstance().GetItemSheet(rsi.costSheetID);
        if (null != isheet)
        {
            int c = PlayerInvManager.GetInstance().GetItemCount(isheet, TItemAssemble.enBag);
            if (c >= rsi.costCount)
            {
                //背包物品足够
                this.OnPayRespawnOk();
            }
            else
            {
                //物品不够，弹框提示用钱买
                VItemManager.GetInstance().WantConsume(TConsumeFunction.Respawn,
                           FenteDex.UserEntity.UserRespawnInfo.moneyCount,
                           new VoidDelegate(this.OnPayRespawnOk),
                           null,
                           new VoidDelegate(this.OnCanNotAfford),
                           false);
            }
        }
        else
        {
            //物品没找到，弹框提示用钱买
            VItemManager.GetInstance().WantConsume(TConsumeFunction.Respawn,
                       FenteDex.UserEntity.UserRespawnInfo.moneyCount,
                       new VoidDelegate(this.OnPayRespawnOk),
                       null,
                       new VoidDelegate(this.OnCanNotAfford),
                       false);
        }

        // Checked right after the request; while the user is still dead, the window stays open.
        if (user != null && !user.EntityIsDead())
        {
            CloseMe();
        }
    }

    /// <summary>
    /// Both item and money payments end here, and this is the only place the paid flag is set.
    /// </summary>
    void OnPayRespawnOk()
    {
        if (user != null)
        {
            user.WantPayRespawn();
            this.mPayButtonClicked = true;
        }
    }

    void OnCanNotAfford()
    {
        FenteDex.RSingleton<Common.MessageCodeMgr>.GetInstance().ShowMessage("TRADE_NOT_ENOUGH_MONEY");
    }

    /// <summary>
    /// Uses the same close rule as the other respawn buttons.
    /// </summary>
    void BtnGiveUpDungeonRespawn()
    {
        if (user != null)
        {
            user.GiveUpDungeonRespawn();
            if (!user.EntityIsDead())
            {
                CloseMe();
            }
        }
    }

    void BtnCloseClicked()
    {
        CloseMe();
    }

    void CloseMe()
    {
        GameUIManager.instance.ShowWindow("PRI_Resurrection", false);
    }

    /// <summary>
    /// A pointRespawnInfo of 0 means no free respawn, so the countdown label is blanked and the
    /// event ignored. Otherwise parameter 0 holds the time as a float, which is turned into minute
    /// and second text and wrapped in styCountDown.
    /// </summary>
    void FlushCountDown(FenteDex.ClientEvent eve)
    {
        if (FenteDex.UserEntity.UserRespawnInfo.pointRespawnInfo == 0)
        {
            //不能免費復活
            if (mLabRespawnCountDown != null)
            {
                mLabRespawnCountDown.text = string.Empty;
            }
            return;
        }

        if (mLabRespawnCountDown != null && eve != null)
        {
            //能免費復活
            float curTime = 0.0f;
            eve.GetParameterFloat(ref curTime, 0);
            string cdStr = string.Format(styCountDown, FenteDex.Singleton<FenteDex.CountDownManager>.GetInstance().GetSecondMinuteStr(curTime));
            mLabRespawnCountDown.text = cdStr;
        }
    }

    /// <summary>
    /// Does nothing while the component is disabled; otherwise it shows the paid message once and
    /// closes the window.
    /// </summary>
    void OnUserRespawned(FenteDex.ClientEvent eve)
    {
        if (enabled)
        {
            if (mPayButtonClicked)
            {
                FenteDex.RSingleton<Common.MessageCodeMgr>.GetInstance().ShowMessage("I_NEVER_GIVE_UP");
                mPayButtonClicked = false;
            }
            CloseMe();
        }
    }

    /// <summary>
    /// Replaces the cached entity whenever a user entity is created, so the click handlers act on
    /// the current one.
    /// </summary>
    void OnUserReady(FenteDex.ClientEvent eve)
    {
        user = FenteDex.EntityManager.GetInstance().GetUserEntity();
    }

    void Awake()
    {
        // Builds one delegate per respawn type; any type without a case keeps a null delegate.
        for (int i = 0; i < (int)TRespawnType.NB_RespawnType; i++)
        {
            switch ((TRespawnType)i)
            {
                case TRespawnType.PayRespawn:
                    respawnDels[i] = new TmUiEvent(this.BtnPayRespawnClicked);
                    break;
                case TRespawnType.PointRespawn:
                    respawnDels[i] = new TmUiEvent(this.BtnPointRespawnClicked);
                    break;
                case TRespawnType.GiveUpDungeonRespawn:
                    respawnDels[i] = new TmUiEvent(this.BtnGiveUpDungeonRespawn);
                    break;
                default:
                    break;
            }
        }
        staticPRAllow = T3StringManager.StringManagerParser.instance().GetStaticStringVal("PRAllow");
        staticPRDeny  = T3StringManager.StringManagerParser.instance().GetStaticStringVal("PRDeny");
        user = EntityManager.GetInstance().GetUserEntity();

        GameObject Window = ObjectCommon.GetChild(gameObject, "Window", false);
        // If "Window" is missing, Awake stops here and no widget or event handler is set up.
        if (Window == null)
        {
            return;
        }

        GameObject pButtonClose = ObjectCommon.GetChild(Window, "lv1/b_quit", false);     // 关闭按钮
        if (pButtonClose != null)
        { 
            mBtnClose = pButtonClose.GetComponent<ExUIButton>();
            if(mBtnClose != null)
                mBtnClose.OnButtonClick += BtnCloseClicked;
        }

        mBeStrongerButton = ObjectCommon.GetChildExUIButton(Window, "lv1/b1");
        if (mBeStrongerButton != null)
        {
            mBeStrongerButton.OnButtonClick = OnBeStrongButtonClicked;
        }

        mBattleScoreLabel = ObjectCommon.GetChildComponent<ExUIRichLabel>(Window, "lv1/r_prompt");
        if (mBattleScoreLabel != null)
        {
            mBattleScoreLabel.text = string.Empty;
        }

        // Button i is looked up at "lv1/respawn{i}/b_ok_{i}" and gets the delegate with the same
        // index. The numbering of those children must therefore follow the TRespawnType values.
        for (int i = 0; i < (int)TRespawnType.NB_RespawnType; i++)
        {
            if (btnRespawn != null && btnRespawn.Length > i)
            {
                pButtonClose = ObjectCommon.GetChild(Window, string.Format("lv1/respawn{0}/b_ok_{0}", i), false);
                if (pButtonClose != null)
                {
                    btnRespawn[i] = pButtonClose.GetComponent<ExUIButton>();
                    if (btnRespawn[i] != null)
                        btnRespawn[i].OnButtonClick += respawnDels[i];
                }
            }
        }

        // The countdown and free-respawn labels sit under respawn0, and the cost widgets under
        // respawn1.
        pButtonClose = ObjectCommon.GetChild(Window, "lv1/respawn0/$r_res_auto", false);
        if (pButtonClose != null)
        {
            mLabRespawnCountDown = pButtonClose.GetComponent<ExUIRichLabel>();
        }

        pButtonClose = ObjectCommon.GetChild(Window, "lv1/respawn0/$l1", false);
        if (pButtonClose != null)
        {
            mPRLabelInfo = pButtonClose.GetComponent<UILabel>();
        }

        pButtonClose = ObjectCommon.GetChild(Window, "lv1/respawn1/number", false);
        if (pButtonClose != null)
        {
            mLabCost = pButtonClose.GetComponent<UILabel>();
        }

        mRemainTimes = ObjectCommon.GetChildUILabel(Window, "lv1/respawn1/l1");
        mMoneyIcon = ObjectCommon.GetChild(Window, "lv1/respawn1/ss1", false);
        mMoneyCost = ObjectCommon.GetChildUILabel(Window, "lv1/respawn1/l2");

        mLabTip = ObjectCommon.GetChildRichLabel(Window, "lv1/l1");
        if (mLabTip != null)
            mLabTip.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("respawn_tip");

        pButtonClose = ObjectCommon.GetChild(Window, "lv1/respawn1/it1", false);
        if (pButtonClose != null)
        {
            // The item view is added as a new component here rather than found on the object.
            mRespawnItem = pButtonClose.AddComponent<UIGameItemEx2>();
        }

        // These four registrations are removed again in OnRemove.
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GERespawnCountDownChanged, FlushCountDown);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GEUserRespawned, OnUserRespawned);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GEUserCreated, OnUserReady);
        RealSingleton<ClientEventManager>.Instance.AddProcessFunction(GameEventID.GEBattleScoreChanged, OnBattleScoreChanged);
    }

    void OnBeStrongButtonClicked()
    {
        GameUIManager.instance.ShowWindow("PCR_CombatPrompt", true);
    }

    /// <summary>
    /// The event argument is not read, which lets OnShow call this with null. The text comes from
    /// the current user entity.
    /// </summary>
    void OnBattleScoreChanged(ClientEvent eve)
    {
        UserEntity userEntity = EntityManager.GetInstance().GetUserEntity();

        if (userEntity == null)
        {
            return;
        }

        if (mBattleScoreLabel != null)
        {
            mBattleScoreLabel.text = userEntity.GetBatScoreStr();
        }
    }

    void Update()
    {
        // Any key or touch not on the pay button clears the paid flag, so a later respawn does not
        // report the payment.
        if (Input.anyKeyDown || Input.touchCount > 0)
        {
            if (UICamera.currentTouch != null && btnRespawn[(int)TRespawnType.PayRespawn] != null && UICamera.currentTouch.current != btnRespawn[(int)TRespawnType.PayRespawn].gameObject)
            {
                mPayButtonClicked = false;
            }
        }
    }

    void Reset()
    {
    }

    /// <summary>
    /// 根据当前状态刷新界面..
    /// </summary>
    void FlushUI()
    {
        // All values come from the static UserRespawnInfo and reflect it at the moment OnShow
        // runs.
        RespawnInfo rsi = FenteDex.UserEntity.UserRespawnInfo;
        if (mLabRespawnCountDown != null)
        {
            mLabRespawnCountDown.text = string.Empty;
        }

        // Whether a free respawn is available sets both the point button's state and its label
        // text.
        if (rsi.pointRespawnInfo == 0)
        {
            //不能免費復活
            if (null != btnRespawn[(int)TRespawnType.PointRespawn])
            {
                btnRespawn[(int)TRespawnType.PointRespawn].disable = true;
            }
            if (mPRLabelInfo != null)
            {
                mPRLabelInfo.text = this.staticPRDeny;
            }
        }
        else
        {
            if (null != btnRespawn[(int)TRespawnType.PointRespawn])
            {
                btnRespawn[(int)TRespawnType.PointRespawn].disable = false;
            }
            if (mPRLabelInfo != null)
            {
                mPRLabelInfo.text = this.staticPRAllow;
            }
        }

        ItemSheet isheet = SheetManager.GetInstance().GetItemSheet(rsi.costSheetID);
        if (isheet != null)
        {
            if (mRespawnItem != null)
            {
                mRespawnItem.SetSheet(isheet); //刷新物品..
            }
        }

        // Paid respawns left; for example, totalTime 5 and payedTime 3 gives 2, which enables the
        // pay button and shows "2". With costCount 0 or nothing left, the button is disabled
        // instead.
        int left = rsi.totalTime - rsi.payedTime;
        if (rsi.costCount > 0 && left > 0)
        {
            //付费的复活。
            if (null != btnRespawn[(int)TRespawnType.PayRespawn])
            {
                btnRespawn[(int)TRespawnType.PayRespawn].disable = false;
            }

            if (mRemainTimes != null)
            {
                mRemainTimes.text = left.ToString();
            }

            // Compares the bag count with the cost. For example, owning 1 of 3 shows "1/3" in red
            // with the money cost visible, while 3 of 3 turns green and hides the money icon and
            // amount.
            int c = PlayerInvManager.GetInstance().GetItemCount(isheet, TItemAssemble.enBag);
            if (mLabCost != null)
            {
                mLabCost.text = string.Format("{0}/{1}", c, rsi.costCount);
            }

            if (c >= rsi.costCount)
            {
                mLabCost.color = Color.green;

                if (mMoneyIcon != null)
                {
                    mMoneyIcon.SetActive(false);
                }
                if(mMoneyCost != null)
                {
                    mMoneyCost.gameObject.SetActive(false);
                }
            }
            else
            {
                mLabCost.color = Color.red;

                if (mMoneyIcon != null)
                {
                    mMoneyIcon.SetActive(true);
                }
                if (mMoneyCost != null)
                {
                    mMoneyCost.gameObject.SetActive(true);
                    mMoneyCost.text = rsi.moneyCount.ToString();
                }
            }
        }
        else
        {
            if (null != btnRespawn[(int)TRespawnType.PayRespawn])
            {
                btnRespawn[(int)TRespawnType.PayRespawn].disable = true;
            }
            if (mLabCost != null)
            {
                mLabCost.text = string.Empty;
            }
            if (mRemainTimes != null)
            {
                mRemainTimes.text = left.ToString();
            }
        }
    }

    /// <summary>
    /// Drops the widget references and unregisters the four event handlers Awake added.
    /// </summary>
    public override void OnRemove()
    {
        this.staticPRAllow = string.Empty;
        this.staticPRDeny = string.Empty;

        mBtnClose = null;
        mPRLabelInfo = null;
        mLabCost = null;
        mMoneyCost = null;
        mRemainTimes = null;
        mMoneyIcon = null;
        mLabRespawnCountDown = null;
        this.mRespawnItem.Clear();
        this.mRespawnItem = null;
        this.btnRespawn = null;
        this.respawnDels = null;
        this.user = null;
        this.mPayButtonClicked = false;

        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GERespawnCountDownChanged, FlushCountDown);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEUserRespawned, OnUserRespawned);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEUserCreated, OnUserReady);
        RealSingleton<ClientEventManager>.Instance.RemoveProcessFunction(GameEventID.GEBattleScoreChanged, OnBattleScoreChanged);
    }

    /// <summary>
    /// Refreshes from current data each time the window opens, including the battle score.
    /// </summary>
    public override void OnShow(object showParam = null)
    {
        if (user == null)
        {
            user = EntityManager.GetInstance().GetUserEntity();
        }
        FlushUI();
        OnBattleScoreChanged(null);
    }

    /// <summary>
    /// Resets the paid flag so the next showing starts without it.
    /// </summary>
    public override void OnClose()
    {
        mPayButtonClicked = false;
    }

    public override void OnImpulsePanelMsg(string msg)
    {

    }
}
