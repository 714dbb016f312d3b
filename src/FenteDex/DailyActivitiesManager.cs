/*
 * Holds the daily activity configuration and the player's activity and reward state as a
 * singleton. LoadDailyActivitiesConfig parses XML into lists of activities, rewards sorted by bit,
 * welfare entries and open-UI jumps, and sets aside the open-UI entry with the login id.
 * OnSetActivitiesStatus reads one 32-bit mask from the server stream. From it, it derives a
 * claimed flag for each activity by list position, a flag for each reward bit through OnSetReward,
 * and the liveness earned. The getters, GetRewardCheck and IsGetReward read that state, so they
 * depend on both the last status message and the loaded config order. OpenUiEvent turns a
 * colon-separated JumpPanel string into a queued client event, and OpenLoginOpenUI,
 * OpenUiEventFire and OpenUI choose which entry fires.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace FenteDex
{
    class DailyActivitiesManager : Singleton<DailyActivitiesManager>
    {
        private const float LoginOpenUiId = 8888;//7月19日活动，登陆跳转ui活动id配置必须是8888；
        /// <summary>
        /// Sorted by ascending mBit at the end of each load. UI slots index into it, and
        /// OnSetReward takes its bit range from the first and last entries.
        /// </summary>
        private List<ActivitiesReward> mActivitiesRewardList = new List<ActivitiesReward>();
        /// <summary>
        /// Config order matters: the activity at position i is read from bit i of the status mask.
        /// </summary>
        private List<DailyActivities> mDailyActivitiesList = new List<DailyActivities>();
        private List<Welfare> mWelfareList = new List<Welfare>();
        private List <OpenUi> mOpenUiList= new List<OpenUi>();
        /// <summary>
        /// Open-UI entry whose id equals LoginOpenUiId; it is kept out of mOpenUiList and only
        /// fired by OpenLoginOpenUI.
        /// </summary>
        private OpenUi mLoginOpenUI = null;
        /// <summary>
        /// Activity id mapped to GET_FLAG or NOT_GET_FLAG, rebuilt on every status message.
        /// </summary>
        private Dictionary<int, uint> mActivitieDict = new Dictionary<int, uint>();
        /// <summary>
        /// Reward bit number mapped to GET_FLAG or NOT_GET_FLAG, rebuilt by OnSetReward.
        /// </summary>
        private Dictionary<int, uint> mRewardDict = new Dictionary<int, uint>();
        private const int GET_FLAG = 1;
        private const int NOT_GET_FLAG = 0;
        /// <summary>
        /// Returned by GetTotal only when the activity list is null.
        /// </summary>
        private const int MAX_LIVENSS = 100;
        /// <summary>
        /// Returned by GetHighBit when no rewards are loaded.
        /// </summary>
        private const int HIGH_BIT = 31;
        /// <summary>
        /// Sum of the Liveness values of activities flagged GET_FLAG, recomputed on each status
        /// message.
        /// </summary>
        private int mLiveness = 0;
        private DailyActivities mDetailDailyActivities = null;
        /// <summary>
        /// Set by OpenUI once the last chained entry's window opens; after that, OpenUI returns at
        /// once until Reset.
        /// </summary>
        private bool mIsAllOpen = false;
        private bool mIsShowDailyActivityEffect = true;
        /// <summary>
        /// Fires the login entry when the PlayerPrefs key is missing or holds "true", then writes
        /// "false", so later calls skip it until the key is set to "true" again. With no login
        /// entry loaded, the key is left untouched.
        /// </summary>
        public void OpenLoginOpenUI()
        {
            if(mLoginOpenUI == null)
            {
                return;
            }

            string strLoginFlag = string.Empty;

            if(UnityEngine.PlayerPrefs.HasKey("T3.LoginFlag"))
            {
                strLoginFlag = UnityEngine.PlayerPrefs.GetString("T3.LoginFlag");
                if(strLoginFlag == "true")
                {
                    OpenUiEvent(mLoginOpenUI);
                }
            }

            else
            {
               OpenUiEvent(mLoginOpenUI);
            }
            UnityEngine.PlayerPrefs.SetString("T3.LoginFlag", "false");
        }
        /// <summary>
        /// JumpPanel must be at least two colon-separated parts. For example, "12:SomePanel" adds
        /// event 12 with the single parameter "SomePanel" and the entry's mTimeLapse as its time
        /// lock. A non-numeric event id throws inside the try and is only logged.
        /// </summary>
        public void OpenUiEvent(OpenUi openUiInfo)
        {
            if(openUiInfo == null)
            {
                return;
            }
            if(openUiInfo.mJumpPanel == string.Empty ||openUiInfo.mJumpPanel == string.Empty)
            {
                return;
            }
            string[] arrAlarmValue = openUiInfo.mJumpPanel.Split(':');
            if(arrAlarmValue == null || arrAlarmValue.Length<2)
            {
                return;
            }
            try
            {
                int iEventID = int.Parse(arrAlarmValue[0]);
                ClientEvent objPopEvent = RealSingleton<ClientEventManager>.GetInstance().AddEvent((Common.GameEventID)iEventID);
                if (objPopEvent != null)
                {
                    objPopEvent.SetTimelock(openUiInfo.mTimeLapse);
                    // Starts at 1 so the event id itself is not passed as a parameter.
                    for (int y = 1;y< arrAlarmValue.Length;y++)
                    {
                        objPopEvent.AddParameter(arrAlarmValue[y]);
                    }
                    
                }
            }
            catch (Exception exp)
            {
                ClientCommon.Log(exp.Message);
            }
            
        }
        /// <summary>
        /// Only writes a log entry; the login flag is written by OpenLoginOpenUI.
        /// </summary>
        public void SetLoginFlag()
        {
            UnityEngine.Debug.LogError("ShowInfo");
        }

        /// <summary>
        /// Starts the open-UI chain by firing the first entry, but only when a character is
        /// selected and its level reaches that entry's mOpenLevel. Later entries are fired by
        /// OpenUI.
        /// </summary>
        public void OpenUiEventFire()
        {

            if(null == mOpenUiList || mOpenUiList.Count == 0)
            {
                return;
            }

            if(null == mOpenUiList[0])
            {
                return;
            }
            CharSummary cs = Singleton<GameClient>.GetInstance().GetSelectChar();
            if(null== cs)
            {
                return;
            }
            if (cs.Level < mOpenUiList[0].mOpenLevel)
            {
                return;
            }

            OpenUiEvent(mOpenUiList[0]);
        }

        /// <summary>
        /// Advances the chain when a window opens. An entry whose second JumpPanel part equals
        /// windowName causes the next entry to fire. For example, with entries "5:Bag" then
        /// "6:Shop", OpenUI("Bag") fires the Shop entry, and OpenUI("Shop") sets mIsAllOpen because
        /// Shop is last. Chained entries are not level-checked, and the loop continues, so every
        /// matching entry triggers its successor.
        /// </summary>
        public void OpenUI(string windowName)
        {
            if (mIsAllOpen)
            {
                return;
            }

            if (null == mOpenUiList)
            {
                return;
            }

            if (windowName == string.Empty || windowName == string.Empty)
            {
                return;
            }
            for (int x = 0; x < mOpenUiList.Count; x++)
            {
                if (null == mOpenUiList[x])
                {
                    continue;
                }
                 string[] arrAlarmValue = mOpenUiList[x].mJumpPanel.Split(':');
                 if (arrAlarmValue == null || arrAlarmValue.Length < 2)
                 {
                     continue;
                 }
                 if (arrAlarmValue[1] != windowName)
                 {
                     continue;
                 }

                 if (x + 1 < mOpenUiList.Count)
                 {
                     OpenUiEvent(mOpenUiList[x + 1]);
                 }
                 else
                 {
                     mIsAllOpen = true;
                 }
            }
        }

        public void Init()
        {
            Clear();
        }
        /// <summary>
        /// Restores flags, liveness and the detail activity only; the config lists and both
        /// dictionaries are kept.
        /// </summary>
        public void Reset()
        {
            mIsShowDailyActivityEffect = true;
            mIsAllOpen = false;
            mLiveness = 0;
            mDetailDailyActivities = null;
        }
        /// <summary>
        /// Empties the config lists and both status dictionaries, then calls Reset; the stored
        /// login entry is kept.
        /// </summary>
        public void Clear()
        {
            mActivitiesRewardList.Clear();
            mDailyActivitiesList.Clear();
            mWelfareList.Clear();
            mOpenUiList.Clear();
            mActivitieDict.Clear();
            mRewardDict.Clear();
            Reset();
        }

        /// <summary>
        /// Clears the four lists but not the status dictionaries or the login entry; status flags
        /// from an earlier mask stay until the next status message. Elements with other names are
        /// skipped, and missing attributes leave the object's defaults.
        /// </summary>
        public void LoadDailyActivitiesConfig(string xmlText)
        {
            //导入配置表之前，先清空
            if (null != mActivitiesRewardList)
            {
                mActivitiesRewardList.Clear();
            }
            if (null != mDailyActivitiesList)
            {
                mDailyActivitiesList.Clear();
            }
            if (null != mWelfareList)
            {
                mWelfareList.Clear();
            }
            if (null != mOpenUiList)
            {
                mOpenUiList.Clear();
            }
            XmlReader reader = XmlReader.Create(new StringReader(xmlText));
            if (null == reader)
            {
                return;
            }

            //当全部节点数据都读取完毕之后 read 函数返回 False.
            while (reader.Read())
            {
                // MoveToContent skips whitespace and comments. On an element it stays put, so the
                // later branches test the same node.
                if (reader.MoveToContent() == XmlNodeType.Element && reader.Name == "ACTIVITIES")
                {
                    #region ACTIVITIES
                    DailyActivities dailyActivities = new DailyActivities();
                    if (reader.HasAttributes)
                    {
                        //ID
                        if (reader.GetAttribute("ID") != null)
                        {
                            try
                            {
                                // A non-numeric or out-of-range ID is logged and the default kept;
                                // the record is still added.
                                dailyActivities.mId = Convert.ToInt32(reader.GetAttribute("ID"));
                            }
                            catch (Exception exp)
                            {
                                Common.DebugLog.LogException(exp.Message.ToString());
                            }
                        }
                        //活跃度模块名称
                        if (reader.GetAttribute("ActivitiesName") != null)
                        {
                            dailyActivities.mActivitiesName = reader.GetAttribute("ActivitiesName");
                        }
                        //活跃度值
                        if (reader.GetAttribute("Liveness") != null)
                        {
                            // Kept as a string; OnSetActivitiesStatus and GetTotal parse it later,
                            // each with its own failure handling.
                            dailyActivities.mLiveness = reader.GetAttribute("Liveness");
                        }
                        //跳转界面
                        if (reader.GetAttribute("JumpPanel") != null)
                        {
                            dailyActivities.mJumpPanel = reader.GetAttribute("JumpPanel");
                        }
                        //图标图集
                        if (reader.GetAttribute("Atlas") != null)
                        {
                            dailyActivities.mAtlas = reader.GetAttribute("Atlas");
                        }
                        //图标名称
                        if (reader.GetAttribute("Icon") != null)
                        {
                            dailyActivities.mIcon = reader.GetAttribute("Icon");
                        }
                        //是否有动效
                        if (reader.GetAttribute("EffectVisible") != null)
                        {
                            dailyActivities.mEffectVisible = reader.GetAttribute("EffectVisible");
                        }
                        //开放等级
                        if (reader.GetAttribute("OpenLevel") != null)
                        {
                            try
                            {
                                dailyActivities.mOpenLevel = Convert.ToInt32(reader.GetAttribute("OpenLevel"));
                            }
                            catch (Exception exp)
                            {
                                Common.DebugLog.LogException(exp.Message.ToString());
                            }
                        }
                        //玩法说明
                        if (reader.GetAttribute("PlayDetail") != null)
                        {
                            dailyActivities.mPlayDetail = reader.GetAttribute("PlayDetail");
                        }
                        //开启条件
                        if (reader.GetAttribute("OpenStr") != null)
                        {
                            dailyActivities.mOpenStr = reader.GetAttribute("OpenStr");
                        }
                        //每日参与次数
                        if (reader.GetAttribute("JoinTime") != null)
                        {
                            dailyActivities.mJoinTime = reader.GetAttribute("JoinTime");
                        }
                        //活动类型
                        if (reader.GetAttribute("ActivityType") != null)
                        {
                            dailyActivities.mActivityType = reader.GetAttribute("ActivityType");
                        }
                        //排序权重
                        if (reader.GetAttribute("SortWeight") != null)
                        {
                            // Unlike the other numeric attributes, this parse is not wrapped. A
                            // non-numeric or negative value throws out of the whole load, leaving
                            // the lists partly filled.
                            dailyActivities.mSortWeight = UInt32.Parse(reader.GetAttribute("SortWeight"));
                        }
                    }
                    if (dailyActivities != null)
                    {
                        mDailyActivitiesList.Add(dailyActivities);
                    }
                    #endregion
                }
                else if (reader.MoveToContent() == XmlNodeType.Element && reader.Name == "REWARD")
                {
                    #region REWARD
                    ActivitiesReward activitiesReward = new ActivitiesReward();
                    if (reader.HasAttributes)
                    {
                        if (reader.GetAttribute("Bit") != null)
                        {
                            try
                            {
                                // Position of this reward's claimed flag in the server status
                                // mask.
                                activitiesReward.mBit = Convert.ToInt32(reader.GetAttribute("Bit"));
                            }
                            catch (Exception exp)
                            {
                                Common.DebugLog.LogException(exp.Message.ToString());
                            }
                        }
                        //活跃度
                        if (reader.GetAttribute("Liveness") != null)
                        {
                            try
                            {
                                // Liveness the player must reach before GetRewardCheck reports
                                // this reward as claimable.
                                activitiesReward.mLiveness = Convert.ToInt32(reader.GetAttribute("Liveness"));
                            }
                            catch (Exception exp)
                            {
                                Common.DebugLog.LogException(exp.Message.ToString());
                            }
                        }
                        if (reader.GetAttribute("SHEET") != null)
                        {
                            activitiesReward.mItemSheet = reader.GetAttribute("SHEET");
                        }
                    }
                    if (activitiesReward != null)
                    {
                        mActivitiesRewardList.Add(activitiesReward);
                    }
                    #endregion
                }
                else if (reader.MoveToContent() == XmlNodeType.Element && reader.Name == "WELFARE")
                {
                    #region WELFARE
                    Welfare welfare = new Welfare();
                    if (reader.HasAttributes)
                    {
                        //ID
                        if (reader.GetAttribute("ID") != null)
                        {
                            try
                            {
                                welfare.mId = Convert.ToInt32(reader.GetAttribute("ID"));
                            }
                            catch (Exception exp)
                            {
                                Common.DebugLog.LogException(exp.Message.ToString());
                            }
                        }
                        //福利模块名称
                        if (reader.GetAttribute("ActivitiesName") != null)
                        {
                            welfare.mActivitiesName = reader.GetAttribute("ActivitiesName");
                        }
                        //跳转界面
                        if (reader.GetAttribute("JumpPanel") != null)
                        {
                            welfare.mJumpPanel = reader.GetAttribute("JumpPanel");
                        }
                        //图标图集
                        if (reader.GetAttribute("Atlas") != null)
                        {
                            welfare.mAtlas = reader.GetAttribute("Atlas");
                        }
                        //图标名称
                        if (reader.GetAttribute("Icon") != null)
                        {
                            welfare.mIcon = reader.GetAttribute("Icon");
                        }
                        //开放等级
                        if (reader.GetAttribute("OpenLevel") != null)
                        {
                            try
                            {
                                welfare.mOpenLevel = Convert.ToInt32(reader.GetAttribute("OpenLevel"));
                            }
                            catch (Exception exp)
                            {
                                Common.DebugLog.LogException(exp.Message.ToString());
                            }
                        }
                    }
                    if (welfare != null)
                    {
                        mWelfareList.Add(welfare);
                    }
                    #endregion
                }
                else if (reader.MoveToContent() == XmlNodeType.Element && reader.Name == "OPENUI")
                {
                    #region OPENUI
                    OpenUi openui = new OpenUi();
                    if (reader.HasAttributes)
                    {
                        //ID
                        if (reader.GetAttribute("ID") != null)
                        {
                            try
                            {
                                openui.mId = Convert.ToInt32(reader.GetAttribute("ID"));
                            }
                            catch (Exception exp)
                            {
                                Common.DebugLog.LogException(exp.Message.ToString());
                            }
                        }

                        //跳转界面
                        if (reader.GetAttribute("JumpPanel") != null)
                        {
                            openui.mJumpPanel = reader.GetAttribute("JumpPanel");
                        }
 
                        //开放等级
                        if (reader.GetAttribute("OpenLevel") != null)
                        {
                            try
                            {
                                openui.mOpenLevel = Convert.ToInt32(reader.GetAttribute("OpenLevel"));
                            }
                            catch (Exception exp)
                            {
                                Common.DebugLog.LogException(exp.Message.ToString());
                            }
                        }

                        if (reader.GetAttribute("TimeLapse") != null)
                        {
                            float timeLapse = 0;
                            // An unparsable value leaves timeLapse at 0, so the event gets no
                            // delay from it.
                            float.TryParse(reader.GetAttribute("TimeLapse"),out timeLapse);
                            openui.mTimeLapse = timeLapse;
                        }
                    }
                    
                    // The login entry goes to mLoginOpenUI instead of the list; if several share
                    // that id, the last one read wins.
                    if (openui.mId == LoginOpenUiId)
                    {
                        mLoginOpenUI = openui;
                    }
                    if (openui != null && openui.mId != LoginOpenUiId)
                    {
                        mOpenUiList.Add(openui);
                    }
                    #endregion
                }
            }
            reader.Close();
            //冒泡排序
            for (int i = 0; i < mActivitiesRewardList.Count - 1; i++)
            {
                for (int j = i + 1; j < mActivitiesRewardList.Count; j++)
                {
                    if (mActivitiesRewardList[i].mBit > mActivitiesRewardList[j].mBit)
                    {
                        ActivitiesReward temp = mActivitiesRewardList[i];
                        mActivitiesRewardList[i] = mActivitiesRewardList[j];
                        mActivitiesRewardList[j] = temp;
                    }
                }
            }
        }

        public List<ActivitiesReward> getActivitiesRewardList()
        {
            return mActivitiesRewardList;
        }

        public List<DailyActivities> getDailyActivitiesList()
        {
            return mDailyActivitiesList;
        }
        public List<Welfare> getWelfareList()
        {
            return mWelfareList;
        }

        public List<OpenUi> getOpenUiList()
        {
            return mOpenUiList;
        }

        /// <summary>
        /// Reads one UInt32 from the stream and maps the activity at position i to bit i. For
        /// example, mask 0b101 with three activities flags positions 0 and 2 as GET_FLAG and
        /// position 1 as NOT_GET_FLAG. With more than 32 activities, 2 to the power 32 does not fit
        /// a UInt32 and Convert.ToUInt32 throws.
        /// </summary>
        public void OnSetActivitiesStatus(ref ZenraLix.BitMemStream impulse)
        {
            //先清空
            if (null != mActivitieDict)
            {
                mActivitieDict.Clear();
            }

            UInt32 bitSetStatus = 0;
            impulse.Serial(ref bitSetStatus);

            if (null == mDailyActivitiesList)
            {
                return;
            }

            for (int i = 0; i < mDailyActivitiesList.Count; i++)
            {
                UInt32 status = bitSetStatus & Convert.ToUInt32(Math.Pow(2, i));
                status = (status == 0) ? (uint)NOT_GET_FLAG : (uint)GET_FLAG;
                mActivitieDict[mDailyActivitiesList[i].mId] = status;
            }

            // The same mask feeds the reward flags, so activity and reward bits share one word.
            OnSetReward(bitSetStatus);

            // Earned liveness, e.g. Liveness values "10", "20" and "5" with flags 1, 0, 1 give 15.
            // A non-numeric value stops the loop inside the try, keeping the partial sum reached
            // so far.
            mLiveness = 0;
            try
            {
                for (int i = 0; i < mDailyActivitiesList.Count; ++i)
                {
                    UInt32 mFlag = 0;
                    if (!mActivitieDict.TryGetValue(mDailyActivitiesList[i].mId, out mFlag))
                    {
                        continue;
                    }
                    if (mFlag == GET_FLAG)
                    {
                        mLiveness += int.Parse(mDailyActivitiesList[i].mLiveness);
                    }
                }
            }
            catch (Exception exp)
            {
                UnityEngine.Debug.LogWarning("OnSetActivitiesStatus Exception: " + exp.ToString());
            }
        }
        /// <summary>
        /// Flags every bit from the first to the last reward's mBit inclusive, including gaps:
        /// reward bits 20 and 22 give entries 20, 21 and 22. This relies on the sort done at load
        /// time; with no rewards or a null first entry, the dictionary stays empty.
        /// </summary>
        public void OnSetReward(UInt32 activitiesStatus)
        {
            //先清空
            if (null != mRewardDict)
            {
                mRewardDict.Clear();
            }

            if (null == mActivitiesRewardList || mActivitiesRewardList.Count == 0 || null == mActivitiesRewardList[0])
            {
                return;
            }

            UInt32 bitSetStatus = activitiesStatus;
            for (int i = mActivitiesRewardList[0].mBit; null !=mActivitiesRewardList[mActivitiesRewardList.Count - 1] && i <= mActivitiesRewardList[mActivitiesRewardList.Count - 1].mBit; i++)
            {
                UInt32 status = bitSetStatus & Convert.ToUInt32(Math.Pow(2, i));
                status = (status == 0) ? (uint)NOT_GET_FLAG : (uint)GET_FLAG;
                mRewardDict[i] = status;
            }
        }
        /// <summary>
        /// Ids absent from the last status message report NOT_GET_FLAG.
        /// </summary>
        public UInt32 GetActivitieStatus(int ID)
        {
            if (null != mActivitieDict && mActivitieDict.ContainsKey(ID))
            {
                return mActivitieDict[ID];
            }
            else
            {
                return NOT_GET_FLAG;
            }
        }
        /// <summary>
        /// The key looked up is a reward bit as stored by OnSetReward; an unknown key reports
        /// NOT_GET_FLAG.
        /// </summary>
        public UInt32 GetRewardStatus(int liveness)
        {
            if (null != mRewardDict && mRewardDict.ContainsKey(liveness))
            {
                return mRewardDict[liveness];
            }
            else
            {
                return NOT_GET_FLAG;
            }
        }

        public Dictionary<int, UInt32> GetActivitieDict()
        {
            return mActivitieDict;
        }
        public Dictionary<int, UInt32> GetRewardDict()
        {
            return mRewardDict;
        }

        /// <summary>
        /// After the load-time sort this is the largest configured bit.
        /// </summary>
        public int GetHighBit()
        {
            if(mActivitiesRewardList!=null && mActivitiesRewardList.Count > 0)
            {
                return mActivitiesRewardList[mActivitiesRewardList.Count - 1].mBit;

            }
            return HIGH_BIT;
        }

        /// <summary>
        /// Gets the total.
        /// </summary>
        /// <returns>The total.</returns>
        public int GetTotal()
        {
            // Totals the configured Liveness of all activities, completed or not. Non-numeric
            // values are logged and skipped.
            if (null == mDailyActivitiesList)
            {
                return MAX_LIVENSS;
            }
            int total = 0;
            for (int i = 0; i < mDailyActivitiesList.Count; ++i)
            {
                if(mDailyActivitiesList[i] != null)
                {
                    try
                    {
                        total += Convert.ToInt32(mDailyActivitiesList[i].mLiveness);
                    }
                    catch (Exception exp)
                    {
                        Common.DebugLog.LogException(exp.Message.ToString());
                    }                    
                }
            }
            return total;
        }
        public int GetLiveness()
        {
            return mLiveness;
        }

        /// <summary>
        /// Sends the get activity request.
        /// </summary>
        public void GetActivity()
        {
            T3MsgHandle.MsgActivityLiveness.GetActivity();
            // Building info is requested along with the activity request.
            Singleton<GroupBuildingManager>.GetInstance().SendBuildInfo();
        }

        /// <summary>
        /// Sends the get reward.
        /// </summary>
        public void GetReward()
        {
            T3MsgHandle.MsgActivityLiveness.GetReward();
        }

        /// <summary>
        /// Gets the reward ex.
        /// </summary>
        /// <param name="bit">Bit.</param>
        public void GetRewardEx(int bit)
        {
            // The bit is cast to a byte; values 0 to 255 pass unchanged.
            T3MsgHandle.MsgActivityLiveness.GetRewardEx((byte)bit);
        }
        //保存当前的活动信息
        public void SetDetailDailyActivities(DailyActivities dailyActivities)
        {
            // A null argument stores a new empty record, so the getter returns non-null after any
            // call until Reset sets it back to null.
            if(null == dailyActivities)
            {
                mDetailDailyActivities = new DailyActivities();
            }
            else
            {
                mDetailDailyActivities = dailyActivities;
            }           
        }
        public DailyActivities GetDetailDailyActivities()
        {
            return mDetailDailyActivities;
        }
        /// <summary>
        /// Counts rewards that are claimable now: liveness reached and the bit still 0. For
        /// example, liveness 50 with unclaimed rewards needing 20, 40 and 60 gives 2. The loop
        /// stops at the first null entry, and bits missing from the dictionary are skipped.
        /// </summary>
        public int IsGetReward()
        { 
            int reward = 0;
            if(null == mRewardDict)
            {
                return reward;
            }
            if (null ==  mActivitiesRewardList)
            {
                return reward;
            }
            for (int i = 0; i < mActivitiesRewardList.Count && null != mActivitiesRewardList[i]; i++)
            {
                if (!mRewardDict.ContainsKey(mActivitiesRewardList[i].mBit))
                {
                    continue;
                }
                if (mLiveness >= mActivitiesRewardList[i].mLiveness && mRewardDict[mActivitiesRewardList[i].mBit] == 0)
                {

                    reward++;

                }
            }

            return reward;
        }
        /// <summary>
        /// Same test for one reward by list index. It returns false when the index is past the end
        /// or the bit has no status yet, e.g. before any status message.
        /// </summary>
        public bool GetRewardCheck(int mGiftIndex)
        {
            if(null == mRewardDict)
            {
                return false;
            }
            if (null == mActivitiesRewardList || mGiftIndex >= mActivitiesRewardList.Count)
            {
                return false;
            }
            if (!mRewardDict.ContainsKey(mActivitiesRewardList[mGiftIndex].mBit))
            {
                return false;
            }

            if (mLiveness >= mActivitiesRewardList[mGiftIndex].mLiveness && mRewardDict[mActivitiesRewardList[mGiftIndex].mBit] == 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Starts true and is set back to true by Reset.
        /// </summary>
        public bool IsShowDailyActivityEffect
        {
            get { return mIsShowDailyActivityEffect; }
            set { mIsShowDailyActivityEffect = value; }
        }
    }
}
