/*
 * Loads level-banded function suggestions from XML and, for the current user's level, picks a band
 * and then up to two of its suggestions. LoadBattleScoreUpConfig replaces the band list with one
 * BattleScoreUpDetail per BattleScoreUpItem element, in document order. GetFunctionItem reads the
 * user's level, finds the matching or nearest band through GetBattleScoreUpDetailByLevel, and lets
 * that band choose the items. Init and Free add and remove a GELoadSceneEnd handler as a pair,
 * while the show-state flag is only stored and returned.
 */
using System.Collections.Generic;
using System.IO;

using System.Xml;
using UnityEngine;

using Common;

namespace FenteDex
{
    class BattleScoreUpManager : Singleton<BattleScoreUpManager>
    {
        /// <summary>
        /// Bands are kept in load order; the nearest-band search compares neighbouring entries, so
        /// it relies on them being sorted by ascending, non-overlapping level ranges.
        /// </summary>
        List<BattleScoreUpDetail> mBattleConfigList = new List<BattleScoreUpDetail>();
        bool mIsShowBattleUp = false;

        public void Init()
        {
            ClientEventManager.GetInstance().AddProcessFunction(GameEventID.GELoadSceneEnd, OnLoadSceneEnd);
        }

        /// <summary>
        /// Empties the bands but leaves the event handler registered; removing that handler is
        /// Free's job.
        /// </summary>
        public void Clear()
        {
            if (mBattleConfigList != null)
            {
                mBattleConfigList.Clear();
            }
        }

        public void Free()
        {
            ClientEventManager.GetInstance().RemoveProcessFunction(GameEventID.GELoadSceneEnd, OnLoadSceneEnd);
        }

        private void OnLoadSceneEnd(ClientEvent eve)
        {
        }

        public bool GetShowState()
        {
            return mIsShowBattleUp;
        }
        
        public void SetShowState(bool state)
        {
            mIsShowBattleUp = state;
        }


        public List<BattleFunctionItem> GetFunctionItem()
        {
            UserEntity user = EntityManager.GetInstance().GetUserEntity();
            if (user == null)
            {
                return null; 
            }
            
            byte level = user.GetLevelValue();

            // A null result covers a level below the first band as well as an empty config.
            BattleScoreUpDetail detail = GetBattleScoreUpDetailByLevel(level);
            if (detail == null)
            {
                return null;
            }

            return detail.SelectTwoFunction();
        }

        /// <summary>
        /// Example with bands 1–20 and 30–40: level 15 returns the first band. Level 22 lies in the
        /// gap, 8 below 30 but 2 above 20, so the first band wins. Level 25 is 5 from each side,
        /// and the tie goes to the later band. Level 50 leaves the loop unmatched and gets the last
        /// band, while level 0 gets null.
        /// </summary>
        BattleScoreUpDetail GetBattleScoreUpDetailByLevel(byte level)
        {
            if (mBattleConfigList == null)
            {
                return null;
            }

            int nCount = mBattleConfigList.Count;
            for (int i = 0; i < nCount; i++)
            {
                if (mBattleConfigList[i] == null)
                {
                    continue;
                }

                if (level >= mBattleConfigList[i].getBeginLevel() &&
                    level <= mBattleConfigList[i].getEndLevel())
                {
                    return mBattleConfigList[i];
                }
                else if (i > 0 &&
                    level < mBattleConfigList[i].getBeginLevel() &&
                    level > mBattleConfigList[i-1].getEndLevel())
                {
                    // Both differences are positive here because the level lies strictly between
                    // the two bands.
                    if (mBattleConfigList[i].getBeginLevel() - level > level - mBattleConfigList[i - 1].getEndLevel())
                    {
                        return mBattleConfigList[i - 1];
                    }
                    else
                    {
                        return mBattleConfigList[i];
                    }
                }
            }

            // Below the first band there is no nearer entry to fall back to, so nothing is
            // returned.
            if (nCount >= 1 &&
                mBattleConfigList[0] != null &&
                level < mBattleConfigList[0].getBeginLevel())
            {
                return null;
            }

            // With sorted bands, a level that reaches this point lies above the last band and
            // takes it.
            if (nCount >= 1)
            {
                return mBattleConfigList[nCount - 1];
            }

            return null;
        }

        /// <summary>
        /// Reloading discards every previously loaded band before parsing, so the list holds only
        /// bands read from this text.
        /// </summary>
        public void LoadBattleScoreUpConfig(string xmlText)
        {
            if (mBattleConfigList == null)
            {
                mBattleConfigList = new List<BattleScoreUpDetail>();
            }
            else
            {
                mBattleConfigList.Clear();
            }

            XmlReader xmlReader = XmlReader.Create(new StringReader(xmlText));
            if (xmlReader == null)
            {
                return;
            }

            while (xmlReader.Read())
            {
                // MoveToContent skips whitespace and declarations, so the name test sees the next
                // element.
                if (xmlReader.MoveToContent() == XmlNodeType.Element &&
                    xmlReader.Name == "BattleScoreUpItem")
                {
                    // ReadSubtree confines the inner loop to this BattleScoreUpItem, so its
                    // children cannot be mistaken for those of the next band.
                    XmlReader reader = xmlReader.ReadSubtree();

                    if (reader == null)
                    {
                        continue;
                    }

                    BattleScoreUpDetail detail = new BattleScoreUpDetail();

                    while (reader.Read())
                    {
                        if (reader.MoveToContent() == XmlNodeType.Element &&
                            reader.Name == "BeginLevel")
                        {
                            string retValue = reader.ReadString();

                            // A value that does not parse as an unsigned integer is logged, and
                            // the level stays at 0 from the constructor.
                            try
                            {
                                detail.setBeginLevel(uint.Parse(retValue));
                            }
                            catch
                            {
                                DebugLog.LogWarning("convert to int error");
                            }
                        }

                        if (reader.MoveToContent() == XmlNodeType.Element &&
                            reader.Name == "EndLevel")
                        {
                            string retValue = reader.ReadString();

                            try
                            {
                                detail.setEndLevel(uint.Parse(retValue));
                            }
                            catch
                            {
                                DebugLog.LogWarning("convert to int error");
                            }
                        }
                        
                        if (reader.MoveToContent() == XmlNodeType.Element &&
                            reader.Name == "ArrayOfFunction")
                        {
                            // Each Function element becomes one BattleFunctionItem; child elements
                            // other than the five named ones are ignored, and a missing one leaves
                            // that field of the item at its default.
                            XmlReader functionReader = reader.ReadSubtree();
                            if (functionReader == null)
                            {
                                continue;
                            }
                            while (functionReader.Read())
                            {
                                if (functionReader.MoveToContent() == XmlNodeType.Element &&
                                    functionReader.Name == "Function")
                                {
                                    XmlReader functionItemReader = reader.ReadSubtree();
                                    if (functionItemReader == null)
                                    {
                                        continue;
                                    }
                                    
                                    BattleFunctionItem item;
                                    item = new BattleFunctionItem();
                            
                                    while (functionItemReader.Read())
                                    {
                                        if (functionItemReader.MoveToContent() == XmlNodeType.Element &&
                                            functionItemReader.Name == "FunctionName")
                                        {
                                            item.functionName = functionItemReader.ReadString();
                                        }

                                        if (functionItemReader.MoveToContent() == XmlNodeType.Element &&
                                            functionItemReader.Name == "Description")
                                        {
                                            item.description = functionItemReader.ReadString();
                                        }

                                        if (functionItemReader.MoveToContent() == XmlNodeType.Element &&
                                            functionItemReader.Name == "Event")
                                        {
                                            item.eventDetail = functionItemReader.ReadString();
                                        }

                                        if (functionItemReader.MoveToContent() == XmlNodeType.Element &&
                                            functionItemReader.Name == "Altas")
                                        {
                                            item.altas = functionItemReader.ReadString();
                                        }

                                        if (functionItemReader.MoveToContent() == XmlNodeType.Element &&
                                            functionItemReader.Name == "Sprite")
                                        {
                                            item.sprite = functionItemReader.ReadString();
                                        }
                                    }
                            
                                    detail.addFunctionItem(item);
                                }
                            }
                        }
                    }
                    // The band is added even when none of its fields or functions were found; with
                    // both levels missing it occupies a 0–0 slot in the list.
                    mBattleConfigList.Add(detail);
                }
            }
        }
    }
}
