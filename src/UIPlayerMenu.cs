/*
 * Panel that lists the actions for one selected player. OnShow reads the window's show args (role
 * id, name, team id), stores them in PlayerMenuManager and rebuilds the list with one PlayMenuItem
 * per non-null PlayMenuInfo. Awake subscribes to four client events and OnRemove unsubscribes the
 * same four, so the two lists must stay paired. Friend and blacklist events re-label blacklist
 * rows in place, and the flower event finishes the give-flower flow that PlayMenuItem starts.
 */
using System;
using System.Collections.Generic;
using FenteDex;
using UnityEngine;

class UIPlayerMenu : GameUIPanelBase
{

    /// <summary>
    /// List view under Anchor/Window; when Awake cannot find it, ShowMenu closes the window and
    /// SetBlacklistButtonText does nothing.
    /// </summary>
    ExUIListViewTest mMenuList;

    private System.Text.StringBuilder mStrBuilder = new System.Text.StringBuilder(32);

    void Awake()
    {
        GameObject anchorObj = ObjectCommon.GetChild(gameObject, "Anchor/Window");
        mMenuList = ObjectCommon.GetChildExUIListViewTest(anchorObj, "b_help/sv/ExUIGrid/ExUIDragPanelContents/list_acc");
        if (mMenuList == null)
        {
            Debug.LogError("mMenuList is null!");
        }

        ExUIButton closeBtn = ObjectCommon.GetChildExUIButton(anchorObj, "lv0/bquit");
        if (null != closeBtn)
        {
            closeBtn.OnButtonClick = new TmUiEvent(OnCloseWindow);
        }

        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GEClosePlayerMenu, OnClosePlayerMenu);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GESendUseFlower, SendUseFlower);

        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GEFriendAdd, OnFriendAdd);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GEFriendDelete, OnFriendDelete);
    }

    private void OnCloseWindow()
    {
        GameUIManager.instance.ShowWindow("FM_FunctionMenu", false);
    }

    /// <summary>
    /// Args are positional: [0] full role id, [1] player name, [2] team id. For ["33554437", name,
    /// "5"] this gives roleId 33554437, shortId 2 (roleId &gt;&gt; 24), the name, and teamId 5.
    /// </summary>
    public override void OnShow(object showParam = null)
    {
        UInt64 roleId = 0;
        UInt32 shortId = 0;
        ushort teamId = 0;
        List<string> args = GameUIManager.instance.GetShowArgs("FM_FunctionMenu") as List<string>;
        if (args != null && args.Count > 0 && UInt64.TryParse(args[0], out roleId))
        {
            // The shift leaves the upper 40 bits of the role id, and the uint cast keeps the low
            // 32 of those.
            shortId = (uint)(roleId >> 24);
        }

        // Name and team id are read only when at least three args exist; with fewer, or when
        // Convert.ToUInt16 throws (text such as "abc" or a value above 65535), teamId becomes
        // ushort.MaxValue, the case PlayMenuItem.OnTeamInvite sends as JoinProposal.
        if (args != null && args.Count > 2)
        {
            try
            {
                Singleton<PlayerMenuManager>.GetInstance().PlayerName = args[1];
                teamId = Convert.ToUInt16(args[2]);
            }
            catch (System.Exception)
            {
                teamId = ushort.MaxValue;
            }
        }
        else
        {
            teamId = ushort.MaxValue;
        }
        //设置团队ID
        if (teamId != 0)
        {
            // A team id of 0 is not stored, so the manager keeps whatever TeamId it already had.
            Singleton<PlayerMenuManager>.GetInstance().TeamId = teamId;
        }

        //设置角色id
        if (roleId != 0)
        {
            // A missing, unparsable or zero role id leaves the previous PlayerId in place.
            Singleton<PlayerMenuManager>.GetInstance().PlayerId = roleId;
        }

        //设置角色短号id
        if (shortId != 0)
        {
            Singleton<PlayerMenuManager>.GetInstance().ShortId = shortId;
        }
        else
        {
            // Without a short id from the args it is derived from the stored PlayerId the same
            // way, so ShortId matches whichever PlayerId is current.
            UInt64 playerId = Singleton<PlayerMenuManager>.GetInstance().PlayerId;
            Singleton<PlayerMenuManager>.GetInstance().ShortId = (uint)(playerId >> 24);
        }

        // Rows are built after the manager is updated because Fill and the label methods read
        // PlayerMenuManager.
        ShowMenu();
    }

    /// <summary>
    /// Re-labels already-filled Blacklist rows from the current blacklist state, with the same
    /// sprite and string choice as PlayMenuItem.SetBlacklistButtonText; rows without info or of
    /// other types are skipped, and the loop stops at the first Blacklist row that has no label.
    /// </summary>
    private void SetBlacklistButtonText()
    {
        if (mMenuList == null)
        {
            return;
        }

        for (int i = 0; i < mMenuList.GetCount(); i++)
        {
            PlayMenuItem continuousMenu = mMenuList.GetElmBySlot(i) as PlayMenuItem;
            if (continuousMenu == null || continuousMenu.GetPlayMenuInfo() == null)
            {
                continue;
            }

            if (continuousMenu.GetPlayMenuInfo() == null || continuousMenu.GetPlayMenuInfo().Type != Common.TClickMenu.Blacklist)
            {
                continue;
            }

            if (continuousMenu.mFunctionStr == null)
            {
                break;
            }

            if (Singleton<FriendManager>.GetInstance().IsInBlackList(Singleton<PlayerMenuManager>.GetInstance().PlayerId))
            {
                string iconStr = Singleton<PlayerMenuManager>.GetInstance().GetIconString(continuousMenu.GetPlayMenuInfo().Atlas, continuousMenu.GetPlayMenuInfo().Sprite2);
                continuousMenu.mFunctionStr.text = iconStr + T3StringManager.StringManagerParser.instance().GetStaticStringVal("RemoveFromBlacklist");
            }
            else
            {
                string iconStr = Singleton<PlayerMenuManager>.GetInstance().GetIconString(continuousMenu.GetPlayMenuInfo().Atlas, continuousMenu.GetPlayMenuInfo().Sprite1);
                continuousMenu.mFunctionStr.text = iconStr + T3StringManager.StringManagerParser.instance().GetStaticStringVal("AddToBlacklist");
            }

        }
    }
    /// <summary>
    /// Refreshes blacklist labels, then shows BLACKLIST_SUCCESS only when the menu player is now in
    /// the blacklist.
    /// </summary>
    private void OnFriendAdd(ClientEvent eve)
    {
        SetBlacklistButtonText();
        if (Singleton<FriendManager>.GetInstance().IsInBlackList(Singleton<PlayerMenuManager>.GetInstance().PlayerId))
        {
            RSingleton<Common.MessageCodeMgr>.GetInstance().ShowMessage("BLACKLIST_SUCCESS");
        }
    }

    /// <summary>
    /// Only re-labels the rows; no message is shown.
    /// </summary>
    private void OnFriendDelete(ClientEvent eve)
    {
        SetBlacklistButtonText();
    }

    /// <summary>
    /// Unregisters exactly the four handlers Awake added.
    /// </summary>
    public override void OnRemove()
    {
        Clear();

        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.GEClosePlayerMenu, OnClosePlayerMenu);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.GESendUseFlower, SendUseFlower);

        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.GEFriendAdd, OnFriendAdd);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.GEFriendDelete, OnFriendDelete);
    }

    /// <summary>
    /// IsGiveFriend is set true before validation, so it is true even when the event is rejected.
    /// The event must carry exactly two parameters; a null location or a count of 0 or less sends
    /// nothing. The recipient is PlayerMenuManager.ShortId, set in OnShow.
    /// </summary>
    private void SendUseFlower(ClientEvent eve)
    {
        Singleton<FlowerManager>.GetInstance().IsGiveFriend = true;
        if (eve == null || eve.GetParametersCout() != 2)
        {
            return;
        }
        INVENTORY.TInvLocation invLoc = null;
        int count = 0;
        eve.GetParameterInt32(ref count, 0);
        eve.GetParameter<INVENTORY.TInvLocation>(ref invLoc, 1);
        if (invLoc == null || count <= 0)
        {
            return;
        }
        // The slot is narrowed to ushort and the count to short for the message.
        Singleton<FlowerManager>.GetInstance().SendGiveFlowerMsg((ushort)invLoc.Slot, (short)count, Singleton<PlayerMenuManager>.GetInstance().ShortId);
    }

    public override void OnClose()
    {
    }
    

    /// <summary>
    /// A null menu list or missing list view closes the window instead. Otherwise the list is
    /// cleared and refilled in menu order, skipping null entries, so no rows from the previous
    /// player remain.
    /// </summary>
    private void ShowMenu()
    {
        List<PlayMenuInfo> mList = Singleton<PlayerMenuManager>.GetInstance().GetMenuInfo();
        if (mList == null || mMenuList == null)
        {
            OnCloseWindow();
            return;
        }
        mMenuList.Clear();
        for (int i = 0; i < mList.Count; i++)
        {
            if (mList[i] == null)
            {
                continue;
            }
            PlayMenuItem menuItem = mMenuList.AddElmToList<PlayMenuItem>();
            menuItem.Fill(mList[i]);

        }
    }

    private void Clear()
    {
       
    }

    private void HideMenu()
    {
    }

    /// <summary>
    /// Same self-check and info request as PlayMenuItem.OnLookInfo.
    /// </summary>
    private void OnLookBtnClick()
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
    /// Unlike PlayMenuItem.OnFriend, this only sends a friend request and offers no removal for an
    /// existing friend.
    /// </summary>
    private void OnFriendBtnClick()
    {
        if (!Singleton<PlayerMenuManager>.GetInstance().IsFriend)
        {
            RSingleton<Common.MessageCodeMgr>.GetInstance().ShowMessage("Add_Friend_Aplly");
            T3MsgHandle.MsgFriend.ApplyForFriend(Singleton<PlayerMenuManager>.GetInstance().PlayerId);
        }
        HideMenu();
    }

    /// <summary>
    /// Same chat-open and title-refresh steps as PlayMenuItem.OnPrivateChat.
    /// </summary>
    private void OnPrivateChatBtnClick()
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
    /// Challenges by short id, PlayerId &gt;&gt; 24.
    /// </summary>
    private void OnFightBtnClick()
    {
        Singleton<PvPManager>.GetInstance().Challenge(Singleton<PlayerMenuManager>.GetInstance().PlayerId >> 24);
        HideMenu();
    }

    private void OnCancelBtnClick()
    {
        HideMenu();
    }

    /// <summary>
    /// Rebuilds the rows from PlayerMenuManager's current menu info.
    /// </summary>
    private void OnClickPlayer(ClientEvent eve)
    {
        ShowMenu();
    }

    /// <summary>
    /// Runs on GEClosePlayerMenu and forwards to this panel's HideMenu.
    /// </summary>
    private void OnClosePlayerMenu(ClientEvent eve)
    {
        HideMenu();
    }

}
