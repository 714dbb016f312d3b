/*
 * Keeps the client's dungeon state: chapter lists built from sheet data, per-dungeon progress
 * records decoded from server bit streams, the current selection and tracking position,
 * new-dungeon red dots, and whether a run is in progress. InitAllListBySheet fills the story,
 * elite and timed lists that the count, lookup, red-dot and tracking methods read, and Clear
 * empties them again. Progress records live in mDungeonDetailMap, filled through
 * AddDungeonDetailToIndexMap and updated by sheet id from the serializers. SetPlaying opens and
 * closes a run: it starts or cancels the countdown that writes remaining time into mStatistics,
 * and it resets the list of materials gained in the run. Handlers registered in Init react to
 * level-ups, timed-countdown events and item gains, and Free removes them.
 */
using System.Collections.Generic;
using UnityEngine;
using ZentaRix;
using T3Sheets;
using T3MsgHandle;
using Common;
using INVENTORY;
using FenteDex;
using T3StringManager;
using System;

namespace FenteDex
{
    /// <summary>
    /// One shared instance through Singleton&lt;DungeonManager&gt;. Clear and ResetDungeonManager
    /// reset different parts of the state below: Clear drops the lists and the record map, and
    /// ResetDungeonManager keeps them but relocks the records.
    /// </summary>
    class DungeonManager : Singleton<DungeonManager>       // singleton
    {
       
        /// <summary>
        /// Reasons the server reports for refusing dungeon entry. The values are distinct powers of
        /// two, and InitDunEntFailedInfoKey maps each single value to a string key, so zero or a
        /// combination of values has no entry.
        /// </summary>
        private enum TCharStatus : int
        {
            enEmpty = 0,
            enInDungeon = 1,
            enInSignPvP = 2,
            enInSignPVE = 4,
            enInDunRush = 8,
            enInTeam = 16,
            enInSignCangQiong = 32,
            enInShilianRush = 64, //历练中
        }

        class ObtainItemSheetInfo
        {
            public ItemSheet itemSheet;
            public int count;
        }

        /// <summary>
        /// Upper bound on the reward entries SerialRewardInfo and SerialRewardCount read from a
        /// message; a larger count is clamped, e.g. 12 becomes 8.
        /// </summary>
        public const int MAX_ITEM_NUMBER = 8;

        /// <summary>
        /// Written by SetDunType. GetDunType reports Unknown unless a run is in progress, while
        /// PlayDeathEffect and CanAttackPlayer read this field directly whatever mPlaying is.
        /// </summary>
        private Common.TDungeonType mDunType = TDungeonType.Unknown;

        /// <summary>
        /// True between SetPlaying(true) and SetPlaying(false). GetPvP, GetDunType, OnItemAdd,
        /// ConnectedInScence and GetSendPosInterval all depend on it.
        /// </summary>
        private bool mPlaying = false;

        /// <summary>
        /// Cleared on every SetPlaying call in either direction; only SetDunFailed sets it in
        /// between.
        /// </summary>
        private bool mDunFailed = false;

        /// <summary>
        /// Cleared by SetPlaying. LeaveDungeon checks it to let the PvP-style dungeon types leave
        /// without asking the user entity.
        /// </summary>
        private bool mDungeonFinished = false;

        /// <summary>
        /// Set only through SetPvP and read only by GetSendPosInterval; GetPvP ignores it and asks
        /// the current dungeon sheet instead.
        /// </summary>
        private bool mIsPvP = false;

        /// <summary>
        /// Run timers: the countdown callbacks below write the main and the timed remaining values
        /// into it, and SetPlaying reads its starting time from it.
        /// </summary>
        private DungeonStatistics mStatistics = new DungeonStatistics();

        /// <summary>
        /// Set only by ResetStatistics; stays null if the sheet id has no dungeon sheet.
        /// </summary>
        private T3Sheets.DungeonSheet mCurrentDungeon = null;

        /// <summary>
        /// Chooses which list GetChapterCount and GetDungeonLabelList read (Normal for story, Elite
        /// for the elite list); GetSeeKSheet answers only in Seek.
        /// </summary>
        private TDungeonGroupType mGroupType = TDungeonGroupType.Normal;

        /// <summary>
        /// Records keyed by dungeon sheet id. The first entry for an id is kept, and Clear empties
        /// the map, so records read after a Clear find nothing to update until details are added
        /// again.
        /// </summary>
        private Dictionary<uint, DungeonDetail> mDungeonDetailMap = new Dictionary<uint, DungeonDetail>();

        /// <summary>
        /// Reward candidates; SerialRewardInfo resets it and refills the item list, and
        /// SerialRewardCount appends the counts.
        /// </summary>
        private DungeonReward mRewardInfo = new DungeonReward();

        // 副本中已经获得的材料列表。
        private List<ItemQuantity> mObtainItemSheetInfoList = new List<ItemQuantity>();
        

        //索引编号，从地图窗口跳转过来时，设置该变量
        private int mTrackingDunPage = -1;
        /// <summary>
        /// Chapter position of the tracked dungeon; -1 means nothing has been set. It is set from
        /// map-window arguments in SetCurrentDungeon or by TrackingDungeon.
        /// </summary>
        public int TrackingDunPage
        {
            get { return mTrackingDunPage; }
            set { mTrackingDunPage = value; }
        }

        private int mTrakingList = -1;
        /// <summary>
        /// Group position inside the tracked chapter. TrackingDungeon and GetDungonBySheetID pass
        /// the backing field by ref to chapter lookups, so those lookups may overwrite it.
        /// </summary>
        public int TrakingList
        {
            get { return mTrakingList; }
            set { mTrakingList = value; }
        }

        private int mTrakingIndex = -1;
        /// <summary>
        /// Dungeon position inside the tracked group; it is passed by ref in the same way as
        /// mTrakingList.
        /// </summary>
        public int TrakingIndex
        {
            get { return mTrakingIndex; }
            set { mTrakingIndex = value; }
        }

        private bool mIsDunTrack = false;
        /// <summary>
        /// Set to true by SetCurrentDungeon and TrackingDungeon; nothing in this class sets it back
        /// to false.
        /// </summary>
        public bool IsDunTrack
        {
            get { return mIsDunTrack; }
            set { mIsDunTrack = value; }
        }

        /// <summary>
        /// Plain stored positions for the timed-dungeon view; nothing here reads them besides their
        /// getters.
        /// </summary>
        private int mSeekDungeonIndex = 0;
        private int mSeekLabelIndex = 0;

        /// <summary>
        /// Shared list passed by ref to every DungeonChapterDetail.Init while the lists are built,
        /// so all chapters append into the same list; it is emptied before each rebuild.
        /// </summary>
        private List<UInt32> mDungeonSheetIdList = new List<UInt32>();

        private T3Sheets.DgActivitySheet mCurrentActivitySheet = null;
        private List<DungeonChapterDetail> mStoryDungeonList = new List<DungeonChapterDetail>();
        private List<DungeonChapterDetail> mPreventDungeonList = new List<DungeonChapterDetail>();
        /// <summary>
        /// Timed-dungeon group sheets named by the label lists of ChapterType 2 chapters, in the
        /// order the labels are listed.
        /// </summary>
        private List<T3Sheets.DgActivitySheet> activitySheetList = new List<DgActivitySheet>();
        /// <summary>
        /// Name of the last ChapterType 2 chapter that has a label list; with several such chapters
        /// the later one overwrites the earlier.
        /// </summary>
        private string chaperName = string.Empty;


        /// <summary>
        /// Ids of ActivitySheets flagged as new. FlushLevel adds to it, RemoveSeekRedIcon removes
        /// one entry at a time, and the red-dot counters count each entry.
        /// </summary>
        private List<uint> mRedCountList = new List<uint>();
       
        private DungeonChapterDetail mCurrentChapterDetail = null;
        private DungeonGroupDetail mCurrentGroupDetail = null;
        private DungeonDetail mCurrentDetail = null;

        /// <summary>
        /// Handle for the main run countdown. It is registered in SetPlaying(true) and cancelled
        /// when a new run starts or in SetPlaying(false).
        /// </summary>
        private CountDownManager.CountDonwRegisterInfo mCountDownInfo = null;

        /// <summary>
        /// Handle for the second, timed countdown that OnTimeDyn starts; SetPlaying(false) cancels
        /// it.
        /// </summary>
        private CountDownManager.CountDonwRegisterInfo mTimeDynCD = null;

        //副本进入错误提示key
        protected Dictionary<ulong, string> mDunEntFailedInfoKeyList = new Dictionary<ulong, string>();

        #region[剧情动画]
        //该值 用于设置能否自动播放剧情动画
        public bool firstShowEliteDun = true;
        /// <summary>
        /// Both flags start true and are set back to true by Clear and ResetDungeonManager; nothing
        /// in this class sets them to false.
        /// </summary>
        public bool firstShowNormalDun = true;

        #endregion
        public DungeonManager()
        {

        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {

            // Registers four handlers, then wipes the data and fills the entry-failure key map.
            // Free removes the same four handlers.
            RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEOnLevelUp, new ClientEventManager.VoidDelegate(FlushLevel));
            RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GELoadSceneEnd, new ClientEventManager.VoidDelegate(OnLoadSceneComplete));
            RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEFBTimeDyn, new ClientEventManager.VoidDelegate(OnTimeDyn));//副本内动态计时
            RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.enGEItemAdd, new ClientEventManager.VoidDelegate(OnItemAdd)); 
            Clear();
            InitDunEntFailedInfoKey();
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Free()
        {
            // Removal builds new delegates, which compare equal to those added in Init because C#
            // delegates with the same target and method are equal.
            RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEOnLevelUp, new ClientEventManager.VoidDelegate(FlushLevel));
            RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GELoadSceneEnd, new ClientEventManager.VoidDelegate(OnLoadSceneComplete));
            RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEFBTimeDyn, new ClientEventManager.VoidDelegate(OnTimeDyn));//副本内动态计时
            RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.enGEItemAdd, new ClientEventManager.VoidDelegate(OnItemAdd));

            Clear();
        }

        /// <summary>
        /// 清除数据
        /// </summary>
        public void Clear()
        {
            #region[剧情动画]
            // Drops the current selections and every sheet-built list and record, so
            // InitAllListBySheet has to run again before any lookup. mPlaying, mGroupType and the
            // tracking positions are left as they are.
            firstShowEliteDun=true;
            firstShowNormalDun=true;
            #endregion

            mCurrentChapterDetail = null;
            mCurrentGroupDetail = null;
            mCurrentDetail = null;
            mCountDownInfo = null;
            // Only the handles are dropped here; SetPlaying(false) is the step that cancels the
            // countdowns themselves.
            mTimeDynCD = null;


            mStoryDungeonList.Clear();
            activitySheetList.Clear();
            mPreventDungeonList.Clear();
            mStatistics.Clear();
            mRewardInfo.Reset();
            mObtainItemSheetInfoList.Clear();
            mDungeonDetailMap.Clear();
            mDungeonSheetIdList.Clear();
            mRedCountList.Clear();
        }

        public void InitAllListBySheet()
        {
            // Rebuilds the lists from every DGCHAPTER sheet. A null result returns before
            // clearing, so the old lists stay in place.
            List<T3Sheets.EntitySheet> sheetList = Singleton<SheetManager>.GetInstance().GetAllSheets(Common.SheetType.DGCHAPTER);

            if (sheetList == null)
                return;

            mStoryDungeonList.Clear();
            mPreventDungeonList.Clear();
            activitySheetList.Clear();

            mDungeonSheetIdList.Clear();

            for (int i = 0; i < sheetList.Count; i++)
            {
                var entityt = sheetList[i];
                if (entityt == null)
                {
                    continue;
                }

                DgChapterSheet used = entityt as DgChapterSheet;
                if (used == null)
                {
                    continue;
                }

                string sheetName = string.Empty;
                if (used.sheetID != null)
                {
                    sheetName = used.sheetID.Name;
                }

                // Only sheets whose name starts with "jq" are used. ChapterType 0 goes to the
                // story list, 1 to the elite list and 2 supplies timed group sheets; any other
                // type is skipped. Each list keeps the order of the sheets.
                if (!string.IsNullOrEmpty(sheetName) && sheetName.StartsWith("jq"))
                {
                    if (used.ChapterType == 0)
                    {
                        DungeonChapterDetail d = new DungeonChapterDetail();
                        // mDungeonSheetIdList is passed by ref, so this chapter appends its ids to
                        // the list shared by all chapters.
                        d.Init(used, ref mDungeonSheetIdList);
                        mStoryDungeonList.Add(d);
                    }
                    else if (used.ChapterType == 1)
                    {
                        DungeonChapterDetail d = new DungeonChapterDetail();
                        d.Init(used, ref mDungeonSheetIdList);
                        mPreventDungeonList.Add(d);
                    }
                    else if (used.ChapterType == 2)
                    {
                        if (used.SeekLabelList == null)
                        {
                            continue;
                        }

                        chaperName = used.ChapterName;

                        for (int j = 0; j < used.SeekLabelList.Length; j++)
                        {
                            // Each label is the name of a DgActivitySheet. A name that does not
                            // resolve is logged and skipped, so the timed list can be shorter than
                            // the label list.
                            DgActivitySheet seekSheet = Singleton<SheetManager>.GetInstance().GetSheetByName(used.SeekLabelList[j]) as DgActivitySheet;
                            if (seekSheet == null)
                            {
                                Debug.LogError("seekSheet is null");
                                continue;
                            }
                            activitySheetList.Add(seekSheet);
                        }
                    }
                }
            }
        }

        public string GetSeekChapterName()
        {
            return chaperName;
        }
        #region[manage dungeon condition]
        /// <summary>
        /// dungeonsheetId
        /// </summary>
        /// <param name="id"></param>
        public void AddDungeonDetailToIndexMap(uint id, DungeonDetail detail)
        {
            // The first call for an id wins. Later calls with the same id are ignored, even when
            // the stored value is null.
            if (mDungeonDetailMap.ContainsKey(id))
            {
                return;
            }

            mDungeonDetailMap[id] = detail;
        }

        /// <summary>
        /// clearTimes:通过次数 =0服务器没有通关  >=1已通关
        /// </summary>
        /// <param name="id"></param>
        /// <param name="clearanceTimes"></param>
        /// <param name="bestStar"></param>
        /// <param name="lordId"></param>
        /// <param name="lordIUName"></param>
        public void UpdateDungeonRecord(uint id, int clearanceTimes, int bestStar, ulong lordId, string lordIUName, bool isLast, bool rewardGot)
        {
            DungeonDetail detail = null;

            // Ids with no entry are ignored without any message. A known record is unlocked and
            // overwritten with the server's clear count, stars, owner and reward flag.
            if (mDungeonDetailMap.TryGetValue(id, out detail))
            {
                if (detail == null)
                {
                    return;
                }

                detail.SetLocked(false);

                detail.ClearanceTimes = clearanceTimes;

                detail.BestStar = bestStar;

                detail.LordIUId = lordId;

                detail.LordIUName = lordIUName;

                detail.mRewardGot = rewardGot;
            }
        }

        /// <summary>
        /// Unlike UpdateDungeonRecord, it keeps the lock state and owner fields, and it raises
        /// GEDungeonClearRewrd after each update of a known id.
        /// </summary>
        public void UpdateDungeonRecord2(uint id, int clearTimes, int bestStar, bool rewardGot)
        {
            DungeonDetail detail = null;
            if (mDungeonDetailMap.TryGetValue(id, out detail))
            {
                if (detail == null)
                {
                    return;
                }
                detail.ClearanceTimes = clearTimes;
                detail.BestStar = bestStar;
                detail.mRewardGot = rewardGot;

                RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEDungeonClearRewrd);
            }
        }

        /// <summary>
        /// Returns null when the id was never added through AddDungeonDetailToIndexMap.
        /// </summary>
        public DungeonDetail GetDungeonDetail(uint id)
        {
            DungeonDetail retDungeonDetail = null;

            if (mDungeonDetailMap.TryGetValue(id, out retDungeonDetail))
            {
                return retDungeonDetail;
            }

            return retDungeonDetail;
        }

        /// <summary>
        /// 追踪地图
        /// </summary>
        /// <param name="showArgs"></param>
        public void SetCurrentDungeon(List<string> showArgs = null)
        {
            // Expects at least four non-null strings: a group code, then the chapter page, list
            // and index. Codes 1, 2 and 3 select Normal, Elite and Seek; any other code keeps the
            // current group but still sets tracking. Example: ["2","0","1","3"] gives Elite, page
            // 0, list 1, index 3.
            if (showArgs == null || showArgs.Count < 4)
            {
                return;
            }
            if (showArgs[0] == null || showArgs[1] == null || showArgs[2] == null || showArgs[3] == null)
                return;
            // Convert.ToInt32 throws on text that is not a number. The exception is logged, and
            // the fields already assigned keep their new values: if the third string is bad,
            // IsDunTrack and TrackingDunPage are already set.
            try
            {
                #region[转码]
                switch (Convert.ToInt32(showArgs[0]))
                {
                    case 1:
                        SetDungeonGroupType(TDungeonGroupType.Normal);
                        break;
                    case 2:
                        SetDungeonGroupType(TDungeonGroupType.Elite);
                        break;
                    case 3:
                        SetDungeonGroupType(TDungeonGroupType.Seek);
                        break;
                    default:
                        break;
                }
                #endregion

                this.IsDunTrack = true;
                TrackingDunPage = Convert.ToInt32(showArgs[1]);
                TrakingList = Convert.ToInt32(showArgs[2]);
                TrakingIndex = Convert.ToInt32(showArgs[3]);
            }
            catch (Exception ex)
            {
                DebugLog.LogException(ex.Message.ToString());
            }
        }

        /// <summary>
        /// First relocks and zeroes every known record so that data from a previous account cannot
        /// remain. It then reads a ushort count followed by that many records; dungeons missing
        /// from the stream stay locked.
        /// </summary>
        public void SerialAllDungeonRecords(ref ZenraLix.BitMemStream bms)
        {
            //清空之前所有索引对象记录, 靠它本身的信息枚举生成本玩家的记录
            //确保 旧账号下生成的对象不会带入到新账号
            if (mDungeonDetailMap != null)
            {
                foreach (var item in mDungeonDetailMap)
                {
                    DungeonDetail detail = item.Value;
                    if (detail != null)
                    {
                        detail.SetLocked(true);

                        detail.ClearanceTimes = 0;

                        detail.BestStar = 0;

                        detail.LordIUId = 0;

                        detail.LordIUName = string.Empty;

                        detail.mRewardGot = false;
                    }
                }
            }

            ushort dungeonRecordCount = 0;
            bms.Serial(ref dungeonRecordCount);
            // i holds the count and j counts up, so isLast is true only for the final record.
            // Example: a count of 3 gives false, false, true; a count of 0 reads nothing after the
            // count.
            for (int i = dungeonRecordCount, j = 0; j < i; j++)
            {
                bool isLast = false;

                if (i - j <= 1)
                {
                    isLast = true;
                }

                SerialDungeonRecords(ref bms, isLast);
            }

        }

        public void SerialDungeonRecords(ref ZenraLix.BitMemStream bms, bool isLast)
        {
            uint id = 0;
            int bestStar = 0;
            int clearanceTimes = 0;
            int combatValue = 0;
            bool isLord = false;
            ulong lordId = 0;
            string lordIUName = string.Empty;
            bool rewardGot = false;

            // The read order must match the order the server writes: id, clear count, best star,
            // combat value, reward flag, then an owner flag. combatValue is read to keep the
            // stream position right but is not stored.
            bms.Serial(ref id);
            bms.Serial(ref clearanceTimes);
            bms.Serial(ref bestStar);
            bms.Serial(ref combatValue);
            bms.Serial(ref rewardGot);

            //is the record related to player?
            bms.Serial(ref isLord);
            // The owner id and name are present in the stream only when this flag is set;
            // otherwise they default to 0 and empty.
            if (isLord)
            {
                bms.SerialUInt64(ref lordId);

                bms.SerialUnicodeString(ref lordIUName);
            }
            else
            {
                lordId = 0;
                lordIUName = string.Empty;
            }

            UpdateDungeonRecord(id, clearanceTimes, bestStar, lordId, lordIUName, isLast, rewardGot);
        }

        public void SetSeekDungeonIndex(int index)
        {
            mSeekDungeonIndex = index;
        }

        public int GetSeekDungeonIndex()
        {
            return mSeekDungeonIndex;
        }

        public void SetSeekLabelIndex(int index)
        {
            mSeekLabelIndex = index;
        }

        public int GetSeekLabelIndex()
        {
            return mSeekLabelIndex;
        }

        public void SetDungeonGroupType(TDungeonGroupType type)
        {
            mGroupType = type;
        }

        public TDungeonGroupType GetDungeonGroupType()
        {
            return mGroupType;
        }
        #endregion

        #region[UI Related]
        
        /// <summary>
        /// 返回副本材料个数
        /// </summary>
        /// <returns></returns>
        public int GetItemCount()
        {
            // Returns -1 only if the list is null; otherwise the number of merged entries, which
            // includes currencies that SetUIObtainItem later skips.
            if (mObtainItemSheetInfoList != null)
            {
                return mObtainItemSheetInfoList.Count;
            }

            return -1;
        }

        /// <summary>
        /// 返回章节
        /// </summary>
        /// <returns></returns>
        public int GetChapterCount()
        {
            // Returns -1 for Seek or any other group type; for Seek the count comes from
            // GetSeekSheetCount.
            if (mGroupType == TDungeonGroupType.Normal)
            {
                return mStoryDungeonList.Count;
            }
            else if (mGroupType == TDungeonGroupType.Elite)
            {
                return mPreventDungeonList.Count;
            }


            return -1;
        }
        /// <summary>
        /// 返回限时副本个数
        /// </summary>
        /// <returns></returns>
        public int GetSeekSheetCount()
        {
            return activitySheetList.Count;
        }

        /// <summary>
        /// Returns null for an index out of range or when the group type is neither Normal nor
        /// Elite.
        /// </summary>
        public DungeonChapterDetail GetDungeonLabelList(int index)
        {
            if (mGroupType == TDungeonGroupType.Normal)
            {
                if (index >= mStoryDungeonList.Count || index < 0)
                {
                    return null;
                }

                return mStoryDungeonList[index];
            }
            else if (mGroupType == TDungeonGroupType.Elite)
            {
                if (index >= mPreventDungeonList.Count || index < 0)
                {
                    return null;
                }

                return mPreventDungeonList[index];
            }

            return null;
        }

        /// <summary>
        /// 得到某一种类型拥有首通副本的个数
        /// </summary>
        /// <param name="dgType"></param>
        /// <returns></returns>
        public int GetChpeterFirstRewardCount(TDungeonGroupType dgType)
        {
            // Sums GetGroupFirstReward over every chapter of the chosen list. Other group types
            // give 0. Example: chapters returning 1, 0 and 2 give 3.
            int firstRewardCount = 0;
          
            List<DungeonChapterDetail> decpList = null;

            if (dgType == TDungeonGroupType.Normal)
            {
                decpList = mStoryDungeonList;
            }
            else if (dgType == TDungeonGroupType.Elite)
            {
                decpList = mPreventDungeonList;
            }

            if (decpList != null)
            {
                for (int i = 0; i < decpList.Count; i++)
                {
                    var temp = decpList[i];
                    if (temp == null)
                    {
                        continue;
                    }
                    firstRewardCount += temp.GetGroupFirstReward();
                }
            }

            return firstRewardCount;
        }

        /// <summary>
        /// Answers only while the group type is Seek; in any other mode, or for an index out of
        /// range, it returns null.
        /// </summary>
        public DgActivitySheet GetSeeKSheet(int index)
        {
            if (mGroupType == TDungeonGroupType.Seek)
            {
                if (index >= activitySheetList.Count || index < 0)
                {
                    return null;
                }

                return activitySheetList[index];
            }

            return null;
        }

        /// <summary>
        /// 通过副本组获取里面存在多少个红点
        /// </summary>
        /// <param name="sheet"></param>
        /// <returns></returns>
        public int GetRedNumFromActivitySheet(DgActivitySheet sheet)
        {
            if (sheet == null || sheet.ActivityList == null || mRedCountList == null)
            {
                return 0;
            }

            // Counts matching pairs: for each red id, every activity name of the sheet is resolved
            // and its id compared. Example: red ids [5, 9] and activities resolving to 9 and 12
            // give 1. Names that do not resolve never match.
            int redNum = 0;
            for (int i = 0; i < mRedCountList.Count; i++)
            {
                for (int j = 0; j < sheet.ActivityList.Length; j++)
                {
                    ActivitySheet activitySheet = Singleton<SheetManager>.GetInstance().GetSheetByName(sheet.ActivityList[j]) as ActivitySheet;
                    if (activitySheet == null)
                    {
                        continue;
                    }

                    if (mRedCountList[i] == activitySheet.sheetID.ID)
                    {
                        redNum++;
                    }
                }
            }

            return redNum;
        }
       

        /// <summary>
        /// 得到总共存在的基本红点个数
        /// </summary>
        /// <returns></returns>
        public int GetSeekRedTotalCount()
        {
            // Adds up the per-group counts of every timed group sheet, so one id would be counted
            // again if two groups listed the same activity.
            if (activitySheetList == null)
            {
                return 0;
            }

            int redTotalNum = 0;
            for (int i = 0; i < activitySheetList.Count; i++)
            {
                redTotalNum += GetRedNumFromActivitySheet(activitySheetList[i]);
            }

            return redTotalNum;
        }

        /// <summary>
        /// 得到副本模块所有的红点个数
        /// </summary>
        /// <returns></returns>
        public int GetDungeonRedIconCount()
        {
            // Example: 2 timed red dots, 3 story first-clear rewards and 1 elite reward give 6.
            int seekRedNum = GetSeekRedTotalCount(); //限时副本所有红点个数
            int normalFirstRewardNum = GetChpeterFirstRewardCount(TDungeonGroupType.Normal); // 剧情本，首通副本的个数
            int eliteFirstRewardNum = GetChpeterFirstRewardCount(TDungeonGroupType.Elite); //精英本， 首通副本的个数

            return seekRedNum + normalFirstRewardNum + eliteFirstRewardNum;
        }

        /// <summary>
        /// 移除某一副本为红点
        /// </summary>
        /// <param name="sheet"></param>
        /// <param name="mDungeonIndex"></param>
        /// <returns></returns>
        public bool RemoveSeekRedIcon(DgActivitySheet sheet, int mDungeonIndex)
        {
            // Resolves the activity at mDungeonIndex and removes the first red entry with its id,
            // then stops. With an empty red list the loop never runs, so the index is not checked
            // and the result is true. GEDungeonRedIconChange is raised whether or not an entry was
            // removed.
            if (sheet == null || sheet.ActivityList == null || mRedCountList == null)
            {
                return false;
            }

            for (int i = 0; i < mRedCountList.Count; i++)
            {
                if (mDungeonIndex >= sheet.ActivityList.Length)
                {
                    return false;
                }

                ActivitySheet activitySheet = Singleton<SheetManager>.GetInstance().GetSheetByName(sheet.ActivityList[mDungeonIndex]) as ActivitySheet;

                if (activitySheet == null)
                {
                    continue;
                }

                if (mRedCountList[i] == activitySheet.sheetID.ID)
                {
                    // Breaking right after RemoveAt means the shifted positions are never read.
                    mRedCountList.RemoveAt(i);
                    break;
                }
            }

            RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEDungeonRedIconChange);

            return true;
        }

        /// <summary>
        /// Runs on level-up and flags every activity whose open level equals the new level exactly.
        /// Reaching level 30 flags the activities that open at 30 but not those at 29.
        /// GEDungeonRedIconChange is raised even when nothing is added; with no user entity the
        /// method returns without raising it.
        /// </summary>
        private void FlushLevel(ClientEvent eve)
        {
            if (mRedCountList == null)
            {
                return;
            }

            UserEntity userEntyti = Singleton<EntityManager>.GetInstance().GetUserEntity();
            if (userEntyti == null)
            {
                return;
            }

            for (int i = 0; i < activitySheetList.Count; i++)
            {
                var sheetInfo = activitySheetList[i];

                if (sheetInfo == null || sheetInfo.ActivityList == null)
                {
                    continue;
                }

                for (int j = 0; j < sheetInfo.ActivityList.Length; j++)
                {
                    ActivitySheet activitySheet = Singleton<SheetManager>.GetInstance().GetSheetByName(sheetInfo.ActivityList[j]) as ActivitySheet;
                    if (activitySheet == null)
                    {
                        continue;
                    }

                    if (userEntyti.GetLevelValue() == activitySheet.GetOpenLevel())
                    {
                        mRedCountList.Add(activitySheet.sheetID.ID);
                    }
                }
            }
            RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEDungeonRedIconChange);
        }

        /// <summary>
        /// Linear search: true when the sheet id is currently flagged as new.
        /// </summary>
        public bool NewDungeonCheck(uint sheetID)
        {
            if (mRedCountList == null)
            {
                return false;
            }

            for (int i = 0; i < mRedCountList.Count; i++)
            {
                if (mRedCountList[i] == sheetID)
                {
                    return true;
                }
            }
            return false;
        }

        public void SetActivitySheet(DgActivitySheet sheet)
        {
            mCurrentActivitySheet = sheet;
        }

        public DgActivitySheet GetActivitySheet()
        {
            return mCurrentActivitySheet;
        }

        /// <summary>
        /// The current chapter, group and dungeon are plain references. TrackingDungeon sets the
        /// group and the dungeon, and Clear sets all three to null.
        /// </summary>
        public void SetCurrentDungeonChapterDetail(DungeonChapterDetail detail)
        {
            mCurrentChapterDetail = detail;
        }

        public DungeonChapterDetail GetCurrentDungeonChapterDetail()
        {
            return mCurrentChapterDetail;
        }

        public void SetCurrentDungeonGroupDetail(DungeonGroupDetail detail)
        {
            mCurrentGroupDetail = detail;
        }

        public DungeonGroupDetail GetCurrentDungeonGroupDetail()
        {
            return mCurrentGroupDetail;
        }

        public void SetCurrentDungeonDetail(DungeonDetail detail)
        {
            mCurrentDetail = detail;
        }

        public DungeonDetail GetCurrentDungeonDetail()
        {
            return mCurrentDetail;
        }

        /// <summary>
        /// for testing
        /// </summary>
        /// <returns></returns>
        public DungeonReward GetRewardItemInfo()
        {
            return mRewardInfo;
        }

        public void RewardSelected()
        {
            // Only sends the choice to the server; no local reward state changes here.
            MsgDungeon.SendSelectReward();
        }

        /// <summary>
        /// Resets the reward first, so earlier candidates are gone even when it returns false on a
        /// zero count. It reads up to 8 item ids and skips ids with no item sheet, so 5 ids with
        /// one unknown leave 4 candidates.
        /// </summary>
        public bool SerialRewardInfo(ref ZenraLix.BitMemStream msg)
        {
            uint itemID = 0;

            mRewardInfo.Reset();

            uint itemNumber = 0;
            msg.Serial(ref itemNumber);
            
            if(itemNumber == 0)
            {
                return false;
            }

            itemNumber = itemNumber <= MAX_ITEM_NUMBER ? itemNumber : (uint)MAX_ITEM_NUMBER;

            for (int i = 0; i < itemNumber; i++)
            {
                msg.Serial(ref itemID);

                ItemSheet itemSheet = Singleton<SheetManager>.GetInstance().GetItemSheet(itemID);

                if (itemSheet == null)
                {
                    continue;
                }

                mRewardInfo.CandidateItems.Add(itemSheet);
            }

            return true;
        }

        /// <summary>
        /// Appends counts to CandidateItemCount in stream order without resetting anything itself.
        /// A zero count reads nothing more and still returns true.
        /// </summary>
        public bool SerialRewardCount(ref ZenraLix.BitMemStream msg)
        {
            uint itemCount = 0;
            uint itemNumber = 0;
            msg.Serial(ref itemNumber);
            itemNumber = itemNumber <= MAX_ITEM_NUMBER ? itemNumber : (uint)MAX_ITEM_NUMBER;

            for (int i = 0; i < itemNumber; i++)
            {
                msg.Serial(ref itemCount);

                mRewardInfo.CandidateItemCount.Add(itemCount);
            }

            return true;
        }
        #endregion
        #region[副本引导]

        private void OnLoadSceneComplete(ClientEvent eve)
        {
        }
        #endregion



        public DungeonStatistics GetStatistics()
        {
            return mStatistics;
        }
        /// <summary>
        /// Load新副本时重置统计数据, 需先设sheet
        /// </summary>
        public void ResetStatistics(uint sheet)
        {
            // Per the existing note, the sheet is looked up before mStatistics.Reset. An unknown
            // id leaves mCurrentDungeon null, which makes GetPvP and IsAutoBattleGuid return
            // false.
            mCurrentDungeon = Singleton<SheetManager>.GetInstance().GetDungeonSheet(sheet);
            mStatistics.Reset();//必须放在setCurDun之后
        }

        public DungeonSheet GetCurrentDungeonSheet()
        {
            return mCurrentDungeon;
        }
        
        public void SetDunFailed(bool b)
        {
            this.mDunFailed = b;
        }

        public void SetDungeonFinished(bool b)
        {
            this.mDungeonFinished = b;
        }

        public void SetPvP(bool b)
        {
            mIsPvP = b;
        }

        /// <summary>
        /// Answers from the current sheet's IsPvPDungeon rather than mIsPvP, and is false when no
        /// run is in progress or no sheet is set.
        /// </summary>
        public bool GetPvP()
        {
            if (!mPlaying)
                return false;

            if (mCurrentDungeon == null)
                return false;

            return mCurrentDungeon.IsPvPDungeon;
        }

        public void SetDunType(TDungeonType type)
        {
            mDunType = type;
        }

        public TDungeonType GetDunType()
        {
            if (DungeonPlaying())
            {
                return mDunType;
            }
            return TDungeonType.Unknown;
        }

        /// <summary>
        /// True only for SinglePvP and ChallengePvP. It reads mDunType directly, so the last value
        /// set applies even outside a run.
        /// </summary>
        public bool PlayDeathEffect()
        {
            return mDunType == TDungeonType.SinglePvP || mDunType == TDungeonType.ChallengePvP;  //
        }

        /// <summary>
        /// Same as PlayDeathEffect plus CangQiongPK.
        /// </summary>
        public bool CanAttackPlayer()
        {
            return mDunType == TDungeonType.SinglePvP || mDunType == TDungeonType.ChallengePvP || mDunType == TDungeonType.CangQiongPK;
        }

        /// <summary>
        /// In both directions it toggles camera control, clears the user's max combat hits and
        /// resets the failed and finished flags.
        /// </summary>
        public void SetPlaying(bool b)
        {
            // Camera control is turned off while inside a dungeon and turned back on when the run
            // ends.
            SmoothCameraAdvanced.mControlActive = !b;

            UserEntity ntity = EntityManager.Instance.GetUserEntity();
            if (ntity != null)
            {
                ntity.clearMaxCombatHits();
            }

            mPlaying = b;

            mDunFailed = false;

            mDungeonFinished = false;
            if (mPlaying)
            {
                // An existing countdown is cancelled before a new one is registered, so two timers
                // never write into mStatistics at once.
                if (mCountDownInfo != null)
                {
                    Singleton<CountDownManager>.GetInstance().CancleCountDown(ref mCountDownInfo);
                }

                // The countdown starts from whatever remaining time mStatistics holds at this
                // moment.
                float TimeRemaining = this.GetStatistics().GetTimeRemaining();

                mCountDownInfo = Singleton<CountDownManager>.GetInstance().RegisterCountDown(
                     TimeRemaining,
                     OnTimeRemainingChanged,
                     OnTimeUp,
                     CountDownManager.TimeChangeType.Second,
                     0,
                     CountDownManager.TimeType.UnityEngineTime);

                // Each run starts with an empty list of gained materials, which OnItemAdd then
                // fills.
                ResetDungeonObtainItemSheet();

                onFBInfo_Begin();
            }
            else
            {
                {
                    // Closes the PCC_Calculate panel if it is visible.
                    bool bIsVis = GameUIManager.instance.IsPanelVisible("PFT_FubenStatistics");

                    bIsVis = GameUIManager.instance.IsPanelVisible("PCC_Calculate");
                    if (bIsVis == true)
                    {
                        GameUIManager.instance.ShowWindow("PCC_Calculate", false, null);
                    }
                }
                // Both countdowns are cancelled and their handles set to null, so the next run or
                // timed event registers new ones.
                if (mCountDownInfo != null)
                {
                    Singleton<CountDownManager>.GetInstance().CancleCountDown(ref mCountDownInfo);
                    mCountDownInfo = null;
                }

                if (mTimeDynCD != null)
                {
                    Singleton<CountDownManager>.GetInstance().CancleCountDown(ref mTimeDynCD);
                    mTimeDynCD = null;
                }

                {
                    // Closes the PBC_BattleCalculate panel if it is visible.
                    bool bIsVis = GameUIManager.instance.IsPanelVisible("PBC_BattleCalculate");
                    if (bIsVis == true)
                    {
                        GameUIManager.instance.ShowWindow("PBC_BattleCalculate", false, null);
                    }
                }

                onFBInfo_End();
            }

        }
        #region [副本信息]
        /// <summary>
        /// The begin and end paths do the same thing: they raise GEFBTimeDyn_Clear and zero the
        /// timed remaining value, so a value left over from a previous run is never shown.
        /// </summary>
        void onFBInfoImp()
        {
            RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEFBTimeDyn_Clear);
            mStatistics.SetTimeDynRemaining(0);
        }
        void onFBInfo_Begin()
        {
            onFBInfoImp();
        }
        void onFBInfo_End()
        {
            onFBInfoImp();
        }
        #endregion

        #region CountHandle
        private void OnTimeRemainingChanged(float remainTime)
        {
            // Countdown callbacks write each tick's remaining time into the statistics; when the
            // time runs out, the remaining value is set to 0.
            mStatistics.SetTimeRemaining(remainTime);
        }
        private void OnTimeUp()
        {
            mStatistics.SetTimeRemaining(0);
        }
        private void OnTimeDynRemainingChanged(float remianTime)
        {
            mStatistics.SetTimeDynRemaining(remianTime);
        }
        private void onTimeDynUp()
        {
            mStatistics.SetTimeDynRemaining(0);
        }
        #endregion

        public bool DungeonPlaying()
        {
            return this.mPlaying; //
        }

        public bool DungeonFailed()
        {
            return this.mDunFailed;
        }

        public bool DungeonFinished()
        {
            return this.mDungeonFinished;
        }

        /// <summary>
        /// 场景加载中
        /// 副本逻辑开始： load.loginlua前/场景切换后
        /// </summary>
        public void OnLogicStart()
        {
        }

        public void OnLogicEnd()
        {
        }

        #region[副本结果显示流程声音]

        public void OnEnterDungeon()
        {
        }

        /// <summary>
        /// 当动态客户端显示的时候需要同步
        /// </summary>
        /// <param name="eve"></param>
        public void OnTimeDyn(ClientEvent eve)
        {
            // Reads the seconds from parameter 0; a null event or 0 is ignored. An existing timed
            // countdown is cancelled and replaced, so only the latest event counts. Example: 90
            // registers a new countdown of 90 that writes through SetTimeDynRemaining.
            if (eve == null)
                return;
            int iSec = 0;
            eve.GetParameterInt32(ref iSec, 0);
            if (iSec == 0)
                return;

            if (mTimeDynCD == null)
            {
                mTimeDynCD = Singleton<CountDownManager>.GetInstance()
                .RegisterCountDown(iSec,
                      OnTimeDynRemainingChanged,
                      onTimeDynUp,
                      CountDownManager.TimeChangeType.Second,
                           0,
                           CountDownManager.TimeType.UnityEngineTime);
            }
            else
            {
                Singleton<CountDownManager>.GetInstance().CancleCountDown(ref mTimeDynCD);
                mTimeDynCD = null;
                mTimeDynCD = Singleton<CountDownManager>.GetInstance()
             .RegisterCountDown(iSec,
                  OnTimeDynRemainingChanged,
                  onTimeDynUp,
                  CountDownManager.TimeChangeType.Second,
                       0,
                       CountDownManager.TimeType.UnityEngineTime);
            }
        }
        #endregion

        /// <summary>
        /// mIsPvP is checked before mPlaying: 3 in PvP, 5 in any other run, otherwise 20.
        /// </summary>
        public uint GetSendPosInterval()
        {
            if (mIsPvP)
            {
                return 3;
            }
            else if (mPlaying)
            {
                return 5;
            }
            return 20;
        }

        public void OnceMore()
        {
            MsgDungeon.SendDungeonOnceMore();
        }

        public void NextDungeon()
        {
            MsgDungeon.SendDungeonNext();
        }

        public void LeaveDungeon()
        {
            // With the setting at 1, the four PvP-style types send a leave request only once the
            // run is finished, or earlier if IsAbandonLeaveDungeon agrees, and they skip the pet
            // house, sky fight and gamble cleanup. Every other case sends the request and runs
            // that cleanup. GetDunType is Unknown outside a run, so that case always takes the
            // cleanup path.
            if (global::xyjClient.Setting.IsExecuteLeaveDungeon == 1)
            {
                //TeamPvP, WildPvP, CangQiongPK执行任何时候都可以离开副本
                if (GetDunType() == TDungeonType.TeamPvP
                    || GetDunType() == TDungeonType.WildPvP
                    || GetDunType() == TDungeonType.CangQiongPK
                     || GetDunType() == TDungeonType.HLWildPvP
                    )
                {
                    if (mDungeonFinished)
                    {
                        MsgDungeon.SendLeaveDungeon();
                    }
                    else
                    {
                        UserEntity oUser = EntityManager.Instance.GetUserEntity();
                        // Defaults to true, so with no user entity the leave request is still
                        // sent.
                        bool bPvPLich = true;
                        if (oUser != null)
                            bPvPLich = oUser.IsAbandonLeaveDungeon();
                        if (bPvPLich)
                        {
                            MsgDungeon.SendLeaveDungeon();
                        }
                    }
                }
                else
                {
                    MsgDungeon.SendLeaveDungeon();

                    if (GetDunType() == TDungeonType.PetHouse)
                        Singleton<PetHouseManager>.GetInstance().OnPlayerLeaveHouse();

                    // Sky fight state is cleared by comparing map ids, whatever the dungeon type.
                    if (Singleton<GameClient>.GetInstance().MapID == Singleton<SkyFightManager>.GetInstance().SkyMapID)
                        Singleton<SkyFightManager>.GetInstance().Clear();
                    if (GetDunType() == TDungeonType.SingleGameble || GetDunType() == TDungeonType.PetHouse)
                    {
                        if (Singleton<GameClient>.GetInstance().gambleManger != null)
                            Singleton<GameClient>.GetInstance().gambleManger.Clear();
                    }
                }
            }
            else
            {
                MsgDungeon.SendLeaveDungeon();

                if (GetDunType() == TDungeonType.PetHouse)
                    Singleton<PetHouseManager>.GetInstance().OnPlayerLeaveHouse();

                if (Singleton<GameClient>.GetInstance().MapID == Singleton<SkyFightManager>.GetInstance().SkyMapID)
                    Singleton<SkyFightManager>.GetInstance().Clear();

                if (GetDunType() == TDungeonType.SingleGameble || GetDunType() == TDungeonType.PetHouse)
                {
                    if (Singleton<GameClient>.GetInstance().gambleManger != null)
                        Singleton<GameClient>.GetInstance().gambleManger.Clear();
                }
            }            
        }

        private void ResetStatInfo()
        {
        }

        private void UpdateStaInfo()
        {
        }

        private void UpdateFinalScore()
        {
        }

        private void Restart()
        {
        }

        /// <summary>
        /// 重新连接对方服务器成功
        /// </summary>
        /// <param name="dungeonChanged">是否重新加载了场景</param>
        public void ConnectedInScence(bool dungeonChanged)
        {
            // Acts only during a run. When the scene was reloaded it raises the stat and run UI
            // events, then ends the run through SetPlaying(false), which also cancels both
            // countdowns.
            if (!mPlaying)
                return;

            if (dungeonChanged)
            {
                RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEUIDungeonStatChanged);
                RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEUIDungeonRunChanged);
            }

            SetPlaying(false);
        }

        /// <summary>
        /// 重置副本信息
        /// </summary>
        public void ResetDungeonManager()
        {
            // Unlike Clear, it keeps the lists and map entries but relocks each record and zeroes
            // its clear count and stars. Owner and reward fields stay as they are. mPlaying is set
            // directly, so SetPlaying's countdown cancellation and panel closing do not run.
            mGroupType = TDungeonGroupType.Normal;
            this.mPlaying = false;
            mDunFailed = false;
            mDungeonFinished = false;
            firstShowEliteDun = true;
            firstShowNormalDun = true;

            foreach (var temp in mDungeonDetailMap.Values)
            {
                if (temp != null)
                {
                    temp.SetLocked(true);
                    temp.ClearanceTimes = 0;
                    temp.BestStar = 0;
                }
            }
        }

        public void ShowLeaveDungeonTip()
        {

            // The event parameters go in a fixed order: prompt type, a false flag, then the
            // localized "DungeonLeave" text.
            ClientEvent eve = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEUIPromptMsgShow);
            if (eve != null)
            {
                eve.SetID(GameEventID.GEUIPromptMsgShow);
                eve.AddParameter(PromptUIType.LeaveDungeon);
                eve.AddParameter(false);
                eve.AddParameter(StringManagerParser.instance().GetStaticStringVal("DungeonLeave"));
            }
        }

        private void InitDunEntFailedInfoKey()
        {
            // Each refusal reason except enEmpty maps to the string key of its message; the keys
            // are resolved in DungeonEnterFailed.
            mDunEntFailedInfoKeyList.Add((ulong)TCharStatus.enInDungeon, "dunEntFailedInDungeon");
            mDunEntFailedInfoKeyList.Add((ulong)TCharStatus.enInSignPvP, "dunEntFailedSignPVP");
            mDunEntFailedInfoKeyList.Add((ulong)TCharStatus.enInSignPVE, "dunEntFailedSignPVE");
            mDunEntFailedInfoKeyList.Add((ulong)TCharStatus.enInDunRush, "dunEntFailedDunRush");
            mDunEntFailedInfoKeyList.Add((ulong)TCharStatus.enInTeam, "dunEntFailedInTeam");
            mDunEntFailedInfoKeyList.Add((ulong)TCharStatus.enInSignCangQiong, "dunEntFailedSignCQ");
            mDunEntFailedInfoKeyList.Add((ulong)TCharStatus.enInShilianRush, "dunEntFailedShilianRush");
        }

        /// <summary>
        /// 进入副本失败
        /// </summary>
        /// <param name="dunSheetid">副本sheetid</param>
        /// <param name="failedInfo">失败原因</param>
        /// <param name="helpPet">助战宠物</param>
        public void DungeonEnterFailed(uint dunSheetid, ulong failedInfo, ulong helpPet)
        {
            // The three values are stored in a fixed order (sheet id, reason, help pet), and
            // OnDungeonEnterFailed reads them back by position. A reason with no entry leaves key
            // null, since TryGetValue outputs the default on a miss, and the text shown then
            // depends on GetStaticStringVal.
            AffrimManager.GetInstance().ClearParam();
            AffrimManager.GetInstance().AddParam(dunSheetid);
            AffrimManager.GetInstance().AddParam(failedInfo);
            AffrimManager.GetInstance().AddParam(helpPet);

            string key = string.Empty;
            mDunEntFailedInfoKeyList.TryGetValue(failedInfo, out key);

            key = StringManagerParser.instance().GetStaticStringVal(key);

            AffrimManager.GetInstance().ShowAffrimWindow(key, OnDungeonEnterFailed);
        }

        public void OnDungeonEnterFailed()
        {
            if (AffrimManager.GetInstance().paramList.Count < 2)
            {
                return;
            }

            // Reads the values back in the order DungeonEnterFailed added them.
            uint dunSheetId = (uint)AffrimManager.GetInstance().paramList[0];
            ulong failedInfo = (ulong)AffrimManager.GetInstance().paramList[1];
            ulong helpId = (ulong)AffrimManager.GetInstance().paramList[2];

            // Only single reasons reach a case. enInDungeon, combinations and unknown values
            // return through default without retrying.
            switch ((TCharStatus)((int)failedInfo))
            {
                case TCharStatus.enInDunRush:
                    {
                        Singleton<DungeonRushManager>.GetInstance().StopRushDungeon();
                    }
                    break;
                case TCharStatus.enInShilianRush:
                    {
                        MsgShilianRush.CancelForShilianRush();
                    }
                    break;
                case TCharStatus.enInSignCangQiong:
                    {
                        MsgActivity.SendCancleTeamPvE(Singleton<CangQiongPKManager>.GetInstance().GetSheetID());
                    }
                    break;
                case TCharStatus.enInSignPVE:
                    {
                        // With no team PvE shown there is nothing to cancel, so the method returns
                        // and no retry is sent.
                        if (null == Singleton<ActivityInfoManager>.GetInstance().GetShowDbTeamPvE())
                        {
                            return;
                        }

                        MsgActivity.SendCancleTeamPvE(Singleton<ActivityInfoManager>.GetInstance().GetShowDbTeamPvE().GetSheetId());
                    }
                    break;
                case TCharStatus.enInSignPvP:
                    {
                        Singleton<PvPManager>.GetInstance().CancelMatchPVP();
                    }
                    break;
                case TCharStatus.enInTeam:
                    {
                        Singleton<TeamManager>.GetInstance().DisMissTeam();
                    }
                    break;
                default:
                    return;
            }//switch

            // After the blocking state has been cancelled, the entry request is sent again with
            // the stored sheet and help pet.
            MsgDungeon.SendEnterDungeon(dunSheetId, 0, helpId);
        }

        public void SetTrackingDungeon(uint sheetID)
        {
            // Searches the story chapters first and the elite chapters only if the story search
            // finds nothing.
            if (!TrackingDungeon(TDungeonGroupType.Normal, sheetID))
            {
                TrackingDungeon(TDungeonGroupType.Elite, sheetID);
            }
        }

        /// <summary>
        /// Scans chapters from last to first and returns the first non-null result of a chapter's
        /// GetLastUnlockDungeon, setting chapterIndex to that chapter's position. Example: 5
        /// chapters where only the first three have an unlocked dungeon give chapterIndex 2. Other
        /// group types return null without touching the indices; no match returns null with
        /// chapterIndex 0.
        /// </summary>
        public DungeonDetail GetLastUnlockDungeon(TDungeonGroupType groupType, ref int chapterIndex, ref int pageIndex, ref int dungeonIndex)
        {
            List<DungeonChapterDetail> detailList = null;

            switch (groupType)
            {
                case TDungeonGroupType.Normal:
                    detailList = mStoryDungeonList;
                    break;
                case TDungeonGroupType.Elite:
                    detailList = mPreventDungeonList;
                    break;
                default:
                    break;
            }

            if (detailList == null)
            {
                return null;
            }

            chapterIndex = 0;

            for (int i = detailList.Count - 1; i >= 0; i--)
            {
                var temp = detailList[i];
                if (temp == null)
                {
                    continue;
                }

                DungeonDetail lockDungeon = temp.GetLastUnlockDungeon(ref pageIndex, ref dungeonIndex);
                if (lockDungeon == null)
                {
                    continue;
                }

                chapterIndex = i;
                return lockDungeon;
            }

            return null;
        }

        /// <summary>
        /// Finds the first chapter that contains the sheet. The chapter lookup writes the group and
        /// dungeon positions into mTrakingList and mTrakingIndex by ref. The method then sets the
        /// group type and page, the current group and dungeon, flags tracking and opens the map
        /// window.
        /// </summary>
        private bool TrackingDungeon(TDungeonGroupType groupType, uint sheetID)
        {
            List<DungeonChapterDetail> detailList = null;

            switch (groupType)
            {
                case TDungeonGroupType.Normal:
                    detailList = mStoryDungeonList;
                    break;
                case TDungeonGroupType.Elite:
                    detailList = mPreventDungeonList;
                    break;
                default:
                    break;
            }

            if (detailList == null)
            {
                return false;
            }

            bool isFind = false;
            DungeonChapterDetail temp = null;
            DungeonDetail dungeon = null;

            for (int i = 0; i < detailList.Count; i++)
            {
                temp = detailList[i];
                if (temp == null)
                {
                    continue;
                }

                dungeon = temp.GetDungeonDetailBySheetID(sheetID, ref mTrakingList, ref mTrakingIndex);
                if (dungeon != null)
                {
                    // The group type is switched to the list where the dungeon was found, so the
                    // map window shows that list.
                    mGroupType = groupType;
                    TrackingDunPage = i;
                    isFind = true;
                    break;
                }
            }

            //根据groupType查找
            if (!isFind)
            {
                return false;
            }

            bool isLock = dungeon.IsLocked();

            if (isLock)
            {
                // A locked target is replaced by the chapter's last unlocked dungeon, and the
                // tracking positions are overwritten to point at it.
                dungeon = temp.GetLastUnlockDungeon(ref mTrakingList, ref mTrakingIndex);

            }

            SetCurrentDungeonGroupDetail(temp.GetGroupDungeonDetail(mTrakingList));

            SetCurrentDungeonDetail(dungeon);

            this.IsDunTrack = true;

            ShowMapWindow();

            return true;
        }

        /// <summary>
        /// Position (0,0,0) always counts as unlocked; any other position defers to
        /// tempDungeon.IsLocked(), so callers with other indices need to pass a dungeon.
        /// </summary>
        private bool IsLocked(int pageIndex, int groupIndex, int dungeonIndex, DungeonDetail tempDungeon = null)
        {
            bool isOpen = true;
            if (pageIndex == 0 && groupIndex == 0 && dungeonIndex == 0)
            {
                return false;
            }

            isOpen = tempDungeon.IsLocked();//直接调用

            return isOpen;
        }

        
        /// <summary>
        /// 副本解锁挡板
        /// </summary>
        /// <param name="detail"></param>
        /// <returns></returns>
        public bool IsDungeonLevelLimit(DungeonDetail detail)
        {
            // LevelDesc is parsed as an integer, and text that is not a number means no limit.
            // Example: "25" with the user at level 20 shows DUNGEON_LEVEL_LIMIT and returns true;
            // at level 25 it returns false. With no user entity it also returns false.
            if (detail == null || detail.StaticSheet == null)
            {
                Debug.LogWarning("Do not have a Dungeon!!!");
                return false;
            }

            int requireLevel = 0;

            if (int.TryParse(detail.StaticSheet.LevelDesc,out requireLevel))
            {
                UserEntity user = Singleton<EntityManager>.GetInstance().GetUserEntity();
                
                if (user != null && user.GetLevelValue() < requireLevel)
                {
                    RSingleton<Common.MessageCodeMgr>.GetInstance().ShowMessage("DUNGEON_LEVEL_LIMIT");
                    return true;
                }
            }

            return false;
        }

        public void ResetDungeonObtainItemSheet()
        {
            mObtainItemSheetInfoList.Clear();
            
            return;
        }

        /// <summary>
        /// Converts each server entry into an ItemQuantity and merges them into the run's list
        /// through ItemQuantity.MergeList. A null item sheet is not filtered here; SetUIObtainItem
        /// skips such entries later.
        /// </summary>
        void MergeAddList(List<PBMsgItemQuantity> quantityList)
        {
            if (quantityList == null)
            {
                return;
            }

            int quantitySize = quantityList.Count;

            List<ItemQuantity> addList = new List<ItemQuantity>();

            for (int i = 0; i < quantitySize; i++)
            {
                PBMsgItemQuantity conentKey = quantityList[i];

                if (conentKey == null)
                {
                    continue;
                }

                ItemSheet itemSheet = Singleton<SheetManager>.GetInstance().GetItemSheet(conentKey.sheet_id);

                ItemQuantity itemQuantity = new ItemQuantity(itemSheet, conentKey.count);

                addList.Add(itemQuantity);
            }

            ItemQuantity.MergeList(ref mObtainItemSheetInfoList, addList);
        }

        /// <summary>
        /// Only counts during a run and only for events whose first parameter is a
        /// PBMsgItemAddInform with op_type 4; anything else is ignored.
        /// </summary>
        private void OnItemAdd(ClientEvent eve)
        {
            if (!mPlaying)
            {
                return;
            }

            if (eve == null || eve.GetParametersCout() < 1)
            {
                return;
            }

            PBMsgItemAddInform itemInfo = null;

            eve.GetParameter<PBMsgItemAddInform>(ref itemInfo, 0);

            if (itemInfo == null || itemInfo.op_type != 4)
            {
                return;
            }

            MergeAddList(itemInfo.delta_list);
        }

        /// <summary>
        /// Fills the slots in order with displayable items, skipping empty entries, null sheets,
        /// currencies and counts of 0 or less; slots left over are cleared with SetSheet(null).
        /// Example: 4 slots and [currency, A×2, B×1] give A, B, then two cleared slots. A null slot
        /// is skipped without using up an item.
        /// </summary>
        public void SetUIObtainItem(UIGameItemEx2[] uiObtainItemArray)
        {
            if (uiObtainItemArray == null)
            {
                return;
            }

            int wndSize = uiObtainItemArray.Length;

            int itemSize = mObtainItemSheetInfoList == null ? 0 : mObtainItemSheetInfoList.Count;

            int itemIndex = 0;

            for (int i = 0; i < wndSize; i++)
            {
                UIGameItemEx2 uiItem = uiObtainItemArray[i];

                if (uiItem == null)
                {
                    continue;
                }

                bool setFinish = false;

                for (; itemIndex < itemSize; itemIndex++)
                {
                    ItemQuantity info = mObtainItemSheetInfoList[itemIndex];

                    if (info == null || info.IsEmpty())
                    {
                        continue;
                    }

                    if (info.GetSheet() == null || info.GetSheet().IsCurrency() || info.GetCount() <= 0)
                    {
                        continue;
                    }

                    uiItem.SetSheet(info.GetSheet(), info.GetCount());

                    setFinish = true;

                    // The break skips the loop's own increment, so the index moves on here;
                    // otherwise the same item would fill every slot.
                    itemIndex++;

                    break;
                }

                if (!setFinish)
                {
                    uiItem.SetSheet(null);
                }
            }
        }

		/// <summary>
		/// 显示地图界面
		/// </summary>
		public void ShowMapWindow()
		{
            GameUIManager.instance.ShowWindow("PDS_DungeonInformation", true, null);
        }

        #region[副本引导相关]

        /// <summary>
        /// 通过副本ID获取副本信息
        /// </summary>
        /// <param name="sheetID"></param>
        /// <returns></returns>
        private DungeonDetail GetDungonBySheetID(uint sheetID)
        {
            // Searches the story chapters, then the elite chapters, and returns the first match.
            // The tracking fields are passed by ref, so this search may overwrite mTrakingList and
            // mTrakingIndex.
            for (int i = 0; i < mStoryDungeonList.Count; i++)
            {
                DungeonChapterDetail detailList = mStoryDungeonList[i];
                if (detailList == null)
                {
                    continue;
                }

                DungeonDetail dungeon = detailList.GetDungeonDetailBySheetID(sheetID, ref mTrakingList, ref mTrakingIndex);
                if (dungeon != null)
                {
                    return dungeon;
                }
            }

            for (int i = 0; i < mPreventDungeonList.Count; i++)
            {
                DungeonChapterDetail detailList = mPreventDungeonList[i];
                if (detailList == null)
                {
                    continue;
                }

                DungeonDetail dungeon = detailList.GetDungeonDetailBySheetID(sheetID, ref mTrakingList, ref mTrakingIndex);
                if (dungeon != null)
                {
                    return dungeon;
                }
            }
            return null;
        }

        /// <summary>
        /// 判断当前是否应该进行自动战斗
        /// </summary>
        /// <returns></returns>
        public bool IsAutoBattleGuid()
        {
            // True only on the guide map during a run of the guide sheet, and only while that
            // dungeon's BestStar is still 0; every other case is false.
            if (global::xyjClient.Setting.GuideMapId == Singleton<GameClient>.GetInstance().MapID)
            {
                if (mCurrentDungeon == null)
                {
                    return false;
                }

                if (!mPlaying || mCurrentDungeon.sheetID.Name != global::xyjClient.Setting.GuideMapSheet)
                {
                    return false;
                }

                DungeonDetail dungeon = GetDungonBySheetID(mCurrentDungeon.sheetID.ID);
                if (dungeon == null)
                {
                    return false;
                }

                if (dungeon.BestStar == 0)
                {
                    return true;
                }
            }

            return false;
        }
        #endregion
    }
}
