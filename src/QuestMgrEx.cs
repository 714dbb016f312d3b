/*
 * Keeps the client's copy of five quest lists (can-accept, accepted, daily, other and VIP) in step
 * with server change messages and answers UI and NPC queries over them. Each response handler
 * reads op_type and then does one of four things: it rebuilds its list (INIT), appends to it,
 * patches entries in place (MODIFY) or removes entries by quest_id (DELETE). It then posts a
 * ClientEvent so that views refresh. The request wrappers forward ids to T3MsgHandle.MsgQuest
 * without touching any list. Init must run before Clear. Most getters hand back the live lists, so
 * callers see later changes, and any edits a caller makes reach the stored state.
 */
using UnityEngine;
using System;
using FenteDex;
using System.Collections.Generic;
using Common;
using ZentaRix;

/// <summary>
/// All state sits in the five list fields below. Each stays null until Init runs or the first
/// response for that list arrives, since every handler recreates its list when it is null.
/// </summary>
class QuestMgrEx : Singleton<QuestMgrEx>
{
	/// <summary>
	/// Quests the player can accept. INIT rebuilds this list and DELETE shrinks it; no MODIFY or
	/// APPEND path touches it.
	/// </summary>
	List<PBQuest> mCanAccQuestList;
	/// <summary>
	/// The only list that takes all four ops. Entries are edited in place, so any reference held
	/// elsewhere sees the new goal, state and rewards.
	/// </summary>
	List<PBQuest> mAcceptedQuestList;
    /// <summary>
    /// Takes INIT, MODIFY and DELETE only. GetQuestListByType sorts it in place.
    /// </summary>
    List<PBQuest> mDailyList;

	/// <summary>
	/// Mixes several quest_type values. Readers filter it by type, and GetOtherQuestCanCommitNB
	/// counts it by award_state.
	/// </summary>
	List<PBQuest> mOtherQuestList;
    /// <summary>
    /// Kept in server order, because GetCanAwardVIPQuestNB and GetVIPQuestByIndex read it by
    /// position.
    /// </summary>
    List<PBQuest> mVIPQuestList;
    /// <summary>
    /// Sort comparer: enCanCommit quests come first, then enCannotCommit, then any other state.
    /// Ties go to the higher weight, then to the lower quest_id. Example: with the same state,
    /// weights 3 and 7 put 7 first; with the same weight, ids 12 and 4 give 1 for (12,4), so 4
    /// sorts first. A null on either side compares equal.
    /// </summary>
    public static int CompareQuest(PBQuest rhs, PBQuest lhs)
    {
        if( rhs == null || lhs == null )
        {
            return 0;
        }
        
        // Two different states only decide the order when one side is a commit state. Two other
        // differing states fall through to the weight check.
        if( rhs.quest_state != lhs.quest_state )
        {
            if( rhs.quest_state == (int)enQuestState.enCanCommit )
            {
                return -1;
            }
            else if( lhs.quest_state == (int)enQuestState.enCanCommit )
            {
                return 1;
            }
            
            if( rhs.quest_state == (int)enQuestState.enCannotCommit)
            {
                return -1;
            }
            
            if( lhs.quest_state == (int)enQuestState.enCannotCommit )
            {
                return 1;
            }
        }

        if( rhs.weight != lhs.weight )
        {
            if( rhs.weight > lhs.weight )
            {
                return -1;
            }
            
            if( rhs.weight < lhs.weight )
            {
                return 1;
            }
        }
        
        if( rhs.quest_id > lhs.quest_id )
        {
            return 1;
        }
        
        if( rhs.quest_id == lhs.quest_id )
        {
            return 0;
        }
        
        return -1;
    }

	/// <summary>
	/// Allocates all five lists empty, dropping any earlier contents. Clear relies on this having
	/// run, because it calls Clear on each field without a null check.
	/// </summary>
	public void Init()
	{
        mCanAccQuestList = new List<PBQuest>();
		mAcceptedQuestList = new List<PBQuest>();
        mDailyList = new List<PBQuest>();
				
		mOtherQuestList = new List<PBQuest>();

        mVIPQuestList = new List<PBQuest>();
	}

	public void Clear()
	{
        mCanAccQuestList.Clear();
        mAcceptedQuestList.Clear();
        mDailyList.Clear();
				
		mOtherQuestList.Clear();
        mVIPQuestList.Clear();
        // Posts GEChangeTrack carrying null, whereas the APPEND path of the accepted handler posts
        // the same event carrying the new quest.
        ClientEvent evt = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEChangeTrack);
        if (evt != null)
        {
            evt.AddParameter(null);
        }
	}

	/// <summary>
	/// Applies a change message to the can-accept list. INIT replaces the whole list. DELETE
	/// removes the first entry matching each listed quest_id and skips ids that are not held.
	/// APPEND, MODIFY and any other op leave the list unchanged. Whatever the op, it then posts
	/// GEFlushQuestState and refreshes NPC heads.
	/// </summary>
	public void OnCacAccQuestResonse(PBQuestChangeResponse pbCanAccResponse)
	{
        if (null == pbCanAccResponse)
        {
            Debug.LogError("null == pbCanAccResponse");
            return;
        }

        if (null == mCanAccQuestList)
        {
            mCanAccQuestList = new List<PBQuest>();
        }

        uint op = pbCanAccResponse.op_type;
        switch (op)
	    {
	        case (uint)enOpType.enINIT:
	        {
                mCanAccQuestList.Clear();
                for (int ii = 0; ii < pbCanAccResponse.quest_list.Count; ++ii)
                {
                    PBQuest quest = pbCanAccResponse.quest_list[ii];
	                mCanAccQuestList.Add(quest);
                }
                // After a full reload, GEUIOPEN with PNP_NPC is posted when an NPC is selected and
                // at least one new quest has npc_accept equal to its alias. The break keeps it to
                // a single event when several quests match.
                NPCEntity selectNpc = Singleton<EntityManager>.GetInstance().GetSelectNPC();
                if(selectNpc != null)
                {
                    for (int i = 0; i < mCanAccQuestList.Count; i++)
                    {
                        if (mCanAccQuestList[i].npc_accept == selectNpc.GetNpcAlias())
                        {
                            ClientEvent evt = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEUIOPEN);
                            if (evt != null)
                            {
                                evt.AddParameter("PNP_NPC");
                            }
                            break;
                        }
                    }
                }
	        }
	        break;

	        case (uint)enOpType.enDELETE:
	        {
	            for( int ii=0; ii<pbCanAccResponse.quest_list.Count; ++ii)
		        {
		            PBQuest quest = pbCanAccResponse.quest_list[ii];
		            uint questId = quest.quest_id;

		            for( int i=0; i<mCanAccQuestList.Count; ++i)
			        {
				        if( mCanAccQuestList[i].quest_id == questId)
				        {
				            mCanAccQuestList.RemoveAt(i);
				            break;
				        }
			        }
		        }	
	        }
	        break;

	        default:
	        break;
	    }
        
		RealSingleton < ClientEventManager>.GetInstance().AddEvent(GameEventID.GEFlushQuestState);
        Singleton<EntityManager>.GetInstance().UpdateNPCHead();
	}

	/// <summary>
	/// Applies a change message to the accepted list. INIT replaces the list. APPEND adds each
	/// quest and posts GEChangeTrack carrying it. MODIFY copies fields onto the held entry with the
	/// same quest_id. DELETE posts GETrackCommit with the id, then removes the entry. MODIFY and
	/// DELETE skip ids that are not held. It ends, like the can-accept handler, with
	/// GEFlushQuestState and an NPC head refresh.
	/// </summary>
	public void OnAcceptedQuestResponse(PBQuestChangeResponse pbAcceptedQuestResponse)
	{
        if (null == pbAcceptedQuestResponse)
        {
            Debug.LogError("null == pbAcceptedQuestResponse");
            return;
        }

        if (null == mAcceptedQuestList)
        {
            mAcceptedQuestList = new List<PBQuest>();
        }

        uint op = pbAcceptedQuestResponse.op_type;
        switch (op)
        {
	        case (uint)enOpType.enINIT:
	        {
	            mAcceptedQuestList.Clear();
	            for( int ii=0; ii<pbAcceptedQuestResponse.quest_list.Count; ++ii)
		        {
		            mAcceptedQuestList.Add(pbAcceptedQuestResponse.quest_list[ii]);
		        }
	        }
	        break;

            // APPEND does not look for an existing quest_id, so an id sent twice is held twice.
            case (uint)enOpType.enAPPEND:
            {
                for (int ii = 0; ii < pbAcceptedQuestResponse.quest_list.Count; ++ii)
                {
                    mAcceptedQuestList.Add(pbAcceptedQuestResponse.quest_list[ii]);
                    ClientEvent evt = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEChangeTrack);
                    if (evt != null)
                    {
                        evt.AddParameter(pbAcceptedQuestResponse.quest_list[ii]);
                    }
                }
            }
            break;

	        case (uint)enOpType.enMODIFY:
	        {
	            for( int ii=0; ii<pbAcceptedQuestResponse.quest_list.Count; ++ii)
		        {
		            PBQuest quest = pbAcceptedQuestResponse.quest_list[ii]; 
		            uint questId = quest.quest_id;
		            for( int j = 0; j<mAcceptedQuestList.Count; ++j)
			        {
				        if( mAcceptedQuestList[j].quest_id == questId)
				        {
                            // Only goal, quest_state and rewards are copied; fields such as weight
                            // and award_state keep their earlier values. The held object is
                            // updated, not replaced.
                            mAcceptedQuestList[j].goal = quest.goal;
                            mAcceptedQuestList[j].quest_state = quest.quest_state;
                            // GEQuestCommitNB fires every time a MODIFY reports enCanCommit, even
                            // when the held quest was already committable.
                            if (quest.quest_state == (uint)enQuestState.enCanCommit)
                               RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEQuestCommitNB);
                            // Rewards are replaced wholesale: the list is cleared, then refilled
                            // in the message's order.
                            mAcceptedQuestList[j].rewards.Clear();
                            for (int k = 0; k < quest.rewards.Count; ++k)
                            {
                                mAcceptedQuestList[j].rewards.Add(quest.rewards[k]);
                            }
				            break;
				        }
			        }
		        }
	        }
	        break;

	        case (uint)enOpType.enDELETE:
	        {
	            for( int ii=0; ii<pbAcceptedQuestResponse.quest_list.Count; ++ii)
		        {
		            PBQuest quest = pbAcceptedQuestResponse.quest_list[ii];
		            uint questId = quest.quest_id;
		            for( int i=0; i<mAcceptedQuestList.Count; ++i)
			        {
                        
				        if( mAcceptedQuestList[i].quest_id == questId)
				        {
                            // The event is posted before RemoveAt, and only for ids actually held.
                            // A DELETE for an unknown id raises nothing.
                            ClientEvent evt = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GETrackCommit);
                            if (evt != null )
                            {   
                                evt.AddParameter( (object)(questId) );
                            }
				            mAcceptedQuestList.RemoveAt(i);
				            break;
				        }
			        }
		        }
	        }
	        break;

	        default:
	        break;
	    }
        
		RealSingleton < ClientEventManager>.GetInstance().AddEvent(GameEventID.GEFlushQuestState);
        Singleton<EntityManager>.GetInstance().UpdateNPCHead();
	}

    /// <summary>
    /// Follows the accepted list's rules for INIT, MODIFY and DELETE, but APPEND is ignored and no
    /// tracking events are posted. At the end it raises only GEDailyChanged, with no NPC head
    /// refresh.
    /// </summary>
    public void OnDailyResponse(PBQuestChangeResponse pbResponse)
    {
        if( null == pbResponse)
        {
            Debug.LogError("null == pbResponse");
            return;
        }

        if( null == mDailyList)
        {
            mDailyList = new List<PBQuest>();
        }

        uint op = pbResponse.op_type;
        switch( op)
        {
            case (uint)enOpType.enINIT:
            {
                mDailyList.Clear();
                for( int ii=0; ii<pbResponse.quest_list.Count; ++ii)
                {
                    mDailyList.Add(pbResponse.quest_list[ii]);
                }
            }
            break;

            case (uint)enOpType.enMODIFY:
            {
                for( int ii=0; ii<pbResponse.quest_list.Count; ++ii)
                {
                    PBQuest quest = pbResponse.quest_list[ii];
                    uint questId = quest.quest_id;

                    for( int i=0; i<mDailyList.Count; ++i)
                    {
                        if( mDailyList[i].quest_id == questId)
                        {
                            mDailyList[i].goal = quest.goal;
                            mDailyList[i].quest_state = quest.quest_state;
                            
                            if (quest.quest_state == (uint)enQuestState.enCanCommit)
                                RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEQuestCommitNB);
                            mDailyList[i].rewards.Clear();
                            for (int k = 0; k < quest.rewards.Count; ++k)
                            {
                                mDailyList[i].rewards.Add(quest.rewards[k]);
                            }

                            break;
                        }
                    }
                }
            }
            break;

            case (uint)enOpType.enDELETE:
            {
                for( int ii=0; ii<pbResponse.quest_list.Count; ++ii)
                {
                    PBQuest quest = pbResponse.quest_list[ii];
                    uint questId = quest.quest_id;
                    for( int i=0; i<mDailyList.Count; ++i)
                    {
                        if( mDailyList[i].quest_id == questId)
                        {
                            mDailyList.RemoveAt(i);
                            break;
                        }
                    }
                }
            }
            break;

            default:
            break;
        }
                
        RealSingleton < ClientEventManager>.GetInstance().AddEvent(GameEventID.GEDailyChanged);
    }

	/// <summary>
	/// Works like the daily handler, but MODIFY also copies award_state, which is what
	/// GetOtherQuestCanCommitNB counts.
	/// </summary>
	public void OnOtherQuestResponse(PBQuestChangeResponse pbResponse)
    {
        if( null == pbResponse)
        {
            Debug.LogError("null == pbResponse");
            return;
        }

        if( null == mOtherQuestList)
        {
            mOtherQuestList = new List<PBQuest>();
        }

        uint op = pbResponse.op_type;
        // Kept so that a DELETE event can hand listeners the quests named in the message.
        List<PBQuest> angerList = pbResponse.quest_list;
        switch( op)
        {
            case (uint)enOpType.enINIT:
            {
                mOtherQuestList.Clear();
                for( int ii=0; ii<pbResponse.quest_list.Count; ++ii)
                {
                    mOtherQuestList.Add(pbResponse.quest_list[ii]);
                }
            }
            break;

            case (uint)enOpType.enMODIFY:
            {
                for( int ii=0; ii<pbResponse.quest_list.Count; ++ii)
                {
                    PBQuest quest = pbResponse.quest_list[ii];
                    uint questId = quest.quest_id;

                    for( int i=0; i<mOtherQuestList.Count; ++i)
                    {
                        if( mOtherQuestList[i].quest_id == questId)
                        {
                            mOtherQuestList[i].goal = quest.goal;
                            mOtherQuestList[i].quest_state = quest.quest_state;
                            
                            if (quest.quest_state == (uint)enQuestState.enCanCommit)
                                RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEQuestCommitNB);
                            mOtherQuestList[i].rewards.Clear();
                            for (int k = 0; k < quest.rewards.Count; ++k)
                            {
                                mOtherQuestList[i].rewards.Add(quest.rewards[k]);
                            }
                            mOtherQuestList[i].award_state = quest.award_state;
                            
                            break;
                        }
                    }
                }
            }
            break;

            case (uint)enOpType.enDELETE:
            {
                for( int ii=0; ii<pbResponse.quest_list.Count; ++ii)
                {
                    PBQuest quest = pbResponse.quest_list[ii];
                    uint questId = quest.quest_id;
                    for( int i=0; i<mOtherQuestList.Count; ++i)
                    {
                        if( mOtherQuestList[i].quest_id == questId)
                        {
                            mOtherQuestList.RemoveAt(i);
                            break;
                        }
                    }
                }
            }
            break;

            default:
            break;
        }
                
        ClientEvent evt = RealSingleton < ClientEventManager>.GetInstance()
            .AddEvent(GameEventID.GEOtherQuestChanged);
        // Only DELETE events carry parameters: first the op, then the response's quest list. Other
        // ops post GEOtherQuestChanged with none.
        if (evt != null && op == (uint)enOpType.enDELETE)
        {
            evt.AddParameter(op);
            evt.AddParameter(angerList);
        }
        // The new server rewards (login days, fight and pvp ranks) are other quests: the new server
        // windows' badges and pages refresh on these.
        RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GENewServerChange);
        RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GENewServeFightStateChange);
        RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GENewServePvpStateChange);
    }

    /// <summary>
    /// Handles INIT, MODIFY and DELETE as for other quests, including award_state on MODIFY, but
    /// posts no GEQuestCommitNB. It ends with GEVIPQuestChange.
    /// </summary>
    public void OnVIPQuestResponse(PBQuestChangeResponse pbResponse)
    {
        if (null == pbResponse)
        {
            Debug.LogError("null == pbResponse");
            return;
        }

        if (null == mVIPQuestList)
        {
            mVIPQuestList = new List<PBQuest>();
        }

        uint op = pbResponse.op_type;
        switch (op)
        {
            case (uint)enOpType.enINIT:
                {
                    mVIPQuestList.Clear();
                    for (int ii = 0; ii < pbResponse.quest_list.Count; ++ii)
                    {
                        mVIPQuestList.Add(pbResponse.quest_list[ii]);
                    }
                }
                break;

            case (uint)enOpType.enMODIFY:
                {
                    for (int ii = 0; ii < pbResponse.quest_list.Count; ++ii)
                    {
                        PBQuest quest = pbResponse.quest_list[ii];
                        uint questId = quest.quest_id;

                        for (int i = 0; i < mVIPQuestList.Count; ++i)
                        {
                            if (mVIPQuestList[i].quest_id == questId)
                            {
                                mVIPQuestList[i].goal = quest.goal;
                                mVIPQuestList[i].quest_state = quest.quest_state;
                                mVIPQuestList[i].rewards.Clear();
                                for (int k = 0; k < quest.rewards.Count; ++k)
                                {
                                    mVIPQuestList[i].rewards.Add(quest.rewards[k]);
                                }
                                mVIPQuestList[i].award_state = quest.award_state;
                                break;
                            }
                        }
                    }
                }
                break;

            case (uint)enOpType.enDELETE:
                {
                    for (int ii = 0; ii < pbResponse.quest_list.Count; ++ii)
                    {
                        PBQuest quest = pbResponse.quest_list[ii];
                        uint questId = quest.quest_id;
                        for (int i = 0; i < mVIPQuestList.Count; ++i)
                        {
                            if (mVIPQuestList[i].quest_id == questId)
                            {
                                mVIPQuestList.RemoveAt(i);
                                break;
                            }
                        }
                    }
                }
                break;

            default:
                break;
        }

        RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEVIPQuestChange);
    }
	/// <summary>
	/// These request wrappers only pass the id to T3MsgHandle.MsgQuest and leave every list here
	/// unchanged.
	/// </summary>
	public void AcceptQuest(uint questId)
	{
	    T3MsgHandle.MsgQuest.SendAcceptQuest(questId);
	}

	public void CommitQuest(uint questId)
	{
	    T3MsgHandle.MsgQuest.SendCommitQuest(questId);
	}

	public void AbandonQuest(uint questId)
	{
	    T3MsgHandle.MsgQuest.SendAbandonQuest(questId);
	}

    public void CommitDaily(uint questId)
    {
        T3MsgHandle.MsgQuest.SendCommitDaily(questId);
    }

	public void CommitOther(uint questId)
	{
	    T3MsgHandle.MsgQuest.SendCommitOther(questId);
	}

    public void AwardOther(uint questId)
    {
        T3MsgHandle.MsgQuest.SendAwardOther(questId);
    }

    public void AwardVIP(uint questId)
    {
        T3MsgHandle.MsgQuest.SendAwardVIP(questId);
    }
	/// <summary>
	/// Returns the live list, or null before Init and before any can-accept response. Edits the
	/// caller makes change the stored state.
	/// </summary>
	public List<PBQuest> GetCanAccQuestList()
	{
		return mCanAccQuestList;
	}

	public List<PBQuest> GetAcceptedQuestList()
	{
		return mAcceptedQuestList;
	}

    public List<PBQuest> GetDailyList()
    {
        return mDailyList;
    }

	/// <summary>
	/// Builds a new list of the other quests whose quest_type matches, sorted with CompareQuest. It
	/// returns null only when the store was never created, and an empty list when nothing matches.
	/// </summary>
	public List<PBQuest> GetOtherQuestList(enQuestType questType)
	{
		if( null == mOtherQuestList)
		{
			return null;
		}

        List<PBQuest> questShowInfos = new List<PBQuest>();
		for( int i=0; i<mOtherQuestList.Count; ++i)
		{
			if( mOtherQuestList[i].quest_type == (uint)questType)
			{
				questShowInfos.Add(mOtherQuestList[i]);
			}
		}

        questShowInfos.Sort(CompareQuest);
		return questShowInfos;
	}

    public List<PBQuest> GetVIPQuestList()
    {
        return mVIPQuestList;
    }
	/// <summary>
	/// For the four listed types, merges matching accepted quests and then matching can-accept
	/// quests into a new list, sorted with CompareQuest, so the two kinds interleave by state,
	/// weight and id. For MISSION_TYPE_DAILY it sorts the stored daily list in place and returns
	/// that live list. Any other type returns null.
	/// </summary>
	public List<PBQuest> GetQuestListByType(enQuestType questType)
	{
        if( enQuestType.MISSION_TYPE_ZHENGZHUAN == questType || enQuestType.MISSION_TYPE_ZHIXIAN == questType
            || enQuestType.MISSION_TYPE_JUNTUAN == questType || enQuestType.MISSION_TYPE_JUQING == questType)
		{
            List<PBQuest> questShowInfos = new List<PBQuest>();
			if( null != mAcceptedQuestList)
			{
				for( int i=0; i<mAcceptedQuestList.Count; ++i)
				{
					PBQuest quest = mAcceptedQuestList[i];
					if(null == quest || quest.quest_type != (int)questType)
					{
						continue;
					}

					questShowInfos.Add(quest);
				}
			}
			if( null != mCanAccQuestList)
			{
				for( int i=0; i<mCanAccQuestList.Count; ++i)
				{
					PBQuest quest = mCanAccQuestList[i];
					if( null == quest || quest.quest_type != (int)questType)
					{
						continue;
					}

					questShowInfos.Add(quest);
				}
			}
            questShowInfos.Sort(CompareQuest);
            return questShowInfos;
		}
        else if (enQuestType.MISSION_TYPE_DAILY == questType)
        {
             if (null != mDailyList)
             {
                 // This reorders mDailyList itself, so every later reader sees the sorted order.
                 mDailyList.Sort(CompareQuest);
             }
             return mDailyList;
        }

        return null;
	}

	/// <summary>
	/// Returns the first accepted quest of type MISSION_TYPE_ZHENGZHUAN in list order, or null. It
	/// does not consult CheckNeedShow.
	/// </summary>
	public PBQuest GetZhuxianQust()
	{
		if( null == mAcceptedQuestList)
		{
			return null;
		}

		for( int ii=0; ii<mAcceptedQuestList.Count; ++ii)
		{
			PBQuest quest = mAcceptedQuestList[ii]; 
			if(quest.quest_type == (uint)enQuestType.MISSION_TYPE_ZHENGZHUAN)
			{
                return quest;
			}
		}

		return null;
	}

    /// <summary>
    /// Searches accepted quests before can-accept ones, so an id present in both lists returns the
    /// accepted entry.
    /// </summary>
    public PBQuest GetShowQuestById(uint questId)
    {
        if( null != mAcceptedQuestList)
        {
            for( int ii=0; ii<mAcceptedQuestList.Count; ++ii)
            {
                PBQuest quest = mAcceptedQuestList[ii]; 
                if(quest.quest_id == questId)
                {
                    return quest;
                }
            }
        }

        if( null != mCanAccQuestList)
        {
            for( int ii=0; ii<mCanAccQuestList.Count; ++ii)
            {
                PBQuest quest = mCanAccQuestList[ii]; 
                if(quest.quest_id == questId)
                {
                    return quest;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// First looks for an accepted quest that can be committed at this NPC (npc_commit matches and
    /// the state is enCanCommit). Failing that, it returns the first can-accept quest whose
    /// npc_accept matches, whatever its state. Accepted quests still in progress at this NPC are
    /// not returned.
    /// </summary>
    public PBQuest GetShowQuest(uint npcAlias)
    {
        if( null != mAcceptedQuestList)
        {
            for( int ii=0; ii<mAcceptedQuestList.Count; ++ii)
            {
                PBQuest quest = mAcceptedQuestList[ii]; 
                if(quest.npc_commit == npcAlias && quest.quest_state == (uint)enQuestState.enCanCommit)
                {
                    return quest;
                }
            }
        }

        if( null != mCanAccQuestList)
        {
            for( int ii=0; ii<mCanAccQuestList.Count; ++ii)
            {
                PBQuest quest = mCanAccQuestList[ii]; 
                if(quest.npc_accept == npcAlias)
                {
                    return quest;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Returns false for ids listed in the comma-separated ExceptionQuestId setting. It returns
    /// true when the setting is absent or empty. Entries that cannot be parsed are logged
    /// and skipped. Example: "101,abc,205" hides 101 and 205.
    /// </summary>
    public bool CheckNeedShow(uint id)
    {
        if(xyjClient.Setting == null)
        {
            return true;
        }
        if(string.IsNullOrEmpty(xyjClient.Setting.ExceptionQuestId))
        {
            return true;
        }
        
        // The setting is split again on every call, and GetTrackQuest calls this once for each
        // accepted quest it checks. Convert.ToUInt32 accepts surrounding spaces, so "101, 205"
        // works, while the empty entry in "101,,205" throws and is logged.
        string [] mQuestIdList = xyjClient.Setting.ExceptionQuestId.Split(new char[]{','});
        for (int i = 0; i < mQuestIdList.Length; i++)
        {
            try
            {
                uint tempid = Convert.ToUInt32(mQuestIdList[i]);
                if (id == tempid)
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogWarning("CheckNeedShow::ConvertQuestID Error tell Wangmin" + ex);
            }
        }
        return true;
    }

	/// <summary>
	/// Picks the quest to track by falling through seven scans, and the first hit wins. In order:
	/// an accepted quest in enCanCommit; a can-accept ZHENGZHUAN quest; an accepted ZHENGZHUAN
	/// quest not hidden by CheckNeedShow; any accepted quest of another type; a can-accept ZHIXIAN
	/// quest; any can-accept quest; finally the first accepted entry. Example: an in-progress
	/// accepted ZHIXIAN quest plus a can-accept ZHENGZHUAN quest returns the latter at step two.
	/// </summary>
	public PBQuest GetTrackQuest()
	{
		if( null != mAcceptedQuestList) //已接收
		{
            // This first scan ignores CheckNeedShow, so a hidden quest that is ready to commit is
            // still returned.
            for (int ii=0; ii < mAcceptedQuestList.Count; ++ii)
                {
				PBQuest quest = mAcceptedQuestList[ii];
				if( quest.quest_state == (uint)enQuestState.enCanCommit)
				{
			  		return quest;
			  	}
		    }
        }

		if( null != mCanAccQuestList) //可接收
		{
			for( int i=0; i<mCanAccQuestList.Count; ++i)
			{
				PBQuest quest = mCanAccQuestList[i]; 
				if(quest.quest_type == (uint)enQuestType.MISSION_TYPE_ZHENGZHUAN)
				{
					return quest;
				}
			}
		}
		if( null != mAcceptedQuestList) //已接收
		{
			for( int ii=0; ii<mAcceptedQuestList.Count; ++ii)
			{
                PBQuest quest = mAcceptedQuestList[ii];
                if (CheckNeedShow(quest.quest_id) == false)
                {
                    continue;
                }
				if( quest.quest_type == (uint)enQuestType.MISSION_TYPE_ZHENGZHUAN)
				{
					return quest;
				}
			}
		}
		if( null != mAcceptedQuestList) //已接收
		{
			for( int ii=0; ii<mAcceptedQuestList.Count; ++ii)
			{
				PBQuest quest = mAcceptedQuestList[ii];
				if(quest != null && quest.quest_type != (uint)enQuestType.MISSION_TYPE_ZHENGZHUAN)
				{
					return quest;
				}
			}
		}

		if( null != mCanAccQuestList) //可接收
		{
			for( int i=0; i<mCanAccQuestList.Count; ++i)
			{
				PBQuest quest = mCanAccQuestList[i];
				if(quest.quest_type == (uint)enQuestType.MISSION_TYPE_ZHIXIAN)
				{
					return quest;
				}
			}
			for( int i=0; i<mCanAccQuestList.Count; ++i)
			{
				PBQuest quest = mCanAccQuestList[i];
				if( quest != null)
				{
					return quest;
				}
			}
		}
		// Reached only when no can-accept quest was chosen and each accepted quest is a ZHENGZHUAN
		// quest hidden by CheckNeedShow. The loop returns the first of them anyway.
		if( null != mAcceptedQuestList)
		{
			for( int ii=0; ii<mAcceptedQuestList.Count; ++ii)
			{
				PBQuest quest = mAcceptedQuestList[ii];
				return quest;
			}
		}

		return null;
	}

	/// <summary>
	/// Picks the NPC head icon by a fixed priority. It is enCanCommit if an accepted quest can be
	/// committed here. Otherwise it is enCanAcc if a quest from this NPC is in enCanAcc, then
	/// enCannotCommit if any accepted quest is to be committed here, and enCannotAcc otherwise.
	/// Example: an NPC holding one in-progress accepted quest and one available quest shows
	/// enCanAcc.
	/// </summary>
	public enQuestState GetNPCIconState( uint npcAlias )
	{
		//遍历已接得任务
		if(null != mAcceptedQuestList)
		{
			for( int ii=0; ii<mAcceptedQuestList.Count; ++ii)
			{
				PBQuest quest = mAcceptedQuestList[ii]; 
				if(null == quest)
				{
					continue;
				}
				if( quest.npc_commit != npcAlias)
				{
					continue;
				}
				if(quest.quest_state == (uint)enQuestState.enCanCommit )
				{
					return enQuestState.enCanCommit;
				}
			}
		}

		//遍历可接得任务
		if(null != mCanAccQuestList)
		{
			for( int ii=0; ii<mCanAccQuestList.Count; ++ii)
			{
				PBQuest quest = mCanAccQuestList[ii];
				if(null == quest)
				{
					continue;
				}

				if( quest.npc_accept != npcAlias)
				{
					continue;
				}
				if(quest.quest_state == (uint)enQuestState.enCanAcc)
				{
					return enQuestState.enCanAcc;
				}
			}
		}
		
		//遍历已接得任务
		if(null != mAcceptedQuestList)
		{
			for( int ii=0; ii<mAcceptedQuestList.Count; ++ii)
			{
				PBQuest quest = mAcceptedQuestList[ii]; 
				if(null == quest)
				{
					continue;
				}

				if( quest.npc_commit != npcAlias)
				{
					continue;
				}

				// Any accepted quest still matching this NPC counts here whatever its state,
				// because committable ones were already returned by the first scan.
				return enQuestState.enCannotCommit;
			}
		}

		return enQuestState.enCannotAcc;
	}

   
    /// <summary>
    /// Counts daily quests in enCanCommit. Returns 0 when the list was never created.
    /// </summary>
    public int GetCanCommitDaily()
    {
        if (null == mDailyList)
        {
            return 0;
        }

        int questNB = 0;
        for (int ii=0; ii<mDailyList.Count; ++ii)
        {
            if (mDailyList[ii].quest_state == (uint)enQuestState.enCanCommit)
            {
                questNB++;
            }
        }
        return questNB;
    }

    /// <summary>
    /// Counts by award_state equal to enCanAward, not by quest_state, among the other quests of the
    /// given type.
    /// </summary>
    public int GetOtherQuestCanCommitNB( enQuestType questType )
	{
		if( null == mOtherQuestList)
		{
			return 0;
		}

		int questNB = 0;
		for( int ii=0; ii<mOtherQuestList.Count; ++ii)
		{
			PBQuest quest = mOtherQuestList[ii];
			if( null == quest || quest.quest_type != (uint)questType)
			{
				continue;
			}

            if (quest.award_state == (uint)enOtherAwardState.enCanAward)
            {
                questNB++;
            }
		}
		return questNB;
	}

    /// <summary>
    /// Counts VIP entries whose award_state is enCanAward, looking at no more than the first
    /// GetVipMaxLevel() entries. Example: 15 entries with a max level of 12 checks indices 0 to 11,
    /// while 8 entries checks all 8. Returns 0 for a missing or empty list.
    /// </summary>
    public uint GetCanAwardVIPQuestNB()
    {
        if (null == mVIPQuestList || mVIPQuestList.Count < 1)
        {
            return 0;
        }

        uint questNB = 0;
        if (mVIPQuestList.Count >= VipManager.GetInstance().GetVipMaxLevel())
        {
            for (int ii = 0; ii < VipManager.GetInstance().GetVipMaxLevel(); ++ii)
            {
                if (mVIPQuestList[ii].award_state == (uint)enOtherAwardState.enCanAward)
                {
                    questNB++;
                }
            }
        }
        else
        {
            for (int ii = 0; ii < mVIPQuestList.Count; ++ii)
            {
                if (mVIPQuestList[ii].award_state == (uint)enOtherAwardState.enCanAward)
                {
                    questNB++;
                }
            }
        }
        

        return questNB;
    }
    /// <summary>
    /// Counts accepted quests of the given type that are in enCanCommit.
    /// </summary>
    public int GetCanCommitNormalQuestNB(enQuestType questType)
    {
        if( null == mAcceptedQuestList)
        {
            return 0;
        }

        int questNB = 0;
        for (int ii = 0; ii < mAcceptedQuestList.Count; ++ii)
        {
            if (mAcceptedQuestList[ii].quest_state == (uint)enQuestState.enCanCommit 
                && mAcceptedQuestList[ii].quest_type == (uint)questType)
            {
                questNB++;
            }
        }

        return questNB;
    }

    /// <summary>
    /// Looks up a position in the server-ordered VIP list. Negative or too-large indexes return
    /// null instead of throwing.
    /// </summary>
    public PBQuest GetVIPQuestByIndex(int index)
    {
        if (null == mVIPQuestList)
        {
            return null;
        }
        
        if (index < mVIPQuestList.Count && index >= 0)
        {
            return mVIPQuestList[index];
        }
        
        return null;
    }
}
