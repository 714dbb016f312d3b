/*
 * Holds reward icon settings for each VIP level, keyed by level string. The table is filled by
 * parsing XML text and read by the VIP reward panel's item. LoadRewardIconConfig empties the table
 * and rebuilds it from every Vip element. GetRewardIconInfo reads from the table and Clear empties
 * it, so lookups return null until a load has run.
 */
using System.Collections.Generic;

namespace FenteDex {
public class VipRewardManager:Singleton<VipRewardManager>
{ 
    // 奖励图标信息
    private Dictionary<string, RewardIconInfo> mRewardDict = new Dictionary<string, RewardIconInfo>();

    /// <summary>
    /// 获取奖励图标信息
    /// </summary>
    public RewardIconInfo GetRewardIconInfo(string key)
    {
        if (null == mRewardDict)
        {
            return null;
        }
        // An unknown key gives null instead of throwing, and the caller treats null as no
        // configured icon.
        if (!mRewardDict.ContainsKey(key))
        {
            return null;
        }
        return mRewardDict[key];
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
    }
    /// <summary>
    /// 等级下线清除
    /// </summary>
    public void Clear()
    {
        if (null != mRewardDict)
        {
            mRewardDict.Clear();
        }
    }


    public void LoadRewardIconConfig(string xmlText)
    {
        if (null == mRewardDict)
        {
            return;
        }
        // The table is emptied first, so a reload replaces the previous table instead of merging
        // with it.
        mRewardDict.Clear();

        System.IO.StringReader sr = new System.IO.StringReader(xmlText);

        System.Xml.XmlReader reader = System.Xml.XmlReader.Create(sr);

        if (null == reader)
        {
            return;
        }
        while (reader.Read())
        {
            if (reader.MoveToContent() == System.Xml.XmlNodeType.Element)
            {
                if (reader.Name == "Vip" && reader.HasAttributes)
                {
                    RewardIconInfo info  = new RewardIconInfo();
                    // A Vip element with no Level attribute is stored under the empty-string key.
                    string key = string.Empty;
                    if(null != reader.GetAttribute("Level"))
                    {
                        key = reader.GetAttribute("Level");
                    }

                    if(null != reader.GetAttribute("RoleIcon"))
                    {
                        string str = reader.GetAttribute("RoleIcon");
                        // The comma-separated names fill the role icons in a fixed order. For
                        // "a,b" only WuShengIcon and XianYiIcon are set, and the others keep their
                        // constructed values.
                        string[] roleIcons = str.Split(',');
                        if(roleIcons.Length>=1)
                        {
                            info.WuShengIcon = roleIcons[0];
                        }
                        if (roleIcons.Length >= 2)
                        {
                            info.XianYiIcon = roleIcons[1];
                        }
                        if (roleIcons.Length >= 3)
                        {
                            info.WuLingIcon = roleIcons[2];
                        }
                        if (roleIcons.Length >= 4)
                        {
                            info.FeiYuIcon = roleIcons[3];
                        }
                    }
                    if(null != reader.GetAttribute("defaultIcon"))
                    {
                        info.DefaultIcon = reader.GetAttribute("defaultIcon");
                    }
                    // When a Level repeats, the first element wins and later ones are dropped.
                    if(!mRewardDict.ContainsKey(key))
                    {
                        mRewardDict.Add(key,info);
                    }

                }
            }
        }

        reader.Close();
    }
}
}
