/*
 * Holds per-role equipment guide tables parsed from XML: each level bracket has a key, a "min-max"
 * display range, and groups of equipment sheet names tagged with an equip type. LoadEquipConfig
 * fills one role's table, and initEquipGuide records the player's role. The query methods then
 * read only that role's table, flattening it into one row per bracket and matching group.
 * GetLevelKeyFromUserLevel and CanUpgrade map a player level to a bracket, while
 * GetIndexFromLevelKey and GetEquipList convert between bracket keys, row indexes and equipment
 * lists. Clear empties every table and resets the role to unknown.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using FenteDex;
using Common;

/// <summary>
/// One parsed level_key element: its numeric key, its show_Level range text and its equip_item
/// groups in XML order.
/// </summary>
public class LevelKeyInfo
{
    public int mLevelKey;
    public string mShowLevel;
    public List<EquipTypeInfo> mEquipTypeList = new List<EquipTypeInfo>();
}

/// <summary>
/// One parsed equip_item element: its equipType text and the equip_sheet names of its equip
/// children.
/// </summary>
public class EquipTypeInfo
{
    public string mEquipType;
    public List<string> mEquipList = new List<string>();
}

/// <summary>
/// A flattened row built by GetEquipAndLevelList. Its mEquipList is the same list object as the
/// group it came from, not a copy.
/// </summary>
public class EquipAndLevelInfo
{
    public int mLevelKey;
    public string mShowLevel;
    public List<string> mEquipList = new List<string>();
}

public class EquipeGuideManager : Singleton<EquipeGuideManager>
{
    /// <summary>
    /// Set by initEquipGuide and set to unknown by Reset. Unknown maps to no table, so the queries
    /// then return 0 or null.
    /// </summary>
    Common.ERole mUserRole;
    /// <summary>
    /// Used only as the counter in GetLevelListCount.
    /// </summary>
    int mLevelPage;
    List<LevelKeyInfo> mWuShengLevelKeyList = new List<LevelKeyInfo>();
    List<LevelKeyInfo> mWuLingLevelKeyList = new List<LevelKeyInfo>();
    List<LevelKeyInfo> mYiXianLevelKeyList = new List<LevelKeyInfo>();
    List<LevelKeyInfo> mFeiYuLevelKeyList = new List<LevelKeyInfo>();
    
    /// <summary>
    /// If there is no user entity, the previously recorded role stays in place.
    /// </summary>
    public void initEquipGuide()
    {
        UserEntity mainPlayer = EntityManager.GetInstance().GetUserEntity();
        if (mainPlayer == null) return;

        mUserRole = mainPlayer.mPlayerRole;
    }
    
    ///// <summary>
    ///// 是否可进阶
    ///// </summary>
    ///// <param name="equipSheet"></param>
    ///// <returns></returns>
    public bool CanUpgrade(T3Sheets.ItemSheet equipSheet)
    {
        // Only Purple or Orange items qualify. A level above 69 (for example 70) returns true
        // without any further checks. Otherwise the level must fall in some purple_equip bracket
        // and reach the item's userMinLevel. The bracket key found is only tested for existence.
        if (equipSheet == null)
        {
            Debug.LogError("equipSheet is null");
            return false;
        }

        int userLevel = 0;
        UserEntity mainPlayer = EntityManager.GetInstance().GetUserEntity();
        if (mainPlayer == null) return false;

        userLevel = mainPlayer.GetLevelValue();
        if (equipSheet.ItemClass != TItemClass.Purple && equipSheet.ItemClass != TItemClass.Orange)
        {
            return false;
        }

        int levelKey = 0;
        if (userLevel > 69)  return true;

        if (!GetLevelKeyFromUserLevel(EquipItemType.purple_equip, userLevel, ref levelKey)) return false;

        if (userLevel < equipSheet.userMinLevel) return false;

        return true;
    }

    /// <summary>
    /// XianYi maps to mYiXianLevelKeyList. The live list is returned, so callers that change it
    /// change the stored table.
    /// </summary>
    public List<LevelKeyInfo> GetLevelKeyListByRole(Common.ERole role)
    {
        switch (role)
        {
            case ERole.FeiYu:
                {
                    return mFeiYuLevelKeyList;
                }
            case ERole.WuLing:
                {
                    return mWuLingLevelKeyList;
                }
            case ERole.WuSheng:
                {
                    return mWuShengLevelKeyList;
                }
            case ERole.XianYi:
                {
                    return mYiXianLevelKeyList;
                }
            default:
                {
                    return null;
                }
        }
    }

    /// <summary>
    /// 加载装备配置
    /// </summary>
    public void LoadEquipConfig(Common.ERole role, string xmlText)
    {
        List<LevelKeyInfo> list = GetLevelKeyListByRole(role);
        if (list == null) return;
        list.Clear();

        System.Xml.XmlReader reader = System.Xml.XmlReader.Create(new System.IO.StringReader(xmlText));
        if (reader == null)
        {
            Debug.LogError("equipGuide_wusheng_config is null");
            return;
        }

        while (reader.Read())
        {
            // MoveToContent skips whitespace and comments, so only real level_key elements start a
            // bracket.
            if ((reader.MoveToContent() == System.Xml.XmlNodeType.Element) && (reader.Name == "level_key"))
            {
                LevelKeyInfo info = new LevelKeyInfo();
                // A level_key with no attributes is still added, but with no equip groups, because
                // its children are read only inside this branch.
                if (reader.HasAttributes)
                {
                    if (!string.IsNullOrEmpty(reader.GetAttribute("level_key")))
                    {
                        try
                        {
                            // A non-numeric key is logged and leaves mLevelKey at 0, and the
                            // bracket is still added.
                            info.mLevelKey = Convert.ToInt32(reader.GetAttribute("level_key"));
                        }
                        catch (Exception e)
                        {
                            DebugLog.LogException(e.Message.ToString());
                        }
                    
                    }

                    if (!string.IsNullOrEmpty(reader.GetAttribute("show_Level")))
                    {
                        info.mShowLevel = reader.GetAttribute("show_Level");
                    }

                    // The subtree reader limits the inner loop to this element. Closing it leaves
                    // the outer reader on the element's end tag, so the outer loop moves on to the
                    // next sibling.
                    System.Xml.XmlReader showLevelReader = reader.ReadSubtree();
                    if (showLevelReader == null)
                    {
                        Debug.LogError("show_Level is null");
                        return;
                    }

                    while (showLevelReader != null && showLevelReader.Read())
                    {
                        // Element type and equipType are read from the subtree reader.
                        if ((showLevelReader.NodeType == System.Xml.XmlNodeType.Element) && (showLevelReader.Name == "equip_item"))
                        {
                            EquipTypeInfo equipTypeInfo = new EquipTypeInfo();
                            // An equip_item without attributes is still added, with a null type
                            // and an empty list, so no equip type query ever matches it.
                            if (showLevelReader.HasAttributes)
                            {
                                //装备类型普通、稀有、绝世
                                if (!string.IsNullOrEmpty(showLevelReader.GetAttribute("equipType")))
                                {
                                    equipTypeInfo.mEquipType = showLevelReader.GetAttribute("equipType");
                                }

                                System.Xml.XmlReader equipTypeReader = showLevelReader.ReadSubtree();
                                if (equipTypeReader == null)
                                {
                                    Debug.LogError("equipType is null");
                                    return;
                                }
                                while (equipTypeReader != null && equipTypeReader.Read())
                                {
                                    if ((equipTypeReader.NodeType == System.Xml.XmlNodeType.Element) && equipTypeReader.Name == "equip" && equipTypeReader.HasAttributes)
                                    {
                                        if (!string.IsNullOrEmpty(equipTypeReader.GetAttribute("equip_sheet")))
                                        {
                                            // Empty or missing equip_sheet values are skipped.
                                            equipTypeInfo.mEquipList.Add(equipTypeReader.GetAttribute("equip_sheet"));
                                        }                                        
                                    }
                                }
                                equipTypeReader.Close();
                            }
                            //最终要保存的详细数据
                            if (equipTypeInfo != null)
                            {
                                info.mEquipTypeList.Add(equipTypeInfo);
                            }                            
                        }
                    }
                    showLevelReader.Close();
                }
            
                if (info != null)
                {
                    list.Add(info);
                }                
            }
        }
        reader.Close();
    }

    /// <summary>
    /// Counts equip groups across all brackets whose type text equals the enum's name. For example,
    /// EquipItemType.purple_equip matches equipType "purple_equip". This equals the row count of
    /// GetEquipAndLevelList.
    /// </summary>
    public int GetLevelListCount(EquipItemType type)
    {
        mLevelPage = 0;
        List<LevelKeyInfo> levelKeyList = GetLevelKeyListByRole(mUserRole);
        if (levelKeyList == null) return mLevelPage;

        for (int i = 0; i < levelKeyList.Count; i++)
        {
            if (levelKeyList[i] == null) continue;

            List<EquipTypeInfo> equipTypeList = levelKeyList[i].mEquipTypeList;
            if (equipTypeList == null) continue;

            for (int j = 0; j < equipTypeList.Count; j++)
            {
                if (equipTypeList[j] == null) continue;

                if (equipTypeList[j].mEquipType != type.ToString()) continue;

                mLevelPage++;
            }
        }
        return mLevelPage;
    }

    /// <summary>
    /// Builds a new list on every call, one row per matching group, in bracket order. A bracket
    /// with two matching groups yields two rows that share the same key.
    /// </summary>
    public List<EquipAndLevelInfo> GetEquipAndLevelList(EquipItemType type)
    {
        List<LevelKeyInfo> levelKeyList = GetLevelKeyListByRole(mUserRole);
        if (levelKeyList == null) return null;

        List<EquipAndLevelInfo> equipAndLevellInfo = new List<EquipAndLevelInfo>();
        for (int i = 0; i < levelKeyList.Count; i ++)
        {
            if (levelKeyList[i] == null) continue;
            
            List<EquipTypeInfo> equipTypeList = levelKeyList[i].mEquipTypeList;
            if (equipTypeList == null) continue;

            for (int j = 0; j < equipTypeList.Count; j++ )
            {
                if (equipTypeList[j] == null) continue;

                if (equipTypeList[j].mEquipType != type.ToString()) continue;

                EquipAndLevelInfo info = new EquipAndLevelInfo();
                info.mLevelKey = levelKeyList[i].mLevelKey;
                info.mShowLevel = levelKeyList[i].mShowLevel;
                info.mEquipList = levelKeyList[i].mEquipTypeList[j].mEquipList;

                equipAndLevellInfo.Add(info);
            }
        }
        return equipAndLevellInfo;       
    }

    /// <summary>
    /// Returns the first bracket, in XML order, whose range "min-max" contains the level, or the
    /// last bracket when the level has reached its upper bound. With "10-19" then "20-29", level 25
    /// matches the second bracket. Unparsable bounds are logged and skipped.
    /// </summary>
    public bool GetLevelKeyFromUserLevel(EquipItemType type, int userLevel, ref int levelKey)
    {
        List<EquipAndLevelInfo> equipAndLevelInfo = GetEquipAndLevelList(type);
        if (equipAndLevelInfo == null) return false;

        for (int i = 0; i < equipAndLevelInfo.Count; i++)
        {
            if (string.IsNullOrEmpty(equipAndLevelInfo[i].mShowLevel)) continue;

            string[] subStr = equipAndLevelInfo[i].mShowLevel.Split('-');
            if (subStr != null && subStr.Length >= 2)
            {
                try
                {
                    // The last-row test runs first. With a final bracket "60-69", any level of 69
                    // or more matches it. Lower levels in that last bracket still match through
                    // the range test. A bound that fails to parse is logged and the next row is
                    // tried.
                    if (i == equipAndLevelInfo.Count - 1 && userLevel >= Convert.ToInt32(subStr[1]))
                    {
                        levelKey = equipAndLevelInfo[i].mLevelKey;
                        return true;
                    }
                    else if (userLevel >= Convert.ToInt32(subStr[0]) && userLevel <= Convert.ToInt32(subStr[1]))
                    {
                        levelKey = equipAndLevelInfo[i].mLevelKey;
                        return true;
                    }
                }
                catch (Exception e)
                {
                    DebugLog.LogException(e.Message.ToString());
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the row index of the first row whose key matches. The result is 0 both when the
    /// first row matches and when no row does.
    /// </summary>
    public int GetIndexFromLevelKey(EquipItemType type, int levelKey)
    {
        int index = 0;
        List<EquipAndLevelInfo> equipAndLevelInfo = GetEquipAndLevelList(type);
        if (equipAndLevelInfo == null) return index;

        for (int i = 0; i < equipAndLevelInfo.Count; i++)
        {
            if (equipAndLevelInfo[i].mLevelKey == levelKey)
            {
                return i;
            }
            continue;
        }

        return index;
    }
	
    /// <summary>
    /// The index must be below the row count, or the list indexer throws. showLevel is written only
    /// when rows exist. For an unmapped role the method returns null and leaves showLevel
    /// unchanged.
    /// </summary>
    public List<string> GetEquipList(EquipItemType type, int index, ref string showLevel)
    {
        List<EquipAndLevelInfo> equipAndLevelInfo = GetEquipAndLevelList(type);
        if (equipAndLevelInfo != null && equipAndLevelInfo[index] != null)
        {
            showLevel = equipAndLevelInfo[index].mShowLevel;
            return equipAndLevelInfo[index].mEquipList;
        }
        return null;
    }

    public void Clear()
    {
        // The role is reset as well, so queries return nothing until initEquipGuide runs again.
        Reset();
        if (mWuShengLevelKeyList != null)
        {
            mWuShengLevelKeyList.Clear();
        }

        if (mWuLingLevelKeyList != null)
        {
            mWuLingLevelKeyList.Clear();
        }

        if (mYiXianLevelKeyList != null)
        {
            mYiXianLevelKeyList.Clear();
        }

        if (mFeiYuLevelKeyList != null)
        {
            mFeiYuLevelKeyList.Clear();
        }
    }

    public void Reset()
    {
        mUserRole = ERole.unknown;
    }
}
