/*
 * Parses an XML reward config into GeneralRewardInfo records keyed by ID, then hands back the one
 * record picked by a stored ID. LoadGeneralRewardConfig walks the document forward once. A Reward
 * element starts a new record, ID and Desc fill its text, and ItemSheet elements inside a
 * RewardSheet are appended to its sheet list. A record enters the dictionary only when its Desc
 * element is read. Callers therefore load the config, call setShowRewardId, and then call
 * getGeneralRewardInfo.
 */
using System.Collections.Generic;
using T3Sheets;
using System.Xml;
using System.IO;
using Common;
using UnityEngine;
using FenteDex;

namespace FenteDex
{
    /// <summary>
    /// Holds one item sheet key exactly as read from an ItemSheet element; GeneralRewardPanel later
    /// resolves it through SheetManager.
    /// </summary>
    public class GeneralRewardSheet
    {
        public string itemSheet;
    }

    public class GeneralRewardInfo
    {
        public string id;
        public string desc;
        /// <summary>
        /// Filled in document order, one entry per ItemSheet element; several RewardSheet blocks in
        /// one Reward all append to this same list.
        /// </summary>
        public List<GeneralRewardSheet> mRewardSheetList = new List<GeneralRewardSheet>();
    }

    class GeneralRewardManager : Singleton<GeneralRewardManager>
    {
        /// <summary>
        /// Keyed by the ID text; when two records share an ID, the first one read is kept and later
        /// ones are dropped.
        /// </summary>
        private Dictionary<string, GeneralRewardInfo> mRewardInfoDict = new Dictionary<string, GeneralRewardInfo>();

        /// <summary>
        /// Set by setShowRewardId and read by getGeneralRewardInfo; Clear leaves it untouched.
        /// </summary>
        private string mId;

        public void Clear()
        {
            this.mRewardInfoDict.Clear();
        }

        public void LoadGeneralRewardConfig(string xmlText)
        {
            // Loading replaces the whole table rather than merging into it.
            this.mRewardInfoDict.Clear();
            XmlReader xmlreader = XmlReader.Create(new StringReader(xmlText));
            GeneralRewardInfo generalRewardInfo = null;
            while (xmlreader.Read())
            {
                if (xmlreader.MoveToContent() == XmlNodeType.Element)
                {
                    if (xmlreader.Name == "Reward")
                    {
                        generalRewardInfo = new GeneralRewardInfo();
                    }
                }
                // Elements before the first Reward are skipped, since there is no record yet to
                // fill.
                if (generalRewardInfo == null)
                {
                    continue;
                }
                // The node is checked again because ReadString and ReadSubtree move the reader, so
                // one pass of the loop can look at more than one element.
                if (xmlreader.MoveToContent() == XmlNodeType.Element)
                {
                    if (xmlreader.Name == "ID")
                    {
                        generalRewardInfo.id = xmlreader.ReadString();
                    }
                    if (xmlreader.MoveToContent() == XmlNodeType.Element)
                    {
                        if (xmlreader.Name == "RewardSheet")
                        {
                            // The subtree reader limits the inner loop to this RewardSheet;
                            // closing it moves the outer reader to the end of that element, so the
                            // outer loop carries on after it.
                            XmlReader xmlreader2 = xmlreader.ReadSubtree();
                            if (xmlreader2 == null)
                            {
                                continue;
                            }
                            while (xmlreader2.Read())
                            {
                                if (xmlreader2.MoveToContent() == XmlNodeType.Element && xmlreader2.Name == "ItemSheet")
                                {
                                    GeneralRewardSheet generalRewardSheet = new GeneralRewardSheet();
                                    generalRewardSheet.itemSheet = xmlreader2.ReadString();
                                    generalRewardInfo.mRewardSheetList.Add(generalRewardSheet);
                                }
                            }
                            xmlreader2.Close();
                        }
                        if (xmlreader.MoveToContent() == XmlNodeType.Element)
                        {
                            if (xmlreader.Name == "Desc")
                            {
                                generalRewardInfo.desc = xmlreader.ReadString();
                                // Insertion happens only here, so ID must come before Desc and a
                                // Reward without Desc is never stored; ItemSheets read after Desc
                                // still reach the stored record because the dictionary holds the
                                // same object.
                                if (generalRewardInfo != null && !this.mRewardInfoDict.ContainsKey(generalRewardInfo.id))
                                {
                                    this.mRewardInfoDict.Add(generalRewardInfo.id, generalRewardInfo);
                                }
                            }
                        }
                    }
                }
            }
            xmlreader.Close();
        }

        public void setShowRewardId(string id)
        {
            mId = id;
        }

        public GeneralRewardInfo getGeneralRewardInfo()
        {
            // Returns null when the chosen ID was not loaded, for example when the config was
            // loaded after the ID was set or the ID is absent from the XML.
            if (this.mRewardInfoDict.ContainsKey(this.mId))
            {
                return this.mRewardInfoDict[this.mId] as GeneralRewardInfo;
            }
            return null;
        }
    }
}
