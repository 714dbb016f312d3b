/*
 * Drives a chat window: it shows message bubbles for one viewed channel, sends typed or recorded
 * text on a send channel, and switches between text and voice input. Tab handlers set both the
 * send channel and the static view channel. Changing the view stops any running load, destroys the
 * existing bubbles and starts a coroutine that rebuilds them from the chat manager's stored
 * history. Live messages arrive through a client event and are appended when their channel matches
 * the view, or when the view is the combined one. Each bubble is copied from one of two hidden
 * templates, sized to its text and stacked downward by a running y offset. A matching UIChatInfo
 * is kept in a parallel list, which the voice playback callbacks rewrite.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

internal class UIChatPanel2 : GameUIPanelBase
{
    /// <summary>
    /// When the input starts with this prefix in any letter case and has at least one more
    /// character, OnSendClick sends the remainder on the system channel instead of the current
    /// channel.
    /// </summary>
    private const string CMD = "cmd ";
    private const string SeatchCMD = "\\cmd"; 
    /// <summary>
    /// Upper bound on how many pieces the current input may split into on '$' before OnShow refuses
    /// to append more shown arguments; a value of 2 allows at most one '$' in the input.
    /// </summary>
    public const int ITEM_LINK_NUM = 2;
    /// <summary>
    /// Channel that OnSendClick and voice recording use. SetChatChannel never assigns values at or
    /// above clientChannelCount, so this starting value is replaced only by an accepted channel.
    /// </summary>
    private Common.TChatChannel mChatChannel = Common.TChatChannel.clientChannelCount;
    private ExUITab mSyntheticalTab;
    private ExUITab mUniverseTab;
    private ExUITab mGuildTab;
    private ExUITab mTeamTab;
    private ExUITab mBattleTab;
    private ExUITab mSystemTab;

    private GameObject mSelfPrefab;                     // 自己聊天内容
    private GameObject mFriendPrefab;                   // 好友聊天内容

    private GameObject mParentObj;                      // 容器
    private GameObject mInputObj;
    private GameObject mVoiceSend;
    private GameObject mTypeVoice;
    private GameObject mTypeText;
    private ExUIDraggablePanel mDragPanel;

    /// <summary>
    /// Bubble objects under mParentObj, oldest first. They are kept index-aligned with
    /// mUIChatInfoList, so every removal takes the same index from both lists.
    /// </summary>
    System.Collections.Generic.List<GameObject> mChatObjList;  // 存储当前聊天窗口中的的气泡
    /// <summary>
    /// Text and label for each bubble; RefushString searches this list for a voice message by its
    /// record id and rewrites the label it finds.
    /// </summary>
    private System.Collections.Generic.List<UIChatInfo> mUIChatInfoList;
    private UIInput mInputLabel;
    private UILabel mChatNameLabel;                     // 聊天窗口的名称
    private UILabel mShowWindowLabel;                   // 聊天显示窗口的名称
    /// <summary>
    /// Local y of the next bubble. It starts at 0 for the top, grows more negative as RefreshChat
    /// stacks bubbles downward, and is reset by ClearChat.
    /// </summary>
    private float mChatPosition = 0f;
    private UISlicedSprite mBack;

    /// <summary>
    /// Selects the bubble template in AddMessage; Unknow matches neither branch, so no bubble is
    /// created for it.
    /// </summary>
    public enum MessageType
    {
        Unknow,
        Self,
        Other,
    }

    /// <summary>
    /// Record of one displayed bubble; richlabel is held so the bubble's text can be replaced later
    /// without searching the scene.
    /// </summary>
    public class UIChatInfo
    {
        public MessageType msgType;
        public string name;
        public string content;
        public ExUIRichLabel richlabel;

        public UIChatInfo(MessageType type, string name, string content, ExUIRichLabel label)
        {
            msgType = type;
            this.name = name;
            this.content = content;
            this.richlabel = label;
        }
    }

    StringBuilderEx mSB;

    /// <summary>
    /// Channel whose messages are displayed. Because it is static, it is shared by all instances
    /// and keeps its value after the panel closes. speackChannelCount acts as the combined view,
    /// which accepts live messages from every channel.
    /// </summary>
    public static Common.TChatChannel mShowChannel = Common.TChatChannel.speackChannelCount;
    /// <summary>
    /// Looks up every widget under Anchor/Window and hooks up buttons, tabs and events. If that
    /// child is missing, it returns before creating the two lists, and the later methods that check
    /// those lists for null then do nothing.
    /// </summary>
    private void Awake()
    {
        mSB = new StringBuilderEx();
        //界面显示
        GameObject anchor = ObjectCommon.GetChild(this.gameObject, "Anchor/Window", false);
        if (anchor == null)
        {
            return;
        }
        mChatObjList = new System.Collections.Generic.List<GameObject>();
        mUIChatInfoList = new System.Collections.Generic.List<UIChatInfo>();
        // 聊天记录
        mDragPanel = ObjectCommon.GetChildComponent<ExUIDraggablePanel>(anchor, "sv1");
        ExUIGrid grid = ObjectCommon.GetChildComponent<ExUIGrid>(anchor, "sv1/ExUIGrid");
        if (grid != null)
        {
            // Bubbles are positioned by hand in RefreshChat, and the grid component is switched
            // off here.
            grid.enabled = false;
        }
        mParentObj = ObjectCommon.GetChild(anchor, "sv1/ExUIGrid", false);

        GameObject dhParentObj = ObjectCommon.GetChild(mParentObj, "duihua", false);
        if (dhParentObj != null)
        {
            // The duihua container and both templates start hidden, so only the copies made by
            // AddMessage are seen.
            dhParentObj.SetActive(false);
        }
        mSelfPrefab = ObjectCommon.GetChild(dhParentObj, "ziji", false);
        if (mSelfPrefab != null)
        {
            mSelfPrefab.SetActive(false);
        }
        mFriendPrefab = ObjectCommon.GetChild(dhParentObj, "duifang", false);
        if (mFriendPrefab != null)
        {
            mFriendPrefab.SetActive(false);
        }
        //当前选中的聊天窗口标签名
        mChatNameLabel = ObjectCommon.GetChildComponent<UILabel>(anchor, "l1");
        //当前聊天窗口的显示窗口标签名
        mShowWindowLabel = ObjectCommon.GetChildComponent<UILabel>(anchor, "l2");
        //输入框窗口
        mInputObj = ObjectCommon.GetChild(anchor, "Input", false);
        mInputLabel = ObjectCommon.GetChildComponent<UIInput>(anchor, "Input/ss1");
        //按钮
        ResetInput();
        ExUIButton button = ObjectCommon.GetChildComponent<ExUIButton>(anchor, "lv0/b_send");
        if (button != null)
        {
            button.OnButtonClick = OnSendClick;
        }
        button = ObjectCommon.GetChildComponent<ExUIButton>(anchor, "bquit");
        if (button != null)
        {
            button.OnButtonClick = OnCloseClick;
        }

        // 语音发送按钮的语音录制
        mVoiceSend = ObjectCommon.GetChild(anchor, "b_send", false);
        if (mVoiceSend != null)
        {
            UIEventListener mVoiceSendClick = UIEventListener.Get(mVoiceSend);
            mVoiceSendClick.onPress = new UIEventListener.BoolDelegate(OnVoicePress);
            // The voice send button starts hidden because the panel opens in text mode;
            // OnChatTypeChanged is what shows it.
            mVoiceSend.SetActive(false);
        }

        GameObject qingchu = ObjectCommon.GetChild(anchor, "lv0/qingchu", false);
        if (qingchu != null)
        {
            UIEventListener mClearClick = UIEventListener.Get(qingchu);
            mClearClick.onClick = new UIEventListener.VoidDelegate(OnQingchuClick);
        }

        mBack = ObjectCommon.GetChildUISlicedSprite(anchor, "lv0/ss4");
        if (mBack != null)
        {
            mBack.gameObject.SetActive(true);
        }

        button = ObjectCommon.GetChildComponent<ExUIButton>(anchor, "b_type");
        if (button != null)
        {
            button.OnButtonClick = OnChatTypeChanged;
        }
        mTypeVoice = ObjectCommon.GetChild(anchor, "b_type/ss1", false);
        mTypeText = ObjectCommon.GetChild(anchor, "b_type/ss2", false);
        if (mTypeText != null)
        {
            // Matches text mode, with ss1 shown and ss2 hidden; these are the same states
            // SetChatVoice sets.
            mTypeText.SetActive(false);
        }

        // 表情按钮
        GameObject openExpression = ObjectCommon.GetChild(anchor, "lv0/xiaolian", false);
        if (openExpression != null)
        {
            UIEventListener mExpressionEvent = UIEventListener.Get(openExpression);
            mExpressionEvent.onClick = OnExpressionBtnClick;
        }

        //左边界面Tab
        mSyntheticalTab = ObjectCommon.GetChildComponent<ExUITab>(anchor, "tabs/t_1");
        if (mSyntheticalTab != null)
        {
            mSyntheticalTab.OnClickHandler += OnSyntheticalClicked;
            // Every tab starts unpressed; DefaultChannel presses the tab that matches the stored
            // channel when the panel is shown.
            mSyntheticalTab.pressed = false;
        }
        mUniverseTab = ObjectCommon.GetChildComponent<ExUITab>(anchor, "tabs/t_2");
        if (mUniverseTab != null)
        {
            mUniverseTab.OnClickHandler += OnUniverseClicked;
            mUniverseTab.pressed = false;
        }
        mGuildTab = ObjectCommon.GetChildComponent<ExUITab>(anchor, "tabs/t_3");
        if (mGuildTab != null)
        {
            mGuildTab.OnClickHandler += OnGuildClicked;
            mGuildTab.pressed = false;
        }
        mTeamTab = ObjectCommon.GetChildComponent<ExUITab>(anchor, "tabs/t_4");
        if (mTeamTab != null)
        {
            mTeamTab.OnClickHandler += OnTeamClicked;
            mTeamTab.pressed = false;
        }
        mSystemTab = ObjectCommon.GetChildComponent<ExUITab>(anchor, "tabs/t_5");
        if (mSystemTab != null)
        {
            mSystemTab.OnClickHandler += OnSystemClicked;
            mSystemTab.pressed = false;
        }
        mBattleTab = ObjectCommon.GetChildComponent<ExUITab>(anchor, "tabs/t_6");
        if (mBattleTab != null)
        {
            mBattleTab.OnClickHandler += OnBattleClicked;
            mBattleTab.pressed = false;
        }
        // OnRemove removes these same five handlers and the mUIClear subscription below, so any
        // handler added here needs a matching removal there.
        FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GEGetFaceIcon, OnFaceChanged);
        FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GENewChatChanged, OnChatContentChanged);
        FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GEUIPHRASECHANGE, OnInsertPhrase);
        FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GEGroupChat, OnGroupChat);
        FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GEUITeamIdentityChanged, OnTeamChat);

        // Lets the chat manager clear the displayed bubbles through its mUIClear delegate.
        FenteDex.Singleton<FenteDex.ChatManager>.GetInstance().mUIClear += Clear;
    }

    /// <summary>
    /// Appends any strings passed under the PC2_Chat key to the input and then restores the
    /// channel. The arguments are removed at the end, so they are appended only for this show.
    /// </summary>
    public override void OnShow(object showParam = null)
    {
        VoiceManager.instance.SetRecordEvent(PlayRecordEvent, PlayRecordEventEnd);

        List<string> showArgs = GameUIManager.instance.GetShowArgs("PC2_Chat") as List<string>;
        if (showArgs != null)
        {
            if ( mInputLabel != null )
            {
                // 有表情或物品是输入，多个输入的是收藏
                string[] inputStrs = mInputLabel.text.Split('$');
                if (inputStrs.Length <= ITEM_LINK_NUM)
                {
                    for (int index = 0; index < showArgs.Count; ++index)
                    {
                        mInputLabel.text += showArgs[index];
                    }
                }
                else
                {
                    FenteDex.RSingleton<Common.MessageCodeMgr>.GetInstance().ShowMessage("ITEM_LINK_LIMIT");
                }
            }
            // Both branches end in DefaultChannel, so the channel and tab are restored whether or
            // not arguments were passed.
            DefaultChannel();
        }
        else
        {
            DefaultChannel();
        }

        GameUIManager.instance.RemoveShowArgs("PC2_Chat");
    }

    /// <summary>
    /// Appends the string in parameter 0 of the event to the input, but only while the panel is
    /// active. mFaceCount counts the appends since the last ResetInput. Once it reaches
    /// ChatFaceMax, the FACE_TOOMUCH message is shown and nothing is appended; with a maximum of 5,
    /// the sixth append is refused.
    /// </summary>
    private void OnFaceChanged(ClientEvent eve)
    {
        if (gameObject.activeSelf && eve != null &&
            mInputLabel != null)
        {
            string value = string.Empty;
            eve.GetParameterString(ref value, 0);
            if (mFaceCount >= xyjClient.Setting.ChatFaceMax)
            {
                FenteDex.RSingleton<Common.MessageCodeMgr>.GetInstance().ShowMessage("FACE_TOOMUCH");
                return;
            }
            ++mFaceCount;
            mInputLabel.text += value;
        }
    }

    /// <summary>
    /// Number of faces appended to the current input; ResetInput sets it back to 0 after sends,
    /// after failed send checks and on return to login.
    /// </summary>
    private int mFaceCount = 0;
    /// <summary>
    /// In guide mode, only the guild tab is pressed and the send channel is left as it was.
    /// Otherwise, the send channel is read back from the chat manager and applied through
    /// SetChatChannel, and the matching tab is pressed; unlisted channels fall back to the
    /// synthetical tab. mShowChannel is not changed here.
    /// </summary>
    private void DefaultChannel()
    {
        if (!FenteDex.Singleton<FenteDex.ChatManager>.GetInstance().GetIsGuide())
        {
            mChatChannel = FenteDex.Singleton<FenteDex.ChatManager>.GetInstance().GetUIChatChannel();
            SetChatChannel(mChatChannel);
            switch (mChatChannel)
            {
                case Common.TChatChannel.speackChannelCount:
                    {
                        if (mSyntheticalTab != null)
                        {
                            mSyntheticalTab.pressed = true;
                        }
                    }
                    break;
                case Common.TChatChannel.universe:
                    {
                        if (mUniverseTab != null)
                        {
                            mUniverseTab.pressed = true;
                        }
                    }
                    break;
                case Common.TChatChannel.guild:
                    {
                        if (mGuildTab!= null)
                        {
                            mGuildTab.pressed = true;
                        }
                    }
                    break;
                case Common.TChatChannel.team:
                    {
                        if (mTeamTab != null)
                        {
                            mTeamTab.pressed = true;
                        }
                    }
                    break;
                case Common.TChatChannel.system:
                    {
                        if (mSystemTab != null)
                        {
                            mSystemTab.pressed = true;
                        }
                    }
                    break;
                case Common.TChatChannel.activity:
                    {
                        if (mBattleTab != null)
                        {
                            mBattleTab.pressed = true;
                        }
                    }
                    break;
                default:
                    {
                        if (mSyntheticalTab != null)
                        {
                            mSyntheticalTab.pressed = true;
                        }
                    }
                    break;
            }
        }
        else
        {
                        if (mGuildTab != null)
                        {
                            mGuildTab.pressed = true;
                        }
        }
    }

    private void OnGroupChat(ClientEvent eve)
    {
    }

    private void OnTeamChat(ClientEvent eve)
    {
    }

    /// <summary>
    /// 把长按状态传递出来
    /// </summary>
    /// <param name="go"></param>
    /// <param name="isPressed"></param>
    public void OnVoicePress(GameObject go, bool isPressed)
    {
        if (isPressed)
        {
            // The callback is registered before StartRecord. Recording starts on the current
            // mChatChannel, while SendChatMessage reads mChatChannel again at the moment it is
            // called.
            VoiceManager.instance.SetMessageDlg(SendChatMessage);
            VoiceManager.instance.StartRecord(mChatChannel, 0);
        }
        else
        {
            VoiceManager.instance.StopRecord();
        }
    }


    /// <summary>
    /// Called back by the voice manager. privateText is not used and only sendText goes out; the
    /// last argument is false here, whereas the text sends in OnSendClick pass true.
    /// </summary>
    private void SendChatMessage(string privateText, string sendText)
    {
        FenteDex.Singleton<FenteDex.ChatManager>.GetInstance().SendChannelChat(mChatChannel, sendText, false);  

    }

    /// <summary>
    /// 录音的事件
    /// </summary>
    /// <param name="recordId"></param>
    /// <param name="time"></param>
    private void PlayRecordEvent(string recordId, string time)
    {
        string refreshString = VoiceManager.instance.GetPlayStateString(true, recordId, time);
        RefushString(recordId, refreshString);
    }

    /// <summary>
    /// Replaces the first bubble whose stored content contains child at an index above 0, updating
    /// both the stored content and the rich label, and then stops. An empty child, or no match,
    /// changes nothing. Because content is overwritten with refString, a later call finds the same
    /// bubble only if refString still contains the record id.
    /// </summary>
    private void RefushString(string child, string refString)
    {
        if (string.IsNullOrEmpty(child))
        {
            return;
        }
        for (int i = 0; i < mUIChatInfoList.Count; i++)
        {
            UIChatInfo chatInfo = mUIChatInfoList[i];
            if (chatInfo == null)
            {
                continue;
            }
            if (string.IsNullOrEmpty(chatInfo.content))
            {
                continue;
            }
            if (chatInfo.content.IndexOf(child) > 0)
            {
                chatInfo.content = refString;
                chatInfo.richlabel.text = refString;
                return;
            }
        }
    }

    private void PlayRecordEventEnd(string recordId, string time)
    {
        string refreshString = VoiceManager.instance.GetPlayStateString(false, recordId, time);
        RefushString(recordId, refreshString);  
    }

    private System.Collections.Generic.List< FenteDex.ChatManager.ChatInfo> chatInfoList;
    /// <summary>
    /// Rebuilds the bubbles for mShowChannel from the chat manager's list and keeps that list in
    /// chatInfoList for OnQingchuClick. Entries whose fullId is the player's own use the self
    /// template, and the others use the other template. maxCount is read once, so entries added to
    /// the list while the coroutine runs are not shown by it. The view scrolls to the bottom only
    /// after every entry is added.
    /// </summary>
    private IEnumerator CoroutineShow()
    {
        chatInfoList = FenteDex.Singleton<FenteDex.ChatManager>.GetInstance().GetChatInfoList(mShowChannel);
        if (chatInfoList != null)
        {
            FenteDex.ChatManager.ChatInfo info = null;
            int index = 0;
            int maxCount = chatInfoList.Count;
            for(; index < maxCount; ++index)
            {
                info = chatInfoList[index];
                if (info == null)
                {
                    continue;
                }
                if (FenteDex.Singleton<FenteDex.FriendManager>.GetInstance().IsMySelf(info.fullId))
                {
                    AddMessage(MessageType.Self, info.name, info.content);
                }
                else
                {
                    AddMessage(MessageType.Other, info.name, info.content);
                }

                // The coroutine waits one frame after indexes 0, 4, 8 and so on. With 10 messages,
                // it adds 1, then 4, then 4, then 1 across four frames.
                if (index % 4 == 0)
                {
                    yield return 0;
                }
            }
        }
        if (mDragPanel != null)
        {
            mDragPanel.MoveToBottom();
        }
    }

    /// <summary>
    /// Switches between text and voice input. It does nothing if any of the five widgets is
    /// missing. It refuses the synthetical, universe and system channels with CHAT_NOT_VOICE, and
    /// it requires the player's VIP level to be at least VoiceFunVipLevel.
    /// </summary>
    public void OnChatTypeChanged()
    {
        if (mVoiceSend == null || mTypeVoice == null || mTypeText == null || mInputObj == null || mBack == null)
        {
            return;
        }
        if (mChatChannel == Common.TChatChannel.speackChannelCount || mChatChannel == Common.TChatChannel.universe || mChatChannel == Common.TChatChannel.system)
        {
            FenteDex.RSingleton<Common.MessageCodeMgr>.GetInstance().ShowMessage("CHAT_NOT_VOICE");
            return;
        }
        FenteDex.UserEntity userEntity = FenteDex.Singleton<FenteDex.EntityManager>.GetInstance().GetUserEntity();
        if (userEntity == null)
        {
            return ;
        }
        int myVipLevel = userEntity.GetVipLevelValue();
        if (myVipLevel < xyjClient.Setting.VoiceFunVipLevel)
        {
            FenteDex.RSingleton<Common.MessageCodeMgr>.GetInstance().ShowMessage("VIP_LEVEL_LOW");
            return;
        }

        // An active mVoiceSend means voice mode is on. Switching to voice hides the view label,
        // background, input and ss1, and shows the send button and ss2; switching back to text
        // reverses each of these.
        bool isVoice = mVoiceSend.activeSelf;
        if (!isVoice)
        {
            mShowWindowLabel.gameObject.SetActive(false);
        }
        else
        {
            mShowWindowLabel.gameObject.SetActive(true);
        }
        mVoiceSend.SetActive(!isVoice);
        mBack.gameObject.SetActive(isVoice);
        mInputObj.SetActive(isVoice);
        mTypeVoice.SetActive(isVoice);
        mTypeText.SetActive(!isVoice);
    }

    /// <summary>
    /// Sets the send channel and the label that names it. Values at or above clientChannelCount are
    /// ignored and leave mChatChannel unchanged. The channel is stored before the label check, so
    /// the new channel takes effect even without the label.
    /// </summary>
    private void SetChatChannel(Common.TChatChannel channel)
    {
        if (channel >= Common.TChatChannel.clientChannelCount)
        {
            return;
        }
        mChatChannel = channel;
        if (mChatNameLabel == null)
        {
            return;
        }
        switch (channel)
        {
            case Common.TChatChannel.speackChannelCount:
                mChatNameLabel.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("chat_mode_synthetical");
                break;
            case Common.TChatChannel.universe:
                mChatNameLabel.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("chat_mode_world");
                break;
            case Common.TChatChannel.guild:
                mChatNameLabel.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("chat_mode_guild");
                break;
            case Common.TChatChannel.team:
                mChatNameLabel.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("chat_mode_team");
                break;
            case Common.TChatChannel.activity:
                mChatNameLabel.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("chat_mode_battle");
                break;
            case Common.TChatChannel.system:
                mChatNameLabel.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("chat_mode_system");
                break;
            default:
                mChatNameLabel.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("chat_mode_synthetical");
                break;
        }

    }

    /// <summary>
    /// Sets the viewed channel, labels it, and stores the choice in the chat manager for
    /// DefaultChannel to restore. System is stored as speackChannelCount, guild is stored only
    /// outside guide mode, and unlisted channels are not stored. The method then reloads the
    /// bubbles.
    /// </summary>
    private void SetShowChannel(Common.TChatChannel channel)
    {
        if (channel >= Common.TChatChannel.clientChannelCount)
        {
            return;
        }
        mShowChannel = channel;
        // Returning here also skips the reload below, so without the label the view channel
        // changes but the old bubbles stay.
        if (mShowWindowLabel == null)
        {
            return;
        }
        switch (channel)
        {
            case Common.TChatChannel.speackChannelCount:
                mShowWindowLabel.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("chat_synthetical");
                FenteDex.Singleton<FenteDex.ChatManager>.GetInstance().SetUIChatChannel(Common.TChatChannel.speackChannelCount);
                break;
            case Common.TChatChannel.universe:
                mShowWindowLabel.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("chat_world");
                FenteDex.Singleton<FenteDex.ChatManager>.GetInstance().SetUIChatChannel(Common.TChatChannel.universe);
                break;
            case Common.TChatChannel.guild:
                mShowWindowLabel.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("chat_guild");
                if (!FenteDex.Singleton<FenteDex.ChatManager>.GetInstance().GetIsGuide())
                {
                    FenteDex.Singleton<FenteDex.ChatManager>.GetInstance().SetUIChatChannel(Common.TChatChannel.guild);
                }
                break;
            case Common.TChatChannel.team:
                mShowWindowLabel.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("chat_team");
                FenteDex.Singleton<FenteDex.ChatManager>.GetInstance().SetUIChatChannel(Common.TChatChannel.team);
                break;
            case Common.TChatChannel.activity:
                mShowWindowLabel.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("chat_battle");
                FenteDex.Singleton<FenteDex.ChatManager>.GetInstance().SetUIChatChannel(Common.TChatChannel.activity);
                break;
            case Common.TChatChannel.system:
                mShowWindowLabel.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("chat_system");
                FenteDex.Singleton<FenteDex.ChatManager>.GetInstance().SetUIChatChannel(Common.TChatChannel.speackChannelCount);
                break;
            default:
                mShowWindowLabel.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("chat_synthetical");
                break;
        }

        // Stopping first prevents a load still running for the previous channel from adding
        // bubbles after the clear.
        StopAllCoroutines();
        ClearChat();
        // 显示选择的聊天信息
        StartCoroutine(CoroutineShow());
    }

    /// <summary>
    /// 设置语音聊天和文字聊天的切换按钮
    /// </summary>
    private void SetChatVoice()
    {
        bool isVoice = true;
        mVoiceSend.SetActive(!isVoice);
        mInputObj.SetActive(isVoice);
        mTypeVoice.SetActive(isVoice);
        mTypeText.SetActive(!isVoice);
    }

    /// <summary>
    /// Selects the combined view. Each tab handler sets the send channel before the view channel
    /// and then returns to text mode. Here the send channel becomes speackChannelCount, which
    /// OnSendClick sends on universe.
    /// </summary>
    private void OnSyntheticalClicked()
    {
        SetChatChannel(Common.TChatChannel.speackChannelCount);
        SetShowChannel(Common.TChatChannel.speackChannelCount);
        SetChatVoice();
    }

    private void OnUniverseClicked()
    {
        SetChatChannel(Common.TChatChannel.universe);
        SetShowChannel(Common.TChatChannel.universe);
        SetChatVoice();
    }

    private void OnGuildClicked()
    {
        SetChatChannel(Common.TChatChannel.guild);
        SetShowChannel(Common.TChatChannel.guild);
        SetChatVoice();
    }

    private void OnTeamClicked()
    {       
        SetChatChannel(Common.TChatChannel.team);
        SetShowChannel(Common.TChatChannel.team);
        SetChatVoice();
    }

    /// <summary>
    /// The system channel can be viewed but not sent on; OnSendClick refuses it with CHAT_NOT_CHAT.
    /// </summary>
    private void OnSystemClicked()
    {       
        SetChatChannel(Common.TChatChannel.system);
        SetShowChannel(Common.TChatChannel.system);
        SetChatVoice();
    }

    private void OnBattleClicked()
    {
        SetChatChannel(Common.TChatChannel.activity);
        SetShowChannel(Common.TChatChannel.activity);
        SetChatVoice();
    }

    /// <summary>
    /// Stops any running load, passes null for both playback callbacks, and removes the bubbles.
    /// When the stored channel is guild, the group manager's mPreGroupChatCount is first set to the
    /// current total group chat count.
    /// </summary>
    public override void OnClose()
    {
        StopAllCoroutines();
        VoiceManager.instance.SetRecordEvent(null, null);
        //公会记录人数
        if (FenteDex.Singleton<FenteDex.ChatManager>.GetInstance().GetUIChatChannel() == Common.TChatChannel.guild)
        {
            FenteDex.Singleton<FenteDex.GroupManager>.GetInstance().mPreGroupChatCount =
                FenteDex.Singleton<FenteDex.ChatManager>.GetInstance().getGroupAllChatInfoCount();
        }
        ClearChat();
    }

    /// <summary>
    /// On return to login, only the input and the face counter are reset.
    /// </summary>
    public override void OnRetureLogin()
    {
        ResetInput();
    }

    /// <summary>
    /// Undoes the event and mUIClear registrations made in Awake and drops both lists. After this,
    /// ClearChat and AddMessage return at once because the lists are null.
    /// </summary>
    public override void OnRemove()
    {
        FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.GEGetFaceIcon, OnFaceChanged);
        FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.GENewChatChanged, OnChatContentChanged);
        FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.GEUIPHRASECHANGE, OnInsertPhrase);
        FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.GEGroupChat, OnGroupChat);
        FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.GEUITeamIdentityChanged, OnTeamChat);
        FenteDex.Singleton<FenteDex.ChatManager>.GetInstance().mUIClear -= Clear;
        if (mChatObjList != null)
        {
            mChatObjList.Clear();
            mChatObjList = null;
        }
        if (mUIChatInfoList != null)
        {
            mUIChatInfoList.Clear();
            mUIChatInfoList = null;
        }
    }

    private void Clear()
    {
        ClearChat();
    }

    /// <summary>
    /// Destroys every bubble and empties both lists together so they stay aligned. It resets
    /// mChatPosition so the next bubble is placed at the top again. Null entries are skipped, and
    /// nothing happens if either list is missing.
    /// </summary>
    private void ClearChat()
    {
        if (mChatObjList == null || mUIChatInfoList == null)
        {
            return;
        }
        mChatPosition = 0f;

        int count = mChatObjList.Count;
        for (int i = 0; i < count; ++i)
        {
            GameObject obj = mChatObjList[i];
            if ( obj != null)
            {
                obj.SetActive(false);
                GameObject.Destroy(obj);
            }
        }
        mChatObjList.Clear();
        mUIChatInfoList.Clear();
    }

    /// <summary>
    /// Creates one bubble from the self or other template, and fills and places it through
    /// RefreshChat. Once the count goes over ChatMaxInfoCount, it drops the oldest bubble by
    /// removing index 0 from both lists. The remaining bubbles keep their positions, and
    /// mChatPosition is not moved back up.
    /// </summary>
    private void AddMessage(MessageType msgType, string name, string content)
    {
        if (mChatObjList == null)
        {
            return;
        }
        string newContent = content;
        GameObject newObj = null;
        if (msgType == MessageType.Self)
        {
            // For self messages, when both markers are found after index 0, the text is rebuilt
            // from three parts: the text before the first marker, a replacement literal, and
            // everything after the first character of the second marker. Example: with a length of
            // 40, imgIndex 10 and voiceIndex 25, it keeps characters 0-9 and 26-39.
            int imgIndex = content.IndexOf("0>   <I=1,58,58>");
            int voiceIndex = content.IndexOf("u_voice_img");
            if (voiceIndex > 0 && imgIndex > 0)
            {
                string start =  content.Substring(0, imgIndex);
                string end = content.Substring(voiceIndex + 1, content.Length - voiceIndex - 1);
                newContent = start + "1>   <I=1,58,58>p" + end;
            }

            // The copy starts inactive like its template, and RefreshChat activates it.
            newObj = NGUITools.AddChild(mParentObj, mSelfPrefab);
        }
        else if (msgType == MessageType.Other)
        {
            newObj = NGUITools.AddChild(mParentObj, mFriendPrefab);
        }
        if (newObj != null)
        {
            RefreshChat(newObj, name, newContent, msgType);
            mChatObjList.Add(newObj);
            if (mChatObjList.Count > xyjClient.Setting.Chat.ChatMaxInfoCount)
            {
                GameObject go = mChatObjList[0];
                if (go != null)
                {
                    GameObject.Destroy(go);
                    mChatObjList.Remove(go);
                    mUIChatInfoList.RemoveAt(0);
                }
            }
        }
    }

    /// <summary>
    /// Fills a bubble, sizes its background to the text and places it at mChatPosition. The height
    /// is the sum of all rich text line heights plus the sprite's two vertical border values. The
    /// width is the label's shown width plus the two horizontal border values.
    /// </summary>
    private void RefreshChat(GameObject go, string name, string content, MessageType msgType)
    {
        if (mUIChatInfoList == null)
        {
            return;
        }
        Vector3 vec3 = Vector3.zero;
        float height = 0.0f;
        go.SetActive(true);

        ExUIRichLabel richLabel = ObjectCommon.GetChildComponent<ExUIRichLabel>(go, "rl1");
        ExUIRichLabel contentLabel = ObjectCommon.GetChildComponent<ExUIRichLabel>(go, "l1");
        UISlicedSprite sprite = ObjectCommon.GetChildComponent<UISlicedSprite>(go, "s1");

        if (richLabel != null)
        {
            richLabel.text = content;
        }

        if (contentLabel != null)
        {
            contentLabel.text = name;
        }

        if (sprite != null && richLabel != null)
        {
            ExUIRichLineList lineList = richLabel.GetRichLineList();
            Vector2 localSizeVec = sprite.localSize;
            localSizeVec.y = height 
                          = lineList.GetHeight(0, lineList.GetLineCount() - 1) + sprite.border.y + sprite.border.w;
            localSizeVec.x = richLabel.GetShowWidth() +  sprite.border.x + sprite.border.z;
            sprite.SetDimensions((int)localSizeVec.x, (int)localSizeVec.y);
        }

        vec3 = go.transform.localPosition;
        vec3.y = mChatPosition;
        go.transform.localPosition = vec3;
        // Example: a first bubble 60 high with ChatItemInterval 10 sits at y 0, and the next one
        // at y -70. If the sprite or rich label is missing, height stays 0 and the next bubble is
        // placed only the interval lower.
        mChatPosition = mChatPosition - ( height + xyjClient.Setting.ChatItemInterval);

        // Added last, so this info's index matches the index the caller then gives the bubble in
        // mChatObjList.
        UIChatInfo info = new UIChatInfo(msgType, name, content, richLabel);
        mUIChatInfoList.Add(info);
    }

    /// <summary>
    /// Takes the group chat count snapshot whatever the channel, then hides the PC2_Chat window.
    /// </summary>
    void OnCloseClick()
    {
        FenteDex.Singleton<FenteDex.GroupManager>.GetInstance().mPreGroupChatCount =
            FenteDex.Singleton<FenteDex.ChatManager>.GetInstance().getGroupAllChatInfoCount();
        GameUIManager.instance.ShowWindow("PC2_Chat", false);
    }

    /// <summary>
    /// Removes the bubbles and also calls Clear on chatInfoList, the list that CoroutineShow last
    /// received from GetChatInfoList.
    /// </summary>
    void OnQingchuClick(GameObject go)
    {
        Clear();
        if (chatInfoList != null)
        {
            chatInfoList.Clear();
        }
    }

    void OnExpressionBtnClick(GameObject go)
    {
        GameUIManager.instance.ShowWindow("PEx_Expression", true);
    }

    /// <summary>
    /// Appends parameter 0 of the event to the input while the panel is active; unlike
    /// OnFaceChanged, it does not count toward ChatFaceMax.
    /// </summary>
    private void OnInsertExpression(ClientEvent eve)
    {
        if (gameObject.activeSelf && eve != null &&
            mInputLabel != null)
        {
            string value = string.Empty;
            eve.GetParameter<string>(ref value, 0);
            mInputLabel.text = mInputLabel.text + value;
        }
    }

    /// <summary>
    /// Looks up the phrase text for the key in parameter 0 through ExpressionManager and appends
    /// it; phrases do not count toward the face limit.
    /// </summary>
    private void OnInsertPhrase(ClientEvent eve)
    {
        if (!gameObject.activeSelf || eve == null ||
            mInputLabel == null)
        {
            return;
        }
        string phraseKey = string.Empty;
        eve.GetParameter<string>(ref phraseKey, 0);
        //常用短语的处理
        string value = FenteDex.Singleton<ExpressionManager>.GetInstance().GetPhraseBykey(phraseKey);
        mInputLabel.text = mInputLabel.text + value;
    }

    /// <summary>
    /// The checks run in a fixed order. Guild, team and battlefield membership come first, and each
    /// shows a message and clears the input on failure. The system channel is refused next, with
    /// the input kept. Then come channel validity and empty input. Only after all of these is the
    /// text sent and the input reset.
    /// </summary>
    private void OnSendClick()
    {
        // 帮会、团队、战场频道先检查是否可用
        if (mInputLabel != null)
        {
            if (mChatChannel == Common.TChatChannel.guild &&
                !FenteDex.Singleton<FenteDex.GroupManager>.GetInstance().hasGroup())
            {
                FenteDex.RSingleton<Common.MessageCodeMgr>.GetInstance().ShowMessage("CHAT_NOT_GROUP");
                ResetInput();
                return;
            }
            if (mChatChannel == Common.TChatChannel.team &&
                !FenteDex.Singleton<FenteDex.TeamManager>.GetInstance().IsInTeam())
            {
                FenteDex.RSingleton<Common.MessageCodeMgr>.GetInstance().ShowMessage("CHAT_NOT_TEAM");
                ResetInput();
                return;
            }
            if (mChatChannel == Common.TChatChannel.activity &&
                FenteDex.Singleton<FenteDex.DungeonManager>.GetInstance().GetDunType() != Common.TDungeonType.Battlefield)
            {
                FenteDex.RSingleton<Common.MessageCodeMgr>.GetInstance().ShowMessage("CHAT_NOT_ACTIVITY");
                ResetInput();
                return;
            }
        }
        if (mChatChannel == Common.TChatChannel.system)
        {
            FenteDex.RSingleton<Common.MessageCodeMgr>.GetInstance().ShowMessage("CHAT_NOT_CHAT");
            return;
        }
        if (!FenteDex.Singleton<FenteDex.ChatManager>.GetInstance().IsChannelValid(mChatChannel))
        {
            return;
        }
        if (mInputLabel == null || string.IsNullOrEmpty(mInputLabel.text))
        {
            return;
        }
        // A command needs more than the prefix. "CMD help" is 8 characters long and its first 4
        // lowercase to "cmd ", so "help" is sent on the system channel; "cmd " alone is 4
        // characters long and goes out as normal text. This path is open on any send channel that
        // passed the checks above.
        if ( ((mInputLabel.text.Length) > CMD.Length) 
            && (mInputLabel.text.Substring(0, CMD.Length).ToLower() == CMD) ) 
        {
            FenteDex.Singleton<FenteDex.ChatManager>.GetInstance().SendChannelChat(Common.TChatChannel.system, mInputLabel.text.Substring(CMD.Length), true);
        }
        else
        {
            string sendStr = mInputLabel.text;
            // The combined view has no send channel of its own, so its text goes out on universe.
            if (mChatChannel == Common.TChatChannel.speackChannelCount)
            {
                FenteDex.Singleton<FenteDex.ChatManager>.GetInstance().SendChannelChat(Common.TChatChannel.universe, sendStr, true);
            }
            else
            {
                FenteDex.Singleton<FenteDex.ChatManager>.GetInstance().SendChannelChat(mChatChannel, sendStr, true); 
            }
        }
        ResetInput();
    }

    /// <summary>
    /// Clears the input through value and zeroes mFaceCount, so the face limit starts again for the
    /// next message.
    /// </summary>
    private void ResetInput()
    {
        mFaceCount = 0;
        if (mInputLabel != null)
        {
            mInputLabel.value = string.Empty;
        }
    }

    /// <summary>
    /// Handles live messages. It expects at least four parameters: channel, sender name, content
    /// and sender id. It ignores the event while the panel is inactive or when the channel is
    /// invalid. A message is shown when its channel is the viewed one, or when the view is the
    /// combined speackChannelCount.
    /// </summary>
    private void OnChatContentChanged(ClientEvent eve)
    {
        if (this.gameObject != null && this.gameObject.activeSelf != true)
        {
            return;
        }

        if (eve == null || eve.GetParametersCout() < 4)
        {
            return;
        }
        Common.TChatChannel channel = Common.TChatChannel.say;
        string name = string.Empty;
        string content = string.Empty;
        ulong chatId = 0;
        eve.GetParameter<Common.TChatChannel>(ref channel, 0);
        eve.GetParameter<string>(ref name, 1);
        eve.GetParameter<string>(ref content, 2);
        eve.GetParameter<ulong>(ref chatId, 3);

        if (!FenteDex.Singleton<FenteDex.ChatManager>.GetInstance().IsChannelValid(channel))
        {
            return;
        }

        bool isMoveToBottom = false;
        if (channel == mShowChannel || mShowChannel == Common.TChatChannel.speackChannelCount)
        {
            if (FenteDex.Singleton<FenteDex.FriendManager>.GetInstance().IsMySelf(chatId))
            {
                AddMessage(MessageType.Self, name, content);
                isMoveToBottom = true;
            }
            else
            {
                // The drag position is read before the bubble is added. A message from someone
                // else scrolls to the bottom only if the view already satisfied IsOriginePos,
                // while the player's own messages always scroll.
                if (mDragPanel != null &&
                    mDragPanel.IsOriginePos())
                {
                    isMoveToBottom = true;
                }
                AddMessage(MessageType.Other, name, content);
            }
            if (isMoveToBottom && mDragPanel != null)
            {
                mDragPanel.MoveToBottom();
            }
        }
    }
}
