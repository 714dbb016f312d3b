/*
 * Keeps four lists of FriendInfo and a sorted copy of the friend list. All of them change through
 * OnImpulseFriend, which reads each server change from the bit stream and then raises a client
 * event. Entries are matched by the short id inside a full id, so adding a record first removes
 * any entry for the same character from that list. SortFriendList rebuilds the sorted copy
 * whenever an add, delete or online change could alter the order. IsMySelf compares a full id
 * against the selected character's role id.
 */
using System.Collections.Generic;
using Common;
using ZenraLix;

namespace FenteDex
{
    /// <summary>
    /// The user's friend, applicant, recent chat and black lists, kept from the server's friend
    /// changes (OnImpulseFriend). A full id holds the character's short id (its role id) above bit
    /// 24.
    /// </summary>
    public class FriendManager : Singleton<FriendManager>
    {
        public List<FriendInfo> mFriendList = new List<FriendInfo>();
        public List<FriendInfo> ApproveList = new List<FriendInfo>();
        public List<FriendInfo> mLastChatList = new List<FriendInfo>();
        public List<FriendInfo> mBlackList = new List<FriendInfo>();
        /// <summary>
        /// GetSortFriendList returns this copy. It is rebuilt rather than updated in place, and it
        /// holds the same FriendInfo objects as mFriendList.
        /// </summary>
        private List<FriendInfo> mSortFriendList = new List<FriendInfo>();

        public static uint FullIdToShortId(ulong fullId)
        {
            // Drops the low 24 bits: a full id of (5 << 24) + 7 gives 5.
            return (uint)(fullId >> 24);
        }

        public static bool IsShortIdEqual(ulong fullId1, ulong fullId2)
        {
            // Two full ids that differ only in their low 24 bits count as the same character,
            // while IsUniqueIdEqual compares all 64 bits.
            return FullIdToShortId(fullId1) == FullIdToShortId(fullId2);
        }

        public static bool IsUniqueIdEqual(ulong fullId1, ulong fullId2)
        {
            return fullId1 == fullId2;
        }

        public void Clear()
        {
            mFriendList.Clear();
            ApproveList.Clear();
            mLastChatList.Clear();
            mBlackList.Clear();
            mSortFriendList.Clear();
        }

        public bool IsMySelf(ulong fullId)
        {
            CharSummary self = Singleton<GameClient>.GetInstance().GetSelectChar();
            // Returns false when no character is selected.
            return self != null && FullIdToShortId(fullId) == self.RoleID;
        }

        public bool IsFriend(ulong fullId)
        {
            return Find(mFriendList, fullId) != null;
        }

        public bool IsOnLine(ulong fullId)
        {
            FriendInfo info = Find(mFriendList, fullId);
            return info != null && info.isOnline;
        }

        public bool IsInBlackList(ulong fullId)
        {
            return Find(mBlackList, fullId) != null;
        }

        public int GetFriendNum()
        {
            return mFriendList.Count;
        }

        public List<FriendInfo> GetSortFriendList()
        {
            return mSortFriendList;
        }

        /// <summary>
        /// Online friends first, then by level, highest first.
        /// </summary>
        public void SortFriendList()
        {
            mSortFriendList.Clear();
            mSortFriendList.AddRange(mFriendList);
            // Example: an offline friend at level 50 sorts after an online one at level 10, and
            // two online friends at levels 30 and 40 come out as 40, 30. List.Sort is not stable,
            // so equal entries may swap between calls.
            mSortFriendList.Sort(delegate(FriendInfo a, FriendInfo b)
            {
                if (a.isOnline != b.isOnline)
                {
                    return a.isOnline ? -1 : 1;
                }
                return b.level.CompareTo(a.level);
            });
        }

        /// <summary>
        /// A friend change: its kind (8 bits), then 0 add (list, FriendInfo), 1 delete (list, full
        /// id), 2 search answer (FriendInfo), 3 online state (full id, online), 4 energy (full id,
        /// energy the friend can give, energy the user can give), 5 recent chat (FriendInfo).
        /// </summary>
        public void OnImpulseFriend(ref BitMemStream impulse)
        {
            byte type = 0;
            byte list = 0;
            ulong fullId = 0;
            FriendInfo info = null;
            ClientEvent e = null;
            impulse.Serial(ref type);
            switch (type)
            {
                case 0:
                    impulse.Serial(ref list);
                    info = new FriendInfo();
                    info.Serial(ref impulse);
                    List<FriendInfo> addTo = GetList((FriendListType)list);
                    // Only Friend, Approve and Blacklist map to lists. For any other value the
                    // method returns here with the record already read and no event raised.
                    if (addTo == null)
                    {
                        return;
                    }
                    // Removing by short id first keeps one entry per character and moves an
                    // updated record to the end.
                    Remove(addTo, info.fullID);
                    addTo.Add(info);
                    SortFriendList();
                    e = ClientEventManager.GetInstance().AddEvent(GameEventID.GEFriendAdd);
                    e.AddParameter((FriendListType)list);
                    e.AddParameter(info);
                    break;
                case 1:
                    impulse.Serial(ref list);
                    impulse.SerialUInt64(ref fullId);
                    List<FriendInfo> removeFrom = GetList((FriendListType)list);
                    if (removeFrom == null)
                    {
                        return;
                    }
                    Remove(removeFrom, fullId);
                    SortFriendList();
                    e = ClientEventManager.GetInstance().AddEvent(GameEventID.GEFriendDelete);
                    e.AddParameter((FriendListType)list);
                    e.AddParameter(fullId);
                    break;
                case 2:
                    info = new FriendInfo();
                    info.Serial(ref impulse);
                    // A search answer goes out in the event and is stored in no list.
                    ClientEventManager.GetInstance().AddEvent(GameEventID.GEFindFriendAns).AddParameter(info);
                    break;
                case 3:
                    bool online = false;
                    impulse.SerialUInt64(ref fullId);
                    impulse.Serial(ref online);
                    info = Find(mFriendList, fullId);
                    // Online state is stored only for someone already in the friend list, but the
                    // event is raised either way.
                    if (info != null)
                    {
                        info.isOnline = online;
                        SortFriendList();
                    }
                    ClientEventManager.GetInstance().AddEvent(GameEventID.GEFriendOnlineStateChange).AddParameter(fullId);
                    break;
                case 4:
                    uint friendGive = 0;
                    uint giveToFriend = 0;
                    impulse.SerialUInt64(ref fullId);
                    impulse.Serial(ref friendGive);
                    impulse.Serial(ref giveToFriend);
                    info = Find(mFriendList, fullId);
                    // Energy counts do not affect the order, so the sorted copy is not rebuilt. It
                    // still shows the new counts because it shares these objects.
                    if (info != null)
                    {
                        info.friendGiveEnergyTimes = friendGive;
                        info.giveEnergyToFriendTimes = giveToFriend;
                    }
                    ClientEventManager.GetInstance().AddEvent(GameEventID.GEFriendEnergyStateChange).AddParameter(fullId);
                    break;
                case 5:
                    info = new FriendInfo();
                    info.Serial(ref impulse);
                    Remove(mLastChatList, info.fullID);
                    // The newest chat goes to the front after any earlier entry for the same
                    // character is dropped, so the list runs newest to oldest without repeats.
                    mLastChatList.Insert(0, info);
                    ClientEventManager.GetInstance().AddEvent(GameEventID.GELastChatAdd).AddParameter(info);
                    break;
            }
        }

        private List<FriendInfo> GetList(FriendListType type)
        {
            switch (type)
            {
                case FriendListType.Friend:
                    return mFriendList;
                case FriendListType.Approve:
                    return ApproveList;
                case FriendListType.Blacklist:
                    return mBlackList;
            }
            return null;
        }

        private static FriendInfo Find(List<FriendInfo> list, ulong fullId)
        {
            // Returns the first entry with the same short id, or null.
            for (int i = 0; i < list.Count; i++)
            {
                if (IsShortIdEqual(list[i].fullID, fullId))
                {
                    return list[i];
                }
            }
            return null;
        }

        private static void Remove(List<FriendInfo> list, ulong fullId)
        {
            FriendInfo info = Find(list, fullId);
            if (info != null)
            {
                list.Remove(info);
            }
        }
    }
}
