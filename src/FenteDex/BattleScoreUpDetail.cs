/*
 * Holds one level band of the config: a begin and end level together with its list of function
 * items. It hands back at most two of those items at a time. A list of two or fewer comes back
 * whole; a longer list yields one random item from each half.
 */
using System;
using System.Collections.Generic;
using Common;

namespace FenteDex
{
    class BattleScoreUpDetail
    {
        uint mBeginLevel;
        uint mEndLevel;
        List<BattleFunctionItem> mFunctionDetails;

        public BattleScoreUpDetail()
        {
            mBeginLevel = 0;
            mEndLevel = 0;
            // 初始化item数组
            mFunctionDetails = new List<BattleFunctionItem>();
        }

        public void Free()
        {
            mBeginLevel = 0;
            mEndLevel = 0;
            if (mFunctionDetails != null)
            {
                mFunctionDetails.Clear();
                mFunctionDetails = null;
            }
        }
        
        public List<BattleFunctionItem> SelectTwoFunction()
        {
            if (mFunctionDetails == null)
            {
                return null;
            }
            
            // The internal list itself is returned here, so a caller that changes it changes this
            // band's items.
            if (mFunctionDetails.Count <= 2)
            {
                return mFunctionDetails;
            }
            
            List<BattleFunctionItem> retValue = GetTwoRandomFunction();
            
            return retValue;
        }

        List<BattleFunctionItem> GetTwoRandomFunction()
        {
            int count = mFunctionDetails.Count;

            if (count < 1)
            {
                return null;
            }

            List<BattleFunctionItem> retValue = new List<BattleFunctionItem>();

            Random rd = new Random();

            // Splitting at half keeps the two picks distinct: with 5 items half is 2, so the first
            // index comes from 0–1 and the second from 2–4.
            int half = count/2;

            int firstSerial = rd.Next(0, half);
            int secondSerial = rd.Next(half, count);
            retValue.Add(mFunctionDetails[firstSerial]);
            retValue.Add(mFunctionDetails[secondSerial]);
            return retValue;
        }

        public byte getBeginLevel()
        {
            // The cast keeps only the low eight bits of the stored level.
            return (byte)mBeginLevel;
        }
        
        public byte getEndLevel()
        {
            return (byte)mEndLevel;
        }
        
        public void setBeginLevel(uint level)
        {
            mBeginLevel = level;
        }

        public void setEndLevel(uint level)
        {
            mEndLevel = level;
        }

        public void addFunctionItem(BattleFunctionItem item)
        {
            if (mFunctionDetails != null)
            {
                mFunctionDetails.Add(item);
            }
        }
    }
}
