/*
 * Holds the shard list decoded from a JSON domain document and tracks the selected shard, deriving
 * its data path, login address and version. DecodeShardsFromJson comes first: most getters return
 * 0, empty or null until mShardsList is set. Setting ActiveServerID picks the matching shard or
 * the nearest one below it, builds mDataPath and saves the id to PlayerPrefs. BuildShardGroupList
 * puts shards into buckets by virtual_id % 1000 in blocks of GroupLength and sorts them. It then
 * merges small neighbouring groups and pads group edges. Gateway ids that have characters are kept
 * as JSON under a PlayerPrefs key.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using ZentaRix;

namespace FenteDex
{
    public class ServiceManager: RealSingleton<ServiceManager>
    {
        /// <summary>
        /// AppForceUpgrade casts result_code into this enum; CC_None is returned when no list is
        /// loaded.
        /// </summary>
        public enum EControlCode
        {
            CC_UpdateList = 0,
            CC_AppCanUpgrade = 1,
		    CC_AppForceUpgrade = 2,
            CC_None = 3,
        }

	    /// <summary>
	    /// Compared against ShardInfo.srd_state. SS_Recommended feeds the recommended list, and
	    /// ChangeRecomSrv also accepts SS_New.
	    /// </summary>
	    public enum EShardState	
	    {
	        SS_Normal = 0,
            SS_Hot = 1,
            SS_New = 2,
		    SS_Recommended = 3,
	    }

        /// <summary>
        /// PlayerPrefs key holding the JSON form of CharSrvs.
        /// </summary>
        private const string HasCharKey = "HasCharSrv";

        #region 声明
        /// <summary>
        /// JsonMapper fills fields whose names match the JSON keys, so renaming a field breaks
        /// decoding. When a shard's data_addr, data_version, gw_id or login_addr is empty or not
        /// positive, the getters fall back to the list-level value or to virtual_id.
        /// </summary>
        public class ShardInfo
        {
            public int virtual_id;
			public int gw_id;
			public int srd_id;
			public string srd_name;
			public int srd_state;
            public bool srd_opened;
            public string data_addr;
            public int data_version;
            public string login_addr;
        }

        /// <summary>
        /// Top-level document. unified_data_addr, unified_login_addr and data_version are the
        /// defaults used when a shard leaves its own values empty or 0.
        /// </summary>
        public class DomainInfo
        {
            public int result_code;
            public int list_version;
            public string unified_data_addr;
            public string unified_login_addr;
            public int data_version;
            public string app_upgrade_addr;
            public bool all_closed;
            public int control_code;
            public string news_addr;
            public List<ShardInfo> shards;
        }

        /// <summary>
        /// Wrapping the list in a class lets it go through JsonMapper as an object.
        /// </summary>
        public class CharSrvs
        {
            public List<string> mHasCharSrvs = new List<string>();
        }
        #endregion

        // 数据
        private string mDataPath = string.Empty;
        /// <summary>
        /// Replaced with a fresh instance on each BuildShardGroupList call.
        /// </summary>
        private ShardGroupList mShardGroupList;
        /// <summary>
        /// Last document that contained shards; null until such a decode succeeds.
        /// </summary>
        private DomainInfo mShardsList = null;
		private int mActiveServerID;
        private ShardInfo mActiveShard;
        /// <summary>
        /// Two slots filled by ChangeRecomSrv; a slot stays 0 until a matching shard is found.
        /// </summary>
        private int[] mRecommendSrv = new int[2];
        private CharSrvs mHasCharSrvs = new CharSrvs();
        #region 超出服务端数量范围后的客户端 分组/排序 逻辑相关

        /// <summary>
        /// 根节点下可能以索引的变化，而其子节点的虚拟ID，或 StartId, EndId 等不再.
        /// <para>这种情况下，当客户端逻辑需要显示子节点时，就需要注意用子节点的 GroupIndex 来访问.</para>
        /// <para>如果需要得到子节点的索引，就直接 ShardGroupList.mGroupList[GroupIndex].</para>
        /// <para>反之，如果要根据虚拟ID(假定为 XXX),查找对应的子节点索引</para>
        /// <para>则需要查找那些 ShardGroupInfo.mShardList 中有的 ShardInfo 才具有真正含义的 ShardInfo.virtual_id</para> 
        /// <para>然后用这个查找节点的 GroupIndex 来访问 ShardGroupList.mGroupList[GroupIndex].</para>
        /// </summary>
        public class ShardGroupInfo 
        {
            /// <summary>
            /// 虚拟ID 的 整段。比如 100,200,300 之类
            /// </summary>
            public int GroupIndex = -1;

            /// <summary>
            /// 子节点 GroupIndex 存放的 ShardInfo，主要用于对 ShardInfo 再进行更精细的分类
            /// </summary>
            public List<ShardInfo> mShardList = new List<ShardInfo>();

            /// <summary>
            /// 相对于 GroupIndex, StartId 要灵活些.
            /// <para>比如100段有多于 GroupLength 的节点，StartId 就可以根据分配逻辑变更自身值.</para>
            /// </summary>
            public int StartId = -1;
            /// <summary>
            /// After Sort, StartId is the smallest and EndId the largest virtual_id % 1000 in the
            /// group, whichever direction was used.
            /// </summary>
            public int EndId = -1;

            /// <summary>
            /// 对于界面，每种分段都要显示，而且显示的占用数量都为 xyjClient.mSrvGroupSetting.GroupLength. 所以要对ShardInfo列表的首尾两端进行追加
            /// </summary>
            public int ShowStartId = -1;

            public int ShowEndId = -1;

            /// <summary>
            /// Remembers the direction of the last Sort, so the append and min/max helpers know
            /// which end of mShardList holds the smallest id.
            /// </summary>
            private bool mDegressive = true;

            /// <summary>
            /// Only virtual_id % 1000 is compared, so shards whose ids differ only above the last
            /// three digits tie.
            /// </summary>
            public void Sort(bool degressive)
            {
                if (mShardList == null || mShardList.Count <= 0)
                    return;

                mDegressive = degressive;
                System.Comparison<ShardInfo> sort = delegate(ShardInfo left, ShardInfo right)
                {

                    if (left == null || right == null)
                        return 0;

                    // Example: 1023 and 2023 both give 23 and compare equal.
                    int leftVirtialId = left.virtual_id % 1000;
                    int rightVirtualId = right.virtual_id % 1000;
                    if (leftVirtialId > rightVirtualId)
                    {
                        return degressive ? -1 : 1;
                    }
                    else if (leftVirtialId == rightVirtualId)
                    {
                        return 0;
                    }

                    return degressive ? 1 : -1;
                };

                mShardList.Sort(sort);

                // In descending order the last item is the smallest; in ascending order the first
                // is.
                if (degressive)
                {
                    StartId = mShardList[mShardList.Count - 1].virtual_id % 1000;
                    EndId = mShardList[0].virtual_id % 1000;
                }
                else
                {
                    StartId = mShardList[0].virtual_id % 1000;
                    EndId = mShardList[mShardList.Count - 1].virtual_id % 1000;
                }

                // Widens the range to whole blocks of GroupLength. With GroupLength 10, StartId 13
                // and EndId 27 give ShowStartId (12/10)*10+1 = 11 and ShowEndId (26/10+1)*10 = 30.
                ShowStartId = ((StartId - 1) / xyjClient.mSrvGroupSetting.GroupLength) * xyjClient.mSrvGroupSetting.GroupLength + 1;
                ShowEndId = ((EndId - 1) / xyjClient.mSrvGroupSetting.GroupLength + 1) * xyjClient.mSrvGroupSetting.GroupLength;
            }

            /// <summary>
            /// True when StartId is not the first id of its block. With GroupLength 10, 11 gives
            /// false and 13 gives true.
            /// </summary>
            public bool NeedAppend()
            {
                return !((StartId % xyjClient.mSrvGroupSetting.GroupLength) == 1);
            }

            /// <summary>
            /// Puts the shard at the smallest end of the list: the back when descending, the front
            /// otherwise. StartId, EndId and the show ids are left unchanged.
            /// </summary>
            public bool AppendMinShardInfo(ShardInfo shardInfo)
            {
                if (shardInfo == null || mShardList == null)
                    return false;

                if (mDegressive)
                    mShardList.Add(shardInfo);
                else
                    mShardList.Insert(0, shardInfo);

                return true;
            }

            /// <summary>
            /// Matches the full virtual_id, not the % 1000 value; returns -1 when the id is absent.
            /// </summary>
            public int GetIndexByVirtualId(int virtualID)
            {
                for (int i = 0; i < mShardList.Count; ++i)
                {
                    if (mShardList[i].virtual_id == virtualID)
                        return i;
                }

                return -1;
            }

            /// <summary>
            /// The largest entry is at index 0 when descending and at the back otherwise; an empty
            /// list gives null.
            /// </summary>
            public ShardInfo GetMaxShardInfo()
            {
                if (mShardList == null || mShardList.Count < 1)
                    return null;

                return (mDegressive) ? mShardList[0] : mShardList[mShardList.Count - 1];
            }

            public ShardInfo GetMinShardInfo()
            {
                if (mShardList == null || mShardList.Count < 1)
                    return null;

                return (!mDegressive) ? mShardList[0] : mShardList[mShardList.Count - 1];
            }

            /// <summary>
            /// Copies the other group's shards in and re-sorts, which also recomputes StartId,
            /// EndId and both show ids. The other group's own list is not changed.
            /// </summary>
            public void IncorporateGroup(ShardGroupInfo group)
            {
                if (group == null)
                    return;

                for (int i = 0; i < group.mShardList.Count; ++i)
                {
                    mShardList.Add(group.mShardList[i]);
                }

                Sort(mDegressive);
            }
        }

        public class ShardGroupList 
        {
            /// <summary>
            /// Ordered by SortGroup. Position 0 is left out of the merge and edge passes in
            /// IncorporateGroup.
            /// </summary>
            public List<ShardGroupInfo> mGroupList = new List<ShardGroupInfo>();
            /// <summary>
            /// Shards whose state is SS_Recommended, ordered by SortCommend.
            /// </summary>
            public List<ShardInfo> mCommendShardList = new List<ShardInfo>();

            public int GetIndexByCommendShardList(int virtualID)
            {
                for (int i = 0; i < mCommendShardList.Count; ++i)
                {
                    ShardInfo shardInfo = mCommendShardList[i];
                    if (shardInfo != null && shardInfo.virtual_id == virtualID)
                        return i;
                }

                return -1;
            }

            /// <summary>
            /// Get-or-create, so it never returns null. A new group is appended to the end and
            /// stays out of order until SortGroup runs.
            /// </summary>
            public ShardGroupInfo GetShardGroupInfo(int groupIndex)
            {
                for (int i = 0; i < mGroupList.Count; ++i)
                {
                    ShardGroupInfo info = mGroupList[i];
                    if (info != null && info.GroupIndex == groupIndex)
                        return info;
                }

                // Only the index is set; StartId and the show ids stay -1 until Sort runs on a
                // non-empty list.
                ShardGroupInfo newInfo = new ShardGroupInfo();
                newInfo.GroupIndex = groupIndex;
                mGroupList.Add(newInfo);

                return newInfo;
            }

            public ShardGroupInfo GetShardGroupInfoByVirtualID(int virtualID)
            {
                for (int i = 0; i < mGroupList.Count; ++i)
                {
                    ShardGroupInfo info = mGroupList[i];
                    if (info == null || info.mShardList == null)
                        continue;

                    for (int k = 0; k < info.mShardList.Count; ++k )
                    {
                        ShardInfo shardInfo = info.mShardList[k];
                        if (shardInfo != null && shardInfo.virtual_id == virtualID)
                            return info;
                    }
                }

                return null;
            }

            /// <summary>
            /// Returns the position in mGroupList, not the GroupIndex; -1 when no group holds the
            /// id.
            /// </summary>
            public int GetShardGroupIndexByVirtualID(int virtualID)
            {
                for (int i = 0; i < mGroupList.Count; ++i)
                {
                    ShardGroupInfo info = mGroupList[i];
                    if (info == null || info.mShardList == null)
                        continue;

                    for (int k = 0; k < info.mShardList.Count; ++k)
                    {
                        ShardInfo shardInfo = info.mShardList[k];
                        if (shardInfo != null && shardInfo.virtual_id == virtualID)
                            return i;
                    }
                }

                return -1;
            }

            /// <summary>
            /// Expects groups already sorted, since it merges neighbours by position and reads
            /// StartId set by Sort.
            /// </summary>
            public void IncorporateGroup(int count)
            {
                if (count < 1)
                    return;

                if (mGroupList == null)
                    return;

                // Starting at 1 leaves the first group unmerged.
                int i = 1;
                while (i < mGroupList.Count - 1)
                {
                    int left = mGroupList[i].mShardList.Count;
                    int right = mGroupList[i + 1].mShardList.Count;

                    // After a merge, i stays put so the grown group is tested against its new
                    // neighbour. With count 10 and sizes 3, 4, 5: 3+4 merges into 7, then 7+5=12
                    // moves on.
                    if (left + right < count)
                    {
                        mGroupList[i].IncorporateGroup(mGroupList[i + 1]);
                        mGroupList.RemoveAt(i + 1);
                    }
                    else if ((left + right == count))
                    {
                        // At exactly count, the pair merges only when this StartId is the first id
                        // of a block. With count 10, 21 merges and 23 does not.
                        int startId = (xyjClient.mSrvGroupSetting.ShardSortDegressive) ? mGroupList[i + 1].StartId : mGroupList[i].StartId;

                        if((startId % count != 1) )
                            ++i;                        
                        else
                        {
                            mGroupList[i].IncorporateGroup(mGroupList[i + 1]);
                            mGroupList.RemoveAt(i + 1);
                        }                        
                    }
                    else
                    {
                        ++i;
                    }

                }

                // After merging, each group from position 1 onward is padded at its edge and then
                // has its show bounds tied to the next group.
                for(int k = 1; k <= mGroupList.Count - 1; ++k)
                {
                    DetectGroupStart(k);
                    FlushShowIndex(k);
                }
            }

            /// <summary>
            /// When a group does not start on a block boundary, it borrows the largest shard of a
            /// neighbour: the next group when GroupSortDegressive is set, the previous one
            /// otherwise. The neighbour keeps that shard too, so it is listed in both groups.
            /// </summary>
            protected void DetectGroupStart(int index)
            { 
                if(mGroupList == null || mGroupList.Count < 2)
                    return;

                if(index < 1 || index >= mGroupList.Count)
                    return;

                ShardGroupInfo currInfo = mGroupList[index];
                if(currInfo == null)
                    return;   

                if(!currInfo.NeedAppend())
                    return;

                int originIndex = (xyjClient.mSrvGroupSetting.GroupSortDegressive)?(index+1):(index -1);
                if(originIndex < 0 || originIndex >= mGroupList.Count)
                    return;

                ShardGroupInfo originInfo = mGroupList[originIndex];
                if(originInfo == null)
                    return;

                ShardInfo sInfo = originInfo.GetMaxShardInfo();
                if(sInfo == null)
                    return;

                currInfo.AppendMinShardInfo(sInfo);
            }

            /// <summary>
            /// Ties the show range to the group at the next position. Descending: ShowStartId = its
            /// ShowEndId + 1, so 20 gives 21. Ascending: ShowEndId = its ShowStartId - 1. The last
            /// group has no next one and keeps its own values.
            /// </summary>
            protected void FlushShowIndex(int index)
            { 
                if(mGroupList == null || mGroupList.Count < 2)
                    return;

                if(index < 1 || index >= mGroupList.Count)
                    return;

                ShardGroupInfo currInfo = mGroupList[index];
                if(currInfo == null)
                    return;

                int originIndex = index + 1;
                if(originIndex < 0 || originIndex >= mGroupList.Count)
                    return;

                ShardGroupInfo originInfo = mGroupList[originIndex];
                if(originInfo == null)
                    return;

                if(xyjClient.mSrvGroupSetting.GroupSortDegressive)
                    currInfo.ShowStartId = originInfo.ShowEndId + 1;
                else
                    currInfo.ShowEndId = originInfo.ShowStartId - 1;
            }

            /// <summary>
            /// Uses the same % 1000 comparison as ShardGroupInfo.Sort.
            /// </summary>
            public void SortCommend(bool degressive)
            {
                System.Comparison<ShardInfo> sort = delegate(ShardInfo left, ShardInfo right)
                {

                    if (left == null || right == null)
                        return 0;

                    int leftVirtialId = left.virtual_id % 1000;
                    int rightVirtualId = right.virtual_id % 1000;
                    if (leftVirtialId > rightVirtualId)
                    {
                        return degressive ? -1 : 1;
                    }
                    else if (leftVirtialId == rightVirtualId)
                    {
                        return 0;
                    }

                    return degressive ? 1 : -1;
                };

                mCommendShardList.Sort(sort);
            }

            /// <summary>
            /// Orders groups by GroupIndex, then sorts each group's shards with
            /// ShardSortDegressive, which also fills StartId and the show ids.
            /// </summary>
            public void SortGroup(bool degressive)
            {
                System.Comparison<ShardGroupInfo> sort = delegate(ShardGroupInfo left, ShardGroupInfo right)
                {

                    if (left.GroupIndex > right.GroupIndex)
                    {
                        return degressive ? -1 : 1;
                    }
                    else if (left.GroupIndex == right.GroupIndex)
                    {
                        return 0;
                    }

                    return degressive ? 1 : -1;
                };

                mGroupList.Sort(sort);

                for(int i = 0; i < mGroupList.Count; ++i)
                {
                    ShardGroupInfo info = mGroupList[i];
                    if(info == null)
                        continue;

                    info.Sort(xyjClient.mSrvGroupSetting.ShardSortDegressive);
                }
            }
        }
        #endregion
        //属性
		public string DataPath{					///< 数据文件路径
            get { return mDataPath;}
		}

        /// <summary>
        /// Returns the active shard's data_version when positive, otherwise the list-level one.
        /// Returns 0 when either the list or the active shard is missing.
        /// </summary>
        public int GetVersionToInt32
        {
            get
            {
                if (mShardsList == null)
                    return 0;

                if (mActiveShard == null)
                    return 0;

                if (mActiveShard.data_version > 0)
                    return mActiveShard.data_version;

                return mShardsList.data_version;
            }
        }

        public string GetVersionToString
        {
            get
            {
                if (mActiveShard == null)
                    return "V0.0.0.0";

                string ver = ChangeInt2Text(GetVersionToInt32);

                return string.Format("V{0}", ver);
            }
        }

        public static string ChangeInt2Text(int vs)
        {
            if (vs < 10000000)
                return "0.0.0.0";

            int i = 0;
            try
            {
                i = System.Convert.ToInt32(vs);
            }
            catch (System.Exception ex)
            {
                Common.DebugLog.LogException(ex.Message.ToString());
            }

            //-----
            int v0 = i / 10000000;
            i -= v0 * 10000000;
            //-----
            int v1 = i / 100000;
            i -= v1 * 100000;
            //-----
            int v2 = i / 1000;
            i -= v2 * 1000;

            return string.Format("{0}.{1}.{2}.{3}", v0, v1, v2, i);
        }
        public ShardGroupList shardGroupList
        {
            get { return mShardGroupList; }
        }

        /// <summary>
        /// Returns 0 when ChangeRecomSrv has not filled this slot.
        /// </summary>
        public int FirstServerID{					///< 推荐服务器1
            get
            {
                if (mRecommendSrv == null)
                    return 0;

                if (mRecommendSrv.Length < 1)
                    return 0;

                return mRecommendSrv[0];
            }
		}
        public int SecondServerID{					///< 推荐服务器2
            get
            {
                if (mRecommendSrv == null)
                    return 0;

                if (mRecommendSrv.Length < 2)
                    return 0;

                return mRecommendSrv[1];
            }
		}

        public int ActiveShardID
        {
            get 
            {
                if (mActiveShard == null)
                    return 0;

                return mActiveShard.srd_id;
            }
        }

        /// <summary>
        /// Uses gw_id when it is positive, otherwise virtual_id. This value is also what
        /// SaveCharsData stores.
        /// </summary>
        public int ActiveGatewayID
        {
            get
            {
                if (mActiveShard == null)
                    return 0;

                if (mActiveShard.gw_id > 0)
                    return mActiveShard.gw_id;

                return mActiveShard.virtual_id;
            }
        }

        /// <summary>
        /// The shard's own login_addr wins; a null or empty one falls back to unified_login_addr.
        /// </summary>
        public string ActiveLoginAddr
        {
            get
            {
                if (mShardsList == null)
                    return string.Empty;

                if (mActiveShard == null)
                    return string.Empty;

                string _addr = mActiveShard.login_addr;

                if (string.IsNullOrEmpty(_addr))
                    _addr = mShardsList.unified_login_addr;
                
                return _addr;
            }
        }

        public string AppUpgradeAddr
        {
            get
            {
                if (mShardsList == null)
                    return string.Empty;

                // A missing address becomes an empty string rather than null.
                return mShardsList.app_upgrade_addr ?? string.Empty;
            }
        }

        public int SListVersion
        {
            get
            {
                if (mShardsList == null)
                    return 0;

                return mShardsList.list_version;
            }
        }

        /// <summary>
        /// Reads result_code, not control_code. Values outside 0..3 pass through as unnamed enum
        /// values.
        /// </summary>
        public EControlCode AppForceUpgrade
        {
            get
            {
                if (mShardsList == null)
                    return EControlCode.CC_None;

                return (EControlCode)mShardsList.result_code;
            }
        }

        /// <summary>
        /// True only when app_upgrade_addr has at least 4 characters.
        /// </summary>
        public bool AppCanUpgrade
        {
            get
            {
                if (mShardsList == null)
                    return false;

                if (mShardsList.app_upgrade_addr == null || mShardsList.app_upgrade_addr.Length < 4)
                    return false;

                return true;
            }
        }
        /// <summary>
        /// 服务器ID
        /// </summary>
        public int ActiveServerID
        {
            get { return mActiveServerID; }
            // Ignored while no shard list is loaded. Otherwise it picks the exact virtual_id, else
            // the largest id below value, else the shard of FirstServerID. If none is found,
            // nothing changes.
            set
            {
                if (mShardsList == null)
                    return;

                if (mShardsList.shards == null)
                    return;

                // 搜寻最适合设置的 ShardInfo
                ShardInfo shard = null;
                ShardInfo previousShardInfo = null;

                bool foundEqual = false;
                int maxNear = 0;

                // Example: with ids 101, 105 and 203, value 104 selects 101, and value 50 falls
                // back to FirstServerID.
                for (int i = 0; i < mShardsList.shards.Count; ++i)
                {
                    shard = mShardsList.shards[i];

                    if (shard == null)
                        continue;

                    // 找到完全对应的，马上停止搜索
                    if (shard.virtual_id == value)
                    {
                        foundEqual = true;
                        break;
                    }

                    // 找到与 value 最接近的 shard
                    if ((shard.virtual_id > maxNear) && (shard.virtual_id < value))
                    {
                        // Only ids above 0 can be chosen here, since maxNear starts at 0.
                        previousShardInfo = shard;
                        maxNear = shard.virtual_id;
                    }
                }

                if (!foundEqual)
                {
                    if (previousShardInfo != null)
                    {
                        shard = previousShardInfo;
                    }
                    else
                    {
                        // Used when nothing lies below value, or when value is not above any id.
                        shard = GetShardInfo(FirstServerID);
                    }
                }

                if (shard == null)
                    return;               

                mActiveShard = shard;
                mActiveServerID = shard.virtual_id;

                // The shard's data_addr wins; when it is empty, unified_data_addr is used, or ""
                // if that is null.
                string addr = shard.data_addr;
                if (string.IsNullOrEmpty(addr))
                    addr = mShardsList.unified_data_addr ?? string.Empty;

                // Adds a trailing slash when one is missing. For an empty string, LastIndexOf
                // gives -1, which equals Length-1, so no slash is added.
                if (addr.LastIndexOf("/") != addr.Length - 1)
                    addr += "/";

                // Example: "a/b" with version 7 gives "a/b/7/"; an empty address gives "7/".
                mDataPath = string.Format("{0}{1}/", addr, shard.data_version);

                // Runs only after mDataPath holds the new path.
                StreamingLoader.SetAssetbundlePath();

                // Stores the chosen id, not the requested value, under "T3.SERVERID".
                PlayerPrefs.SetInt("T3.SERVERID", mActiveServerID);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// Returns false without building when there is no list or the list is empty. The previous
        /// group list is replaced each time.
        /// </summary>
        public bool BuildShardGroupList()
        {
            if (mShardsList == null || mShardsList.shards == null || mShardsList.shards.Count <= 0)
                return false;

            if (mShardGroupList != null)
                mShardGroupList = null;

            mShardGroupList = new ShardGroupList();

            for (int i = 0; i < mShardsList.shards.Count; ++i)
            {
                ShardInfo info = mShardsList.shards[i];
                if (info == null)
                    continue;

                // Skips zero or negative ids, and ids whose last three digits are 000.
                if (info.virtual_id <= 0)
                    continue;

                int thousandId = info.virtual_id % 1000;
                if (thousandId <= 0)
                    continue;

                //组装推荐组
                if (info.srd_state == (int)EShardState.SS_Recommended)
                {
                    // Recommended shards are collected even when grouping is turned off below.
                    mShardGroupList.mCommendShardList.Add(info);
                }

                // A positive GroupLength is required, which also guards the division. With
                // GroupLength 10, id 1023 gives 23 and (23-1)/10 = group 2, covering 21..30.
                if (xyjClient.mSrvGroupSetting.GroupLength <= 0)
                    continue;

                //计算其组索引，并添加
                int groupIndex = (thousandId - 1) / xyjClient.mSrvGroupSetting.GroupLength;
                ShardGroupInfo groupInfo = mShardGroupList.GetShardGroupInfo(groupIndex);
                if (groupInfo == null)
                    continue;

                groupInfo.mShardList.Add(info);
            }

            // Order matters: IncorporateGroup relies on sorted positions and on the StartId values
            // that SortGroup's per-group Sort sets.
            mShardGroupList.SortGroup(xyjClient.mSrvGroupSetting.GroupSortDegressive);
            mShardGroupList.SortCommend(xyjClient.mSrvGroupSetting.ShardSortDegressive);
            mShardGroupList.IncorporateGroup(xyjClient.mSrvGroupSetting.GroupLength);

            return true;
        }

        /// <summary>
        /// 取WorldServer的数据 和 服务器数据版本。
        /// </summary>
        /// <param name="serverID"></param>
        /// <returns></returns>
        public int GetVersionFromServerID(int serverID)
        {
            // Expects a loaded list with shards; there is no null guard here.
            ShardInfo shard = null;

            for (int i = 0; i < mShardsList.shards.Count; ++i)
            {
                shard = mShardsList.shards[i];

                if (shard == null)
                    continue;

                if (shard.virtual_id == serverID)
                    break;

                // Clearing on every miss means shard is non-null after the loop only when it
                // matched.
                shard = null;
            }

            if (shard != null)
            {
                return (shard.data_version > 0) ? shard.data_version : mShardsList.data_version;
            }

            // An unknown id falls back to the active shard's version.
            return GetVersionToInt32;
        }

        /// <summary>
        /// Fills the two slots in list order with the first shards that are SS_Recommended or
        /// SS_New. Slots that are not reached keep their previous values.
        /// </summary>
        public void ChangeRecomSrv()
        {
            if (mShardsList == null)
                return;

            if (mShardsList.shards == null)
                return;

            int index = 0;
            ShardInfo shard = null;
            for (int i = 0; i < mShardsList.shards.Count; ++i)
            {
                shard = mShardsList.shards[i];

                if (shard == null)
                    continue;

                // Stops the scan once both slots are filled.
                if (index >= mRecommendSrv.Length)
                    return;

                if (shard.srd_state == (int)ServiceManager.EShardState.SS_Recommended ||
                    shard.srd_state == (int)ServiceManager.EShardState.SS_New)
                {
                    mRecommendSrv[index] = shard.virtual_id;
                    ++index;
                }
            }
        }

        public bool DecodeShardsFromJson(string json)
        {
            // Loads the saved character-server ids before parsing.
            LoadCharsData();
            DomainInfo data = null;
            try
            {
                // A parse error is logged and leaves data null.
                data = JsonMapper.ToObject<DomainInfo>(json);
            }
            catch (System.Exception e)
            {
                ClientCommon.Log(e);
            }

            if (data != null && data.shards != null)
            {
                // A document with shards replaces the whole list, and its raw JSON is kept under
                // "serverlist".
                mShardsList = data;
                PlayerPrefs.SetString("serverlist", json);
                return true;
            }
            else if (mShardsList != null)
            {
                // Without shards, only these top-level fields are copied onto the list already
                // held. list_version, control_code, news_addr and the shards stay as they were.
                if (data != null)
                {
                    mShardsList.result_code = data.result_code;
                    mShardsList.unified_data_addr = data.unified_data_addr;
                    mShardsList.unified_login_addr = data.unified_login_addr;
                    mShardsList.data_version = data.data_version;
                    mShardsList.app_upgrade_addr = data.app_upgrade_addr;
                    mShardsList.all_closed = data.all_closed;
                }

                // Returns true even when parsing failed, as long as an earlier list exists.
                // Returns false only when nothing usable exists.
                return true;
            }

            return false;
        }

        public List<ShardInfo> GetShardList()
        {
            if (mShardsList == null)
                return null;

            return mShardsList.shards;
        }

        public int GetShardListCount()
        {
            if (mShardsList == null)
                return 0;

            if (mShardsList.shards == null)
                return 0;

            return mShardsList.shards.Count;
        }

        public string GetActiveSrvName()
        {
            if (mActiveShard == null)
                return string.Empty;

            return mActiveShard.srd_name;
        }

        /// <summary>
        /// Full virtual_id match; null when absent or when no list is loaded.
        /// </summary>
        private ShardInfo GetShardInfo(int id)
        {
            ShardInfo shard = null;

            if (mShardsList == null || mShardsList.shards == null)
                return shard;

            for (int i = 0; i < mShardsList.shards.Count; ++i)
            {
                shard = mShardsList.shards[i];

                if (shard == null)
                    continue;

                if (shard.virtual_id == id)
                    return shard;
            }

            return null;
        }

        public ShardInfo GetActiveShardInfo()
        {
            return mActiveShard;
        }

        /// <summary>
        /// Returns "" for an unknown id or when no list is loaded.
        /// </summary>
        public string GetServerNameByID(int id)
        {
            const string defaultName = "";

            if (mShardsList == null)
                return defaultName;

            ShardInfo shard = null;
            if (mShardsList.shards == null)
                return defaultName;

            for (int i = 0; i < mShardsList.shards.Count; ++i)
            {
                shard = mShardsList.shards[i];

                if (shard == null)
                    continue;

                if (shard.virtual_id == id)
                    return shard.srd_name;
            }

            return defaultName;
        }

        /// <summary>
        /// Each of these URL builders inserts news_addr into a template from LoginCfg, then appends
        /// the same query: cv, chid, key "0", device "android" and dv. Every builder returns an
        /// empty string while no list is loaded.
        /// </summary>
        public string GetNewAnnouceURL()
        {
            if (mShardsList == null)
                return string.Empty;

            string url = string.Format(xyjClient.LoginCfg.AnnouceURL, mShardsList.news_addr);
            // PlayerPrefs.GetInt returns 0 when the key is unset, so dv is 0 then.
            int ver = PlayerPrefs.GetInt(xyjClient.GetResVersionName());
            return string.Format("{0}?cv={1}&chid={2}&key={3}&device={4}&dv={5}", url, xyjClient.mResVersion.AppVersionInt, xyjClient.mADIDConfg.CHID, "0", "android", ver);
        }

        public string GetNewUpdateLogURL()
        {
            if (mShardsList == null)
                return string.Empty;

            string url = string.Format(xyjClient.LoginCfg.UpdateLogURL, mShardsList.news_addr);
            int ver = PlayerPrefs.GetInt(xyjClient.GetResVersionName());
            return string.Format("{0}?cv={1}&chid={2}&key={3}&device={4}&dv={5}", url, xyjClient.mResVersion.AppVersionInt, xyjClient.mADIDConfg.CHID, "0", "android", ver);
        }

        public string GetNewLoginNoticeURL()
        {
            if (mShardsList == null)
                return string.Empty;

            string url = string.Format(xyjClient.LoginCfg.LoginNoticeURL, mShardsList.news_addr);
            int ver = PlayerPrefs.GetInt(xyjClient.GetResVersionName());
            return string.Format("{0}?cv={1}&chid={2}&key={3}&device={4}&dv={5}", url, xyjClient.mResVersion.AppVersionInt, xyjClient.mADIDConfg.CHID, "0", "android", ver);
        }

        public string GetNewVipNoticeURL()
        {
            if (mShardsList == null)
                return string.Empty;

            string url = string.Format(xyjClient.LoginCfg.VipNoticeURL, mShardsList.news_addr);
            int ver = PlayerPrefs.GetInt(xyjClient.GetResVersionName());
            return string.Format("{0}?cv={1}&chid={2}&key={3}&device={4}&dv={5}", url, xyjClient.mResVersion.AppVersionInt, xyjClient.mADIDConfg.CHID, "0", "android", ver);
        }

        public string GetLoginTipsUrl()
        {
            if (mShardsList == null)
                return string.Empty;

            string url = string.Format(xyjClient.LoginCfg.LoginTipsURL, mShardsList.news_addr);
            int ver = PlayerPrefs.GetInt(xyjClient.GetResVersionName());
            return string.Format("{0}?cv={1}&chid={2}&key={3}&device={4}&dv={5}", url, xyjClient.mResVersion.AppVersionInt, xyjClient.mADIDConfg.CHID, "0", "android", ver);
        }
        /// <summary>
        /// 是否验证身份证姓名
        /// </summary>
        /// <returns></returns>
        public bool IsIDcheckOpen()
        {
            if (mShardsList == null)
                return false;

            // Bit 0 of control_code. For example, 3 sets both this flag and the next one, while 2
            // sets only the next one.
            return ((mShardsList.control_code & 0x01) == 1) ? true : false;
        }
        /// <summary>
        /// 是否禁止检查sheet表
        /// </summary>
        /// <returns></returns>
        public bool IsDisableSheetFile()
        {
            if (mShardsList == null)
                return false;

            // Bit 1 of control_code, shifted down before comparing.
            return (((mShardsList.control_code & 0x02)>> 1) == 1) ? true : false;
        }

        public void SaveCharsData()
        {
            // The gateway id is compared and stored as a string.
            string count = ActiveGatewayID.ToString();
            for (int i = 0; i < mHasCharSrvs.mHasCharSrvs.Count; ++i)
            {
                // If the id is already recorded, the method returns before anything is written.
                if (mHasCharSrvs.mHasCharSrvs[i] == count)
                    return;
            }

            mHasCharSrvs.mHasCharSrvs.Add(count);

            // Writes the whole set back to PlayerPrefs each time an id is added.
            string str = JsonMapper.ToJson(mHasCharSrvs);
            PlayerPrefs.SetString(HasCharKey, str);
            PlayerPrefs.Save();
        }

        public void LoadCharsData()
        {
            // An empty or missing value leaves the in-memory set unchanged.
            string str = PlayerPrefs.GetString(HasCharKey);
            if (string.IsNullOrEmpty(str))
                return;

            // Replaces the in-memory set with the saved one, so ids added earlier but never saved
            // are dropped.
            mHasCharSrvs = JsonMapper.ToObject<CharSrvs>(str);
        }

        public bool IsHaveChar(int getewayID)
        {
            // Matches by the string form of the gateway id, the same form SaveCharsData stores.
            string count = getewayID.ToString();
            for (int i = 0; i < mHasCharSrvs.mHasCharSrvs.Count; ++i)
            {
                if (mHasCharSrvs.mHasCharSrvs[i] == count)
                    return true;
            }

            return false;
        }
    }
}
