/*
 * Drives one button row in the player context menu. Init finds the row's rich label and button;
 * Fill then stores a PlayMenuInfo, writes an icon-plus-localized label and binds a click handler
 * chosen by the entry's Type. The handlers act on whichever player PlayerMenuManager currently
 * holds (PlayerId, PlayerName, TeamId, IsFriend), so that state must be set before a row is
 * clicked, as UIPlayerMenu.OnShow does before building rows. Most handlers close the menu window
 * through HideMenu. Giving a flower goes on through an item picker and a quantity window whose
 * event UIPlayerMenu handles.
 */
using System;
using System.Collections.Generic;
using FenteDex;
using UnityEngine;

public class PlayMenuItem : EXUIListItemTest
{


    /// <summary>
    /// Button component on the row's own root object; when Init finds none, Fill skips both handler
    /// binding and the Friend/Blacklist label overrides.
    /// </summary>
    private ExUIButton mButton;
    public ExUIRichLabel mFunctionStr;
    /// <summary>
    /// Entry last passed to Fill; the Friend and Blacklist label methods read its Atlas, Sprite1
    /// and Sprite2, so they must run only after Fill.
    /// </summary>
    private PlayMenuInfo mPlayMenuInfo = null;
    /// <summary>
    /// Must run before Fill: it looks up the child "rl" label and blanks it, and takes the
    /// ExUIButton from obj itself rather than from a child.
    /// </summary>
    public override void Init(GameObject obj)
    {
        base.Init(obj);
        mFunctionStr = ObjectCommon.GetChildRichLabel(obj, "rl");

        if (mFunctionStr != null)
        {
            mFunctionStr.text = string.Empty;
        }

        mButton = obj.GetComponent<ExUIButton>();
    }

   public PlayMenuInfo GetPlayMenuInfo()
    {
        return mPlayMenuInfo;
    }

    /// <summary>
    /// A null entry returns early and leaves the previous entry, text and handler in place. The
    /// generic label is written first; for Friend and Blacklist entries it is then overwritten with
    /// a state-dependent one, which happens only when mButton is present.
    /// </summary>
    public void Fill(PlayMenuInfo playMenuInfo)
    {
        if (playMenuInfo == null)
        {
            return;
        }
        mPlayMenuInfo = playMenuInfo;

        if (mFunctionStr != null)
        {
            string funStr = T3StringManager.StringManagerParser.instance().GetStaticStringVal(playMenuInfo.FunctionStr);
            string iconStr = Singleton<PlayerMenuManager>.GetInstance().GetIconString(mPlayMenuInfo.Atlas, mPlayMenuInfo.Sprite1);
            mFunctionStr.text = iconStr + funStr;
        }

        if(mButton != null)
        {
            SetEvent(playMenuInfo.Type);
            if (playMenuInfo.Type == Common.TClickMenu.Blacklist)
            {
                SetBlacklistButtonText();
            }

            if (playMenuInfo.Type == Common.TClickMenu.Friend)
            {
               SetFriendButtonText();
            }
        }
            
    }

    /// <summary>
    /// 设置单个按钮事件
    /// </summary>
    /// <param name="type"></param>
    public void SetEvent(Common.TClickMenu type)
    {
        // Types with no case leave OnButtonClick as it was, so such a row keeps whatever handler
        // it had before.
        switch (type)
        {
            case Common.TClickMenu.PrivateChat:
                mButton.OnButtonClick = new TmUiEvent(OnPrivateChat);
                break;
            case Common.TClickMenu.Friend: mButton.OnButtonClick = new TmUiEvent(OnFriend); break;
            case Common.TClickMenu.LookInfo: mButton.OnButtonClick = new TmUiEvent(OnLookInfo); break;
            case Common.TClickMenu.Challenge: mButton.OnButtonClick = new TmUiEvent(OnChallenge); break;
            case Common.TClickMenu.GiveFlower: mButton.OnButtonClick = new TmUiEvent(OnGiveFlower); break;
            case Common.TClickMenu.VisitFriend: mButton.OnButtonClick = new TmUiEvent(OnVisitFriend); break;
            case Common.TClickMenu.TeamInvite: mButton.OnButtonClick = new TmUiEvent(OnTeamInvite); break;
            case Common.TClickMenu.Blacklist: mButton.OnButtonClick = new TmUiEvent(OnBlacklist); break;
            case Common.TClickMenu.ClearChatInfo: mButton.OnButtonClick = new TmUiEvent(OnClearChatInfo); break;
            default: break;
        }
    }

    /// <summary>
    /// Clears stored private chat for the current menu player without closing the menu.
    /// </summary>
    private void OnClearChatInfo()
    {
        UInt64 playerId = Singleton<PlayerMenuManager>.GetInstance().PlayerId;
        PrivateChatInfoStore.ClearChatInfo(playerId);
    }
    
    /// <summary>
    /// Only adding asks for confirmation: when the player is not yet blacklisted the confirm window
    /// gets OnAddToBlacklist as its callback; when already blacklisted the same request is sent at
    /// once. The label is not changed here; UIPlayerMenu re-labels blacklist rows when GEFriendAdd
    /// or GEFriendDelete arrives.
    /// </summary>
    private void OnBlacklist()
    {
        UInt64 playerId = Singleton<PlayerMenuManager>.GetInstance().PlayerId;
        if (!Singleton<FriendManager>.GetInstance().IsInBlackList(playerId))
        {
			Singleton<AffrimManager>.GetInstance().ShowAffrimWindow(T3StringManager.StringManagerParser.instance().GetStaticStringVal("ConfirmAddToBlacklist"), OnAddToBlacklist);
        }
        else
        {
            OnAddToBlacklist();
        }
    }

    /// <summary>
    /// A non-friend gets Sprite1 with "add_friend", a friend gets Sprite2 with "del_friend".
    /// IsFriend is read when the row is filled, so the label shows the state at that moment.
    /// </summary>
    private void SetFriendButtonText()
    {
        if (mFunctionStr == null)
        {
            return;
        }

        if (!Singleton<PlayerMenuManager>.GetInstance().IsFriend)
        {
            string iconStr = Singleton<PlayerMenuManager>.GetInstance().GetIconString(mPlayMenuInfo.Atlas, mPlayMenuInfo.Sprite1);
            mFunctionStr.text = iconStr + T3StringManager.StringManagerParser.instance().GetStaticStringVal("add_friend");
        }
        else
        {
            string iconStr = Singleton<PlayerMenuManager>.GetInstance().GetIconString(mPlayMenuInfo.Atlas, mPlayMenuInfo.Sprite2);
            mFunctionStr.text = iconStr + T3StringManager.StringManagerParser.instance().GetStaticStringVal("del_friend");
        }
    }

    /// <summary>
    /// Same pattern keyed on blacklist membership: a listed player gets Sprite2 with
    /// "RemoveFromBlacklist", otherwise Sprite1 with "AddToBlacklist".
    /// UIPlayerMenu.SetBlacklistButtonText repeats this choice for rows already filled.
    /// </summary>
    private void SetBlacklistButtonText()
    {
        if (mFunctionStr == null)
        {
            return;
        }

        if (Singleton<FriendManager>.GetInstance().IsInBlackList(Singleton<PlayerMenuManager>.GetInstance().PlayerId))
        {
            string iconStr = Singleton<PlayerMenuManager>.GetInstance().GetIconString(mPlayMenuInfo.Atlas, mPlayMenuInfo.Sprite2);
            mFunctionStr.text = iconStr + T3StringManager.StringManagerParser.instance().GetStaticStringVal("RemoveFromBlacklist");
        }
        else
        {
            string iconStr = Singleton<PlayerMenuManager>.GetInstance().GetIconString(mPlayMenuInfo.Atlas, mPlayMenuInfo.Sprite1);
            mFunctionStr.text = iconStr + T3StringManager.StringManagerParser.instance().GetStaticStringVal("AddToBlacklist");
        }
    }

    private void OnAddToBlacklist()
    {
        UInt64 playerId = Singleton<PlayerMenuManager>.GetInstance().PlayerId;
        T3MsgHandle.MsgFriend.SendAddOrRemoveBlacklist(playerId);
    }

    /// <summary>
    /// ushort.MaxValue is what UIPlayerMenu.OnShow stores when the show args give no readable team
    /// id; in that case JoinProposal is sent, otherwise ApplyTeam. Neither branch closes the menu.
    /// </summary>
    private void OnTeamInvite()
    {
        UInt64 playId = Singleton<PlayerMenuManager>.GetInstance().PlayerId;
        ushort teamId = Singleton<PlayerMenuManager>.GetInstance().TeamId;
        if (teamId == ushort.MaxValue)
        {
            Singleton<TeamManager>.GetInstance().JoinProposal(playId);
        }
        else
        {
            Singleton<TeamManager>.GetInstance().ApplyTeam(playId);
        }
    }

    private void OnVisitFriend()
    {
    }

    /// <summary>
    /// Challenge receives the short id, the full PlayerId shifted right by 24 bits: a PlayerId of
    /// 33554437 (2 × 2^24 + 5) gives 2.
    /// </summary>
    private void OnChallenge()
    {
        Singleton<PvPManager>.GetInstance().Challenge(Singleton<PlayerMenuManager>.GetInstance().PlayerId >> 24);
        HideMenu();
    }

    /// <summary>
    /// HideMenu runs right after either branch, so when removing a friend the menu closes while the
    /// confirm window is still up; AffrimDelFriend is that window's callback and sends the
    /// deletion.
    /// </summary>
    private void OnFriend()
    {
        if (!Singleton<PlayerMenuManager>.GetInstance().IsFriend)
        {
            RSingleton<Common.MessageCodeMgr>.GetInstance().ShowMessage("Add_Friend_Aplly");
            T3MsgHandle.MsgFriend.ApplyForFriend(Singleton<PlayerMenuManager>.GetInstance().PlayerId);
        }
        else
        {
			Singleton<AffrimManager>.GetInstance().ShowAffrimWindow(T3StringManager.StringManagerParser.instance().GetStaticStringVal("affirm_del_friend"), AffrimDelFriend);
        }
        HideMenu();
    }

    private void AffrimDelFriend()
    {
        T3MsgHandle.MsgFriend.DeleteFriend(Singleton<PlayerMenuManager>.GetInstance().PlayerId);
    }

    /// <summary>
    /// Opens the chat panel for the menu player, then queues GEFreshChatTitle with the player name
    /// as its one parameter; when AddEvent returns null no title refresh is queued, but the menu
    /// still closes.
    /// </summary>
    private void OnPrivateChat()
    {
        Singleton<FriendChatManager>.GetInstance().ShowFriendChatPanel(Common.FriendChatOpenType.PrivateBtnClick, Singleton<PlayerMenuManager>.GetInstance().PlayerId, Singleton<PlayerMenuManager>.GetInstance().PlayerName);

        ClientEvent eve = RealSingleton<ClientEventManager>.GetInstance().AddEvent(Common.GameEventID.GEFreshChatTitle);
        if (eve != null)
        {
            eve.SetID(Common.GameEventID.GEFreshChatTitle);
            eve.AddParameter(Singleton<PlayerMenuManager>.GetInstance().PlayerName);
        }
        HideMenu();
    }

    /// <summary>
    /// Compares GetShortId with CharSummary.RoleID; on a match it shows a message and returns
    /// without closing the menu. Otherwise it requests that player's character info and closes the
    /// menu.
    /// </summary>
    private void OnLookInfo()
    {
        if (Singleton<PlayerMenuManager>.GetInstance().GetShortId() == Singleton<PlayerMenuManager>.GetInstance().CharSummary.RoleID)
        {
            RSingleton<Common.MessageCodeMgr>.GetInstance().ShowMessage("CHARACER_OTHER_WATCHSELF"); 
            return;
        }
        T3MsgHandle.MsgEntity.SendCharInfoGet(Singleton<PlayerMenuManager>.GetInstance().PlayerId);
        HideMenu();
    }

    /// <summary>
    /// Gathers flower items from the bag. With none, the menu closes and a confirm window offers
    /// OnFlowerBuy. Otherwise the item picker opens with Flower as its callback, and the menu stays
    /// open until Flower runs.
    /// </summary>
    private void OnGiveFlower()
    {
        PlayerInvManager.CItemFilterParam filterParam = Singleton<PlayerInvManager>.GetInstance().GetFormulaFilterParam(TItemSelectType.Flower);
        List<INVENTORY.TInvLocation> otherBagItems = Singleton<PlayerInvManager>.GetInstance().GetSortedList(filterParam, TItemAssemble.enBag, null);
        if (otherBagItems == null || otherBagItems.Count <= 0)
        {
            HideMenu();
            Singleton<AffrimManager>.GetInstance().ShowAffrimWindow(T3StringManager.StringManagerParser.instance().GetStaticStringVal("FlowerNotEnough"), OnFlowerBuy);
            return;
        }
        Singleton<ItemSelectManager>.GetInstance().ShowItemSelect(ItemSelectManager.TSelectUIType.enCommon, otherBagItems, Flower, 1, true);
    }
    /// <summary>
    /// Resolves the picked location to a slot; a null location or missing slot returns without
    /// closing the menu. IsGiveFriend is set false here and set true again by
    /// UIPlayerMenu.SendUseFlower.
    /// </summary>
    private void Flower(INVENTORY.TInvLocation firstSelectd)
    {
        if (firstSelectd == null)
        {
            return;
        }
        GameItemSlot slot = Singleton<PlayerInvManager>.GetInstance().GetItem(firstSelectd);
        if (slot == null)
        {
            return;
        }
        HideMenu();
        Singleton<FlowerManager>.GetInstance().IsGiveFriend = false;
        //操作打开数量输入框

        ConsignNBInputPanel.ItemNBInputParam param = new ConsignNBInputPanel.ItemNBInputParam();
        // The quantity window is capped at the slot's quantity and carries GESendUseFlower;
        // UIPlayerMenu.SendUseFlower handles that event and expects the count at parameter 0 and
        // the location at parameter 1.
        param.mEventId = Common.GameEventID.GESendUseFlower;
        param.mMaxCount = slot.GetQuantity();
        param.mInvLoc = firstSelectd;
        GameUIManager.instance.ShowWindow("PIN_InputNum", true, param);
    }

    /// <summary>
    /// Opens the mall window and sets its shop type to ShopBegin.
    /// </summary>
    private void OnFlowerBuy()
    {
        GameUIManager.instance.ShowWindow("PMl_Mall", true);
        Singleton<SuperTradeManager>.GetInstance().SetShopType(Common.TShopType.ShopBegin);
    }

    /// <summary>
    /// Closes the whole menu window, not only this row.
    /// </summary>
    private void HideMenu()
    {
        GameUIManager.instance.ShowWindow("FM_FunctionMenu", false);
    }

    /// <summary>
    /// Drops the cached widgets before the base release; a later Fill would then skip both text and
    /// handler binding, since both are null.
    /// </summary>
    public override void Release()
    {
        mButton = null;
        mFunctionStr = null;

        base.Release();        
    }

    #region 扩展接口
    public override void Select() { }
    #endregion
}
