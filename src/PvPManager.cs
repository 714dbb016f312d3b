/*
 * Handles the client side of arena PvP. Requests go out through T3MsgHandle.MsgPvP, and the
 * server's answers arrive through the On* methods. Those methods move mState among EFree,
 * EMatching, EConfirming and EConfirmed, and raise GEPVPStateChanged after each change. Init
 * clears the data and subscribes to scene-load, countdown and enter-wild events, and Free removes
 * the same subscriptions. Stream readers fill the match statistics, enemy details and wait-tip
 * flag from BitMemStream data in a fixed field order, and OnUpdate ticks a confirmation countdown
 * with the delta passed to it.
 */
using System;
using UnityEngine;
using T3Sheets;
using Common;
using FenteDex;
using ZenraLix;


public class PvPManager : Singleton<PvPManager>
{
    /// <summary>
    /// Current matching phase. Each transition below assigns it before raising GEPVPStateChanged,
    /// so listeners read the new value. It is EFree after Clear, a cancel, this player's late entry
    /// or a PvP scene load. It is EMatching after the server accepts a request or a match breaks,
    /// EConfirming when a match is found, and EConfirmed after the player accepts.
    /// </summary>
    public EPVPState mState;

    /// <summary>
    /// Filled from the first field of the stream in SerialPvPStatics; Clear resets it to false.
    /// </summary>
    private bool mIsPvPDraw = false;

    /// <summary>
    /// 对手的等级
    /// </summary>
    public byte mEnemyLevel;

    /// <summary>
    /// 玩家确认的倒计时
    /// </summary>
    public float mConfirmLeftTime = -2.0f;

    /// <summary>
    /// PvP状态数据
    /// </summary>
    public DungeonPvPStatics[] mPvPStatics = new DungeonPvPStatics[2];

    /// <summary>
    /// 对手名字
    /// </summary>
    public string mEnemyName = string.Empty;


    /// <summary>
    /// 玩家是否在左侧
    /// </summary>
    public bool mIsLeftSide = true;

    /// <summary>
    /// 等待对方进入状态提示状态
    /// </summary>
    private bool mWaitTipState = false;

    /// <summary>
    /// 竞技场剩余次数
    /// </summary>
    public UInt32 mPvPTimes = 0;

    /// <summary>
    /// Clear runs first, so a new session starts in EFree with no countdown. The load-end event
    /// chosen depends on HardWareQuality.mSplitSceneLoaded, and Free tests the same flag. The flag
    /// must therefore keep its value between Init and Free for the matching handler to be removed.
    /// </summary>
    public void Init()
    {
        Clear();
        if(HardWareQuality.mSplitSceneLoaded)
            RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GELoadSceneEnd2, LoadSceneOk);
        else
            RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GELoadSceneEnd, LoadSceneOk);

        RealSingleton<ClientEventManager>.Instance.AddProcessFunction(GameEventID.GEPvPCountDown, OnCountDown);
        RealSingleton<ClientEventManager>.Instance.AddProcessFunction(GameEventID.GEEnterWild, OnEnterWild);
    }

    /// <summary>
    /// 释放多人fb
    /// </summary>
    public void Free()
    {
        // Removes the same three handlers Init added, picking the load-end event by the same flag.
        if (HardWareQuality.mSplitSceneLoaded)
            RealSingleton<ClientEventManager>.Instance.RemoveProcessFunction(GameEventID.GELoadSceneEnd2, LoadSceneOk);
        else
            RealSingleton<ClientEventManager>.Instance.RemoveProcessFunction(GameEventID.GELoadSceneEnd, LoadSceneOk);
        RealSingleton<ClientEventManager>.Instance.RemoveProcessFunction(GameEventID.GEPvPCountDown, OnCountDown);
        RealSingleton<ClientEventManager>.Instance.RemoveProcessFunction(GameEventID.GEEnterWild, OnEnterWild);
    }

    /// <summary>
    /// 清除多人fb数据
    /// </summary>
    public void Clear()
    {
        mConfirmLeftTime = -2.0f;
        mIsPvPDraw = false;
        mState = EPVPState.EFree;
        mPvPStatics.Initialize();
        mWaitTipState = false;
    }

    public void OnUpdate(float deltaTime)
    {
        // Ticks only while positive, so the -2 sentinel is never touched.
        if (mConfirmLeftTime > 0.0f)
        {
            mConfirmLeftTime -= deltaTime;
        }
    }

    public void ResetLeftTime()
    {
        mConfirmLeftTime = 30.0f;
    }

    /// <summary>
    /// Parameter 0 carries the seconds as text. A negative count is ignored. Zero or more hides
    /// "PFP_FBPrompt" and passes the number to ClockManager.
    /// </summary>
    private void OnCountDown(ClientEvent eve)
    {
        string txt = string.Empty;

        eve.GetParameterString(ref txt, 0);
        int count = int.Parse(txt);

        if (count < 0)
        {
            return;
        }
        GameUIManager.instance.ShowWindow("PFP_FBPrompt", false);  
        ClockManager.GetInstance().CountDown(count);
    }

    /// <summary>
    /// Acts only when DungeonManager reports a PvP dungeon. It tells the server the scene has
    /// loaded, raises GEPlayEnterPVP, then returns the state to EFree.
    /// </summary>
    private void LoadSceneOk(ClientEvent eve)
    {
        if (DungeonManager.GetInstance().GetPvP())
        {
            T3MsgHandle.MsgPvP.SendLoadPvPSceneEnd();
            //切换当前必要的状态..
            RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEPlayEnterPVP);
            mState = EPVPState.EFree;
            RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEPVPStateChanged);
        }
    }

    public void AskMatchPVP()
    {   
        T3MsgHandle.MsgPvP.AskForMatchPvP();
    }

    public void CancelMatchPVP()
    {
        // Changes the state locally right after sending the request, without waiting for a reply.
        T3MsgHandle.MsgPvP.CancleMatchPvP();

        //切换状态..
        mState = EPVPState.EFree;
        RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEPVPStateChanged);
    }

    public void ConfirmEnterPVP()
    {   
        // Stops the confirmation countdown by restoring the -2 sentinel and marks the player as
        // confirmed while the other side decides.
        T3MsgHandle.MsgPvP.OkInPvP();
        //显示等待中的提示..
        RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("PVP_WAIT_OTHER");

        //切换状态..
        PvPManager.GetInstance().mConfirmLeftTime = -2.0f;
        mState = EPVPState.EConfirmed;
        RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEPVPStateChanged);
    }

    public void CancelEnterPVP()
    {
        // Declining returns the player to EMatching, not EFree.
        T3MsgHandle.MsgPvP.CancleInPvP();

        //切换状态..
        mState = EPVPState.EMatching;
        RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEPVPStateChanged);
    }


    ///
    /// 进入荒野
    ///
    private void OnEnterWild(ClientEvent eve)
    {
        // With no event or no parameters, the normal wild is entered. Otherwise parameter 0 is
        // parsed as a WildType number. Text that fails to parse is logged and also falls back to
        // the normal wild, and only WildType.HighLevel leads to EnterHLWild.
        if (eve == null || eve.GetParametersCout() == 0)
        {
            EnterWild();
        }
        else
        {
            WildType wildtype = WildType.Normal;
            string temp = string.Empty;
            eve.GetParameterString(ref temp, 0);
            try
            {
                wildtype = (WildType)int.Parse(temp);
            }
            catch (Exception ex)
            {
                DebugLog.Log("OnEnterWild----err" + ex.Message);
                EnterWild();
                return;
            }
            if (wildtype == WildType.Normal)
            {
                EnterWild();
            }
            else if (wildtype == WildType.HighLevel)
            {
                EnterHLWild();
            }
            else
            {
                EnterWild();
            }
        }
    }

    public void EnterWild()
    {
        T3MsgHandle.MsgPvP.EnterWild();
    }

    public void EnterHLWild()
    {
        T3MsgHandle.MsgPvP.EnterHLWild();
    }

    public void Challenge(UInt64 id)
    {
        T3MsgHandle.MsgPvP.Challenge(id);
    }

    public void AcceptChallenge(bool bAccept)
    {
        T3MsgHandle.MsgPvP.AcceptChallenge(bAccept);
    }

    public void OnSBChallengeYou(string name)
    {
        // Inserts the challenger's name into the "challenge_you" text and opens a yes/no window
        // whose answers go back to the server through AcceptChallenge.
        string s = string.Format(T3StringManager.StringManagerParser.instance().GetStaticStringVal("challenge_you"), name);
        Singleton<AffrimManager>.GetInstance().ShowAffrimWindow(s, OnChallengeYes, OnChallengeNo);
    }

    void OnChallengeYes()
    {
        T3MsgHandle.MsgPvP.AcceptChallenge(true);
    }

    void OnChallengeNo()
    {
        T3MsgHandle.MsgPvP.AcceptChallenge(false);
    }

    /// <summary>
    /// Enters the confirming phase but does not start the countdown; ResetLeftTime does that.
    /// </summary>
    public void OnMatchOk()
    {
        //切换状态..
        mState = EPVPState.EConfirming;
        RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEPVPStateChanged);
    }

    /// <summary>
    /// Breaks the match and returns to matching, showing the athletics message window and the
    /// refusal text. OnOtherLateIn does the same with the timeout text.
    /// </summary>
    public void OnOtherMatchCanceled()
    {
        //切换状态..
        mState = EPVPState.EMatching;
        RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEPVPStateChanged);

        //"“对方拒绝参与本次匹配，匹配已中断”";
        GameUIManager.instance.ShowWindow("PSM_AthleticsMessage", false);
        RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("PVP_OTHER_PLAYER_DENY_IN");
    }

    public void OnAskOk()
    {   
        //切换状态..
        mState = EPVPState.EMatching;
        RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEPVPStateChanged);

        //显示服务器提示..
        RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("PVP_ASK_MATCH_OK");
    }

    public void OnOtherLateIn()
    { 
        //切换状态..
        mState = EPVPState.EMatching;
        RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEPVPStateChanged);

        //"“对方确认本次匹配超时，匹配已中断”";
        GameUIManager.instance.ShowWindow("PSM_AthleticsMessage", false);
        RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("PVP_OTHER_PLAYER_LATE_IN");
    }

    /// <summary>
    /// A late confirmation from this player ends matching entirely instead of resuming it.
    /// </summary>
    public void OnLateIn()
    {   
        //切换状态..
        mState = EPVPState.EFree;
        RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEPVPStateChanged);
    }

    public void OnReMatching()
    {   
        //切换状态..
        mState = EPVPState.EMatching;
        RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEPVPStateChanged);

        //"请求已发出，再次进入匹配";
        RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("PVP_ASK_MATCH_AGAIN");
    }

    public void SetPvPIsDraw(bool flag)
    {
        mIsPvPDraw = flag;
    }

    public bool PvPIsDraw()
    {
        return mIsPvPDraw;
    }

    /// <summary>
    /// 输赢num数据
    /// </summary>
    /// <param name="bms"></param>
    public void SerialPvPStatics(ref BitMemStream bms)
    {
        // The draw flag comes first in the stream, followed by each statics record in array order,
        // so reading must follow that layout.
        bool bDraw = false;

        bms.Serial(ref bDraw);
        for (int i = 0; i < mPvPStatics.Length; ++i)
        {
            if (mPvPStatics[i] == null)
            {
                mPvPStatics[i] = new DungeonPvPStatics();                
            }
            else
            {
                mPvPStatics[i].Clear();
            }
            mPvPStatics[i].Serial(ref bms);
        }
        PvPManager.GetInstance().SetPvPIsDraw(bDraw);
    }

    /// <summary>
    /// 获取敌人信息 某副本玩家人物等级、名称、阵营
    /// </summary>
    /// <param name="bms"></param>
    public void GetEnemyInfo(ref BitMemStream bms)
    {
        // Reads level, name and side in that order, then raises GEPVPEnemyInfoReady so listeners
        // see the filled fields.
        bms.Serial(ref mEnemyLevel);
        bms.SerialUnicodeString(ref mEnemyName);
        bms.Serial(ref mIsLeftSide);

        RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEPVPEnemyInfoReady);
    }
    /// <summary>
    /// 获取等待对方进入状态提示状态
    /// </summary>
    public bool GetWaitTipState()
    {
        return mWaitTipState;
    }
    /// <summary>
    /// 改变等待对方进入状态提示状态
    /// </summary>
    /// <param name="bms"></param>
    public void PvPWaitStateChange(ref BitMemStream bms)
    {
        // A null stream leaves the tip state unchanged. A true value shows "PPP_PVPPrompt", while
        // false hides it only when it is visible.
        if (bms == null)
        {
            return;
        }

        bms.Serial(ref mWaitTipState);

        if (mWaitTipState)
        {
            GameUIManager.instance.ShowWindow("PPP_PVPPrompt", true);
        }
        else if (GameUIManager.instance.IsPanelVisible("PPP_PVPPrompt"))
        {
            GameUIManager.instance.ShowWindow("PPP_PVPPrompt", false);
        }
    }

    public void SendPvPTimesRequest()
    {
        T3MsgHandle.MsgPvP.SendPvPTimesRequest();
    }

    /// <summary>
    /// Stores the remaining arena count and raises GEPvPTimesChange so listeners can refresh.
    /// </summary>
    public void SetPvPTimes(UInt32 times)
    {
        mPvPTimes = times;
        ClientEvent eve = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEPvPTimesChange);
    }
}
