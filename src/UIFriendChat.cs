/*
 * Runs the private chat window for one friend at a time, the one named by
 * FriendChatManager.curFriendFullId. On show it replays that friend's saved history and any
 * messages FriendChatManager has queued, a few per frame. While open it stays subscribed to events
 * that append new incoming messages to the window, and emoticons and phrases to the input. Every
 * bubble goes through AddMessage and RefreshChat, which filter words, place the bubble by hand
 * below the previous one and save the whole displayed list to PrivateChatInfoStore. Closing the
 * window reports the friend and clears the manager's current entry.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Common;
using FenteDex;

class UIFriendChat : GameUIPanelBase
{
    /// <summary>
    /// Record of one displayed bubble. A list of these is what PrivateChatInfoStore saves and
    /// reloads, and richlabel lets RefushString rewrite a bubble that is already shown.
    /// </summary>
    public class UIChatInfo
    {
        public MessageType msgType;
        public string name;
        public string content;
        public ExUIRichLabel richlabel;

        public UIChatInfo(MessageType type, string name, string content, ExUIRichLabel label)
        {
            this.msgType = type;
            this.name = name;
            this.content = content;
            this.richlabel = label;
        }
    }

    private GameObject mSelfPrefab;
    private GameObject mFriendPrefab;
    private GameObject mParentObj;
    private ExUIDraggablePanel mDragPanel;
    private List<GameObject> mChatObjList;
    private UIInput mInputLabel;
    /// <summary>
    /// Vertical offset for the next bubble; it starts at 0 and only decreases, so bubbles stack
    /// downwards.
    /// </summary>
    private float mChatPosition;
    private ExUIRichLabel mChatWithOthersLabel;
    private GameObject mInputObj;
    
    private GameObject mVoiceSend;
    private GameObject mTypeVoice;
    private GameObject mTypeText;

    /// <summary>
    /// History loaded for the current friend in CoroutineShow.
    /// </summary>
    private List<UIChatInfo> chatInfoList = null;
    /// <summary>
    /// Every bubble shown since the last ClearChatObj, in order; the whole list is saved after each
    /// new bubble.
    /// </summary>
    private List<UIChatInfo> mUIChatInfoList;
    /// <summary>
    /// The grid component is disabled because RefreshChat positions bubbles itself, and the two
    /// bubble templates are hidden and cloned for each message. The voice button and the text-mode
    /// icon start hidden, so the window opens in text mode. The five event handlers registered at
    /// the end are removed again in OnRemove.
    /// </summary>
    private void Awake()
    {
        mChatObjList = new List<GameObject>();
        mUIChatInfoList = new List<UIChatInfo>();
        GameObject window = ObjectCommon.GetChild(this.gameObject, "Anchor/Window", false);
        GameObject dragObj = ObjectCommon.GetChild(window, "sv1", false);

        GameObject prefab = ObjectCommon.GetChild(dragObj, "ExUIGrid/duihua", false);
        if (prefab != null)
            prefab.SetActive(false);

        if(dragObj != null)
            mDragPanel = dragObj.GetComponent<ExUIDraggablePanel>();

        ExUIGrid grid = ObjectCommon.GetChildComponent<ExUIGrid>(dragObj, "ExUIGrid");
        if (grid != null)
            grid.enabled = false;
        mParentObj = ObjectCommon.GetChild(dragObj, "ExUIGrid", false);
        mSelfPrefab = ObjectCommon.GetChild(dragObj, "ExUIGrid/duihua/ziji", false);
        if (mSelfPrefab != null)
            mSelfPrefab.SetActive(false);
        mFriendPrefab = ObjectCommon.GetChild(dragObj, "ExUIGrid/duihua/duifang", false);
        if (mFriendPrefab != null)
            mFriendPrefab.SetActive(false);
		
		mInputObj = ObjectCommon.GetChild(window, "Input", false);
        mInputLabel = ObjectCommon.GetChildComponent<UIInput>(window, "Input/ss1");
        if (mInputLabel != null)
        {
            mInputLabel.text = string.Empty;
        }
        ExUIButton sendbtn = ObjectCommon.GetChildExUIButton(window, "lv0/b_send");
        if (sendbtn != null)
        {
            sendbtn.OnButtonClick = OnSendClick;
        }

        sendbtn = ObjectCommon.GetChildExUIButton(window, "bquit");
        if (sendbtn != null)
        {
            sendbtn.OnButtonClick = OnCloseClick;
        }

        GameObject qingchuObj = ObjectCommon.GetChild(window, "lv0/qingchu", false);
        if (qingchuObj != null)
        {
            UIEventListener listener = UIEventListener.Get(qingchuObj);
            listener.onClick = OnQingchuClick;

        }

        GameObject expressionObj = ObjectCommon.GetChild(window, "lv0/xiaolian", false);
        if (expressionObj != null)
        {
            UIEventListener listener = UIEventListener.Get(expressionObj);
            listener.onClick =OnExpressionBtnClick;
        }

        mChatWithOthersLabel = ObjectCommon.GetChildRichLabel(window, "l1");


        mVoiceSend = ObjectCommon.GetChild(window, "b_send", false);
        if (mVoiceSend != null)
        {
            UIEventListener listener = UIEventListener.Get(mVoiceSend);
            listener.onPress  = OnVoicePress;
            mVoiceSend.SetActive(false);
        }

        ExUIButton button = ObjectCommon.GetChildExUIButton(window, "b_type");
        if (button != null)
        {
            button.OnButtonClick = OnChatTypeChanged;
        }
        mTypeVoice = ObjectCommon.GetChild(window, "b_type/ss1", false);
        mTypeText = ObjectCommon.GetChild(window, "b_type/ss2", false);
        if (mTypeText != null)
        {
            mTypeText.SetActive(false);
        }
        ClientEventManager.GetInstance().AddProcessFunction(GameEventID.GEGetFaceIcon, OnFaceChanged);
        ClientEventManager.GetInstance().AddProcessFunction(GameEventID.GEAddFriendChat, OnAddFriendChat);
        ClientEventManager.GetInstance().AddProcessFunction(GameEventID.GEUIEXPRESSION, OnInsertExpression);
        ClientEventManager.GetInstance().AddProcessFunction(GameEventID.GEUIPHRASECHANGE, OnInsertPhrase);
        ClientEventManager.GetInstance().AddProcessFunction(GameEventID.GEFreshChatTitle, OnFreshChatTitle);
    }

    /// <summary>
    /// Wipes the shown bubbles and the history list that CoroutineShow loaded.
    /// </summary>
    void OnQingchuClick(GameObject go)
    {
        ClearChatObj();
        if(chatInfoList != null)
        {
            chatInfoList.Clear();
        }
    }


    /// <summary>
    /// Switching needs the user's VIP level to reach Setting.VoiceFunVipLevel. The current mode is
    /// read from the voice button: if it is active, the window goes back to text and shows the
    /// input and the voice icon; otherwise it does the reverse.
    /// </summary>
    public void OnChatTypeChanged()
    {
        if (mVoiceSend == null || mTypeVoice == null || mTypeText == null || mInputObj == null)
        {
            return;
        }


        UserEntity user = EntityManager.GetInstance().GetUserEntity();
        if (user == null)
        {
            return;
        }
        int iVipLv = user.GetVipLevelValue();
        if (iVipLv < xyjClient.Setting.VoiceFunVipLevel)
        {
            MessageCodeMgr.GetInstance().ShowMessage("VIP_LEVEL_LOW");
            return;
        }

        bool isVoice=mVoiceSend.activeSelf;
        mVoiceSend.SetActive(!isVoice);
        mInputObj.SetActive(isVoice);
        mTypeVoice.SetActive(isVoice);
        mTypeText.SetActive(!isVoice);
    }
    /// <summary>
    /// Press-and-hold recording: pressing registers SendChatMessage as VoiceManager's message
    /// delegate and starts a private-channel recording addressed to the current friend; releasing
    /// stops it.
    /// </summary>
    public void OnVoicePress(GameObject go, bool isPressed)
    {
        if (isPressed)
        {
            VoiceManager.instance.SetMessageDlg(SendChatMessage);
            VoiceManager.instance.StartRecord(TChatChannel.privateChat, FriendChatManager.GetInstance().curFriendFullId);
        }
        else
        {
            VoiceManager.instance.StopRecord();
        }
    }

    /// <summary>
    /// Finds the first shown bubble whose content holds child at an index greater than 0, and
    /// replaces both its stored content and its label text with refString; later matches are left
    /// as they are.
    /// </summary>
    void RefushString(string child,string refString)
    {
        if (string.IsNullOrEmpty(child))
            return;
        int iCount = mUIChatInfoList.Count;

        for (int i = 0; i < iCount; ++i)
        {
            UIChatInfo chat = mUIChatInfoList[i];
            if (chat == null)
                continue;
            if (chat.content.IndexOf(child) > 0)
            {
                chat.content = refString;  
                chat.richlabel.text = refString;
                return;
            }
        }
    }

    /// <summary>
    /// Registered with VoiceManager in OnShow for the start and end of playback; each swaps the
    /// matching bubble's text for the state string.
    /// </summary>
    void PlayRecordEvent(string recordId, string time)
    {
        string changeStr = VoiceManager.instance.GetPlayStateString(true, recordId, time);
        RefushString(recordId, changeStr);
    }
    
    void PlayRecordEventEnd(string recordId, string time)
    {
        string changeStr = VoiceManager.instance.GetPlayStateString(false, recordId, time);
        RefushString(recordId, changeStr);
    }
    /// <summary>
    /// Yields a frame after messages 0, 4, 8 and so on, so a long history is built over several
    /// frames; 10 saved messages yield three times.
    /// </summary>
    IEnumerator CoroutineShow()
    {
        FriendChatManager manager = FriendChatManager.GetInstance();

        chatInfoList = PrivateChatInfoStore.LoadChatInfo(manager.curFriendFullId);
        if (chatInfoList != null && chatInfoList.Count > 0)
        {
            UIChatInfo chatInfo = null;
            int maxCount = chatInfoList.Count;
            for (int i = 0; i < maxCount; i++)					
            {
                chatInfo = chatInfoList[i];
                AddMessage(chatInfo.msgType, chatInfo.name, chatInfo.content);
                if (i % 4 == 0)
                {
                    yield return 0;
                }
            }
        }
		
        // Queued messages are added only when the window was opened from the friend button, and
        // only if their time and content counts match. Because AddMessage saves each bubble, these
        // messages join the saved history.
        if (manager.openType == FriendChatOpenType.FriendBtnClick)
        {
            FriendChatInfo curFriendChatInfo = manager.GetNextChatInfo();
            if (curFriendChatInfo != null)
            {
                int maxCount = curFriendChatInfo.contentList.Count;
                if (maxCount == curFriendChatInfo.timeList.Count)
                {
                    for (int i = 0; i < maxCount; i++)
                    {
                        string nameAndTime =curFriendChatInfo.name + curFriendChatInfo.timeList[i];
                        AddMessage(MessageType.Friend,nameAndTime, curFriendChatInfo.contentList[i]);
                        
						if (i % 4 == 0)
                        {
                            yield return 0;
                        }
                    }
                }
            }
        }
        
        if (mDragPanel != null)
        {
            mDragPanel.MoveToBottom();
        }
    }

    /// <summary>
    /// From a private chat button, the title uses the manager's friendName. From the friend button
    /// it uses the front queued entry's name, and an empty queue raises GEShowWindow with this
    /// window's name instead. CoroutineShow then builds the bubbles.
    /// </summary>
    public override void OnShow(object showParam = null)
    {
        ClearChatObj();

        VoiceManager.instance.SetRecordEvent(PlayRecordEvent, PlayRecordEventEnd);
        FriendChatManager manager = FriendChatManager.GetInstance();

        if(manager.openType == FriendChatOpenType.PrivateBtnClick)
        {
            if(mChatWithOthersLabel != null)
            {
                mChatWithOthersLabel.text = string.Format(T3StringManager.StringManagerParser.instance().GetStaticStringVal("chat_with_someone"), manager.friendName);
            }
        }
        else if (manager.openType == FriendChatOpenType.FriendBtnClick)
        {
            FriendChatInfo curFriendChatInfo = manager.GetNextChatInfo();
            if (curFriendChatInfo == null)
            {
                ClientEvent clientEvent = ClientEventManager.GetInstance().AddEvent(GameEventID.GEShowWindow);
                if (clientEvent != null)
                {
                    clientEvent.SetID(GameEventID.GEShowWindow);
                    clientEvent.AddParameter("PFC_Chat");
                }
            }
            else
            {
                if (mChatWithOthersLabel != null)
                {
                    mChatWithOthersLabel.text = string.Format(T3StringManager.StringManagerParser.instance().GetStaticStringVal("chat_with_someone"), curFriendChatInfo.name);
                }
            }
        }

        OnFreshChatTitle(null);
                
        StartCoroutine(CoroutineShow());
    }

    /// <summary>
    /// Coroutines are stopped first, so an unfinished replay adds no bubbles after the clear. The
    /// friend id must be read before ChatClear resets it to 0; RequestAddLastChat gets that id with
    /// its low 24 bits shifted out.
    /// </summary>
    public override void OnClose()
    {
        StopAllCoroutines();
        VoiceManager.instance.SetRecordEvent(null, null);

        ulong id = FriendChatManager.GetInstance().curFriendFullId;
        ulong addlv = id >> 24;
        T3MsgHandle.MsgFriend.RequestAddLastChat(addlv);

        FriendChatManager.GetInstance().ChatClear();
        ClearChatObj();
    }

    /// <summary>
    /// Unregisters the same five handlers that Awake registered, then drops the lists.
    /// </summary>
    public override void OnRemove()
    {
        ClientEventManager.GetInstance().RemoveProcessFunction(GameEventID.GEGetFaceIcon, OnFaceChanged);
        ClientEventManager.GetInstance().RemoveProcessFunction(GameEventID.GEAddFriendChat, OnAddFriendChat);
        ClientEventManager.GetInstance().RemoveProcessFunction(GameEventID.GEUIEXPRESSION, OnInsertExpression);
        ClientEventManager.GetInstance().RemoveProcessFunction(GameEventID.GEUIPHRASECHANGE, OnInsertPhrase);
        ClientEventManager.GetInstance().RemoveProcessFunction(GameEventID.GEFreshChatTitle, OnFreshChatTitle);
        mChatObjList.Clear();
        mChatObjList = null;
        mUIChatInfoList.Clear();
        mUIChatInfoList = null;
        mChatWithOthersLabel = null;
    }

    /// <summary>
    /// Resetting mChatPosition to 0 makes the next bubble start at the top again.
    /// </summary>
    private void ClearChatObj()
    {
        this.mChatPosition = 0f;
        for (int i = 0, maxCount = mChatObjList.Count; i < maxCount; i++)
        {
            GameObject go = mChatObjList[i];
            if (go != null)
            {
                go.SetActive(false);
                Object.Destroy(go);
            }
        }
        mChatObjList.Clear();
        mUIChatInfoList.Clear();
    }

    /// <summary>
    /// Only Self and Friend get a bubble. Invalid words come from ChatManager as one string split
    /// on CRLF, with empty entries dropped, and each word is replaced wherever it occurs in
    /// content. Once there are more than ChatMaxInfoCount bubble objects, the oldest object is
    /// destroyed.
    /// </summary>
    private void AddMessage(MessageType msgType, string name, string content)
    {
        GameObject chatObj = null;
        if (msgType == MessageType.Self)
        {
            chatObj = NGUITools.AddChild(mParentObj, mSelfPrefab);
        }
        else if (msgType == MessageType.Friend)
        {
            chatObj = NGUITools.AddChild(mParentObj, mFriendPrefab);
        }
        if (chatObj != null)
        {
            string[] words = ChatManager.GetInstance().mInvalidWords.Trim().Split(new string[] { "\r\n"}, System.StringSplitOptions.RemoveEmptyEntries);
            for (uint i = 0; i < words.Length; i++)
            {
                if (content.Contains(words[i]))
                {
                    content = content.Replace(words[i], ChatManager.GetInstance().replaceStr);
                }
            }
            RefreshChat(chatObj, name, content, msgType);
            mChatObjList.Add(chatObj);

            if (mChatObjList.Count > xyjClient.Setting.Chat.ChatMaxInfoCount)
            {
                GameObject go = mChatObjList[0];
                if (go != null)
                {
                    Object.Destroy(go);
                    mChatObjList.Remove(go);
                }
            }
        }

    }

    private void RefreshChat(GameObject go, string name, string content, MessageType msgType)
    {
        Vector3 localSize = Vector3.zero;
        float height = 0f;
        go.SetActive(true);
        ExUIRichLabel contentLabel = ObjectCommon.GetChildRichLabel(go, "rl1");
        ExUIRichLabel nameLabel = ObjectCommon.GetChildRichLabel(go, "l1");
        UISlicedSprite background = ObjectCommon.GetChildUISlicedSprite(go, "s1");
        if (contentLabel != null)
        {
            contentLabel.text = content;
        }
        if (nameLabel != null)
        {
            nameLabel.text = name;
        }
        if (background != null && contentLabel != null)
        {
            ExUIRichLineList lineList = contentLabel.GetRichLineList();
            localSize = background.localSize;
            localSize.y = height = lineList.GetHeight(0, lineList.GetLineCount() - 1) + background.border.y + background.border.w;
            localSize.x = contentLabel.GetShowWidth() + background.border.x + background.border.z;
            background.SetDimensions((int)localSize.x, (int)localSize.y);
        }

        localSize = go.transform.localPosition;
        localSize.y = this.mChatPosition;
        go.transform.localPosition = localSize;

        this.mChatPosition -= (height + 24 + 35);

		UIChatInfo chatInfo = new UIChatInfo(msgType, name, content, contentLabel);
        this.mUIChatInfoList.Add(chatInfo);
        // The whole displayed list is saved after each bubble, so the stored history matches what
        // has been on screen since the last clear.
        PrivateChatInfoStore.SaveChatInfo(FriendChatManager.GetInstance().curFriendFullId,mUIChatInfoList);
    }
    
    /// <summary>
    /// The offline check applies only to friends; a non-friend id skips it and the message is sent.
    /// </summary>
    private void OnSendClick()
    {
        ulong curFriendFullId = FriendChatManager.GetInstance().curFriendFullId;
        if (FriendManager.GetInstance().IsFriend(curFriendFullId) && !FriendManager.GetInstance().IsOnLine(curFriendFullId))
        {
            MessageCodeMgr.GetInstance().ShowMessage("FRIEND_OFFLINE");
            return;
        }
        if (mInputLabel != null && !string.IsNullOrEmpty(mInputLabel.text))
        {
            string text = mInputLabel.text;
            SendChatMessage(text, text);
            mInputLabel.text = string.Empty;
        }
    }

    /// <summary>
    /// sendText is passed by ref to SendPrivateChat. The local bubble uses privateText after
    /// PhraseExpressions, labelled with the user's own name plus the current time. Typed text
    /// passes the same string as both arguments.
    /// </summary>
    private void SendChatMessage(string privateText, string sendText)
    {
        T3MsgHandle.MsgChat.SendPrivateChat(FriendChatManager.GetInstance().curFriendFullId, ref sendText);
        
        CharSummary summary = GameClient.GetInstance().GetSelectChar();
        if (summary != null)
        {
            string name = summary.Name + FriendChatManager.GetInstance().GetCurrentTime();
            ExpressionManager.GetInstance().PhraseExpressions(ref privateText);
            bool needMove = false;
            AddMessage(MessageType.Self, name, privateText);
        
            needMove = true;
			if (needMove && mDragPanel != null)
            {
                mDragPanel.MoveToBottom();
            }
        }
    }

    private void OnCloseClick()
    {
        if (GameUIManager.instance.IsPanelVisible("PFC_Chat"))
        {
            GameUIManager.instance.ShowWindow("PFC_Chat", false);
        }
    }

    private void OnExpressionBtnClick(GameObject go)
    {
        GameUIManager.instance.ShowWindow("PEx_Expression", true);
    }

    /// <summary>
    /// This handler, OnFaceChanged and OnInsertPhrase append to the input only while the panel is
    /// active.
    /// </summary>
    private void OnInsertExpression(ClientEvent eve)
    {
        if (!this.gameObject.activeSelf || eve == null)
            return;
        if (mInputLabel != null)
        {
            string text = string.Empty;
            eve.GetParameterString(ref text, 0);
            mInputLabel.text = mInputLabel.text + text;
        }
    }

    /// <summary>
    /// Receives the phrase that an ExpressionItem sends when it is clicked.
    /// </summary>
    private void OnFaceChanged(ClientEvent eve)
    {
        if (!this.gameObject.activeSelf || eve == null) return;
        if (mInputLabel != null)
        {
            string text = string.Empty;
            eve.GetParameterString(ref text, 0);
            mInputLabel.text += text;
        }
    }

    private void OnInsertPhrase(ClientEvent eve)
    {
        if (!this.gameObject.activeSelf || eve == null)
            return;
        if (mInputLabel == null)
            return;
        string text = string.Empty;
        eve.GetParameterString(ref text, 0);
        // The event carries a key, which GetPhraseBykey turns into the text to insert.
        text = ExpressionManager.GetInstance().GetPhraseBykey(text);
        mInputLabel.text = mInputLabel.text + text;
    }

    /// <summary>
    /// Only the entry's newest message is added, because AddInfo raises this event once per
    /// message. The view auto-scrolls only if the panel was at its origin position before the
    /// bubble was added.
    /// </summary>
    private void OnAddFriendChat(ClientEvent eve)
    {
        if (eve == null || !this.gameObject.activeSelf)
            return;
        FriendChatInfo friendInfo = eve.GetParameter<FriendChatInfo>(0);
        if (friendInfo != null && friendInfo.contentList != null)
        {
            int count = friendInfo.contentList.Count;
            if (count > 0 && count == friendInfo.timeList.Count)
            {
                bool needMove = false;
                if (mDragPanel != null && mDragPanel.IsOriginePos())
                {
                    needMove = true;
                }
                AddMessage(MessageType.Friend, friendInfo.name + friendInfo.timeList[count - 1], friendInfo.contentList[count - 1]);
                if (mDragPanel != null && needMove)
                {
                    mDragPanel.MoveToBottom();
                }
            }
        }
    }

    private void OnFreshChatTitle(ClientEvent eve)
    {
    }
    /// <summary>
    /// Unknow has no bubble template, so AddMessage shows nothing for it.
    /// </summary>
    public enum MessageType
    {
        Unknow,
        Self,
        Friend
    }
}
