/*
 * Keeps a queue of friends whose incoming private messages are waiting, and decides which friend
 * the chat window opens on. AddInfo files each message under its sender, putting a new sender at
 * the front, and raises events that either refresh notifications or push the message into the open
 * window. ShowFriendChatPanel picks the friend to show. GetNextChatInfo hands the window the front
 * entry and marks it current, and ChatClear or ClickFriendButtonShow later drop that current entry
 * from the queue.
 */
using System.Collections.Generic;
using Common;

namespace FenteDex
{
    /// <summary>
    /// One entry per sending friend; timeList and contentList run in parallel, the i-th time string
    /// belonging to the i-th message.
    /// </summary>
    public class FriendChatInfo
    {
        public ulong fullId;
        public string name;
        public List<string> timeList;
        public List<string> contentList;
    }

    public class FriendChatManager : Singleton<FriendChatManager>
    {
        public FriendChatOpenType openType=FriendChatOpenType.Unknow;
        public ulong curFriendFullId=0;
        
        /// <summary>
        /// Entry last handed out by GetNextChatInfo, or matched by AddInfo while its window was
        /// open; this is what gets removed from the queue.
        /// </summary>
        private FriendChatInfo mCurrentChatInfo = null;

        public List<FriendChatInfo> mFriendChatInfoList = new List<FriendChatInfo>();
        public string friendName = string.Empty;   
   
        /// <summary>
        /// Runs when the chat window closes: only the entry that was on screen is dropped, so other
        /// friends' waiting messages stay queued.
        /// </summary>
        public void ChatClear()
        {
            openType = FriendChatOpenType.Unknow;
            curFriendFullId = 0;
            
            friendName = string.Empty;
            if (mCurrentChatInfo != null)
            {
                mFriendChatInfoList.Remove(mCurrentChatInfo);
                mCurrentChatInfo = null;
            }
        }

        /// <summary>
        /// Unlike ChatClear, empties the whole queue and discards every waiting message.
        /// </summary>
        public void ReturnLoginClear()
        {
            openType = FriendChatOpenType.Unknow;
            curFriendFullId = 0;
            friendName = string.Empty;
            mFriendChatInfoList.Clear();
            if (mCurrentChatInfo != null)
            {
                mCurrentChatInfo = null;
            }
            
        }

        /// <summary>
        /// A zero id or an empty name falls back to the front entry, each on its own: if A and then
        /// B first wrote, the queue is [B, A] and B is chosen. A caller passing only an id
        /// therefore gets the front entry's name.
        /// </summary>
        public void ShowFriendChatPanel(FriendChatOpenType type, ulong fullId = 0, string name = "")
        {
            openType = type;
            if (fullId == 0)
            {
                if (mFriendChatInfoList.Count > 0)
                {
                    curFriendFullId = mFriendChatInfoList[0].fullId;
                }
                else
                {
                    curFriendFullId = 0;
                }
            }
            else
            {
                curFriendFullId = fullId;
            }
            
            if (string.Empty == name)
            {
                if (mFriendChatInfoList.Count > 0)
                {
                    friendName = mFriendChatInfoList[0].name;
                }
                else
                {
                    friendName = string.Empty;
                }
            }
            else
            {
                friendName = name;
            }

            GameUIManager.instance.ShowWindow("PFC_Chat", true);
            // With at most one waiting sender, opening the window covers everything pending, so
            // the prompt is stopped.
            if (mFriendChatInfoList.Count <= 1)
            {
                ClientEventManager.GetInstance().AddEvent(GameEventID.GEStopFriendPrompt);
            }
        }

        /// <summary>
        /// With nothing queued, this asks for the friend list window through a GEShowWindow event.
        /// If the chat window is already up, the entry it shows is removed first, so reopening
        /// moves on to the next waiting friend.
        /// </summary>
        public void ClickFriendButtonShow()
        {
            if (mFriendChatInfoList.Count <= 0)
            {
                ClientEvent clientEvent = ClientEventManager.GetInstance().AddEvent(GameEventID.GEShowWindow);
                if (clientEvent != null)
                {
                    clientEvent.SetID(GameEventID.GEShowWindow);
                    clientEvent.AddParameter("PFR_Frinends");
                }

            }
            else
            {
                if (!GameUIManager.instance.IsPanelVisible("PFC_Chat"))
                {
                    ShowFriendChatPanel(FriendChatOpenType.FriendBtnClick);
                }
                else
                {
                    if (mCurrentChatInfo != null)
                    {
                        mFriendChatInfoList.Remove(mCurrentChatInfo);
                    }
                    ShowFriendChatPanel(FriendChatOpenType.FriendBtnClick);
                }
            }
        }
        
        public int GetChatInfoListCount()
        {
            return mFriendChatInfoList.Count;
        }

        /// <summary>
        /// Only peeks: the entry stays queued until it is removed as current. Returns null on an
        /// empty queue.
        /// </summary>
        public FriendChatInfo GetNextChatInfo()
        {
            FriendChatInfo info = null;
            if (mFriendChatInfoList.Count > 0)
            {
                info = mFriendChatInfoList[0];
                mCurrentChatInfo = info;
            }
            return info;
        }

        /// <summary>
        /// The leading space lets callers append the result directly to a sender name.
        /// </summary>
        public string GetCurrentTime()
        {
            uint timeNow = CountDownManager.GetInstance().GetTimeNow();
            string time = string.Empty;
            ClientRTextSupport.GetLocalTimeRTextEx(timeNow, ClientRTextSupport.TDateTimeType.enDateTimeHHmmss, ref time);
            return " " + time;
        }

        /// <summary>
        /// isNewInfo becomes true when an existing entry matches the sender through
        /// FriendManager.IsShortIdEqual; that entry keeps its place in the queue and gets the
        /// message appended.
        /// </summary>
        public void AddInfo(ulong fullId, string name, string content)
        {
            bool isNewInfo = false;
            FriendChatInfo chatInfo = null;
            for(int i=0,icount=mFriendChatInfoList.Count; i<icount; ++i)
            {
                chatInfo = mFriendChatInfoList[i];
                if (chatInfo != null && FriendManager.IsShortIdEqual(chatInfo.fullId, fullId))
                {
                    isNewInfo = true;
                    chatInfo.timeList.Add(GetCurrentTime());
                    chatInfo.contentList.Add(content);
                    break;
                }
            }

            if (!isNewInfo)
            {
                chatInfo = new FriendChatInfo();
                chatInfo.fullId = fullId;
                chatInfo.name = name;
                chatInfo.timeList = new List<string>();
                chatInfo.timeList.Add(GetCurrentTime());
                chatInfo.contentList = new List<string>();
                chatInfo.contentList.Add(content);
                mFriendChatInfoList.Insert(0, chatInfo);
                // FriendMsgCount counts queued senders, not messages.
                RedIconManger.Instance.FriendMsgCount = (uint)mFriendChatInfoList.Count;
                ClientEventManager.GetInstance().AddEvent(GameEventID.GEAddTalkMsgMention);
            }

            // If the window is hidden, or the message comes from someone other than the friend on
            // screen, only GEFriendChatChange is raised. A message from the displayed friend goes
            // to the window as GEAddFriendChat, and its entry becomes current.
            if (!GameUIManager.instance.IsPanelVisible("PFC_Chat"))
            {
                ClientEventManager.GetInstance().AddEvent(GameEventID.GEFriendChatChange);
            }
            else
            {
                if (chatInfo != null)
                {
                    if (!FriendManager.IsShortIdEqual(chatInfo.fullId, curFriendFullId))
                    {
                        ClientEventManager.GetInstance().AddEvent(GameEventID.GEFriendChatChange);
                    }
                    else
                    {
                        ClientEvent clientEvent = ClientEventManager.GetInstance().AddEvent(GameEventID.GEAddFriendChat);
                        if (clientEvent != null)
                        {
                            clientEvent.SetID(GameEventID.GEAddFriendChat);
                            clientEvent.AddParameter(chatInfo);
                        }
                        mCurrentChatInfo = chatInfo;
                    }
                }
            }
        }
    }
}
