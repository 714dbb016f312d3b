/*
 * Serves VIP-level perks to the UI from two sheets: an experience table whose length sets the top
 * VIP level, and a limit table with one row per VIP level. Init resets the weekly card state,
 * reads the sheets, then observes the server's friend-limit leaf so that changes are queued as
 * client events. Card state arrives from the server as a bit stream and may open the award window.
 * Most lookups guard against a missing table or an out-of-range level and return 0, false or null.
 * The Next... methods scan upward for the first level where a perk changes and report that level
 * through a ref argument.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using Common;
using FenteDex;
using ZenraLix;
using T3Sheets;

/// <summary>
/// Name and count of one reward, both kept as text. Filled from the card reward XML or from a
/// "name:number" login gift string.
/// </summary>
public class VipRewardInfo
{
    public string name;
    public string number;
}

namespace FenteDex
{
public class VipManager : Singleton<VipManager>
{
    /// <summary>
    /// Reads the card fields in a fixed order: active flag, expiration, gift flag, then a
    /// show-award flag. This order must match the order the sender wrote them. When the last flag
    /// is set, the award window opens with the card-completion prompt type as its only parameter. A
    /// card-change event is queued either way.
    /// </summary>
    public void OnVipCardChanged(ref ZenraLix.BitMemStream bms)
    {
        bms.Serial(ref mVipCardActived);
        bms.Serial(ref mVipCardExpiration);
        bms.Serial(ref mHasVipCardGift);
        bool isShowAwardFlag = false;
        bms.Serial(ref isShowAwardFlag);
        if (isShowAwardFlag)
        {
            // excute show award ui logic
            List<string> paramList = new List<string>();
            paramList.Add(((int)AwardPromptType.APT_VIP_CARD_COMPLETION).ToString());
            GameUIManager.instance.ShowWindow(WindowID.WID_AWARD, true, paramList);
        }
        // send vip card event!
        ClientEventManager.GetInstance().AddEvent(GameEventID.GEVipCardChange);
    }

	public void Init()
	{
		Reset();
		InitSheet();
		Load();
	}

    public void Reset()
    {
        mVipCardActived = false;
        mVipCardExpiration = 0;
        mHasVipCardGift = false;
    }

    /// <summary>
    /// Unlike Reset, this also drops the sheet arrays, the cached leaf handle and the card rewards,
    /// so the guarded table lookups return their fallback values until InitSheet runs again.
    /// </summary>
    public void Clear()
	{
        mVipExp = null;
        mVipDescription = null;
        mFriendUpperLimitLeaf = 0;
        mVipCardActived = false;
		mVipCardExpiration = 0;
        mHasVipCardGift = false;
        if(mVipCardRewardInfo != null)
        {
            mVipCardRewardInfo.Clear();
        }
    }
	
	void Load()
	{
        int vipBranch = ZenraLix.DBRoot.GetInstance().GetServerDBBranch("VIP");
        // Without a VIP branch nothing is observed and the leaf handle stays 0.
        if(!ZenraLix.DBRoot.CheckBranchNode(vipBranch))
        {
            return;
        }
        mFriendUpperLimitLeaf = DBRoot.GetInstance().FindLeaf(vipBranch, "FRIEND_UPPER_LIMIT");
        DBRoot.GetInstance().AddLeafObserver(mFriendUpperLimitLeaf, mFriendUpperLimitObserver);

        if (null != mFriendUpperLimitObserver)
        {
            // The handler receives the leaf's new and old values on each change.
            mFriendUpperLimitObserver.OnUpdateChanges = OnUpdateFriendUpperLimit;
        }
    }
	
	public void InitSheet()
	{
        XpTableSheet xpSheet = SheetManager.GetInstance().GetSheetByName("viplevel.xp_table") as XpTableSheet;
        if (xpSheet != null)
        {
            // Holds experience per VIP level; its last index is the top level (see
            // GetVipMaxLevel).
            mVipExp = xpSheet.Exp;
        }

        VipLimitTableSheet vipTableSheet = SheetManager.GetInstance().GetSheetByName("vip_limit.vip_limit_table") as VipLimitTableSheet;
        if (vipTableSheet != null && vipTableSheet.Table != null)
        {
            mTable = vipTableSheet.Table;
            // Row 0 is skipped for descriptions, and description i comes from row i+1. For
            // example, a table of 11 rows gives 10 descriptions, for levels 1 to 10. A null row
            // leaves a null description.
            int count = vipTableSheet.Table.Length - 1;
            mVipDescription = new string[count];
            for (int i = 0; i < count; ++i)
            {
                if (null == vipTableSheet.Table[i + 1])
                {
                    continue;
                }
                mVipDescription[i] = vipTableSheet.Table[i + 1].Description;
            }
        }
    }

    /// <summary>
    /// Looks up the current user's bonus for one experience type. The row is the user's VIP level
    /// and the slot is (int)type - 1, so type values start at 1; for example, VIP 3 with type 2
    /// reads mTable[3].ExpAddArray[1]. A missing table, user, array or slot, or a level past the
    /// table, yields 0.
    /// </summary>
    public uint getBonusBaseOnVipLevel(EVipAddExpType type)
    {
        uint bonus = 0;
        if(null == mTable)
        {
            return bonus;
        }
        UserEntity userEntity = EntityManager.GetInstance().GetUserEntity();
        if (userEntity == null)
        {
            return bonus;
        }

        uint vipLevel = userEntity.GetVipLevelValue();

        if (vipLevel >= mTable.Length)
        {
            return bonus;
        }

        DfnExpAdd[] dfnExpAddArray = mTable[vipLevel].ExpAddArray;

        if (dfnExpAddArray == null)
        {
            return bonus;
        }

        if ((int)type - 1 >= dfnExpAddArray.Length)
        {
            return bonus;
        }

        if (dfnExpAddArray[(int)type - 1] != null)
        {
            bonus = dfnExpAddArray[(int)type - 1].ExpBonus;
        }

        return bonus;
    }

    /// <summary>
    /// Finds the next VIP level whose bonus for this type differs from the user's current bonus.
    /// Rows are scanned from the user's own level up to the top level. The first differing ExpBonus
    /// sets level and the returned bonus, and sets isMax to false. If rows were compared and none
    /// differed, isMax ends true and the current bonus is returned with level untouched. Example:
    /// bonuses 0, 0, 5 at levels 0 to 2 with the user at 0 give level 2 and bonus 5.
    /// </summary>
    public uint getNexBonusOnVipLevel(EVipAddExpType type, ref uint level, ref bool isMax)
    {
        uint currentBonus = getBonusBaseOnVipLevel(type);
        uint bonus = currentBonus;
        UserEntity userEntity = EntityManager.GetInstance().GetUserEntity();
        if (userEntity == null)
        {
            return bonus;
        }

        uint vipLevel = userEntity.GetVipLevelValue();

        if (vipLevel >= mTable.Length)
        {
            return bonus;
        }
        //reach max vip level
        if (vipLevel == GetVipMaxLevel())
        {
            // At the top level nothing lies further, so level reports the user's own level.
            isMax = true;
            level = vipLevel;
            return bonus;
        }
        //loop to the next
        for (int cur = (int)vipLevel; cur <= GetVipMaxLevel() && cur < mTable.Length; ++cur)
        {
            if (null == mTable[cur])
            {
                continue;
            }
            DfnExpAdd[] dfnExpAddArray = mTable[cur].ExpAddArray;

            if (dfnExpAddArray == null)
            {
                continue;
            }

            if ((int)type - 1 >= dfnExpAddArray.Length)
            {
                continue;
            }
            if (dfnExpAddArray[(int)type - 1] == null)
            {
                continue;
            }
            if (dfnExpAddArray[(int)type - 1].ExpBonus != currentBonus)
            {
                level = (uint)cur;
                bonus = dfnExpAddArray[(int)type - 1].ExpBonus;
                isMax = false;
                break;
            }
            isMax = true;
        }
        return bonus;
    }

    public void LoadVipCardRewardConfig(string xmlText)
    {
        // Replaces the list with one entry per Reward element that has attributes. Name and Number
        // are copied when present and otherwise stay null. Other elements are ignored.
        mVipCardRewardInfo.Clear();

        System.Xml.XmlReader reader = System.Xml.XmlReader.Create(new System.IO.StringReader(xmlText));
        while (reader.Read())
        {
            if (reader.MoveToContent() == System.Xml.XmlNodeType.Element && reader.Name == "Reward" && reader.HasAttributes)
            {
                VipRewardInfo info = new VipRewardInfo();
                if (reader.GetAttribute("Name") != null)
                {
                    info.name = reader.GetAttribute("Name");
                }
                if (reader.GetAttribute("Number") != null)
                {
                    info.number = reader.GetAttribute("Number");
                }

                mVipCardRewardInfo.Add(info);
            }
        }
        reader.Close();
    }

    public int GetVipMaxLevel()
    {
        if (mVipExp != null)
        {
            // For example, 16 experience entries give a top level of 15. Without the table the top
            // level is 0.
            return mVipExp.Length - 1;
        }
        return 0;
    }

    public string[] GetDescriptionArray()
    {
        return mVipDescription;
    }

    public int GetVipExpByLvl(int lvl)
    {
        // Needs mVipExp loaded, since the bounds check reads its length. Level 0 is accepted here
        // and returns mVipExp[0].
        if (lvl < 0 || lvl >= mVipExp.Length)
        {
            return 0;
        }

        return mVipExp[lvl];
    }

    public int GetVipRealExpByLvl(int lvl)
    {
        // Level 0 returns 0 here, unlike GetVipExpByLvl.
        if (lvl <= 0 || lvl >= mVipExp.Length)
        {
            return 0;
        }
        return mVipExp[lvl];
    }

    public uint GetKunLunUseTimesByLvl(int lvl)
    {
        // This guard recurs in the per-level getters: no table, a level outside 0..Length-1, or a
        // null row gives the fallback value.
        if (null == mTable || lvl < 0 || lvl >= mTable.Length || null == mTable[lvl])
        {
            return 0;
        }

        return mTable[lvl].KunLunUseTimes;
    }

    public uint GetExtraCradTimes(int lvl)
    {
        if (null == mTable || lvl < 0 || lvl >= mTable.Length || null == mTable[lvl])
        {
            return 0;
        }

        return mTable[lvl].ExtraCradTimes;
    }

	public uint GetGainHonorTimes(int lvl)
	{
		if (null == mTable || lvl < 0 || lvl >= mTable.Length || null == mTable[lvl])
		{
			return 0;
		}
		
		return mTable[lvl].GainHonorTimes;
	}

    public VipRewardInfo GetVIPLoginGift(int lvl)
    {
        if (null == mTable || lvl < 0 || lvl >= mTable.Length || null == mTable[lvl])
        {
            return null;
        }

        // The gift is text of the form "name:number", so "gold:100" gives name "gold" and number
        // "100". Anything that does not split into exactly two parts gives null.
        string[] text = mTable[lvl].VIPLoginGift.Split(':');
        if (text.Length != 2)
        {
            return null;
        }

        return new VipRewardInfo { name = text[0], number = text[1] };
    }

    /// <summary>
    /// Scans the rows above lvl for the first whose gift text differs from the gift at lvl. The
    /// level found is written back to lvl only when its gift parses. If no later row differs, the
    /// empty gift fails the two-part check, so null is returned and lvl is unchanged.
    /// </summary>
    public VipRewardInfo GetNextVipLoginGift(ref int lvl)
    {
        if (null == mTable || lvl < 0 || lvl >= mTable.Length || null == mTable[lvl])
        {
            return null;
        }

        string gift = string.Empty;
        int cur = lvl + 1;
        for (; cur < mTable.Length; ++cur)
        {
            if (mTable[lvl].VIPLoginGift != mTable[cur].VIPLoginGift)
            {
                gift = mTable[cur].VIPLoginGift;
                break;
            }
        }

        string[] text = gift.Split(':');
        if (text.Length != 2)
        {
            return null;
        }

        lvl = cur;
        return new VipRewardInfo { name = text[0], number = text[1] };
    }

    public uint GetGetEnergyByLvl(int lvl)
    {
        if (null == mTable || lvl < 0 || lvl >= mTable.Length || null == mTable[lvl])
        {
            return 0;
        }

        return mTable[lvl].GetEnergyValue;
    }

    /// <summary>
    /// Returns the energy at the first level at or above lvl whose value exceeds the value at lvl,
    /// and moves lvl to that level. If no level does, lvl stays put and its own value is returned.
    /// For example, values 5, 5, 8 starting from lvl 0 set lvl to 2 and return 8.
    /// </summary>
    public uint GetNextGetEnergy(ref int lvl)
    {
        if (null == mTable || lvl < 0 || lvl >= mTable.Length || null == mTable[lvl])
        {
            return 0;
        }

        for (int i = lvl; i < mTable.Length; ++i)
        {
            if (mTable[i].GetEnergyValue > mTable[lvl].GetEnergyValue)
            {
                lvl = i;
                break;
            }
        }
        return mTable[lvl].GetEnergyValue;
    }

    /// <summary>
    /// copylvl keeps the starting level, so a higher tier shows up as GetNextGetEnergy having moved
    /// lvl. In that case the localized "MoreEnergyGet" format is filled with the next level's VIP
    /// icon markup and its energy; otherwise "NoMoreEnergyGet" is used.
    /// </summary>
    public string GetEnergyDesc(int lvl)
    {
        string desc = String.Empty;
        int copylvl = lvl;
        uint curLvlEnergy = GetGetEnergyByLvl(copylvl);
        uint nextLvlEnergy = GetNextGetEnergy(ref lvl);

        if (lvl != copylvl)
        {
            string vipText = GetVipText(lvl);
            desc = String.Format(T3StringManager.StringManagerParser.instance().GetStaticStringVal("MoreEnergyGet"), vipText, nextLvlEnergy);
        }
        else
        {
            desc = T3StringManager.StringManagerParser.instance().GetStaticStringVal("NoMoreEnergyGet");
        }
        return desc;
    }

    public uint GetGiveEnergyByLvl(int lvl)
    {
        if (null == mTable || lvl < 0 || lvl >= mTable.Length || null == mTable[lvl])
        {
            return 0;
        }

        return mTable[lvl].GiveEnergyValue;
    }

    /// <summary>
    /// Same scan as GetNextGetEnergy, over the energy that can be given.
    /// </summary>
    public uint GetNextGiveEnergy(ref int lvl)
    {
        if (null == mTable || lvl < 0 || lvl >= mTable.Length || null == mTable[lvl])
        {
            return 0;
        }

        for (int i = lvl; i < mTable.Length; ++i)
        {
            if (mTable[i].GiveEnergyValue > mTable[lvl].GiveEnergyValue)
            {
                lvl = i;
                break;
            }
        }
        return mTable[lvl].GiveEnergyValue;
    }

    /// <summary>
    /// Same structure as GetEnergyDesc, using the give-energy values and strings.
    /// </summary>
    public string GiveEnergyDesc(int lvl)
    {
        string desc = String.Empty;
        int copylvl = lvl;
        uint curLvlEnergy = GetGiveEnergyByLvl(copylvl);
        uint nextLvlEnergy = GetNextGiveEnergy(ref lvl);

        if (lvl != copylvl)
        {
            string vipText = GetVipText(lvl);
            desc = String.Format(T3StringManager.StringManagerParser.instance().GetStaticStringVal("MoreEnergyGive"), vipText, nextLvlEnergy);
        }
        else
        {
            desc = T3StringManager.StringManagerParser.instance().GetStaticStringVal("NoMoreEnergyGive");
        }
        return desc;
    }

    public bool GetCanAskForteammates(int lvl)
    {
        if (null == mTable || lvl < 0 || lvl >= mTable.Length || null == mTable[lvl])
        {
            return false;
        }

        return mTable[lvl].AskForTeammates;
    }

    public bool GetCanBuyPVETimes(int lvl)
    {
        if (null == mTable || lvl < 0 || lvl >= mTable.Length || null == mTable[lvl])
        {
            return false;
        }

        return mTable[lvl].BuyPVETimes;
    }

    public bool GetCanBuyChallengeTimes(int lvl)
    {
        if (null == mTable || lvl < 0 || lvl >= mTable.Length || null == mTable[lvl])
        {
            return false;
        }

        return mTable[lvl].BuyChallengeTimes;
    }

    public uint GetTeamPvEBuyTimes(int lvl)
    {
        if (null == mTable || lvl < 0 || lvl >= mTable.Length || null == mTable[lvl])
        {
            return 0;
        }

        return mTable[lvl].TeamPvETimes;
    }

    /// <summary>
    /// Unlike GetNextGetEnergy, the scan starts one row above lvl. When no later row offers more it
    /// returns 0 and leaves lvl unchanged, so callers compare lvl to tell the cases apart. For
    /// example, times 1, 1, 3 starting from lvl 0 give lvl 2 and a result of 3.
    /// </summary>
    public uint GetNextTeamPvEBuyTimes(ref int lvl)
    {
        if (null == mTable || lvl < 0 || lvl >= mTable.Length || null == mTable[lvl])
        {
            return 0;
        }
        int cur = lvl;                  // for reset

        for (int i = cur + 1; i < mTable.Length; ++i)
        {
            if (mTable[i].TeamPvETimes > mTable[cur].TeamPvETimes)
            {
                lvl = i;
                return mTable[i].TeamPvETimes;
            }
        }
        return 0;
    }

    public uint GetTowerBuyTimes(int lvl)
    {
        if (null == mTable || lvl < 0 || lvl >= mTable.Length || null == mTable[lvl])
        {
            return 0;
        }

        return mTable[lvl].TowerBuyTimes;
    }

    /// <summary>
    /// Same scan as GetNextTeamPvEBuyTimes, over tower buy times.
    /// </summary>
    public uint GetNextTowerBuyTimes(ref int lvl)
    {
        if (null == mTable || lvl < 0 || lvl >= mTable.Length || null == mTable[lvl])
        {
            return 0;
        }
        int cur = lvl;                  // for reset

        for (int i = cur + 1; i < mTable.Length; ++i)
        {
            if (mTable[i].TowerBuyTimes > mTable[cur].TowerBuyTimes)
            {
                lvl = i;
                return mTable[i].TowerBuyTimes;
            }
        }
        return 0;
    }

    public uint GetGoldenBagTotalTimes(int lvl)
    {
        if (null == mTable || lvl < 0 || lvl >= mTable.Length || null == mTable[lvl])
        {
            return 0;
        }

        return mTable[lvl].GoldenBagTotalTimes;
    }

    /// <summary>
    /// Same scan as GetNextTeamPvEBuyTimes, over golden bag total times.
    /// </summary>
    public uint GetNextGoldenBagTotalTimes(ref int lvl)
    {
        if (null == mTable || lvl < 0 || lvl >= mTable.Length || null == mTable[lvl])
        {
            return 0;
        }
        int cur = lvl;                  // for reset

        for (int i = cur + 1; i < mTable.Length; ++i)
        {
            if (mTable[i].GoldenBagTotalTimes > mTable[cur].GoldenBagTotalTimes)
            {
                lvl = i;
                return mTable[i].GoldenBagTotalTimes;
            }
        }
        return 0;
    }

    public uint GetGoldenBagFreeTimes(int lvl)
    {
        if (null == mTable || lvl < 0 || lvl >= mTable.Length || null == mTable[lvl])
        {
            return 0;
        }

        return mTable[lvl].GoldenBagFreeTimes;
    }

    /// <summary>
    /// Same scan as GetNextTeamPvEBuyTimes, over golden bag free times.
    /// </summary>
    public uint GetNextGoldenBagFreeTimes(ref int lvl)
    {
        if (null == mTable || lvl < 0 || lvl >= mTable.Length || null == mTable[lvl])
        {
            return 0;
        }
        int cur = lvl;                  // for reset

        for (int i = cur + 1; i < mTable.Length; ++i)
        {
            if (mTable[i].GoldenBagFreeTimes > mTable[cur].GoldenBagFreeTimes)
            {
                lvl = i;
                return mTable[i].GoldenBagFreeTimes;
            }
        }
        return 0;
    }

    // about vip weeks card
    public bool GetVipCardActived()
    {
        return mVipCardActived;
    }

    public uint GetVipCardExpiration()
    {
        return mVipCardExpiration;
    }

    public bool GetHasVipCardGift()
    {
        return mHasVipCardGift;
    }

    public uint GetAwardCount()
    {
        // 1 when both the active flag and the gift flag are set, otherwise 0. This is the same
        // test as IsGetCardGift.
        return (mVipCardActived && mHasVipCardGift) ? 1u : 0u;
    }

    public bool IsGetCardGift()
    {
        return (mVipCardActived && mHasVipCardGift);
    }

    public List<VipRewardInfo> GetVipCardReward()
    {
        return mVipCardRewardInfo;
    }

    public ulong GetFriendUpperLimitValue()
    {
        // The leaf holds a signed 64-bit value, which is cast to ulong here.
        return (ulong)DBRoot.GetInstance().GetValue64(mFriendUpperLimitLeaf);
    }

    /// <summary>
    /// Returns the lowest level whose extra card times exceed curTimes. The result is 0 both when
    /// level 0 already exceeds it and when no level does.
    /// </summary>
    public int GetNextExtraCardVip(uint curTimes)
    {
        for (int i = 0; i < mTable.Length; ++i)
        {
            if (mTable[i].ExtraCradTimes > curTimes)
                return i;
        }

        return 0;
    }

    public string GetMyVipText()
    {
        string ret = string.Empty;

        UserEntity userEntity = EntityManager.GetInstance().GetUserEntity();
        if (userEntity == null)
        {
            return ret;
        }

        int vipLv = (int)userEntity.GetVipLevelValue();
        // Wraps the user's level in inline icon markup; level 4 gives
        // "<I=1,60,60>#icon_ui_2:VIP4</I>".
        ret = string.Format("<I=1,60,60>#icon_ui_2:VIP{0}</I>",vipLv);

        return ret;
    }

    public string GetVipText(int level)
    {
        string ret = string.Empty;
        // Same markup as GetMyVipText, but for any given level.
        ret = string.Format("<I=1,60,60>#icon_ui_2:VIP{0}</I>",level);

        return ret;
    }

    public string GetBuyTimsText()
    {
        string ret = string.Empty;
        UserEntity userEntity = EntityManager.GetInstance().GetUserEntity();
        if (userEntity == null)
        {
            return ret;
        }
        int vipLevel = (int)userEntity.GetVipLevelValue();
        uint maxTims = GetTeamPvEBuyTimes(vipLevel);
        string vipIcon = GetVipText(vipLevel);
        // return the text base on vip level.
        ret = string.Format(T3StringManager.StringManagerParser.instance().GetStaticStringVal("VipBuyTims"),vipIcon,maxTims);
        return ret;
    }

    public string GetNextBuyTimsText()
    {
        string ret = string.Empty;

        UserEntity userEntity = EntityManager.GetInstance().GetUserEntity();
        if (userEntity == null)
        {
            return ret;
        }
        int vipLevel = (int)userEntity.GetVipLevelValue();
        int copyvipLevel = vipLevel;
        // vipLevel moves only when a higher row offers more, so an unchanged level selects
        // "NoVipBuyTims". vipIcon is built after this call, so it already shows the next level.
        uint maxTims = GetNextTeamPvEBuyTimes(ref vipLevel);
        string vipIcon = GetVipText(vipLevel);
        if (vipLevel == copyvipLevel)
        {
            ret = T3StringManager.StringManagerParser.instance().GetStaticStringVal("NoVipBuyTims");
        }
        else
        {
            string nextVipIcon = GetVipText(vipLevel);
            ret = string.Format(T3StringManager.StringManagerParser.instance().GetStaticStringVal("VipBuyTims"), vipIcon, maxTims); 
        }

        return ret;
    }

    public string GetTowerBuyTimsText()
    {
        string ret = string.Empty;
        UserEntity userEntity = EntityManager.GetInstance().GetUserEntity();
        if (userEntity == null)
        {
            return ret;
        }
        int vipLevel = (int)userEntity.GetVipLevelValue();
        uint maxTims = GetTowerBuyTimes(vipLevel);
        string vipIcon = GetVipText(vipLevel);
        // return the text base on vip level.
        ret = string.Format(T3StringManager.StringManagerParser.instance().GetStaticStringVal("VipBuyTims"), vipIcon, maxTims);
        return ret;
    }

    public string GetNextTowerBuyTimsText()
    {
        string ret = string.Empty;

        UserEntity userEntity = EntityManager.GetInstance().GetUserEntity();
        if (userEntity == null)
        {
            return ret;
        }
        int vipLevel = (int)userEntity.GetVipLevelValue();
        int copyvipLevel = vipLevel;
        // Same flow as GetNextBuyTimsText, using tower buy times.
        uint maxTims = GetNextTowerBuyTimes(ref vipLevel);
        string vipIcon = GetVipText(vipLevel);
        if (vipLevel == copyvipLevel)
        {
            ret = T3StringManager.StringManagerParser.instance().GetStaticStringVal("NoVipBuyTims");
        }
        else
        {
            string nextVipIcon = GetVipText(vipLevel);
            ret = string.Format(T3StringManager.StringManagerParser.instance().GetStaticStringVal("VipBuyTims"), vipIcon, maxTims);
        }

        return ret;
    }

    public string GetNextGoldenBagTimsText()
    {
        string ret = string.Empty;

        UserEntity userEntity = EntityManager.GetInstance().GetUserEntity();
        if (userEntity == null)
        {
            return ret;
        }
        int vipLevel = (int)userEntity.GetVipLevelValue();
        int copyvipLevel = vipLevel;
        int totalLevel = vipLevel;
        GetNextGoldenBagTotalTimes(ref totalLevel);
        // Both scans start from the current level; vipIcon shows the nearest level where either
        // count rises, and both counts are read at that level.
        int freeLevel = vipLevel;
        GetNextGoldenBagFreeTimes(ref freeLevel);
        // If only one scan moved, that level is used; if both moved, the lower one is used. For
        // example, starting from level 2 with the total rising at 5 and the free count at 4 picks
        // 4. If neither moved, the level stays 2 and "AlreMaxVipLevel" is shown.
        vipLevel = (totalLevel == copyvipLevel) ? freeLevel : ((freeLevel == copyvipLevel) ? totalLevel : Math.Min(totalLevel, freeLevel));
        uint totalTims = GetGoldenBagTotalTimes(vipLevel);
        uint freeTims = GetGoldenBagFreeTimes(vipLevel);
        string vipIcon = GetVipText(vipLevel);
        if (vipLevel == copyvipLevel)
        {
            ret = T3StringManager.StringManagerParser.instance().GetStaticStringVal("AlreMaxVipLevel");
        }
        else
        {
            string nextVipIcon = GetVipText(vipLevel);
            ret = string.Format(T3StringManager.StringManagerParser.instance().GetStaticStringVal("VipGoldenBagTims"), vipIcon, totalTims, freeTims);
        }

        return ret;
    }

    /// <summary>
    /// Indexed by VIP level.
    /// </summary>
    private int[] mVipExp = null;
    private string[] mVipDescription = null;
    /// <summary>
    /// Limit rows indexed by VIP level; a row may be null.
    /// </summary>
    private DfnVipLimit[] mTable;
    // cached interested leaf
    private int mFriendUpperLimitLeaf = 0;
    // observers 
    private ObserverWithValue mFriendUpperLimitObserver = new ObserverWithValue();
    // vip card active flag.
    public bool mVipCardActived = false;
    /// <summary>
    /// Filled in stream order by OnVipCardChanged and zeroed by Reset and Clear.
    /// </summary>
    public uint mVipCardExpiration = 0;
    public bool mHasVipCardGift = false;
    // card rewards info.
    private List<VipRewardInfo> mVipCardRewardInfo = new List<VipRewardInfo>();

    /// <summary>
    /// Queues a friend-limit event carrying only the new value.
    /// </summary>
    private void OnUpdateFriendUpperLimit(long newValue, long oldValue)
    {
        ClientEvent evt = ClientEventManager.GetInstance().AddEvent(GameEventID.GEFriendUpperLimitChange);
        if (null != evt)
        {
            evt.SetID(GameEventID.GEFriendUpperLimitChange);
            evt.AddParameter(newValue);
        }
    }

    public void SendStateEvent(bool bOk)
    {
        // Queues a login-mission state event whose only parameter is the success flag. The event
        // is dropped if AddEvent returns null.
        ClientEvent evt = ClientEventManager.GetInstance().AddEvent(GameEventID.GELoginMissionStateChange);
        if (null != evt)
        {
            evt.AddParameter(bOk);
        }
    }

    //login gift handle
    public void GainVipLoginGift()
    {
        // The request goes straight to the message layer; no reply is handled in this class.
        T3MsgHandle.MsgVip.GainVipLoginGift();
    }

    public void VipLoginGiftStateRequest()
    {
        T3MsgHandle.MsgVip.VipLoginGiftStateRequest();
    }
	
	/// <summary>
	/// Returns 0 when there is no user entity, even for a valid level. Otherwise it reads
	/// FormationCoef from the row for the level passed in, not the user's own level.
	/// </summary>
	public uint GetFormationCoef(uint vipLevel)
	{
		UserEntity userEntity = EntityManager.GetInstance().GetUserEntity();
        if (userEntity == null)
        {
            return 0;
        }
		
		if (mTable == null || vipLevel < 0 || vipLevel >= mTable.Length || mTable[vipLevel] == null)
        {
            return 0;
        }
		
		return mTable[vipLevel].FormationCoef;
	}
}
}
