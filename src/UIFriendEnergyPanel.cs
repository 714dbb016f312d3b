/*
 * Shows energy exchange actions for one friend. OnShow reads the friend's id and two counts from
 * the show arguments stored under PPL_PowerList, then enables or disables the give and get
 * buttons. Button clicks pass the friend id to the MsgFriend handlers. Two client events
 * registered in Awake keep the panel current: one re-evaluates the buttons from new counts, the
 * other refreshes the count labels from the user's VIP level. OnRemove unregisters both handlers,
 * and OnClose drops the stored show arguments.
 */
using UnityEngine;
using System.Collections.Generic;
using Common;
using FenteDex;

public class UIFriendEnergyPanel : GameUIPanelBase
{
    //---------------------------------------------------------------------
    private UILabel mLabel;
    /// <summary>
    /// Friend id taken from the first show argument, 0 when it is missing or cannot be parsed;
    /// every click handler sends it.
    /// </summary>
    private ulong mFullId;
    /// <summary>
    /// Count of energy already given to this friend; any value above 0 disables giving.
    /// </summary>
    private int mGiveEnergyToFriendTimes;
    /// <summary>
    /// Count of energy this friend has given; any value above 0 enables collecting.
    /// </summary>
    private int mFriendGiveEnergyTimes;
    private ExUIButton mGiveEnergyBtn;
    private ExUIButton mGetEnergyBtn;
    private ExUIRichLabel mGetEnergyLabel;
    private ExUIRichLabel mGiveEnergyLabel;
  
    private void Awake()
    {
        ExUIButton responser = ObjectCommon.GetChildExUIButton(gameObject, "Anchor/Window/bquit");
        if (responser != null)
        {
            responser.OnButtonClick = OnCloseClick;
        }
        mLabel = ObjectCommon.GetChildUILabel(gameObject, "Anchor/Window/l1");
        if (mLabel != null)
        {
            mLabel.text = string.Empty;
        }
        mGetEnergyBtn = ObjectCommon.GetChildExUIButton(gameObject, "Anchor/Window/b/b1");
        if (null != mGetEnergyBtn)
        {
            mGetEnergyBtn.OnButtonClick = OnGetEnergyClick;
        }
        mGiveEnergyBtn = ObjectCommon.GetChildExUIButton(gameObject, "Anchor/Window/b/b2");
        if (null != mGiveEnergyBtn)
        {
            mGiveEnergyBtn.OnButtonClick = OnGiveEnergyClick;
        }
        responser = ObjectCommon.GetChildExUIButton(gameObject, "Anchor/Window/b/b3");
        if (null != responser)
        {
            responser.OnButtonClick = OnDeleteFriendClick;
        }

        mGetEnergyLabel = ObjectCommon.GetChildRichLabel(gameObject, "Anchor/Window/rl1");
        mGiveEnergyLabel = ObjectCommon.GetChildRichLabel(gameObject, "Anchor/Window/rl2");

        // Both handlers are registered here and removed in OnRemove, so they stay active for the
        // life of the panel.
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.CEFriendPanelStateChanged, OnFlushGetEnergyState);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEFriendEnergyChange, OnFriendEnergyChange);
    }
    //---------------------------------------------------------------------
    
    //---------------------------------------------------------------------
    // Interface
    public override void OnShow(object showParam = null)
    {
        // Labels are refreshed before the arguments are read because SetData depends only on the
        // user entity.
        SetData();
        List<string> showArgs = GameUIManager.instance.GetShowArgs("PPL_PowerList") as List<string>;
        // At least three strings are required; otherwise all three values reset to 0, which
        // disables the get button.
        if (null != showArgs && showArgs.Count >= 3)
        {
            // Each argument falls back to 0 on its own: for ["123", "x", "2"] the id is 123, the
            // given count 0 and the received count 2.
            if (ulong.TryParse(showArgs[0], out mFullId))
            {
            }
            else
            {
                mFullId = 0;
            }

            if (!int.TryParse(showArgs[1], out mGiveEnergyToFriendTimes))
            {
                mGiveEnergyToFriendTimes = 0;
            }

            if (!int.TryParse(showArgs[2], out mFriendGiveEnergyTimes))
            {
                mFriendGiveEnergyTimes = 0;
            }
        }
        else
        {
            mFullId = 0;
            mGiveEnergyToFriendTimes = 0;
            mFriendGiveEnergyTimes = 0;
        }

        // Giving needs the id to be both a friend and online. For example, a given count of 0 with
        // the friend online enables giving, while a given count of 1 disables it whatever the
        // online state.
        bool isOnLine = FenteDex.Singleton<FenteDex.FriendManager>.GetInstance().IsFriend(mFullId) &&
            FenteDex.Singleton<FenteDex.FriendManager>.GetInstance().IsOnLine(mFullId);

        if (mGiveEnergyToFriendTimes > 0 || !isOnLine)
        {
            if (null != mGiveEnergyBtn)
            {
                mGiveEnergyBtn.disable = true;
            }
        }
        else
        {
            if (null != mGiveEnergyBtn)
            {
                mGiveEnergyBtn.disable = false;
            }
        }

        if (mFriendGiveEnergyTimes > 0)
        {
            if (null != mGetEnergyBtn)
            {
                mGetEnergyBtn.disable = false;
            }
        }
        else
        {
            if (null != mGetEnergyBtn)
            {
                mGetEnergyBtn.disable = true;
            }
        }
    }

    private void OnFlushGetEnergyState(ClientEvent eve)
    {
        // Needs at least two parameters, index 0 the new given count and index 1 the new received
        // count; with fewer, the buttons stay unchanged.
        if (eve == null || eve.GetParametersCout() < 2)
        {
            return;
        }

        int giveEnergyNum = 0;
        int getEnergyNum = 0;
        eve.GetParameterInt32(ref giveEnergyNum, 0);
        eve.GetParameterInt32(ref getEnergyNum, 1);

        // Same rule as OnShow, but it uses the counts from the event and leaves the stored count
        // fields unchanged.
        bool isOnLine = FenteDex.Singleton<FenteDex.FriendManager>.GetInstance().IsFriend(mFullId) &&
            FenteDex.Singleton<FenteDex.FriendManager>.GetInstance().IsOnLine(mFullId);

        if (giveEnergyNum > 0 || !isOnLine)
        {
            if (null != mGiveEnergyBtn)
            {
                mGiveEnergyBtn.disable = true;
            }
        }
        else
        {
            if (null != mGiveEnergyBtn)
            {
                mGiveEnergyBtn.disable = false;
            }
        }

        if (getEnergyNum > 0)
        {
            if (null != mGetEnergyBtn)
            {
                mGetEnergyBtn.disable = false;
            }
        }
        else
        {
            if (null != mGetEnergyBtn)
            {
                mGetEnergyBtn.disable = true;
            }
        }
    }

    private void OnFriendEnergyChange(ClientEvent eve)
    {
        SetData();
    }
    public override void OnClose()
    {
        // Drops the arguments, so a later open without new ones falls back to zeros.
        GameUIManager.instance.RemoveShowArgs("PPL_PowerList");
    }
    //---------------------------------------------------------------------

    //---------------------------------------------------------------------
    public override void OnRemove()
    {
        mLabel = null;
        mFullId = 0;
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.CEFriendPanelStateChanged, OnFlushGetEnergyState);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEFriendEnergyChange, OnFriendEnergyChange);
    }
    //---------------------------------------------------------------------
    private void OnCloseClick()
    {
        // Closing this panel shows the PPL_PowerList window.
        GameUIManager.instance.ShowWindow("PPL_PowerList");
    }
    //---------------------------------------------------------------------
    private void OnGetEnergyClick()
    {
        T3MsgHandle.MsgFriend.GetEnergyFromFriend( mFullId);
    }
    //---------------------------------------------------------------------
    private void OnGiveEnergyClick()
    {
        T3MsgHandle.MsgFriend.GiveEnergyToFriend( mFullId);
    }
    //---------------------------------------------------------------------
    private void OnDeleteFriendClick()
    {
        T3MsgHandle.MsgFriend.DeleteFriend( mFullId);
        GameUIManager.instance.ShowWindow("PPL_PowerList");
    }

    //---------------------------------------------------------------------
    private void SetData()
    {
        // Does nothing until a user entity exists.
        FenteDex.UserEntity userEntity = Singleton<EntityManager>.GetInstance().GetUserEntity();
        if (userEntity != null)
        {
            int vipLvl = userEntity.GetVipLevelValue();
            string vipColorStr = Singleton<VipManager>.GetInstance().GetVipText(vipLvl);
            uint getMaxNum = Singleton<VipManager>.GetInstance().GetGetEnergyByLvl(0);
            uint giveMaxNum = Singleton<VipManager>.GetInstance().GetGiveEnergyByLvl(0);
            if (null != mGetEnergyLabel)
            {
                // Shows used/limit followed by a description, both for the user's VIP level: 2
                // collects out of 5 reads "2/5" plus the text from GetEnergyDesc.
                mGetEnergyLabel.text = string.Format("{0}/{1}{2}", userEntity.GetFriendGetEnergyTimes(), Singleton<VipManager>.GetInstance().GetGetEnergyByLvl(vipLvl), Singleton<VipManager>.GetInstance().GetEnergyDesc(vipLvl));
            }

            if (null != mGiveEnergyLabel)
            {
                // Same layout for giving, built from GetGiveEnergy2FriendNum and the VIP give
                // limit.
                mGiveEnergyLabel.text = string.Format("{0}/{1}{2}", userEntity.GetGiveEnergy2FriendNum(), Singleton<VipManager>.GetInstance().GetGiveEnergyByLvl(vipLvl), Singleton<VipManager>.GetInstance().GiveEnergyDesc(vipLvl));
            }
        }
    }
}
