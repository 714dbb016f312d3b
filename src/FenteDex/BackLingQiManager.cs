/*
 * Loads a level-to-amount table from XML text, one entry per LQBack element, and answers lookups
 * by level string. Each load clears the list first, so lookups see only the last config loaded.
 */
using UnityEngine;
using System.Xml;
using System.IO;
using Common;
using System.Collections.Generic;
using System;

namespace FenteDex
{
    /// <summary>
    /// Holds one LQBack row: the level is kept as the raw attribute string, and the amount stays at
    /// 0 when the lingqi attribute is absent or cannot be parsed.
    /// </summary>
    public class BackLingQiInfo
    {
        public string zlLevel;
        public int backLingqiValue;
    }


    public class BackLingQiManager : Singleton<BackLingQiManager>
    {
        private List<BackLingQiInfo> mAllLevelList = new List<BackLingQiInfo>();

        public BackLingQiManager()
        { 
        }

        public void LoadBackLingQiConfig(string backLingQiConfig)
        {
            // The list is cleared before the empty check, so a null or empty config leaves an
            // empty list rather than the previous rows.
            mAllLevelList.Clear();

            if (string.IsNullOrEmpty(backLingQiConfig))
            {
                return;
            }
            StringReader stringreader = new StringReader(backLingQiConfig);
            XmlReader reader = XmlReader.Create(stringreader);  
            if (null == reader)
            {
                UnityEngine.Debug.LogError("xmlReader null");
                return;
            }
            while (reader.Read())
            {
                // MoveToContent skips non-content nodes such as whitespace and comments. An LQBack
                // element with no attributes still adds a row with a null level and 0.
                if (reader.MoveToContent() == XmlNodeType.Element && reader.Name == "LQBack")
                {
                    BackLingQiInfo info = new BackLingQiInfo();
                    if (reader.HasAttributes)
                    {
                        if (reader.GetAttribute("level") != null)
                        {
                            info.zlLevel = reader.GetAttribute("level");
                        }

                        if (reader.GetAttribute("lingqi") != null)
                        {
                            string strLQ = reader.GetAttribute("lingqi");
                            // Convert.ToInt32 throws on text like "12a" or on values past the int
                            // range; the catch logs a warning, and the row is still added with 0.
                            try
                            {    
                                info.backLingqiValue = System.Convert.ToInt32(strLQ);
                            }
                            catch (Exception)
                            {
                                UnityEngine.Debug.LogWarning("lingqi string to int32 error!");
                            }
                        }
                    }

                    if (null != info)
                    {
                        mAllLevelList.Add(info);
                    }
                }
            }
            
            reader.Close();
        }
        /// <summary>
        /// Scans linearly with exact string equality; a null or empty level returns null, and with
        /// duplicate levels the first row loaded wins.
        /// </summary>
        public BackLingQiInfo GetProduceLingQiValue(string zlLevel)
        {
            if (string.IsNullOrEmpty(zlLevel))
            {
                return null;
            }

            int tmpCount = mAllLevelList.Count;
            for (int i = 0; i < tmpCount; ++i)
            {
                BackLingQiInfo tmpValue = mAllLevelList[i];
                if (zlLevel.Equals(tmpValue.zlLevel))
                {
                    return tmpValue;
                }
            }
            return null;
        }
        /// <summary>
        /// Returns the stored list itself, so the next LoadBackLingQiConfig clears what callers
        /// hold.
        /// </summary>
        public List<BackLingQiInfo> GetProduceLingQiValueList()
        {
            return mAllLevelList;
        }
    }
}
