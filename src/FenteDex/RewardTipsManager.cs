/*
 * Collects item rewards into a list that the PAT_AwardTips window displays. It opens that window
 * when it is hidden, or calls ChangeRewardTips to refresh it when it is visible. Entries with the
 * same sheet ID are merged, and new IDs go to the front of a list capped by
 * Setting.MaxRewardTipsCount. The replay flag changes how AddReward works: while the window is
 * visible and the flag is set, the list restarts with just the new reward. The flag is cleared
 * whenever the window is found hidden.
 */
using System.Collections.Generic;
using UnityEngine;
using Common;

namespace FenteDex
{
    public class RewardTipsManager : Singleton<RewardTipsManager>
    {
        /// <summary>
        /// One sheet ID with a running count that grows as repeat rewards of that sheet arrive.
        /// </summary>
        public class RewardTipsDrop
        {
            private uint mSheetId;
            private uint mCount;

            public RewardTipsDrop(uint sheetId, uint count)
            {
                this.mSheetId = sheetId;
                this.mCount = count;
            }

            public void AddCount(uint count)
            {
                this.mCount += count;
            }

            public uint GetCount()
            {
                return this.mCount;
            }

            public uint GetSheetId()
            {
                return this.mSheetId;
            }
        };

        /// <summary>
        /// Called instead of reopening the window when it is already visible, so the window can
        /// redraw from GetRewardList.
        /// </summary>
        public Common.VoidDelegate ChangeRewardTips;
        
        private bool mCanReplayEffect = false;

        //一次获取的物品
        private List<RewardTipsDrop> mItemSheetList = new List<RewardTipsDrop>();
        /// <summary>
        /// Empty or null input does nothing. Otherwise the window is opened or refreshed the same
        /// way AddReward does, and the reward list is left as it is.
        /// </summary>
        public void ShowAddRewardTips(string showStr)
        {
            if(string.IsNullOrEmpty(showStr))
            {
                return;
            }
  
            bool isPanelOpen = GameUIManager.instance.IsPanelVisible("PAT_AwardTips");
            if(!isPanelOpen)
            {
                this.SetReplayEffect(false);
            }
            if (!isPanelOpen)
            {
                GameUIManager.instance.ShowWindow("PAT_AwardTips", true, null);
            }
            else
            {
                if (ChangeRewardTips != null)
                {
                    ChangeRewardTips();    //回调刷新函数
                }
            }
        }

        /// <summary>
        /// A zero sheet ID, a zero count or a sheet ID unknown to SheetManager adds nothing and
        /// does not touch the window.
        /// </summary>
        public void AddReward(uint sheetId, uint count)
        {
            if (sheetId == 0 || count == 0)
            {
                return;
            }

            if (Singleton<global::SheetManager>.GetInstance().GetItemSheet(sheetId) == null)
            {
                return;
            }

            //如果界面打开且播放特效中，那么立即会走动函数，做一次逻辑以后会重新开始渐变，因此所有的数据也要刷新
            bool isPanelOpen = GameUIManager.instance.IsPanelVisible("PAT_AwardTips");
            if (!isPanelOpen)
            {
                this.SetReplayEffect(false);
            }
            // Example: the window is visible, the flag is set and the list holds [A:2, B:1].
            // Adding C:1 leaves just [C:1].
            if (isPanelOpen && this.GetIsReplayEffect())
            {
                this.ClearRewardList();
                RewardTipsDrop rewardTipsDrop = new RewardTipsDrop(sheetId, count);
                mItemSheetList.Add(rewardTipsDrop);
            }
            else
            {
                // Otherwise a matching ID is merged: [A:2, B:1] plus A:3 becomes [A:5, B:1].
                int nListCount = mItemSheetList.Count;
                bool isExist = false;
                for (int i = 0; i < nListCount; i++)
                {
                    if (mItemSheetList[i] != null && mItemSheetList[i].GetSheetId() == sheetId)
                    {
                        isExist = true;
                        mItemSheetList[i].AddCount(count);
                        break;
                    }
                }
                if (!isExist)
                {
                    // A new ID on a full list evicts the last, oldest entry before the new one is
                    // inserted at index 0. The nListCount >= 1 guard keeps RemoveAt off an empty
                    // list when the cap is 0 or less.
                    if (nListCount >= global::xyjClient.Setting.MaxRewardTipsCount)
                    {
                        if(nListCount >= 1)
                        {
                            mItemSheetList.RemoveAt(nListCount - 1);
                        }
                    }
                    RewardTipsDrop rewardTipsDrop = new RewardTipsDrop(sheetId, count);
                    mItemSheetList.Insert(0, rewardTipsDrop);
                }
            }
            
            if(!isPanelOpen)
            {
                GameUIManager.instance.ShowWindow("PAT_AwardTips", true, null);
            }
            else
            {
                if(ChangeRewardTips != null)
                {
                    ChangeRewardTips();    //回调刷新函数
                }
            }
        }

        public bool GetIsReplayEffect()
        {
            return mCanReplayEffect;
        }

        public void SetReplayEffect(bool isReplay)
        {
            mCanReplayEffect = isReplay;
        }

        /// <summary>
        /// Returns the live field, so changes made by the caller act on the manager's own list.
        /// </summary>
        public List<RewardTipsDrop> GetRewardList()
        {
            return mItemSheetList;
        }

        public int GetRewardListCount()
        {
            return mItemSheetList.Count;
        }

        public void ClearRewardList()
        {
            mItemSheetList.Clear();
        }
    }
}
