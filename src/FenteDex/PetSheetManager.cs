/*
 * Keeps pet config parsed from XML text: one attribute record per PETSHEET element, and one shared
 * coefficient record filled from COEFFICIENT elements. The four category getters resolve each
 * record's name through SheetManager and keep the sheets whose pet type matches, caching the
 * result in a per-type list. Load before calling them: with no names loaded they return empty
 * lists, and an empty list is never treated as cached, so the scan is simply repeated. Clear
 * empties the records and caches and swaps in a fresh coefficient object.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using T3Sheets;
using Common;

namespace FenteDex
{
class PetSheetManager : Singleton<PetSheetManager>
{
    /// <summary>
    /// Kept in XML order; the names key both the SheetManager lookups and getPetAttribute.
    /// </summary>
    private List<PetSheetNameAttribute> mPetSheetNameList = new List<PetSheetNameAttribute>(); // 伙伴名字列表
    /// <summary>
    /// Holds only the last lookup made by a category getter; each getter overwrites it.
    /// </summary>
    private MagicWeaponSheet mMagicWeaponSheet = null; // 临时变量
    /// <summary>
    /// Set only by setShowPetSheet and reset by Clear; loading does not touch it.
    /// </summary>
    private MagicWeaponSheet mShowPetSheet = null;
    /// <summary>
    /// These per-type caches are built lazily by their getter: a non-empty list is returned as it
    /// is, and an empty one means it has not been built yet.
    /// </summary>
    private List<MagicWeaponSheet> mAttackPetSheetList = new List<MagicWeaponSheet>(); // 暴击
    private List<MagicWeaponSheet> mDefencePetSheetList = new List<MagicWeaponSheet>(); // 守护
    private List<MagicWeaponSheet> mElementPetSheetList = new List<MagicWeaponSheet>(); // 元素
    private List<MagicWeaponSheet> mAssistPetSheetList = new List<MagicWeaponSheet>(); // 辅助
    /// <summary>
    /// Holds the attribute strings from COEFFICIENT elements, stored unparsed.
    /// </summary>
    private PetAttributeCoefficient mPetAttributeCoefficient = new PetAttributeCoefficient();

    public PetSheetManager()
    {
    }

    /// <summary>
    /// Empties the name records and all four caches, so the getters rebuild from whatever is loaded
    /// next.
    /// </summary>
    public void Clear()
    {
        mPetSheetNameList.Clear();
        mMagicWeaponSheet = null;
        mShowPetSheet = null;
        // After this, mPetAttributeCoefficient is a fresh instance with default fields, so
        // LoadPetSheetNameConfig and getPetAttributeCoefficient never see null after a Clear.
        mPetAttributeCoefficient = new PetAttributeCoefficient();
        mAttackPetSheetList.Clear();
        mDefencePetSheetList.Clear();
        mElementPetSheetList.Clear();
        mAssistPetSheetList.Clear();
    }

    /// <summary>
    /// 获取伙伴基础属性
    /// </summary>
    /// <param name="xmlText"></param>
    public void LoadPetSheetNameConfig(string xmlText)
    {
        // Only the name list is reset. Category caches and coefficient values survive a reload
        // until Clear runs, and a new COEFFICIENT element overwrites only the attributes it
        // carries.
        mPetSheetNameList.Clear();

        // A null xmlText makes the StringReader constructor throw ArgumentNullException.
        StringReader stringReader = new StringReader(xmlText);
        XmlReader reader = XmlReader.Create(stringReader);

        while (reader.Read())
        {
            if (reader.MoveToContent() == XmlNodeType.Element && reader.Name == "PETSHEET")
            {
                // A PETSHEET element without attributes adds nothing; otherwise each present
                // attribute is copied as a string, and absent ones stay at their default.
                if (reader.HasAttributes)
                {
                    PetSheetNameAttribute info = new PetSheetNameAttribute();

                    if (reader.GetAttribute("Name") != null)
                    {
                        info.mPetSheetName = reader.GetAttribute("Name");
                    }
                    if (reader.GetAttribute("ConstitutionBase") != null)
                    {
                        info.mConstitutionBase = reader.GetAttribute("ConstitutionBase");
                    }
                    if (reader.GetAttribute("DexterityBase") != null)
                    {
                        info.mDexterityBase = reader.GetAttribute("DexterityBase");
                    }
                    if (reader.GetAttribute("InterlligenceBase") != null)
                    {
                        info.mInterlligenceBase = reader.GetAttribute("InterlligenceBase");
                    }
                    if (reader.GetAttribute("EnergyBase") != null)
                    {
                        info.mEnergyBase = reader.GetAttribute("EnergyBase");
                    }
                    if (reader.GetAttribute("StrengthBase") != null)
                    {
                        info.mStrengthBase = reader.GetAttribute("StrengthBase");
                    }

                    if (null != info)
                    {
                        mPetSheetNameList.Add(info);
                    }
                }
            }
            else if (reader.MoveToContent() == XmlNodeType.Element && reader.Name == "COEFFICIENT")
            {
                if (reader.HasAttributes)
                {
                    if (reader.GetAttribute("Constitution") != null)
                    {
                        mPetAttributeCoefficient.mConstitution = reader.GetAttribute("Constitution");
                    }
                    if (reader.GetAttribute("Dexterity") != null)
                    {
                        mPetAttributeCoefficient.mDexterity = reader.GetAttribute("Dexterity");
                    }
                    if (reader.GetAttribute("Interlligence") != null)
                    {
                        mPetAttributeCoefficient.mInterlligence = reader.GetAttribute("Interlligence");
                    }
                    if (reader.GetAttribute("Energy") != null)
                    {
                        mPetAttributeCoefficient.mEnergy = reader.GetAttribute("Energy");
                    }
                    if (reader.GetAttribute("Strength") != null)
                    {
                        mPetAttributeCoefficient.mStrength = reader.GetAttribute("Strength");
                    }
                }
            }
        }
        reader.Close();
    }

    // 获取进攻属性伙伴列表
    public List<MagicWeaponSheet> GetAttackPetSheet()
    {
        // A cache hit returns the same list instance, so a caller that changes it also changes the
        // cache. For example, 10 names of which 3 resolve to Attack sheets give a 3-item list, and
        // later calls return it without asking SheetManager again; if none match, the scan reruns
        // on every call.
        if (null != mAttackPetSheetList && mAttackPetSheetList.Count > 0)
        {
            return mAttackPetSheetList;
        }

        mAttackPetSheetList.Clear();
        for (int i = 0; i < mPetSheetNameList.Count; i++)
        {
            mMagicWeaponSheet = Singleton<global::SheetManager>.GetInstance().GetMagicWeaponSheet(mPetSheetNameList[i].mPetSheetName);
            // Attack compares the types as ints, while the other getters compare the enum values
            // directly; for the same enum, both give the same result.
            if (null != mMagicWeaponSheet && (int)mMagicWeaponSheet.GetPetType() == (int)(TMagicWeaponType.Attack))
            {
                mAttackPetSheetList.Add(mMagicWeaponSheet);
            }
        }

        return mAttackPetSheetList;
    }

    // 获取防守属性伙伴列表
    public List<MagicWeaponSheet> GetDefencePetSheet()
    {
        if (null != mDefencePetSheetList && mDefencePetSheetList.Count > 0)
        {
            return mDefencePetSheetList;
        }

        mDefencePetSheetList.Clear();
        for (int i = 0; i < mPetSheetNameList.Count; i++)
        {
            mMagicWeaponSheet = Singleton<global::SheetManager>.GetInstance().GetMagicWeaponSheet(mPetSheetNameList[i].mPetSheetName);
            // Names that SheetManager cannot resolve are skipped, as in the other category
            // getters.
            if (null != mMagicWeaponSheet && mMagicWeaponSheet.GetPetType() == TMagicWeaponType.Defence)
            {
                mDefencePetSheetList.Add(mMagicWeaponSheet);
            }
        }

        return mDefencePetSheetList;
    }

    // 获取元素属性伙伴列表
    public List<MagicWeaponSheet> GetElementPetSheet()
    {
        if (null != mElementPetSheetList && mElementPetSheetList.Count > 0)
        {
            return mElementPetSheetList;
        }

        mElementPetSheetList.Clear();
        for (int i = 0; i < mPetSheetNameList.Count; i++)
        {
            mMagicWeaponSheet = Singleton<global::SheetManager>.GetInstance().GetMagicWeaponSheet(mPetSheetNameList[i].mPetSheetName);
            if (null != mMagicWeaponSheet && mMagicWeaponSheet.GetPetType() == TMagicWeaponType.Element)
            {
                mElementPetSheetList.Add(mMagicWeaponSheet);
            }
        }

        return mElementPetSheetList;
    }

    // 获取辅助属性伙伴列表
    public List<MagicWeaponSheet> GetAssistPetSheet()
    {
        if (null != mAssistPetSheetList && mAssistPetSheetList.Count > 0)
        {
            return mAssistPetSheetList;
        }

        mAssistPetSheetList.Clear();
        for (int i = 0; i < mPetSheetNameList.Count; i++)
        {
            mMagicWeaponSheet = Singleton<global::SheetManager>.GetInstance().GetMagicWeaponSheet(mPetSheetNameList[i].mPetSheetName);
            if (null != mMagicWeaponSheet && mMagicWeaponSheet.GetPetType() == TMagicWeaponType.Assist)
            {
                mAssistPetSheetList.Add(mMagicWeaponSheet);
            }
        }

        return mAssistPetSheetList;
    }

    // 获取伙伴数量
    public int getPetNumber()
    {
        // Counts the parsed PETSHEET records, not the sheets that SheetManager could resolve.
        return mPetSheetNameList.Count;
    }

    // 设置当前显示伙伴
    public void setShowPetSheet(MagicWeaponSheet sheet)
    {
        mShowPetSheet = sheet;
    }

    // 当前显示伙伴
    public MagicWeaponSheet getShowPetSheet()
    {
        return mShowPetSheet;
    }

    // 获取伙伴属性
    public PetSheetNameAttribute getPetAttribute(string sheetName)
    {
        if (null == mPetSheetNameList)
        {
            UnityEngine.Debug.LogWarning("mPetSheetNameList is null");
            return null;
        }

        // Scans linearly with exact string comparison; the first record with that name is
        // returned, or null when none matches.
        for (int i = 0; i < mPetSheetNameList.Count; i++)
        {
            if (sheetName == mPetSheetNameList[i].mPetSheetName)
            {
                return mPetSheetNameList[i];
            }
        }

        return null;
    }

    // 获取伙伴基础属性公式系数
    public PetAttributeCoefficient getPetAttributeCoefficient()
    {
        // Returns the shared instance; after Clear swaps it, references taken earlier no longer
        // see later loads.
        return mPetAttributeCoefficient;
    }
}
}
