/*
 * Shows the tracked quest in a side panel as a clickable button whose text embeds navigation data,
 * plus a badge counting quests ready to commit. Awake resolves child objects, wires clicks and
 * registers event handlers that OnRemove unregisters. Those handlers refresh the badge through
 * ShowRedIconByType and rebuild the button text through InitUIEx. The tracked quest lives in the
 * static mPbQuest, so instances share it, and whenever it is null InitUIEx falls back to
 * QuestMgrEx.GetTrackQuest. MoveWindow slides the window between two positions taken from its
 * TweenPosition, and the window is hidden while a dungeon is playing.
 */
using UnityEngine;
using Common;
using ZentaRix;
using FenteDex;
using Type = System.Type;

public class UIZhuxianTracking : GameUIPanelBase
{
    GameObject mEffect;
    GameObject mWinObj;
    ExUIButton mButton;
    GameObject mQuest = null;
    UILabel mRedIconLabel = null;
    UISprite mRedIconSprite = null;

    TweenPosition mWinTweenPosition = null;
    /// <summary>
    /// Captured once in Awake: the tween's original from becomes the shown (left) position and its
    /// original to the hidden (right) position; MoveWindow swaps them for each direction.
    /// </summary>
    Vector3 mLeftPosition;
    Vector3 mRightPosition;

    public static int mTrackingQustId;

    public UIZhuxianTracking()
    {
    }

    /// <summary>
    /// Reused for every button text; each branch of InitUIEx resets Length to 0 before appending.
    /// </summary>
    StringBuilderEx mStrBuilder = new StringBuilderEx(32);

    /// <summary>
    /// Static, so the tracked quest is shared across instances; null means fall back to
    /// QuestMgrEx's tracked quest.
    /// </summary>
    public static PBQuest mPbQuest = null;

    void Awake()
    {
        mWinObj = ObjectCommon.GetChild(gameObject, "Anchor/Window");
        mButton = ObjectCommon.GetChildComponent<ExUIButton>(mWinObj, "b1");
        if (null != mButton)
        {
            mButton.OnButtonClick += OnTrackClicked;
        }
        mEffect = ObjectCommon.GetChild(mWinObj, "ef");
        if (mEffect != null)
        {
            mEffect.SetActive(false);
        }
        mQuest = ObjectCommon.GetChild(mWinObj, "t_quest");
        if (null != mQuest)
        {
            UIEventListener l = UIEventListener.Get(mQuest);
            if (l != null)
            {
                l.onClick = OnQuestTabClicked;
            }
        }
        mRedIconLabel = ObjectCommon.GetChildUILabel(mQuest, "l2");
        if (mRedIconLabel != null)
        {
            mRedIconLabel.text = string.Empty;
        }
        mRedIconSprite = ObjectCommon.GetChildUISprite(mQuest, "s1");
        if (mRedIconSprite != null)
        {
            mRedIconSprite.gameObject.SetActive(false);
        }

        if (mWinObj != null)
        {
            mWinTweenPosition = mWinObj.GetComponent<TweenPosition>();
            if (mWinTweenPosition != null)
            {
                // The tween calls the method named in callWhenFinished on eventReceiver, so
                // OnShowAnimaFinish and OnHideAnimaFinish are found on this panel's GameObject and
                // must keep those names.
                if (mWinTweenPosition.eventReceiver == null)
                {
                    mWinTweenPosition.eventReceiver = gameObject;
                }
                // The tween starts disabled with the window snapped to from, so nothing moves
                // until MoveWindow enables it.
                mWinTweenPosition.enabled = false;
                mWinObj.transform.localPosition = mWinTweenPosition.from;
                mLeftPosition = mWinTweenPosition.from;
                mRightPosition = mWinTweenPosition.to;
            }
        }

        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEUIDungeonRunChanged, OnDungeonRunChanged);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEFlushQuestState, FlushTrace);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEChangeTrack, OnChangeTrack);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GETrackCommit, OnTrackCommit);
        // GEQuestCommitNB and GEDailyChanged share OnCanCommitNBChanged, so OnRemove removes that
        // handler once for each event.
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEQuestCommitNB, OnCanCommitNBChanged);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEDailyChanged, OnCanCommitNBChanged);
    }

    void OnQuestTabClicked(GameObject go)
    {
        GameUIManager.instance.ShowWindow("PTa_Task");
    }
    void OnCanCommitNBChanged(ClientEvent eve)
    {
        ShowRedIconByType();
    }

    public override void OnShow(object showParam = null)
    {
        // Badge first, then text, then dungeon visibility; OnDungeonRunChanged ignores its event
        // argument, so null is passed.
        ShowRedIconByType();
        InitUIEx();
        OnDungeonRunChanged(null);
    }

    /// <summary>
    /// Cuts a title down to the part after the string-table value for zhuxianTracking, up to and
    /// including the next space. The start is FirstIndex + 1, so exactly one character is skipped:
    /// with the marker at index 2 and a space at 5, the result is Substring(3, 3), characters 3 to
    /// 5 including the space. Without the marker the title is returned unchanged; without a later
    /// space, everything after the skipped character is kept.
    /// </summary>
    string GetSubString(string SrcStr)
    {
        if (string.IsNullOrEmpty(SrcStr))
        {
            return string.Empty;
        }
        int FirstIndex = SrcStr.IndexOf(T3StringManager.StringManagerParser.instance().GetStaticStringVal("zhuxianTracking"));
        if (FirstIndex == -1)
        {
            return SrcStr;
        }
        int SecondIndex = SrcStr.IndexOf(" ", FirstIndex);
        if (SecondIndex == -1)
        {
            return SrcStr.Substring(FirstIndex + 1, SrcStr.Length - FirstIndex - 1);
        }
        else
        {
            string OutStr = SrcStr.Substring(FirstIndex + 1, SecondIndex - FirstIndex);
            return OutStr;
        }
    }

    public void MoveWindow(bool isShow)
    {
        // Does nothing while a dungeon plays. Showing reactivates the window and tweens right to
        // left, ending in OnShowAnimaFinish; hiding tweens left to right, ending in
        // OnHideAnimaFinish.
        if (Singleton<DungeonManager>.GetInstance().DungeonPlaying())
        {
            return;
        }
        if (isShow)
        {
            if (mWinTweenPosition != null)
            {
                mWinTweenPosition.gameObject.SetActive(true);
            }
            mWinTweenPosition.callWhenFinished = "OnShowAnimaFinish";
            mWinTweenPosition.from = mRightPosition;
            mWinTweenPosition.to = mLeftPosition;
            mWinTweenPosition.enabled = true;
        }
        else
        {
            mWinTweenPosition.callWhenFinished = "OnHideAnimaFinish";
            mWinTweenPosition.from = mLeftPosition;
            mWinTweenPosition.to = mRightPosition;
            mWinTweenPosition.enabled = true;
        }
    }

    /// <summary>
    /// Runs at the end of the hide tween and deactivates the window, button and quest tab;
    /// MoveWindow(true) reactivates the window before the show tween starts.
    /// </summary>
    void OnHideAnimaFinish()
    {
        if (mWinTweenPosition != null)
        {
            mWinTweenPosition.gameObject.SetActive(false);
        }
        if (mButton != null)
        {
            mButton.gameObject.SetActive(false);
        }
        if (mQuest != null)
        {
            mQuest.SetActive(false);
        }
    }
    /// <summary>
    /// Runs at the end of the show tween, so the button and quest tab come back only after the
    /// slide completes.
    /// </summary>
    void OnShowAnimaFinish()
    {
        if (mButton != null)
        {
            mButton.gameObject.SetActive(true);
        }
        if (mQuest != null)
        {
            mQuest.SetActive(true);
        }
    }

    public override void OnRemove()
    {
        mEffect = null;
        mWinObj = null;
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEFlushQuestState, FlushTrace);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEUIDungeonRunChanged, OnDungeonRunChanged);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEChangeTrack, OnChangeTrack);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GETrackCommit, OnTrackCommit);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEQuestCommitNB, OnCanCommitNBChanged);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEDailyChanged, OnCanCommitNBChanged);
    }

    void OnTrackCommit(ClientEvent eve)
    {
        ShowRedIconByType();
        uint qid = 0;
        eve.GetParameterUInt32(ref qid,0);
        // Refetches the tracked quest when none is held or when the committed id matches the
        // tracked one; the button text is not rebuilt here, only on a later InitUIEx.
        if (mPbQuest == null || mPbQuest.quest_id == qid) 
        {
            mPbQuest = Singleton<QuestMgrEx>.GetInstance().GetTrackQuest();
        }
    }

    void FlushTrace(ClientEvent eve)
    {
        ShowRedIconByType();
        // A quest already held is kept; mPbQuest is filled only when null, and then the text is
        // rebuilt.
        if (mPbQuest == null)
        {
            mPbQuest = Singleton<QuestMgrEx>.GetInstance().GetTrackQuest();
        }

        InitUIEx();
    }

    void OnDungeonRunChanged(ClientEvent eve)
    {
        bool isRun = Singleton<DungeonManager>.GetInstance().DungeonPlaying();

        mWinObj.SetActive(!isRun);
    }

    public override void OnClose()
    {
    }
    void OnChangeTrack(ClientEvent eve)
    {
        PBQuest localPb = null;
        // If reading the PBQuest parameter throws, the message is logged and localPb stays null.
        try
        {
            eve.GetParameter<PBQuest>(ref localPb,0);
        }
        catch (System.Exception ex)
        {
            DebugLog.LogException(ex.Message);
        }
        // A quest in state 2 that CheckNeedShow rejects is dropped. In that case, or when localPb
        // is null, mPbQuest ends up null and InitUIEx falls back to GetTrackQuest.
        if (localPb != null && localPb.quest_state == 2 && !Singleton<QuestMgrEx>.GetInstance().CheckNeedShow(localPb.quest_id))
        {
            mPbQuest = null;
        }
        else
        {
            mPbQuest = localPb;
        }

        InitUIEx();
    }

    void InitUIEx()
    {
        if (mPbQuest == null)
            mPbQuest = Singleton<QuestMgrEx>.GetInstance().GetTrackQuest();

        // With no tracked quest at all, the button text is emptied.
        if (mPbQuest == null)
        {
            if (mButton != null)
            {
                mButton.text = string.Empty;
            }
            return;
        }

        string str = Singleton<StrMgrEx>.GetInstance().GetStr(mPbQuest.quest_title);
        if (mButton == null)
        {
            return;
        }
        // State 1 uses the accepting NPC. The text is the shortened title, a newline and an E tag
        // carrying the NPC's map id and x, y position, the quest id, the literal 2, the NPC alias
        // and the quest_goto_accept label. Without NPC info only the label is shown, with no tag.
        if (mPbQuest.quest_state == 1)
        {
            mStrBuilder.Length = 0;
            PBNPCInfo npcInfo = Singleton<NPCManager>.GetInstance().GetNPCInfoByAlias(mPbQuest.npc_accept);
            if (npcInfo != null)
            {
                mStrBuilder.AppendFormat("{0}\n<E=28,{1},{2},{3},{4},{5},{6}>{7}</E>",
                    GetSubString(str),npcInfo.map_id ,npcInfo.pos_x ,npcInfo.pos_y, mPbQuest.quest_id,
                    2, mPbQuest.npc_accept,
                    T3StringManager.StringManagerParser.instance().GetStaticStringVal("quest_goto_accept"));
            }
            else
            {
                mStrBuilder.AppendFormat(T3StringManager.StringManagerParser.instance().GetStaticStringVal("quest_goto_accept"));
            }
            mButton.text = mStrBuilder.ToString();
        }
        else if (mPbQuest.quest_state == 3)
        {
            // State 3 builds the same tag from the committing NPC but labels it with the NPC's
            // name; the quest_goto_commit label is the fallback when the NPC isn't found.
            mStrBuilder.Length = 0;
            PBNPCInfo npcInfo = Singleton<NPCManager>.GetInstance().GetNPCInfoByAlias(mPbQuest.npc_commit);
            if (npcInfo != null)
            {
                mStrBuilder.AppendFormat("{0}\n<E=28,{1},{2},{3},{4},{5},{6}>{7}</E>",
                    GetSubString(str), npcInfo.map_id, npcInfo.pos_x, npcInfo.pos_y, mPbQuest.quest_id,
                    2, mPbQuest.npc_commit,
                    Singleton<StrMgrEx>.GetInstance().GetStr(npcInfo.npc_name));
            }
            else
            {
                mStrBuilder.AppendFormat(T3StringManager.StringManagerParser.instance().GetStaticStringVal("quest_goto_commit"));
            }
            mButton.text = mStrBuilder.ToString();
        }
        else
        {
            // Any other state shows the title over the goal's dyn_str text in TextYellow, with no
            // E tag.
            string goalstr = Singleton<StrMgrEx>.GetInstance().GetStr(mPbQuest.goal.dyn_str);
            mStrBuilder.Length = 0;
            mStrBuilder.AppendFormat("{0}\n<S=TextYellow>{1}</S>", GetSubString(str), goalstr);
            if (mButton != null)
            {
                mButton.text = mStrBuilder.ToString();
            }
        }
    }

    void OnTrackClicked()
    {
        if (mButton != null)
        {
            // The button text built by InitUIEx is the only carrier of the navigation data; a
            // click hands it to ClientCommon.parseETag.
            ClientCommon.parseETag(mButton.text);
        }
    }

    void ShowRedIconByType()
    {
        // Sums commit-ready counts across JUQING, JUNTUAN, ZHIXIAN and ZHENGZHUAN; the daily count
        // is added only while the QuestDaily window is open. For example, 1 JUQING plus 2 ZHIXIAN
        // gives 3, so both sprite and label show with "3". At 0 both are hidden, though the label
        // text still becomes "0".
        int CanCommitNB = 0;
        CanCommitNB += Singleton<QuestMgrEx>.GetInstance().GetOtherQuestCanCommitNB(enQuestType.MISSION_TYPE_JUQING);
        if (Singleton<UIController>.GetInstance().IsWindowOpened(Window.QuestDaily))
        {
            CanCommitNB += Singleton<QuestMgrEx>.GetInstance().GetCanCommitDaily();
        }
        CanCommitNB += Singleton<QuestMgrEx>.GetInstance().GetCanCommitNormalQuestNB(enQuestType.MISSION_TYPE_JUNTUAN);
        CanCommitNB += Singleton<QuestMgrEx>.GetInstance().GetCanCommitNormalQuestNB(enQuestType.MISSION_TYPE_ZHIXIAN);
        CanCommitNB += Singleton<QuestMgrEx>.GetInstance().GetCanCommitNormalQuestNB(enQuestType.MISSION_TYPE_ZHENGZHUAN);


        if (mRedIconSprite != null)
        {
            mRedIconSprite.gameObject.SetActive(CanCommitNB > 0);
        }
        if (mRedIconLabel != null)
        {
            mRedIconLabel.gameObject.SetActive(CanCommitNB > 0);
            mRedIconLabel.text = CanCommitNB.ToString();
        }
    }
}
