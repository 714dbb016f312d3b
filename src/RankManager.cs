/*
 * Keeps leaderboard state for each rank type, fills it from server messages, and answers questions
 * about where the local player stands. The two receive methods read a rank type byte, refill the
 * top list or the peer list for that type, and raise UI events. The getters then search those
 * lists for the local user's name. Every array is indexed by the rank type's byte value and sized
 * RANK_END, which is 9. The around-four view needs the PvP top list before it can fill anything,
 * and it also needs the peer list for players ranked below fourth.
 */
using UnityEngine;
using System.Collections.Generic;
using Common;

class RankManager : FenteDex.Singleton<RankManager> {
    /// <summary>
    /// A rank list; the value indexes the lists and the reward sheet names below (2 pvp, 4 shilian).
    /// </summary>
    public enum TRankType : byte {
        RANK_PVP = 2,
        LBD_PvpScore = RANK_PVP,
        LBD_ShiLian = 4,
        RANK_END = 9,
    }

    /// <summary>
    /// Set by InitMyAroundFourPlayer: 1 to 4 when the user is in the top four, peer begin rank plus
    /// 4 in the peer case, otherwise 0.
    /// </summary>
    public int mPVPRank;
    public uint[] mRanks = new uint[(int)TRankType.RANK_END];
    public List<TLeaderboardNode>[] mRankLists = new List<TLeaderboardNode>[(int)TRankType.RANK_END];
    public List<TLeaderboardNode>[] mPeerRankLists = new List<TLeaderboardNode>[(int)TRankType.RANK_END];
    /// <summary>
    /// Zero-based offset for the peer list: entry i is place begin + i + 1, so begin 40 with the
    /// user at index 2 gives place 43.
    /// </summary>
    public uint[] mPeerBeginRank = new uint[(int)TRankType.RANK_END];
    public uint[] mRemainingTime = new uint[(int)TRankType.RANK_END];
    /// <summary>
    /// The place shown for each slot of mAroundFourPlayers, at the same index. Slots past the
    /// entries added keep their earlier values.
    /// </summary>
    public int[] mAroundPlayerIndex = new int[4];
    public List<TLeaderboardNode> mAroundFourPlayers = new List<TLeaderboardNode>();
    /// <summary>
    /// Both sheet tables have nine entries to match RANK_END. Indices 7 and 8 hold empty names.
    /// </summary>
    private string[] mRankRewardSheetName = new string[] {"reward_level.rank_reward", "reward_combat.rank_reward",
                                                                                        "reward_pvp.rank_reward", "reward_lq.rank_reward",
                                                                                        "reward_shilian.rank_reward", "reward_charm.rank_reward",
                                                                                        "reward_kill.rank_reward", string.Empty, string.Empty
    };
    private string[] mTitleRewardSheetName = new string[] {"title_level.rank_reward", "title_combats.rank_reward",
                                                                                        "title_pvp.rank_reward", "title_caiji.rank_reward",
                                                                                        "title_shilian.rank_reward", "title_meili.rank_reward",
                                                                                        "title_yewai.rank_reward", string.Empty, string.Empty
    };

    /// <summary>
    /// Stream order: type byte, remaining time, count, then count nodes. An out-of-range type
    /// returns after reading only the byte. Clearing before the loop means a count of zero or less
    /// leaves an empty list. The event, carrying the type, is only filled in when AddEvent returns
    /// non-null.
    /// </summary>
    public void RecievedNewRankList(ref ZenraLix.BitMemStream impulse) {
        byte rankType = 0;
        impulse.Serial(ref rankType);
        if (rankType >= (byte)TRankType.RANK_END) {
            return;
        }
        impulse.Serial(ref mRemainingTime[rankType]);
        if (mRankLists[rankType] == null) {
            mRankLists[rankType] = new List<TLeaderboardNode>();
        }
        mRankLists[rankType].Clear();
        int count = 0;
        impulse.Serial(ref count);
        for (int i=0; i < count; ++i) {
            TLeaderboardNode node = new TLeaderboardNode();
            node.Serial(ref impulse);
            mRankLists[rankType].Add(node);
        }
        ClientEvent evt = FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().AddEvent(GameEventID.GEUIRankChanged);
        if (evt != null) {
            evt.SetID(GameEventID.GEUIRankChanged);
            evt.AddParameter(rankType);
        }
    }

    /// <summary>
    /// Stream order: type byte, rank value into mRanks, begin rank, count, then count nodes. The
    /// list is cleared and rebuilt the same way as the top list.
    /// </summary>
    public void ReceivedPeerRankList(ref ZenraLix.BitMemStream impulse) {
        byte rankType = 0;
        impulse.Serial(ref rankType);
        if (rankType >= (byte)TRankType.RANK_END) {
            return;
        }
        impulse.Serial(ref mRanks[rankType]);
        impulse.Serial(ref mPeerBeginRank[rankType]);
        if (mPeerRankLists[rankType] == null) {
            mPeerRankLists[rankType] = new List<TLeaderboardNode>();
        }
        mPeerRankLists[rankType].Clear();
        int count = 0;
        impulse.Serial(ref count);
        for (int i = 0; i < count; ++i) {
            TLeaderboardNode node = new TLeaderboardNode();
            node.Serial(ref impulse);
            mPeerRankLists[rankType].Add(node);
        }
        ClientEvent evt = FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().AddEvent(GameEventID.GEUIPersonalRank);
        if (evt != null) {
            evt.SetID(GameEventID.GEUIPersonalRank);
            evt.AddParameter(rankType);
        }
        // getMyRank returns 0 until this type's top list has also arrived, so the reward managers
        // then receive place 0.
        if (rankType == (byte)TRankType.RANK_PVP) {
            FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().AddEvent(GameEventID.GERECEIVEPVPRANK);
            // The new server's PvP rank page shows this place.
            PvPRankRewardManager.GetInstance().SetRank((int)getMyRank(TRankType.RANK_PVP));
            FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().AddEvent(GameEventID.GENewServePvpStateChange);
        } else if (rankType == 1) {
            // The battle score's list: the new server's fight rank page shows this place.
            FightRankRewardManager.GetInstance().SetRank((int)getMyRank((TRankType)rankType));
            FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().AddEvent(GameEventID.GENewServeFightStateChange);
        }
    }

    public void RequireRankList(TRankType rankType) {
        T3MsgHandle.MsgRank.RequireRankList(rankType);
    }

    /// <summary>
    /// No range check here; the raw stored seconds-or-ticks value is turned into a decimal string
    /// as it is.
    /// </summary>
    public string GetRemainingTime(TRankType rankType) {
        return mRemainingTime[(byte)rankType].ToString();
    }

    /// <summary>
    /// Scans list 0 for an exact name match and returns the first match's value. Returns 0 when the
    /// name is absent.
    /// </summary>
    public int getLevelValue(string userName) {
        int value = 0;
        DebugLog.Log(mRankLists[0].Count);
        for (int i = 0, icount = mRankLists[0].Count; i < icount; ++i) {
            if (mRankLists[0][i]._CharName.Equals(userName)) {
                value = mRankLists[0][i]._RankValue;
                break;
            }
        }
        return value;
    }

    /// <summary>
    /// The top list wins: a match there overwrites any rank taken from the peer list.
    /// </summary>
    public uint getMyPvPRank() {
        // Returns 0 unless both the peer list and the top list for PvP have been received.
        if (mPeerRankLists[(int)TRankType.RANK_PVP] == null || mRankLists[(int)TRankType.RANK_PVP] == null) {
            return 0;
        }
        uint rank = 0;
        // If the name appears more than once, the last match wins. Begin 40 with the user at index
        // 2 gives 43.
        for (int i=0, iCount=mPeerRankLists[(int)TRankType.RANK_PVP].Count; i < iCount; ++i) {
            if (mPeerRankLists[(int)TRankType.RANK_PVP][i]._CharName.Equals(FenteDex.UserEntity.UserName)) {
                rank = mPeerBeginRank[(int)TRankType.RANK_PVP] 
                        + (uint)i
                        + 1u;                
            }
        }
        for (int i = 0, iCount = mRankLists[(int)TRankType.RANK_PVP].Count; i < iCount; ++i) {
            if (FenteDex.UserEntity.UserName.Equals(mRankLists[(int)TRankType.RANK_PVP][i]._CharName)) {
                rank = (uint)(i + 1);
            }
        }
        return rank;
    }

    /// <summary>
    /// Works like getMyPvPRank for any type, but also rejects out-of-range types and skips null
    /// nodes. Returns 0 when the user is in neither list.
    /// </summary>
    public uint getMyRank(TRankType type) {
        if (type >= TRankType.RANK_END || (byte)type >= mPeerRankLists.Length
            || (byte)type >= mRankLists.Length) {
            return 0;
        }
        if (mPeerRankLists[(byte)type] == null || mRankLists[(byte)type] == null) {
            return 0;
        }
        uint rank = 0;
        for (int i = 0, iCount = mPeerRankLists[(byte)type].Count; i < iCount; ++i) {
            if (mPeerRankLists[(byte)type][i] == null) {
                continue;
            }
            if (mPeerRankLists[(byte)type][i]._CharName.Equals(FenteDex.UserEntity.UserName)) {
                rank = mPeerBeginRank[(byte)type]
                        + (uint)i + 1;
            }
        }
        for (int i = 0, iCount = mRankLists[(byte)type].Count; i < iCount; ++i) {
            
            if (mRankLists[(byte)type][i] == null) {
                continue;
            }
            if (mRankLists[(byte)type][i]._CharName.Equals(FenteDex.UserEntity.UserName)) {
                rank = (uint)(i + 1);
            }
        }
        return rank;
    }

    /// <summary>
    /// Checks only the first headCount entries of the PvP top list. A headCount of zero or less, or
    /// a missing list, gives false.
    /// </summary>
    private bool isUserInPVPFront(int headCount) {
        if (mRankLists == null || mRankLists.Length <= (byte)TRankType.RANK_PVP
            || mRankLists[(byte)TRankType.RANK_PVP] == null) {
            return false;
        }
        for (int i = 0; i < mRankLists[(byte)TRankType.RANK_PVP].Count && i < headCount; ++i) {
            if (mRankLists[(byte)TRankType.RANK_PVP][i]._CharName.Equals(FenteDex.UserEntity.UserName)) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Rebuilds the around-four view from scratch each time, because the list is cleared first.
    /// </summary>
    public void InitMyAroundFourPlayer() {
        mAroundFourPlayers.Clear();
        if (mAroundFourPlayers != null && mAroundFourPlayers.Count >= 4) {
            return;
        }
        if (mRankLists == null || mRankLists.Length <= (byte)TRankType.RANK_PVP
            || mRankLists[(byte)TRankType.RANK_PVP] == null || mRankLists[(byte)TRankType.RANK_PVP].Count == 0) {
            // With no PvP top data, it raises the no-data event and returns. The list stays empty
            // and mPVPRank keeps its old value.
            FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().AddEvent(GameEventID.GEDONTHAVERANKDATA);
            return;
        }
        // Only the first four places are checked here; a place outside them comes from the peer
        // list below.
        mPVPRank = 0;
        if (mRankLists[(byte)TRankType.RANK_PVP][0]._CharName.Equals(FenteDex.UserEntity.UserName)) {
            mPVPRank = 1;
        } else if (mRankLists[(byte)TRankType.RANK_PVP].Count >= 2 && mRankLists[(byte)TRankType.RANK_PVP][1]._CharName.Equals(FenteDex.UserEntity.UserName)) {
            mPVPRank = 2;
        } else if (mRankLists[(byte)TRankType.RANK_PVP].Count >= 3 && mRankLists[(byte)TRankType.RANK_PVP][2]._CharName.Equals(FenteDex.UserEntity.UserName)) {
            mPVPRank = 3;
        } else if (mRankLists[(byte)TRankType.RANK_PVP].Count >= 4 && mRankLists[(byte)TRankType.RANK_PVP][3]._CharName.Equals(FenteDex.UserEntity.UserName)) {
            mPVPRank = 4;
        }
        if (mPVPRank == 1 || mPVPRank == 2 || mPVPRank == 3 || mPVPRank == 4) {
            int rank = 1;
            // Walks the top entries that are there (at most four) from the last to the first; the
            // list and mAroundPlayerIndex then run from the lowest shown rank to the first place.
            for (int i = System.Math.Min(3, mRankLists[(byte)TRankType.RANK_PVP].Count - 1); i >= 0; i--) {
                mAroundFourPlayers.Add(mRankLists[(byte)TRankType.RANK_PVP][i]);
                mAroundPlayerIndex[i] = rank++;
                if (mAroundFourPlayers.Count >= 4) {
                    break;
                }
            }
        } else if (mRankLists[(byte)TRankType.RANK_PVP].Count >= 4
            && mPeerRankLists[(byte)TRankType.RANK_PVP] != null && mPeerRankLists[(byte)TRankType.RANK_PVP].Count >= 4) {

            // Peer index 2 is shown with top places 3, 2 and 1. The user's place is taken as that
            // of peer index 3, without comparing names there. With begin 40, the slots read 43, 3,
            // 2, 1 and mPVPRank becomes 44.
            mAroundFourPlayers.Add(mPeerRankLists[(byte)TRankType.RANK_PVP][2]);
            mAroundFourPlayers.Add(mRankLists[(byte)TRankType.RANK_PVP][2]);
            mAroundFourPlayers.Add(mRankLists[(byte)TRankType.RANK_PVP][1]);
            mAroundFourPlayers.Add(mRankLists[(byte)TRankType.RANK_PVP][0]);
            mAroundPlayerIndex[0] = (int)mPeerBeginRank[(int)TRankType.RANK_PVP] + 3;
            mAroundPlayerIndex[1] = 3;
            mAroundPlayerIndex[2] = 2;
            mAroundPlayerIndex[3] = 1;
            mPVPRank = (int)mPeerBeginRank[(int)TRankType.RANK_PVP] + 4;
        } 
    }

    /// <summary>
    /// Returns the shared list instance, which the next call clears and refills.
    /// </summary>
    public List<TLeaderboardNode> getMyAroundFourPlayer() {
        InitMyAroundFourPlayer();
        return mAroundFourPlayers;       
    }

    public void Update(float deltaTime) {

    }

    /// <summary>
    /// PVP数据表
    /// </summary>
    public T3Sheets.RankRewardSheet GetPVPRankRewardSheet() {
        // Takes the sheet name from a client setting instead of mRankRewardSheetName.
        return FenteDex.Singleton<SheetManager>.GetInstance().GetRankRewardSheet(xyjClient.Setting.PVPRankReward);
    }

    /// <summary>
    /// Out-of-range types give null. Type 2 looks up the reward_pvp sheet name.
    /// </summary>
    public T3Sheets.RankRewardSheet GetRankRewardSheet(TRankType type) {
        if (type < 0 || (byte)type >= mRankRewardSheetName.Length) {
            return null;
        }
        return FenteDex.Singleton<SheetManager>.GetInstance().GetRankRewardSheet(mRankRewardSheetName[(byte)type]);
    }

    /// <summary>
    /// Same lookup as GetRankRewardSheet, over the title sheet names.
    /// </summary>
    public T3Sheets.RankRewardSheet GetTitleRewardSheet(TRankType type) {
        if (type < 0 || (byte)type >= mTitleRewardSheetName.Length) {
            return null;
        }
        return FenteDex.Singleton<SheetManager>.GetInstance().GetRankRewardSheet(mTitleRewardSheetName[(byte)type]);
    }
}
