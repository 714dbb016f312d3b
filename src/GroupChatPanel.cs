/*
 * Shows the chat history of one channel as a scrolling list of cloned message bubbles, and sends
 * typed or recorded messages to that channel. Awake finds the widgets under "Anchor/Window", hides
 * the two bubble templates and registers the event handlers. OnShow reads the current UI channel
 * from ChatManager and starts CoroutineShow, which rebuilds the bubbles from stored history. Live
 * messages arrive through OnChatContentChanged, and both paths go through AddMessage and
 * RefreshChat, which stack bubbles downward using mChatPosition and record each one in
 * mUIChatInfoList. Voice playback events rewrite a bubble's text through RefushString, and
 * OnRemove unregisters what Awake added.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Common;
using FenteDex;

//聊天面板
class GroupChatPanel : GameUIPanelBase
{
    /// <summary>
    /// Selects which bubble template AddMessage clones; Unknow produces no bubble, because
    /// AddMessage creates objects only for Self and Other.
    /// </summary>
    public enum MessageType
    {
        Unknow,
        Self,       //自己的信息
        Other,      //其他人信息

    }

    /// <summary>
    /// Prefix that OnSendClick matches after lowercasing only the typed part; the trailing space is
    /// part of the match, so "cmdx" is sent as normal chat.
    /// </summary>
    private const string CMD = "cmd ";
    /// <summary>
    /// Y position for the next bubble. It starts at 0, only decreases as RefreshChat stacks
    /// bubbles, and ClearChat sets it back to 0.
    /// </summary>
    float mChatPosition = 0.0f;//对话的Y坐标值
    GameObject mSelfPrefab = null;//本人对话框
    GameObject mFriendPrefab = null;//好友对话框

    GameObject mParentObj = null;            //对话框的父节点
    ExUIDraggablePanel mDragPanel = null;    //拖拽面板
    /// <summary>
    /// Bubbles in creation order. Index 0 is the oldest and is the one AddMessage destroys once the
    /// count exceeds the configured maximum.
    /// </summary>
    List<GameObject> mChatObjList = null;    //对话物体的列表
    UIInput mInputLabel = null;              //输入框
    UILabel mChannelNameLabel = null;            //频道的名字(支持多国语言)
    ExUIRichLabel mChatNameLabel = null;     //接收者的名字
    /// <summary>
    /// Holds clientChannelCount until OnShow copies the channel from ChatManager; history lookup,
    /// recording and sending all use this value.
    /// </summary>
    TChatChannel mChatChannel = TChatChannel.clientChannelCount;
    GameObject mInputObj = null;				//输入节点
    GameObject mVoiceSend = null;				//发送语音物体
    GameObject mTypeVoice = null;				//显示为语音发送按钮
    GameObject mTypeText = null;				//显示为文字发送按钮

    /// <summary>
    /// Text record for one displayed bubble, kept so RefushString can find a bubble by its content
    /// and rewrite the label it points to.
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

    /// <summary>
    /// Kept in step with mChatObjList: RefreshChat appends one entry per bubble, AddMessage removes
    /// index 0 together with the oldest object, and ClearChat empties both lists.
    /// </summary>
    List<UIChatInfo> mUIChatInfoList;

    void Awake()
    {
        GameObject window = ObjectCommon.GetChild(gameObject, "Anchor/Window");
        if (window == null)
        {
            ClientCommon.Log("Error!!!!! Window is missing !");
            return;
        }

        mChatObjList = new List<GameObject>();
        mUIChatInfoList = new List<UIChatInfo>();

        mDragPanel = ObjectCommon.GetChildComponent<ExUIDraggablePanel>(window, "sv1");
        if (mDragPanel != null)
        {
            // The ResetPosition calls in CoroutineShow and OnChatContentChanged scroll to this
            // relative position.
            mDragPanel.relativePositionOnReset = new Vector2(0, 1);
        }

        ExUIGrid grid = ObjectCommon.GetChildComponent<ExUIGrid>(window, "sv1/ExUIGrid");
        // With the grid disabled, bubble placement comes only from the Y positions that
        // RefreshChat sets by hand.
        if (grid != null)
            grid.enabled = false;
        mParentObj = ObjectCommon.GetChild(window, "sv1/ExUIGrid");    //面板中所有对话的父窗口

        // The "duihua" container is hidden along with the templates. Clones are parented to
        // mParentObj instead, and RefreshChat activates each clone.
        GameObject duihua = ObjectCommon.GetChild(mParentObj, "duihua");
        if (duihua != null)
            duihua.SetActive(false);

        mSelfPrefab = ObjectCommon.GetChild(duihua, "ziji");//自己的对话框
        if (mSelfPrefab != null)
        {
            mSelfPrefab.SetActive(false);
        }

        mFriendPrefab = ObjectCommon.GetChild(duihua, "duifang");//对方的对话框
        if (mFriendPrefab != null)
        {
            mFriendPrefab.SetActive(false);
        }

        mChannelNameLabel = ObjectCommon.GetChildUILabel(window, "l1");

        mInputObj = ObjectCommon.GetChild(window, "Input");
        mInputLabel = ObjectCommon.GetChildComponent<UIInput>(window, "Input/ss1");
        if (mInputLabel != null)
            mInputLabel.text = string.Empty;
        
        mChatNameLabel = ObjectCommon.GetChildRichLabel(window, "lv0/l1");
        if (mChatNameLabel != null)
            mChatNameLabel.text = string.Empty;

        ExUIButton sendButton = ObjectCommon.GetChildExUIButton(window, "lv0/b_send");
        if (sendButton != null)
            sendButton.OnButtonClick = OnSendClick;

        sendButton = ObjectCommon.GetChildExUIButton(window, "bquit");
        if (sendButton != null)
            sendButton.OnButtonClick = OnCloseClick;

        // The voice button starts hidden because the panel opens in text mode; OnChatTypeChanged
        // swaps it with the input node.
        mVoiceSend = ObjectCommon.GetChild(window, "b_send");
        if (mVoiceSend != null)
        {
            UIEventListener voiceListener = UIEventListener.Get(mVoiceSend);
            voiceListener.onPress = OnVoicePress;
            mVoiceSend.SetActive(false);
        }

        sendButton = ObjectCommon.GetChildExUIButton(window, "b_type");
        if (sendButton != null)
            sendButton.OnButtonClick = OnChatTypeChanged;

        mTypeVoice = ObjectCommon.GetChild(window, "b_type/ss1");
        // ss1 and ss2 are the two faces of the type toggle. ss2 starts hidden to match the
        // text-input layout shown at start.
        mTypeText = ObjectCommon.GetChild(window, "b_type/ss2");
        if (mTypeText != null)
            mTypeText.SetActive(false);

        GameObject faceBtnObj = ObjectCommon.GetChild(window, "lv0/xiaolian");
        if (faceBtnObj != null)
        {
            UIEventListener listener = UIEventListener.Get(faceBtnObj);
            listener.onClick = OnExpressionBtnClick;
        }

        // These three subscriptions and the mUIClear hook are undone in OnRemove, and each must
        // stay paired there so no handler keeps firing for a removed panel.
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GENewChatChanged, OnChatContentChanged);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEUIEXPRESSION, OnInsertExpression);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEUIPHRASECHANGE, OnInsertPhrase); 
        Singleton<ChatManager>.GetInstance().mUIClear += Clear; 
    }
    /// <summary>
    /// Toggles between voice and text input. When the user's VIP level is below the configured
    /// voice level, it shows VIP_LEVEL_LOW and leaves the layout unchanged.
    /// </summary>
    public void OnChatTypeChanged()
    {
        if(mVoiceSend == null || mTypeVoice == null || mTypeText == null || mInputObj == null)
		{
            return;
		}
        UserEntity user = Singleton<EntityManager>.GetInstance().GetUserEntity();
        if (user == null)
        {
            return;
        }
        int nVipLevel = user.GetVipLevelValue();

        if(nVipLevel < xyjClient.Setting.VoiceFunVipLevel)
        {
            RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("VIP_LEVEL_LOW");
            return;
        }

        // The voice button's current state decides the flip. If voice is showing, the input node
        // and the ss1 icon come back and the voice button and ss2 hide; otherwise the reverse
        // happens.
        bool isShowVoice = mVoiceSend.activeSelf;
        mVoiceSend.SetActive(!isShowVoice);
        mInputObj.SetActive(isShowVoice);
        mTypeVoice.SetActive(isShowVoice);
        mTypeText.SetActive(!isShowVoice);
    }

    /// <summary>
    /// On press it registers SendChatMessage with VoiceManager and starts recording on the current
    /// channel; on release it stops recording.
    /// </summary>
    public void OnVoicePress(GameObject go, bool isPressed)
    {
        if (isPressed == true)
        {
            VoiceManager.instance.SetMessageDlg(SendChatMessage);
            VoiceManager.instance.StartRecord(mChatChannel, 0);
        }
        else
        {
            VoiceManager.instance.StopRecord();
        }
    }
    /// <summary>
    /// Replaces the stored content and label text of the first record whose content contains child
    /// at a position above 0, then stops. A null or empty key changes nothing.
    /// </summary>
    void RefushString(string child, string refString)
    {
        if (string.IsNullOrEmpty(child))
        {
            return;
        }
        for (int i = 0; i < mUIChatInfoList.Count; ++i)
        {
            UIChatInfo uiChatInfo = mUIChatInfoList[i];

            if (uiChatInfo == null)
            {
                continue;
            }

            if (uiChatInfo.content.IndexOf(child) > 0)
            {
                uiChatInfo.content = refString;
                uiChatInfo.richlabel.text = refString;

                break;
            }
        }
    }
    /// <summary>
    /// Registered with VoiceManager in OnShow and cleared in OnClose. It replaces the text of the
    /// bubble containing recordId with the "playing" state string.
    /// </summary>
    void PlayRecordEvent(string recordId,string time)
    {
        string statString = VoiceManager.instance.GetPlayStateString(true, recordId, time);
        RefushString(recordId, statString);
    }
    /// <summary>
    /// Counterpart for the end of playback; it asks VoiceManager for the non-playing state string
    /// for the same bubble.
    /// </summary>
    void PlayRecordEventEnd(string recordId, string time)
    {
        string statString = VoiceManager.instance.GetPlayStateString(false, recordId, time);
        RefushString(recordId, statString);
    }

    /// <summary>
    /// Rebuilds bubbles from the stored history of mChatChannel, choosing the Self template when
    /// the entry's sender id is the local user.
    /// </summary>
    IEnumerator CoroutineShow()
    {
        List<ChatManager.ChatInfo> chatInfoList = Singleton<ChatManager>.GetInstance().GetChatInfoList(mChatChannel);
        if(chatInfoList != null)
        {
            ChatManager.ChatInfo chatInfo = null;
            int i = 0;
            int maxCount = chatInfoList.Count;
            for(; i < maxCount; i++)
            {
                chatInfo = chatInfoList[i];
                if(chatInfo == null)
                {
                    continue;
                }
                if (Singleton<FriendManager>.GetInstance().IsMySelf(chatInfo.fullId) == true)
                {
                    AddMessage(MessageType.Self, chatInfo.name, chatInfo.content);
                }
                else
                {
                    AddMessage(MessageType.Other, chatInfo.name, chatInfo.content);
                }
                // Yields after indices 0, 4, 8 and so on. With 10 entries, one bubble is built in
                // the first frame, then four per frame, and the last two are built in the final
                // frame.
                if(i % 4 == 0)
                {
                    yield return 0;
                }
            }
        }

        // The scroll is reset once, after all history has been added.
        if (mDragPanel)
        {
            mDragPanel.ResetPosition();
        }
    }

    /// <summary>
    /// Clears old bubbles first, then hooks playback events, picks the channel, sets the title,
    /// appends any pending input arguments and starts the rebuild.
    /// </summary>
    public override void OnShow(object showParam = null)
    {
        ClearChat();
        VoiceManager.instance.SetRecordEvent(PlayRecordEvent, PlayRecordEventEnd);
        mChatChannel = Singleton<ChatManager>.GetInstance().GetUIChatChannel();
        if (mChannelNameLabel != null)
        {
            // The guild channel gets the "group_chat" title; every other channel gets
            // "normal_chat".
            if (mChatChannel == TChatChannel.guild)
            {
                mChannelNameLabel.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("group_chat");
            }
            else
            {
                mChannelNameLabel.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("normal_chat");
            }
        }


        List<string> args = GameUIManager.instance.GetShowArgs("PC2_Chat") as List<string>;
        if(args != null && mInputLabel != null)
        {
            // The arguments are appended only while the input splits into at most two pieces on
            // '$'. For example, "a$b" gives 2 pieces and is accepted, while "a$b$c" gives 3 and
            // shows ITEM_LINK_LIMIT instead.
            string[] splitStrings = mInputLabel.text.Split('$');
            if(splitStrings.Length <= 2)
            {
                for (int i = 0; i < args.Count; i++)
                {
                    mInputLabel.text = mInputLabel.text + args[i];
                }
            }
            else
            {
                RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("ITEM_LINK_LIMIT");
            }
        }
        // The arguments are removed whether or not they were appended, so they are not applied
        // again on the next show.
        GameUIManager.instance.RemoveShowArgs("PC2_Chat");

        StartCoroutine(CoroutineShow());
        
    }
  
    /// <summary>
    /// Stops the history coroutine before ClearChat so that no bubble is added afterwards. For the
    /// guild channel, it also stores the current group chat count in GroupManager.
    /// </summary>
    public override void OnClose()
    {
        StopAllCoroutines();
        VoiceManager.instance.SetRecordEvent(null, null);
        if (Singleton<ChatManager>.GetInstance().GetUIChatChannel() == TChatChannel.guild)
        {
            Singleton<GroupManager>.GetInstance().mPreGroupChatCount = Singleton<ChatManager>.GetInstance().getGroupAllChatInfoCount();
        }
        ClearChat();
    }

    /// <summary>
    /// After this, both lists are null, so ClearChat, AddMessage and the handlers must not run on
    /// this panel again.
    /// </summary>
    public override void OnRemove()
    {
        RealSingleton<ClientEventManager>.Instance.RemoveProcessFunction(GameEventID.GENewChatChanged, OnChatContentChanged);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEUIEXPRESSION, OnInsertExpression);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEUIPHRASECHANGE, OnInsertPhrase);
        Singleton<ChatManager>.GetInstance().mUIClear -= Clear; 
        mChatObjList.Clear();
        mChatObjList = null;
        mUIChatInfoList.Clear();
        mUIChatInfoList = null;
    }

    /// <summary>
    /// Handler for ChatManager.mUIClear, added in Awake and removed in OnRemove.
    /// </summary>
    private void Clear()
    {
        ClearChat();
    }

    void ClearChat()
    {
        mChatPosition = 0;

        for(int i = 0, imax = mChatObjList.Count; i < imax; ++i)
        {
            GameObject childObj = mChatObjList[i];
            if(childObj != null)
            {
                // Deactivates the bubble before Destroy, because Unity destroys objects only at
                // the end of the frame; this hides the bubble at once.
                childObj.SetActive(false);
                GameObject.Destroy(childObj);
            }
        }
        mChatObjList.Clear();
        mUIChatInfoList.Clear();
    }

    /// <summary>
    /// Clones the template that matches msgType, fills and places it through RefreshChat, and trims
    /// the oldest bubble when the count exceeds ChatMaxInfoCount.
    /// </summary>
    void AddMessage(MessageType msgType, string name, string content)
    {
        string tempContent = content;
        GameObject chatObj = null;

        if (msgType == MessageType.Self)
        {
            int iIndex = content.IndexOf("0>   <I=1,58,58>");
            int index = content.IndexOf("u_voice_img");
            // Both markers must be found past index 0. The text from the first marker through the
            // first character of the second is replaced. With iIndex 10, index 40 and length 60,
            // characters 0–9 are kept, characters 10–40 become the fixed marker plus "p", and
            // characters 41–59 follow.
            if(index > 0 && iIndex > 0)
            {
                string sHead = content.Substring(0, iIndex);
                string sTail = content.Substring(index + 1, content.Length - index - 1);
                tempContent = string.Format("{0}1>   <I=1,58,58>p{1}", sHead, sTail);
            }
            chatObj = NGUITools.AddChild(mParentObj, mSelfPrefab);
        }
        else if (msgType == MessageType.Other)
        {
            chatObj = NGUITools.AddChild(mParentObj, mFriendPrefab);
        }

        if (chatObj != null)
        {
            RefreshChat(chatObj, name, tempContent, msgType);
            mChatObjList.Add(chatObj);

            // One bubble is removed per call. The remaining bubbles keep their positions, and
            // mChatPosition is not moved back.
            if (mChatObjList.Count > xyjClient.Setting.Chat.ChatMaxInfoCount)
            {
                GameObject removeChat = mChatObjList[0];
                if (removeChat != null)
                {
                    GameObject.Destroy(removeChat);
                    mChatObjList.Remove(removeChat);
                    if (mUIChatInfoList.Count > 0)
                        mUIChatInfoList.RemoveAt(0);
                }
            }
        }
    }   

    /// <summary>
    /// Activates the clone, fills the "l1" name label and the "rl1" content label, sizes the "s1"
    /// background to the text, and places the bubble at mChatPosition.
    /// </summary>
    void RefreshChat(GameObject go,string name,string content,MessageType msgType)
    {
        Vector3 tempPos = Vector3.zero;
        go.SetActive(true);

        ExUIRichLabel chatLabel = ObjectCommon.GetChildRichLabel(go, "rl1");
        ExUIRichLabel nameLabel = ObjectCommon.GetChildRichLabel(go, "l1");
        UISlicedSprite bgSprite = ObjectCommon.GetChildUISlicedSprite(go, "s1");
   
        if (chatLabel != null)
        {
            chatLabel.text = content;
        }

        if (nameLabel != null)
        {
            nameLabel.text = name;
        }

        float tempHeight = 0.0f;
        if(bgSprite != null && chatLabel != null)
        {
            ExUIRichLineList lineList = chatLabel.GetRichLineList();
            tempPos = bgSprite.transform.localScale;
            tempPos.y = tempHeight = lineList.GetHeight(0, lineList.GetLineCount() - 1) + bgSprite.border.y + bgSprite.border.w;
            tempPos.x = chatLabel.GetShowWidth() + bgSprite.border.x + bgSprite.border.z;
            bgSprite.transform.localScale = tempPos;
        }

        tempPos = go.transform.localPosition;
        tempPos.y = mChatPosition;
        go.transform.localPosition = tempPos;
        // The next bubble goes its height plus 24 lower: from 0 with height 56, it lands at -80.
        // Without a sprite or label, the step is only 24.
        mChatPosition  = mChatPosition - (tempHeight + 24.0f);

        //record information
        UIChatInfo uiChatInfo = new UIChatInfo(msgType, name, content, chatLabel);
        // One record is added per placed bubble, so record i describes bubble i in mChatObjList.
        mUIChatInfoList.Add(uiChatInfo);
    }

    void OnCloseClick()
    {
        // The group chat count is stored before hiding, and "PGR_GroupChat" is hidden only if it
        // is visible.
        Singleton<GroupManager>.GetInstance().mPreGroupChatCount = Singleton<ChatManager>.GetInstance().getGroupAllChatInfoCount();
        if ( GameUIManager.instance.IsPanelVisible("PGR_GroupChat") )
            GameUIManager.instance.ShowWindow("PGR_GroupChat", false);
    }

	void OnExpressionBtnClick( GameObject obj )
	{
		GameUIManager.instance.ShowWindow( "PEx_Expression" );
	}
	
	/// <summary>
	/// Appends the event's first string parameter to the input. It does nothing while this panel's
	/// GameObject is inactive.
	/// </summary>
	void OnInsertExpression(ClientEvent eve)
	{
		if (this.gameObject.activeSelf == false || eve == null || mInputLabel == null)
			return;

		string expression = string.Empty;
		eve.GetParameterString(ref expression, 0);
		mInputLabel.text = mInputLabel.text + expression;
	}

    /// <summary>
    /// Looks up the phrase for the key in the event's first parameter and appends it to the input.
    /// It is ignored while the panel is inactive.
    /// </summary>
    void OnInsertPhrase(ClientEvent eve)
    {
        if (this.gameObject.activeSelf == false || eve == null || mInputLabel == null)
            return;

        string strKey = string.Empty;
        eve.GetParameterString(ref strKey, 0);

        string phrase = Singleton<ExpressionManager>.GetInstance().GetPhraseBykey(strKey);
        mInputLabel.text = mInputLabel.text + phrase;
    }

    void OnSendClick()
    {
        // Nothing is sent when the channel is invalid or the input is empty.
        if (Singleton<ChatManager>.GetInstance().IsChannelValid(mChatChannel) == false)
            return;

        if (mInputLabel == null || string.IsNullOrEmpty(mInputLabel.text) == true)
            return;

        // "CMD reload" is 10 characters and its lowercased first four are "cmd ", so "reload" goes
        // to the system channel with false. A bare "cmd " is only 4 characters, so it goes to
        // mChatChannel.
        if (mInputLabel.text.Length > CMD.Length && mInputLabel.text.Substring(0, CMD.Length).ToLower() == CMD)
        {
            Singleton<ChatManager>.GetInstance().SendChannelChat(TChatChannel.system, mInputLabel.text.Substring(CMD.Length), false);
        }
        else
        {
            string sendText = mInputLabel.text;
            Singleton<ChatManager>.GetInstance().SendChannelChat(mChatChannel, sendText, true);
        }

        // The input is cleared after either send path.
        mInputLabel.text = string.Empty;
    }

    /// <summary>
    /// Given to VoiceManager in OnVoicePress. It forwards sendText to the current channel with the
    /// same false third argument as the command path.
    /// </summary>
    void SendChatMessage(string privateText,string sendText)
    {
        Singleton<ChatManager>.GetInstance().SendChannelChat(mChatChannel, sendText, false);
    }

    /// <summary>
    /// Needs at least four parameters, in order: channel, name, content and sender id. It is
    /// ignored while the panel is inactive.
    /// </summary>
    void OnChatContentChanged(ClientEvent eve)
    {
        if (this.gameObject != null && this.gameObject.activeSelf == false) return;

        if (eve == null || eve.GetParametersCout() < 4) return;

        TChatChannel channel = TChatChannel.say;
        string name = string.Empty;
        string content = string.Empty;
        ulong id = 0;

        eve.GetParameter<TChatChannel>(ref channel, 0);
        eve.GetParameterString(ref name, 1);
        eve.GetParameterString(ref content, 2);
        eve.GetParameterUInt64(ref id, 3);

        // Messages are filtered against ChatManager's current UI channel, and invalid channels are
        // dropped too.
        if (channel != Singleton<ChatManager>.GetInstance().GetUIChatChannel()) return;

        if (Singleton<ChatManager>.GetInstance().IsChannelValid(channel) == false) return;

        if (Singleton<FriendManager>.GetInstance().IsMySelf(id) == true)
        {
            AddMessage(MessageType.Self, name, content);
        }
        else
        {
            AddMessage(MessageType.Other, name, content);
        }

        // The scroll is reset after each live message is added.
        if (mDragPanel)
        {
            mDragPanel.ResetPosition();
        }
    }
}
