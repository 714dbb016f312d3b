/*
 * Parses bubble speech configuration XML into a list of entries and looks entries up by name. Each
 * speakkey element becomes one BubbleSpeakInfo holding its name, dungeon and rate attributes, and
 * the content attributes of its nested speak elements are collected as string keys. Loading again
 * replaces the whole list, and a lookup returns the first entry whose name matches.
 */
using System;
using System.Xml;
using System.Collections.Generic;

namespace FenteDex
{
    /// <summary>
    /// Bubble speak info
    /// </summary>
    public class BubbleSpeakInfo
    {
        /// <summary>
        /// 机制npc或列表名
        /// </summary>
        public string name;

        /// <summary>
        /// 副本名称,为了向前兼容的常量
        /// PK也用该常量表示地图名
        /// </summary>
        public string dungeonName;

        /// <summary>
        /// 出现概率
        /// </summary>
        public string rate;

        /// <summary>
        /// 飘泡泡时需要读取的字段
        /// </summary>
        public List<string> contentKeys;

        /// <summary>
        /// Attributes start as null and the key list starts empty, so an entry with no speak
        /// children still has a usable list.
        /// </summary>
        public BubbleSpeakInfo()
        {
            this.name = null;
            this.dungeonName = null;
            this.rate = null;
            this.contentKeys = new List<string>();
        }
    }

    public class BubbleSpeakConfManager : Singleton<BubbleSpeakConfManager>
    {
        #region 成员变量

        /// <summary>
        /// 副本飘泡泡点列表
        /// </summary>
        private List<BubbleSpeakInfo> mBubbleSpeakList = new List<BubbleSpeakInfo>();

        #endregion

        #region 构造函数和析构函数

        /// <summary>
        /// Bubble speak config manager.
        /// </summary>
        public BubbleSpeakConfManager()
        {            
        }

        #endregion


        #region 公有函数

        public void LoadBubbleSpeakConfig(string bubbleSpeakConfig)
        {
            // The list is cleared before the empty-input check, so loading null or empty text
            // leaves no entries.
            this.mBubbleSpeakList.Clear();

            if (string.IsNullOrEmpty(bubbleSpeakConfig))
            {
                return;
            }

            XmlReader reader = XmlReader.Create(new System.IO.StringReader(bubbleSpeakConfig));
            if (reader == null)
            {
                return;
            }

            while (reader.Read())
            {
                //1.如果发现节点为元素节点 并且其名称为"speakkey"
                if (reader.MoveToContent() == XmlNodeType.Element && reader.Name.Equals("speakkey"))
                {
                    BubbleSpeakInfo speakInfo = new BubbleSpeakInfo();

                    //2.先获取speakkey内部的结点属性
                    if (reader.HasAttributes)
                    {
                        // A missing attribute leaves its field null; rate stays a string and is
                        // parsed later by BubbleSpeakManager.
                        if (reader.GetAttribute("name") != null)
                        {
                            speakInfo.name = reader.GetAttribute("name");
                        }
                        if (reader.GetAttribute("dungeon") != null)
                        {
                            speakInfo.dungeonName = reader.GetAttribute("dungeon");
                        }
                        if (reader.GetAttribute("rate") != null)
                        {
                            speakInfo.rate = reader.GetAttribute("rate");
                        }
                    }

                    //3.子树(speak)提取
                    XmlReader subReader = reader.ReadSubtree();
                    if (subReader == null)
                    {
                        return;
                    }
					// ReadSubtree returns a reader limited to this speakkey element, so the inner
					// loop walks only that element and its descendants.
					string content = null;
                    while (subReader.Read())
                    {
                        //4.如果找到speak结点
                        if (subReader.MoveToContent() == XmlNodeType.Element && 
							reader.Name.Equals("speak") && 
							subReader.HasAttributes)
                        {
							content = subReader.GetAttribute("content");
							// A speak element without a content attribute adds no key.
							if(content != null)
							{
								speakInfo.contentKeys.Add(content);
							}
                        }                        
                    }

                    if (speakInfo != null)
                    {
                        this.mBubbleSpeakList.Add(speakInfo);
                    }
                }
            }

            reader.Close();
        }

        /// <summary>
        /// Linear search by name. Null or empty input returns null, as does a name with no match,
        /// and duplicate names resolve to the entry loaded first.
        /// </summary>
        public BubbleSpeakInfo GetBubbleSpeakInfoAtIndex(string index)
        {
            if (string.IsNullOrEmpty(index))
            {
                return null;
            }

            for (int i = 0; i < this.mBubbleSpeakList.Count; ++i)
            {
                BubbleSpeakInfo l_speakInfo = this.mBubbleSpeakList[i];
                if (l_speakInfo == null)
                {
                    continue;
                }

                if (index.Equals(l_speakInfo.name))
                {
                    return l_speakInfo;
                }
            }

            return null;
        }
        #endregion
    }
}
