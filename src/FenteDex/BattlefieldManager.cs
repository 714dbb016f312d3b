/*
 * Client-side state for a battlefield activity: matchmaking status and countdown, material
 * harvesting, and per-camp score tables. Server responses enter through the On...Response methods,
 * which update fields and queue ClientEvents for the UI; requests go out through
 * T3MsgHandle.MsgDungeon. Stat messages are split into ally and enemy lists by the user's own camp
 * and sorted with Comparer, and IsVictory and the score totals read that split. OnUpdate must run
 * each frame for the countdown to advance. Clear, also used by Init, resets status, counters and
 * lists but not the frame-time accumulator.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;

using ZentaRix;
using Common;
using UnityEngine;

#endregion

namespace FenteDex
{
    internal class BattlefieldManager : Singleton<BattlefieldManager>
    {
        public static BattlefieldManager instance
        {
            get { return GetInstance(); }
        }

        /// <summary>
        /// CancelHarvestMaterial acts only while this is enHarvestingStatus;
        /// OnHarvestStatusResponse sets it.
        /// </summary>
        private THarvestStatus mHarvestStatus = THarvestStatus.enNormalStatus;
        private List<PBBattlefieldStatInfo> mAllyInfoList = new List<PBBattlefieldStatInfo>();
        private List<PBBattlefieldStatInfo> mEnemyInfoList = new List<PBBattlefieldStatInfo>();

        private TMatchStatus mMatchStatus = TMatchStatus.enNormalStatus;
        /// <summary>
        /// Sheet id of the material being harvested, kept so a cancel request can name it; zeroed
        /// when harvesting ends or is cancelled.
        /// </summary>
        private uint mMaterialSheetId = 0;

        /// <summary>
        /// -1 means no winner is known yet; IsVictory requires a value of at least 0.
        /// </summary>
        private int mVictoryCampId = -1;
        private int mMatchCountDown = 0;
        private int mMatchMemberCount = 0;
        private int mMatchOpenCount = 0;
        private int mMatchMaxCount = 0;
        private int mVictoryScore = 0;
        /// <summary>
        /// Fractional seconds that OnUpdate carries from one frame to the next.
        /// </summary>
        private float mDeltaTime = 0.0f;

        public TMatchStatus MatchStatus
        {
            get { return mMatchStatus; }
        }

        public THarvestStatus HarvestStatus
        {
            get { return mHarvestStatus; }
        }

        public List<PBBattlefieldStatInfo> AllyInfoList
        {
            get { return mAllyInfoList; }
        }

        public List<PBBattlefieldStatInfo> EnemyInfoList
        {
            get { return mEnemyInfoList; }
        }

        public int VictoryScore
        {
            get { return mVictoryScore; }
        }

        public int MatchMemberCount
        {
            get { return mMatchMemberCount; }
        }

        public int MatchCountDown
        {
            get { return mMatchCountDown; }
        }

        public int MatchOpenCount
        {
            get { return mMatchOpenCount; }
        }

        public int MatchMaxCount
        {
            get { return mMatchMaxCount; }
        }

        /// <summary>
        /// Orders by char_score descending, then by char_kills descending, and returns 0 only when
        /// both tie. Example: x with score 10 against y with score 20 gives 1, so x sorts after y.
        /// With equal scores and kills of 5 and 3, the result is -1, so the 5-kill entry comes
        /// first.
        /// </summary>
        public static int Comparer(PBBattlefieldStatInfo x, PBBattlefieldStatInfo y)
        {
            if (x.char_score == y.char_score)
            {
                if (x.char_kills == y.char_kills)
                {
                    return 0;
                }
                else
                {
                    return x.char_kills < y.char_kills ? 1 : -1;
                }
            }
            else
            {
                return x.char_score < y.char_score ? 1 : -1;
            }
        }

        public void Init()
        {
            Clear();
        }

        public void Clear()
        {
            mHarvestStatus = THarvestStatus.enNormalStatus;
            mMatchStatus = TMatchStatus.enNormalStatus;
            mMaterialSheetId = 0;
            mMatchCountDown = 0;
            mMatchMemberCount = 0;
            mMatchOpenCount = 0;
            mMatchMaxCount = 0;

            mVictoryCampId = -1;
            mVictoryScore = 0;
            
            if (mAllyInfoList != null)
            {
                mAllyInfoList.Clear();
            }

            if (mEnemyInfoList != null)
            {
                mEnemyInfoList.Clear();
            }
        }

        public void OnMatchStatusResponse(PBBattlefieldMatchStatusResponse response)
        {
            // Only the normal and matching statuses are applied; any other value returns before
            // state, counters or the event change.
            TMatchStatus status = (TMatchStatus)response.match_status;

            if (status == TMatchStatus.enNormalStatus)
            {
                Singleton<StateTipManager>.GetInstance().ChangeState(false, StateTipType.BattlefieldActivity, StateTipStatus.Matching, 0);
            }
            else if (status == TMatchStatus.enMatchingStatus)
            {
                Singleton<StateTipManager>.GetInstance().ChangeState(true, StateTipType.BattlefieldActivity, StateTipStatus.Matching, 0);
            }
            else
            {
                return;
            }

            mMatchStatus = status;
            mMatchCountDown = response.match_time;
            mMatchMemberCount = response.member_count;
            mMatchOpenCount = response.open_count;
            mMatchMaxCount = response.max_count;

            ClientEvent clientEvent = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEActivityMatchChange);
            if (clientEvent != null)
            {
                clientEvent.SetID(GameEventID.GEActivityMatchChange);
                clientEvent.AddParameter(mMatchStatus == TMatchStatus.enMatchingStatus);
            }
        }

        /// <summary>
        /// Returns false when there is no user or the NPC is not a harvestable material. Otherwise
        /// it turns the user toward the NPC, records its sheet id for a later cancel, and sends the
        /// harvest request with the NPC's dataset id. True means only that the request was sent;
        /// the harvest status changes in OnHarvestStatusResponse.
        /// </summary>
        public bool TryHarvestMaterial(NPCEntity entity)
        {
            UserEntity user = Singleton<EntityManager>.GetInstance().GetUserEntity();
            if (user == null)
            {
                return false;
            }

            if (!entity.IsHarvestMaterial())
            {
                return false;
            }

            Vector3 userPos = user.GetPosition();
            Vector3 materialPos = entity.GetPosition();

            user.Dir(materialPos - userPos);
            mMaterialSheetId = (uint)(entity.getSheetID().ID);

            uint negId = entity.GetDatasetId();
            T3MsgHandle.MsgDungeon.SendBtlTryHarvest(mMaterialSheetId, negId);

            return true;
        }

        public void DeliverMaterial(int nCampId)
        {
            T3MsgHandle.MsgDungeon.SendBtlDeliverMaterial(nCampId);
        }

        /// <summary>
        /// Lowers the countdown by at most one second per call. Example: frames of 0.6 s reach 1.2
        /// on the second frame, so the countdown drops by one and 0.2 carries over. A single 2.5 s
        /// frame drops one and carries 1.5, so the next call drops another.
        /// </summary>
        public void OnUpdate()
        {
            mDeltaTime += Time.deltaTime;

            if (mDeltaTime >= 1)
            {
                --mDeltaTime;
                --mMatchCountDown;
            }

            if (mMatchCountDown < 0)
            {
                mMatchCountDown = 0;
            }
        }

        /// <summary>
        /// Does nothing unless harvesting. Otherwise it hides the collect window, sends the cancel
        /// with the stored sheet id, and resets local state without waiting for a reply.
        /// </summary>
        public void CancelHarvestMaterial()
        {
            if (mHarvestStatus != THarvestStatus.enHarvestingStatus)
            {
                return;
            }

            GameUIManager.instance.ShowWindow("PCL_Collect", false);
            T3MsgHandle.MsgDungeon.SendBtlCancelHarverst(mMaterialSheetId);
            mMaterialSheetId = 0;
            mHarvestStatus = THarvestStatus.enNormalStatus;
        }

        /// <summary>
        /// Normal status hides the collect window and forgets the sheet id. Harvesting with a time
        /// of at least 0 stands the user and opens the collect window with the time as its one
        /// string argument. Move status sends the AI toward the currently selected entity. After
        /// the switch the status is stored in every case, including a negative time or a missing
        /// user or selection.
        /// </summary>
        public void OnHarvestStatusResponse(THarvestStatus status, int time)
        {
            switch (status)
            {
                case THarvestStatus.enNormalStatus:
                    GameUIManager.instance.ShowWindow("PCL_Collect", false);
                    mMaterialSheetId = 0;
                    break;
                case THarvestStatus.enHarvestingStatus:
                    if (time < 0)
                    {
                        Debug.Log("harvest time error!");
                    }
                    else
                    {
                        UserEntity user = Singleton<EntityManager>.GetInstance().GetUserEntity();
                        if (user == null)
                        {
                            break;
                        }

                        user.ChangeAnimation(TAnimStateStateId.Stand);

                        List<string> list = new List<string>();
                        list.Add(time.ToString());
                        GameUIManager.instance.ShowWindow("PCL_Collect", true, list);
                    }
                    break;
                case THarvestStatus.enMoveStatus:
                    UserEntity entity = Singleton<EntityManager>.GetInstance().GetUserEntity();
                    if (entity == null)
                    {
                        break;
                    }
                    NPCEntity materialEntity = UserController.GetInstance().SelectEntity;
                    if (materialEntity == null)
                    {
                        break;
                    }
                    AIController.GetInstance().MoveToPickMaterial(materialEntity.GetPosition(), 1.0f);
                    break;
                default:
                    break;
            }

            mHarvestStatus = status;
        }

        public void OnStatInformResponse(PBBattlefieldStatInform statInform)
        {
            // The victory score is stored before validation, so it updates even when the list
            // rebuild fails and no event is raised.
            mVictoryScore = (int)statInform.victory_score;

            if (!ResetCampList(statInform.stat_info))
            {
                return;
            }

            RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEBattleStatChange);
        }

        public void OnEndStatInformResponse(PBBattlefieldEndStatInform statInform)
        {
            // The winner camp is recorded first; GEBattleCalculate is queued only if the lists
            // could be rebuilt.
            mVictoryCampId = (int)statInform.winner_camp_id;

            if (!ResetCampList(statInform.stat_info))
            {
                return;
            }

            RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEBattleCalculate);
        }

        /// <summary>
        /// Entries sharing the user's camp id go to allies and the rest go to enemies, then both
        /// lists are sorted with Comparer. If the input is null or holds no entry for the user, it
        /// returns false and leaves the previous lists unchanged.
        /// </summary>
        private bool ResetCampList(List<PBBattlefieldStatInfo> charInfoList)
        {
            if (charInfoList == null)
            {
                return false;
            }

            PBBattlefieldStatInfo user = GetUserInfo(charInfoList);
            if (user == null)
            {
                return false;
            }

            int nCount = charInfoList.Count;
            if (mAllyInfoList == null)
            {
                mAllyInfoList = new List<PBBattlefieldStatInfo>();
            }
            mAllyInfoList.Clear();

            if (mEnemyInfoList == null)
            {
                mEnemyInfoList = new List<PBBattlefieldStatInfo>();
            }
            mEnemyInfoList.Clear();

            for (int i = 0; i < nCount; ++i)
            {
                if (charInfoList[i].char_camp_id == user.char_camp_id)
                {
                    mAllyInfoList.Add(charInfoList[i]);
                }
                else
                {
                    mEnemyInfoList.Add(charInfoList[i]);
                }
            }

            Comparison<PBBattlefieldStatInfo> fun = Comparer;
            mAllyInfoList.Sort(fun);
            mEnemyInfoList.Sort(fun);

            return true;
        }

        /// <summary>
        /// Finds the entry whose char_id equals the user's dataset id; null when the list, the user
        /// or a match is missing.
        /// </summary>
        public PBBattlefieldStatInfo GetUserInfo(List<PBBattlefieldStatInfo> charInfoList)
        {
            if (charInfoList == null)
            {
                return null;
            }

            UserEntity user = Singleton<EntityManager>.GetInstance().GetUserEntity();
            if (user == null)
            {
                return null;
            }

            int nCount = charInfoList.Count;
            for (int i = 0; i < nCount; ++i)
            {
                if (charInfoList[i].char_id == user.GetDatasetId())
                {
                    return charInfoList[i];
                }
            }

            return null;
        }

        public List<PBBattlefieldStatInfo> GetBattlefieldStatInform()
        {
            // Returns a fresh list merging both camps, sorted with Comparer; the stored lists are
            // not modified.
            List<PBBattlefieldStatInfo> retList = new List<PBBattlefieldStatInfo>();
            retList.AddRange(mEnemyInfoList);
            retList.AddRange(mAllyInfoList);

            Comparison<PBBattlefieldStatInfo> fun = Comparer;
            retList.Sort(fun);

            return retList;
        }

        /// <summary>
        /// Allies all share the user's camp id, so the first ally entry stands for that camp. With
        /// no allies, or no winner recorded yet, the result is false.
        /// </summary>
        public bool IsVictory()
        {
            if ((mAllyInfoList != null) &&
                (mAllyInfoList.Count > 0) &&
                (mVictoryCampId >= 0) &&
                (mVictoryCampId == mAllyInfoList[0].char_camp_id))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sums char_score over the ally list; an empty list gives 0, and GetEnemyTotalScore does
        /// the same for enemies.
        /// </summary>
        public int GetAllyTotalScore()
        {
            if (mAllyInfoList == null)
            {
                return 0;
            }

            int nCount = mAllyInfoList.Count;
            int nTotalScore = 0;
            for (int i = 0; i < nCount; ++i)
            {
                nTotalScore += mAllyInfoList[i].char_score;
            }

            return nTotalScore;
        }

        public int GetEnemyTotalScore()
        {
            if (mEnemyInfoList == null)
            {
                return 0;
            }

            int nCount = mEnemyInfoList.Count;
            int nTotalScore = 0;
            for (int i = 0; i < nCount; ++i)
            {
                nTotalScore += mEnemyInfoList[i].char_score;
            }

            return nTotalScore;
        }

        public void BattlefieldInspire()
        {
            T3MsgHandle.MsgDungeon.SendBtlInspireRequest(0);
        }

        public void OnCancelMatch()
        {
            T3MsgHandle.MsgDungeon.SendBtlCancelMatch();
        }
    }
}
