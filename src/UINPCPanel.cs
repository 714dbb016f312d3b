/*
 * Runs the dialog shown when talking to the selected NPC. OnShow asks the server for the NPC's
 * function list, resolves the selected entity, sets the name and portrait, and picks a quest. It
 * first tries a quest passed as the window's show argument, then one found by the NPC's alias.
 * With no quest it shows the function list and welcome text; with a quest it shows the quest
 * dialogue, a state-dependent OK button and up to five reward slots. The function list is rebuilt
 * when the GENpcFuncInfoReady event arrives, through a handler registered in Awake and removed in
 * OnRemove.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using FenteDex;
using Common;
using ZentaRix;
class UINPCPanel : GameUIPanelBase
{
    private const int MAX_MENU_NUM = 8;
    /// <summary>
    /// Number of reward slots, it1 to it5 under qi/item.
    /// </summary>
    private const byte MAX_AWARDS = 5;

    private GameObject mChatObj;										// 对话面板
    private GameObject mFuncObj;										// 问询
    private ExUIRichLabel mNPCNameLabel;								// NPC名
    private ExUIRichLabel mWelcomWordsLabel;							// 欢迎词

    private ExUIRichLabel mQuestTalkLabel;								// 任务对话
    private NPCEntity mNPCEntity;
    private ExUIButton mButtonOk;                                           // 确定的按钮
    private ExUIListViewTest mFunListViewTest;                              // 功能面板
    private StringBuilderEx mStrBuilder = new StringBuilderEx(32);          // 借助字符串构建临时字符串

    private PBQuest mQuest;
    // 此次面板弹出是任务传送
    private bool mIsTp = false;
    private UIGameItemEx2[] mQuestItems = new UIGameItemEx2[MAX_AWARDS];    // 任务奖励物品
    private SimpleIcon mNpcIcon;

    public override void OnRemove()
    {
        mChatObj = null;
        mFuncObj = null;
        mNPCNameLabel = null;
        mWelcomWordsLabel = null;
        mQuestTalkLabel = null;
        mNPCEntity = null;
        mButtonOk = null;
        mStrBuilder.Length = 0;
        mStrBuilder = null;
        mQuestItems = null;
        mFunListViewTest = null;
        mQuest = null;

        if (mNpcIcon != null)
        {
            mNpcIcon.ClearIcon();
            mNpcIcon = null;
        }

        // Matches the registration in Awake so a removed panel no longer receives function-list
        // events.
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GENpcFuncInfoReady,
               OnFunctionItemReady);
    }

    void Awake()
    {
        GameObject goWindow = ObjectCommon.GetChild(this.gameObject, "Anchor/Window", false);

        // 加入按钮事件
        ExUIButton closeBtn = ObjectCommon.GetChildExUIButton(goWindow, "b1");
        if (closeBtn != null)
        {
            closeBtn.OnButtonClick += OnCloseClicked;
        }
        mButtonOk = ObjectCommon.GetChildExUIButton(goWindow, "qi/b_accept");
        if (mButtonOk != null)
        {
            mButtonOk.OnButtonClick += OnButtonOkClicked;
        }
        //加入文本
        mNPCNameLabel = ObjectCommon.GetChildRichLabel(goWindow, "r_name");


        mChatObj = ObjectCommon.GetChild(goWindow, "qi", false);
        mFuncObj = ObjectCommon.GetChild(goWindow, "ql", false);
        mWelcomWordsLabel = ObjectCommon.GetChildRichLabel(goWindow, "ql/rl1");
        mQuestTalkLabel = ObjectCommon.GetChildRichLabel(goWindow, "qi/rl1");
        mFunListViewTest = ObjectCommon.GetChildExUIListViewTest(goWindow, "ql/sv/ExUIGrid/ExUIDragPanelContents/list_quest");

        //加入道具
        for (byte i = 0; i < MAX_AWARDS; i++)
        {
            mStrBuilder.Length = 0;
            // Slot paths are one-based, e.g. i = 0 binds qi/item/it1.
            mStrBuilder.AppendFormat("qi/item/it{0}", i + 1);
            mQuestItems[i] = ObjectCommon.AddChildComponent<UIGameItemEx2>(goWindow, mStrBuilder.ToString());
            if (mQuestItems[i] != null)
            {
                mQuestItems[i].SetOnClicked(OnButtonTipClicked);
            }
        }

        // npc头像
        mNpcIcon = ObjectCommon.AddChildSimpleIcon(goWindow, "ss_icon");

        // The list is filled later, when the data requested in OnShow has arrived.
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GENpcFuncInfoReady,
                   OnFunctionItemReady);
    }

    void OnButtonTipClicked(UIGameItemEx2 current)
    {
        if (current == null)
        {
            return;
        }

        T3Sheets.ItemSheet sheet = current.GetSheet();
        if (sheet == null)
        {
            return;
        }

        FenteDex.Singleton<UIToolTipManagerEx>.GetInstance().OpenToolTip(sheet.GetTooltip(FenteDex.Singleton<UIItemBase.ItemToolTipCSS>.GetInstance().GetBagTPCSS(), true),
                    null, null, UIToolTipManagerEx.TTipPlaceType.enNB);
    }

    /// <summary>
    /// Rebuilds the function list from the manager's current list. Entries that are null or
    /// switched off are skipped, nothing is added when the manager reports zero functions, and the
    /// goodbye entry is always appended last.
    /// </summary>
    private void OnFunctionItemReady(ClientEvent eve)
    {
        List<NpcFuncItem> itemList = FenteDex.Singleton<NpcFunctionManager>.GetInstance().GetCurrentNpcFuncList();
        if (itemList == null)
        {
            return;
        }

        if (mFunListViewTest == null)
        {
            return;
        }
        mFunListViewTest.Clear();

        if (FenteDex.Singleton<NpcFunctionManager>.GetInstance().GetFunctionNumber() != 0)
        {
            for (int i = 0; i < itemList.Count; i++)
            {
                if (itemList[i] == null || itemList[i].Switch == "off")
                {
                    continue;
                }

                UINPCFuncItemEx item = mFunListViewTest.AddElmToList<UINPCFuncItemEx>();
                if (item != null)
                {
                    item.flushFuncItem(itemList[i]);
                    item.flushFuncItemIcon(itemList[i]);
                }
            }
        }
        FillBye();
    }


    public override void OnClose()
    {
        // Forgetting the quest makes the next OnShow pick it again from the show argument or the
        // NPC alias.
        mQuest = null;
    }

    public override void OnShow(object showParam = null)
    {
        // 请求NPC功能信息
        T3MsgHandle.MsgBotChat.getNpcFunctionInfo(FenteDex.Singleton<NpcFunctionManager>.GetInstance().GetCurrentNpcName());

        // The function request has already gone out at this point, even when the panel then closes
        // because no NPC is selected.
        UserEntity user = FenteDex.Singleton<EntityManager>.GetInstance().GetUserEntity();
        if (user != null)
        {
            mNPCEntity = FenteDex.Singleton<EntityManager>.GetInstance().GetEntity(user.Selection) as NPCEntity;
        }
        // 验证NPC
        if (mNPCEntity == null)
        {
            OnCloseClicked();

            if (mNpcIcon != null)
            {
                mNpcIcon.ClearIcon();
            }
            return;
        }

        // NPC名
        if (mNPCNameLabel != null)
        {
            // Simple NPCs carry their short name inside a NameMonster style tag and others inside
            // NameNPC; SearchString strips the tag.
            if (mNPCEntity.GetEntityType() == EntityType.SimpleNpc)
            {
                mNPCNameLabel.text = SearchString(mNPCEntity.GetShortName(), "<S=NameMonster>", "</S>");
            }
            else
            {
                mNPCNameLabel.text = SearchString(mNPCEntity.GetShortName(), "<S=NameNPC>", "</S>");
            }
        }

        // 先取传参中固定的任务
        object arg = GameUIManager.instance.GetShowArgs("PNP_NPC");
        // A quest id passed as the show argument takes precedence. A non-uint argument makes the
        // unboxing cast throw, which is logged and leaves mQuest as it was. The argument is
        // removed afterwards, so it applies to one showing only.
        if (arg != null)
        {
            try
            {
                uint questId = (uint)arg;
                mQuest = Singleton<QuestMgrEx>.GetInstance().GetShowQuestById(questId);
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }

            GameUIManager.instance.RemoveShowArgs("PNP_NPC");
        }

        // 主线任务
        if (mQuest == null)
        {
            // Otherwise the quest is looked up by the NPC's alias.
            mQuest = Singleton<QuestMgrEx>.GetInstance().GetShowQuest(mNPCEntity.GetNpcAlias());
        }

        // 普通的无任务NPC
        if (mQuest == null)
        {
            if (mChatObj != null)
            {
                mChatObj.SetActive(false);
            }
            if (mFuncObj != null)
            {
                mFuncObj.SetActive(true);
            }
            // For plain NPCs the list is emptied here, and OnFunctionItemReady fills it when the
            // data arrives.
            Clear();
            FillWelcome();
        }
        // 带任务的NPC
        else
        {
            mChatObj.SetActive(true);
            mFuncObj.SetActive(false);

            FillPanelWithQuest();
        }

        // npc头像
        if (mNpcIcon != null)
        {
            // The lower-cased resource name serves as both the atlas name and the sprite name.
            string name = mNPCEntity.GetResourceName().ToLower();
            mNpcIcon.SetIcon(name, name);
        }
    }

    /// <summary>
    /// Returns the text between the first str1 and the next str2 after it, so s must contain both
    /// in that order. E.g. s = "&lt;S=NameNPC&gt;Guard&lt;/S&gt;": index1 = 0, index2 = 11, index3
    /// = 16, giving Substring(11, 5) = "Guard".
    /// </summary>
    string SearchString(string s, string str1, string str2)
    {
        int index1 = s.IndexOf(str1, 0);
        int index2 = index1 + str1.Length;
        int index3 = s.IndexOf(str2, index2);
        string name = s.Substring(index2, index3 - index2);
        return name;
    }

    void OnCloseClicked()
    {
        GameUIManager.instance.ShowWindow("PNP_NPC", false, null);
    }

    void OnButtonOkClicked()
    {
        if (mQuest == null)
        {
            return;
        }

        // Only the can-accept and finished states send anything; any other state just closes the
        // panel.
        if (mQuest.quest_state == (uint)EPBQuestState.pbqsCanAccept)
        {
            FenteDex.Singleton<QuestMgrEx>.GetInstance().AcceptQuest(mQuest.quest_id);
        }
        else if (mQuest.quest_state == (uint)EPBQuestState.pbqsFinished)
        {

            FenteDex.Singleton<QuestMgrEx>.GetInstance().CommitQuest(mQuest.quest_id);
        }

        // 关闭自己的面板(如果打开的话)
        GameUIManager.instance.ShowWindow("PNP_NPC", false, null);
    }

    /// <summary>
    /// Key 0 closes the panel, keys up to 8 (negative flag keys included) go to OnClickMenu, and
    /// larger keys go to OnClickQuest.
    /// </summary>
    void OnFuncListClicked(int key)
    {
        if (key == 0)
        {
            Close();
            return;
        }
        if (key <= MAX_MENU_NUM)
        {
            OnClickMenu(key);
        }
        else
        {
            OnClickQuest(key);
        }
    }

    void Clear()
    {
        RemoveAllFuncItem();
    }

    void FillWelcome()
    {
        if (mNPCEntity == null)
        {
            return;
        }

        PBNPCInfo info = Singleton<NPCManager>.GetInstance().GetNPCInfoByAlias(mNPCEntity.GetNpcAlias());
        if (info == null)
        {
            return;
        }

        if (null != mWelcomWordsLabel)
        {
            mWelcomWordsLabel.text = Singleton<StrMgrEx>.GetInstance().GetStr(info.word_welcome);
        }
    }

    void FillBye()
    {
        if (mFunListViewTest == null)
        {
            return;
        }

        UINPCFuncItemEx item = mFunListViewTest.AddElmToList<UINPCFuncItemEx>();
        if (item == null)
        {
            return;
        }

        // A synthetic entry whose MenuAbandon description makes UINPCFuncItemEx close the NPC
        // panel on click; its icon comes from client settings.
        NpcFuncItem itemByeModel = new NpcFuncItem();
        itemByeModel.Description = "MenuAbandon";
        itemByeModel.Switch = "on";
        itemByeModel.mAltas = xyjClient.Setting.NameNPCFunAtlas;
        itemByeModel.mSprite = xyjClient.Setting.NameNPCFunSprite;
        item.flushFuncItem(itemByeModel);
        item.flushFuncItemIcon(itemByeModel);
    }

    void FillPanelWithQuest()
    {
        // 按钮文字
        if (mQuest == null)
        {
            return;
        }
        // The OK button is emphasized only when the quest is finished and ready to commit.
        if (mQuest.quest_state == (uint)EPBQuestState.pbqsFinished)
        {
            // 需要完成时,加按钮特效
            if (mButtonOk != null)
            {
                mButtonOk.EnableEmphasize();
            }
        }
        else
        {
            // 否则,没有特效
            if (mButtonOk != null)
            {
                mButtonOk.CancelEmphasize();
            }
        }

        // Finished and condition-met both show the commit dialogue but get different button
        // labels; states other than the three listed leave the label and text as they were.
        if (mQuest.quest_state == (uint)EPBQuestState.pbqsFinished)
        {
            // 任务完成,需要交任务
            if (mQuestTalkLabel != null)
            {
                mQuestTalkLabel.text = Singleton<StrMgrEx>.GetInstance().GetStr(mQuest.dlg_commit);
            }

            if (mButtonOk != null)
            {
                mButtonOk.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("quest_commit");
            }
        }
        else if (mQuest.quest_state == (uint)EPBQuestState.pbqsConditionMet)
        {
            // 任务已接
            if (mQuestTalkLabel != null)
            {
                mQuestTalkLabel.text = Singleton<StrMgrEx>.GetInstance().GetStr(mQuest.dlg_commit);
            }

            if (mButtonOk != null)
            {
                mButtonOk.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("quest_continue");
            }
        }
        else if (mQuest.quest_state == (uint)EPBQuestState.pbqsCanAccept)
        {
            // 任务没接,可以接
            if (mQuestTalkLabel != null)
            {
                mQuestTalkLabel.text = Singleton<StrMgrEx>.GetInstance().GetStr(mQuest.dlg_accept);
            }
            if (mButtonOk != null)
            {
                mButtonOk.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("quest_accept");
            }
        }

        // 奖励物品显示
        int i;
        // Fills up to five reward slots in order; a reward whose sheet is missing or not an item
        // sheet leaves its slot unchanged. E.g. 2 rewards set slots 0 and 1 and the second loop
        // clears 2 to 4; 7 rewards fill all five and break at i = 5.
        for (i = 0; i < mQuest.rewards.Count; i++)
        {
            if (i == MAX_AWARDS)
            {
                break;
            }

            T3Sheets.ItemSheet sheet = Singleton<SheetManager>.GetInstance().GetSheetByID(mQuest.rewards[i].sheet_id) as T3Sheets.ItemSheet;
            if (sheet == null)
            {
                continue;
            }

            mQuestItems[i].SetSheet(sheet, mQuest.rewards[i].quantity, true);
        }
        for (; i < MAX_AWARDS; i++)
        {
            mQuestItems[i].SetSheet(null);
        }

        // 新手指导加入任务接收指导
        UserEntity userEntity = Singleton<EntityManager>.GetInstance().GetUserEntity();
        // Only players of level 1 to 10 get the renwujieshou guide hint.
        if (userEntity != null && userEntity.GetLevelValue() > 0 && userEntity.GetLevelValue() <= 10)
        {
            Singleton<GuideManager>.GetInstance().AddGuideStr("renwujieshou");
        }
    }

    void OnFillTpDest()
    {
        Clear();
    }

    void Close()
    {
        GameUIManager.instance.ShowWindow("PNP_NPC", false, null);
    }

    /// <summary>
    /// Ids 1 to 8 send a menu click with a zero-based index, e.g. id 3 sends 2. Any other id is
    /// negated and read as a TBotChatFlags value.
    /// </summary>
    void OnClickMenu(int id)
    {
        if (id >= 1 && id <= MAX_MENU_NUM)
        {
            Close();
            T3MsgHandle.MsgBotChat.SendBotChatService((int)EBotChatServiceType.botsvcClickMenu, (byte)(id - 1));
            return;
        }

        switch (-id)
        {
            case (int)TBotChatFlags.BCF_Trade2000:
                {
                    // Same shop-opening sequence as the function list entry: set the shop type,
                    // queue the delayed show-window event, close, then request the trade.
                    UINPCShop.mWantShopType = ShopType.ShopBegin;
                    ClientEvent eve = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEShowWindow);
                    if (eve != null)
                    {
                        eve.SetID(GameEventID.GEShowWindow);
                        eve.AddParameter("PNS_NPCShop");
                        eve.SetTimeLapse(0.5f);
                    }

                    Close();

                    // 发送开启交易（打开商店）
                    T3MsgHandle.MsgTrade.SendStartBotTrade();
                    break;
                }
            case (int)TBotChatFlags.BCF_AbandonQuest:
                {
                    // When mIsTp is set, abandoning only clears the list and keeps the panel open;
                    // otherwise the panel closes and menu index 0 is sent.
                    if (mIsTp)
                    {
                        OnFillTpDest();
                    }
                    else
                    {
                        Close();
                        T3MsgHandle.MsgBotChat.SendBotChatService((int)EBotChatServiceType.botsvcClickMenu, 0);
                    }
                    break;
                }
            default:
                {
                    // Any other flag is fired by its enum name; for a value not defined in
                    // TBotChatFlags, Enum.ToString gives the number as text.
                    string eventString = ((TBotChatFlags)(-id)).ToString();
                    FenteDex.Singleton<NpcFuncManager>.GetInstance().NpcFunctionFire(eventString);
                    break;
                }
        }
    }

    void OnClickQuest(int id)
    {
    }

    void RemoveAllFuncItem()
    {
        if (mFunListViewTest == null)
        {
            return;
        }

        mFunListViewTest.Clear();
    }
}
