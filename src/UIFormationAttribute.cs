/*
 * Fills a list item that breaks down five pet attributes for the current formation. For each
 * attribute it lists every formation member's value and position factor. It then shows the
 * position-weighted total and that total scaled by the player's VIP factor, plus a line comparing
 * the current and next VIP factors. Init binds three labels in each of the children p1 to p5 and
 * one in p6 and empties them all, FlushItem writes them, and DataClear empties them again.
 * Per-member lines are appended rather than assigned, so the labels must be emptied before each
 * FlushItem or old lines remain.
 */
using UnityEngine;
using FenteDex;

internal class UIFormationAttribute : EXUIListItemTest
{
    /// <summary>
    /// The p2 group (quickLabel, qVipLevel, qPetAttribute) is written for CDex.
    /// </summary>
    private UILabel quickLabel;//敏捷品牌  
    private ExUIRichLabel qVipLevel;//moren info
    private ExUIRichLabel qPetAttribute;//宠物info

    /// <summary>
    /// The p1 group is written for CStr.
    /// </summary>
    private UILabel powerLabel;//力量品牌
    private ExUIRichLabel pVipLevel;
    private ExUIRichLabel pPetAttribute;

    /// <summary>
    /// The p3 group is written for CCons.
    /// </summary>
    private UILabel strengthLabel;//body
    private ExUIRichLabel sVipLevel;
    private ExUIRichLabel sPetAttribute;

    /// <summary>
    /// The p4 group is written for CIntl.
    /// </summary>
    private UILabel intelligenceLabel;//知识
    private ExUIRichLabel iVipLevel;
    private ExUIRichLabel iPetAttribute;

    /// <summary>
    /// The p5 group is written for CEne.
    /// </summary>
    private UILabel energyLabel;
    private ExUIRichLabel eVipLevel;
    private ExUIRichLabel ePetAttribute;

    /// <summary>
    /// Single label in p6 that holds the current and next VIP factor line.
    /// </summary>
    private ExUIRichLabel nextVip;
    public UIFormationAttribute()
    {
    }

    public override void Init(GameObject obj)
    {
        if (obj == null)
        {
            return;
        }
        base.Init(obj);

        // Each child pN has the same layout. $l1 gets the attribute title, rl1 gets the pet total
        // and VIP total, and rl2 gets the per-member lines. Every label is emptied as soon as it
        // is bound.
        GameObject childP1 = ObjectCommon.GetChild(obj, "p1");
        powerLabel = ObjectCommon.GetChildUILabel(childP1, "$l1");
        if (powerLabel != null) { powerLabel.text = string.Empty; }
        pVipLevel = ObjectCommon.GetChildRichLabel(childP1, "rl1");
        if (pVipLevel != null) { pVipLevel.text = string.Empty; }
        pPetAttribute = ObjectCommon.GetChildRichLabel(childP1, "rl2");
        if (pPetAttribute != null) { pPetAttribute.text = string.Empty; }

        GameObject childP2 = ObjectCommon.GetChild(obj, "p2");
        quickLabel = ObjectCommon.GetChildUILabel(childP2, "$l1");
        if (quickLabel != null) { quickLabel.text = string.Empty; }
        qVipLevel = ObjectCommon.GetChildRichLabel(childP2, "rl1");
        if (qVipLevel != null) { qVipLevel.text = string.Empty; }
        qPetAttribute = ObjectCommon.GetChildRichLabel(childP2, "rl2");
        if (qPetAttribute != null) { qPetAttribute.text = string.Empty; }

        GameObject childP3 = ObjectCommon.GetChild(obj, "p3");
        strengthLabel = ObjectCommon.GetChildUILabel(childP3, "$l1");
        if (strengthLabel != null) { strengthLabel.text = string.Empty; }
        sVipLevel = ObjectCommon.GetChildRichLabel(childP3, "rl1");
        if (sVipLevel != null) { sVipLevel.text = string.Empty; }
        sPetAttribute = ObjectCommon.GetChildRichLabel(childP3, "rl2");
        if (sPetAttribute != null) { sPetAttribute.text = string.Empty; }

        GameObject childP4 = ObjectCommon.GetChild(obj, "p4");
        intelligenceLabel = ObjectCommon.GetChildUILabel(childP4, "$l1");
        if (intelligenceLabel != null) { intelligenceLabel.text = string.Empty; }
        iVipLevel = ObjectCommon.GetChildRichLabel(childP4, "rl1");
        if (iVipLevel != null) { iVipLevel.text = string.Empty; }
        iPetAttribute = ObjectCommon.GetChildRichLabel(childP4, "rl2");
        if (iPetAttribute != null) { iPetAttribute.text = string.Empty; }

        GameObject childP5 = ObjectCommon.GetChild(obj, "p5");
        energyLabel = ObjectCommon.GetChildUILabel(childP5, "$l1");
        if (energyLabel != null) { energyLabel.text = string.Empty; }
        eVipLevel = ObjectCommon.GetChildRichLabel(childP5, "rl1");
        if (eVipLevel != null) { eVipLevel.text = string.Empty; }
        ePetAttribute = ObjectCommon.GetChildRichLabel(childP5, "rl2");
        if (ePetAttribute != null) { ePetAttribute.text = string.Empty; }

        GameObject childP6 = ObjectCommon.GetChild(obj, "p6");
        nextVip = ObjectCommon.GetChildRichLabel(childP6, "rl1");
        if (nextVip != null) { nextVip.text = string.Empty; }
    }

    public void FlushItem()
    {
        PetFormation curFormation = FenteDex.Singleton<FormationManager>.GetInstance().GetCurFormation();
        UserEntity userEntity = FenteDex.Singleton<EntityManager>.GetInstance().GetUserEntity();

        int curVipLevel = userEntity.GetVipLevelValue();
        System.Text.StringBuilderEx strBuilder = new System.Text.StringBuilderEx();

        // Nothing is written when there is no current formation.
        if (curFormation == null)
        {
            return;
        }
        int vipLevel = userEntity.GetVipLevelValue();
        // The VIP factor is an integer. It is divided by 100 for the text and by 10000 in the
        // total: with 11050 the text shows 110 (integer division), and the total is multiplied by
        // 1.105.
        uint curVipCoef = FenteDex.Singleton<VipManager>.GetInstance().GetFormationCoef((uint)vipLevel);
        // Below the maximum VIP level, the NEXT_VIP format compares this level's factor with the
        // next level's using four arguments. At the maximum, the NoMore format gets only the
        // current level icon and factor.
        if (vipLevel < FenteDex.Singleton<VipManager>.GetInstance().GetVipMaxLevel())
        {
            uint nextVipCoef = FenteDex.Singleton<VipManager>.GetInstance().GetFormationCoef((uint)(vipLevel + 1));
            strBuilder.Length = 0;
            if (nextVip != null)
            {
                // Each level is rendered as an inline icon tag whose name is VIP followed by the
                // level number, such as VIP3.
                nextVip.text = strBuilder.AppendFormat(T3StringManager.StringManagerParser.instance().GetStaticStringVal("NEXT_VIP"), string.Format("<I=1,62,60>#icon_ui_2:VIP{0}</I>", curVipLevel), curVipCoef / 100, string.Format("<I=1,62,60>#icon_ui_2:VIP{0}</I>", curVipLevel + 1), nextVipCoef / 100).ToString();
            }
        }
        else
        {
            if (nextVip != null)
            {
                strBuilder.Length = 0;
                nextVip.text = strBuilder.AppendFormat(T3StringManager.StringManagerParser.instance().GetStaticStringVal("NoMore"), string.Format("<I=1,62,60>#icon_ui_2:VIP{0}</I>", curVipLevel), curVipCoef / 100).ToString();
            }

        }
        // Walks the attribute enum from CCons while its underlying value is below 5. Each pass
        // handles one attribute for every member, and a value with no matching case only logs.
        for (Common.CharacteristicsType attrType = Common.CharacteristicsType.CCons; (int)attrType < 5; attrType++)
        {
            PetMemberInfo petMemberInfo = null;
            float totalPetCoef = 0;
            float totalVipCoef = 0;
            // Positions run from 0 to GetCurMemberTotal() - 1. A position with no member info, or
            // with no MagicWeapon found for its pet id, is skipped and adds nothing.
            int curMemberTotal = curFormation.GetCurMemberTotal();
            for (int position = 0; position < curMemberTotal; position++)
            {
                if (!curFormation.GetMemberInfoByPosition(position, ref petMemberInfo))
                {
                    continue;
                }
                MagicWeapon magicWeapon = FenteDex.Singleton<MagicWeaponManager>.GetInstance().GetMagicWeapnById(petMemberInfo.PetId);
                if (magicWeapon == null)
                {
                    continue;
                }
                float magicAttr = magicWeapon.GetProperyValue(attrType);
                // The position factor is an integer scaled by 10000, so 12000 means 1.2. With
                // attribute 50 and factor 12000, the total grows by 50 * 12000 / 10000 = 60. The
                // displayed factor drops two digits by integer division first: 12345 / 100 = 123,
                // which shows as 1.23.
                int curPositionCoef = curFormation.GetPositionCoef(position);
                float positionCoef = (curPositionCoef / 100) / 100f;
                totalPetCoef += magicAttr * (curPositionCoef) / 10000;

                strBuilder.Length = 0;
                // One ONE_ATTRI_SHOW line per member, with the position name, raw attribute and
                // displayed factor, appended to that attribute's rl2 label.
                strBuilder.AppendFormat(T3StringManager.StringManagerParser.instance().GetStaticStringVal("ONE_ATTRI_SHOW"), GetCurrentFormationName(position), magicAttr, positionCoef);
                switch (attrType)
                {
                    case Common.CharacteristicsType.CCons:
                        sPetAttribute.text += strBuilder.ToString();
                        break;
                    case Common.CharacteristicsType.CDex:
                        qPetAttribute.text += strBuilder.ToString();
                        break;
                    case Common.CharacteristicsType.CEne:
                        ePetAttribute.text += strBuilder.ToString();
                        break;
                    case Common.CharacteristicsType.CStr:
                        pPetAttribute.text += strBuilder.ToString();
                        break;
                    case Common.CharacteristicsType.CIntl:
                        iPetAttribute.text += strBuilder.ToString();
                        break;
                    default:
                        Debug.Log("current attribute error!");
                        break;
                }
            }

            // The VIP total scales the pet total by the VIP factor over 10000: 60 * 11000 / 10000
            // = 66. Both totals are shown with one decimal, so 66 becomes 66.0.
            totalVipCoef = (totalPetCoef * (curVipCoef)) / 10000;
            string totalPetCoefStr = totalPetCoef.ToString("f1");
            string totalVipCoefStr = totalVipCoef.ToString("f1");
            // Sets the title from the string keyed by the enum name and the totals through
            // SHOW_VIP_LEVEL. The strength group takes CCons, quick takes CDex, energy takes CEne,
            // power takes CStr and intelligence takes CIntl.
            switch (attrType)
            {
                case Common.CharacteristicsType.CCons:
                    strBuilder.Length = 0;
                    if (strengthLabel != null)
                    {
                        strengthLabel.text = strBuilder.AppendFormat(T3StringManager.StringManagerParser.instance().GetStaticStringVal("CCons")).ToString();
                    }

                    strBuilder.Length = 0;
                    if (sVipLevel != null) { sVipLevel.text = strBuilder.AppendFormat(T3StringManager.StringManagerParser.instance().GetStaticStringVal("SHOW_VIP_LEVEL"), totalPetCoefStr, totalVipCoefStr).ToString(); }
                    break;
                case Common.CharacteristicsType.CDex:
                    strBuilder.Length = 0;
                    if (quickLabel != null)
                    {
                        quickLabel.text = strBuilder.AppendFormat(T3StringManager.StringManagerParser.instance().GetStaticStringVal("CDex")).ToString();
                    }

                    strBuilder.Length = 0;
                    if (qVipLevel != null) { qVipLevel.text = strBuilder.AppendFormat(T3StringManager.StringManagerParser.instance().GetStaticStringVal("SHOW_VIP_LEVEL"), totalPetCoefStr, totalVipCoefStr).ToString(); }
                    break;
                case Common.CharacteristicsType.CEne:
                    strBuilder.Length = 0;
                    if (energyLabel != null)
                    {
                        energyLabel.text = strBuilder.AppendFormat(T3StringManager.StringManagerParser.instance().GetStaticStringVal("CEne")).ToString();
                    }

                    strBuilder.Length = 0;
                    if (eVipLevel != null) { eVipLevel.text = strBuilder.AppendFormat(T3StringManager.StringManagerParser.instance().GetStaticStringVal("SHOW_VIP_LEVEL"), totalPetCoefStr, totalVipCoefStr).ToString(); }
                    break;
                case Common.CharacteristicsType.CStr:
                    strBuilder.Length = 0;
                    if (powerLabel != null)
                    {
                        powerLabel.text = strBuilder.AppendFormat(T3StringManager.StringManagerParser.instance().GetStaticStringVal("CStr")).ToString();
                    }

                    strBuilder.Length = 0;
                    if (pVipLevel != null) { pVipLevel.text = strBuilder.AppendFormat(T3StringManager.StringManagerParser.instance().GetStaticStringVal("SHOW_VIP_LEVEL"), totalPetCoefStr, totalVipCoefStr).ToString(); }
                    break;
                case Common.CharacteristicsType.CIntl:
                    strBuilder.Length = 0;
                    if (intelligenceLabel != null)
                    {
                        intelligenceLabel.text = strBuilder.AppendFormat(T3StringManager.StringManagerParser.instance().GetStaticStringVal("CIntl")).ToString();
                    }

                    strBuilder.Length = 0;
                    if (iVipLevel != null) { iVipLevel.text = strBuilder.AppendFormat(T3StringManager.StringManagerParser.instance().GetStaticStringVal("SHOW_VIP_LEVEL"), totalPetCoefStr, totalVipCoefStr).ToString(); }
                    break;
                default:
                    Debug.Log("current attribute error!");
                    break;
            }
        }
    }
    /// <summary>
    /// Maps positions 0 to 4 to the localized names positon_index_1 to positon_index_5. Any other
    /// position returns a fixed English text, which then appears in the member line.
    /// </summary>
    public string GetCurrentFormationName(int position)
    {
        switch (position)
        {
            case 0:
                return T3StringManager.StringManagerParser.instance().GetStaticStringVal("positon_index_1");
            case 1:
                return T3StringManager.StringManagerParser.instance().GetStaticStringVal("positon_index_2");
            case 2:
                return T3StringManager.StringManagerParser.instance().GetStaticStringVal("positon_index_3");
            case 3:
                return T3StringManager.StringManagerParser.instance().GetStaticStringVal("positon_index_4");
            case 4:
                return T3StringManager.StringManagerParser.instance().GetStaticStringVal("positon_index_5");
            default:
                return "current formation name error!";
        }
    }
    /// <summary>
    /// Empties all sixteen bound labels, including the rl2 labels that FlushItem appends to.
    /// </summary>
    public override void DataClear()
    {
        if (powerLabel != null)
        {
            powerLabel.text = string.Empty;
        }
        if (pVipLevel != null) { pVipLevel.text = string.Empty; }
        if (pPetAttribute != null) { pPetAttribute.text = string.Empty; }

        if (quickLabel != null)
        {
            quickLabel.text = string.Empty;
        }
        if (qVipLevel != null) { qVipLevel.text = string.Empty; }
        if (qPetAttribute != null) { qPetAttribute.text = string.Empty; }

        if (strengthLabel != null)
        {
            strengthLabel.text = string.Empty;
        }
        if (sVipLevel != null) { sVipLevel.text = string.Empty; }
        if (sPetAttribute != null) { sPetAttribute.text = string.Empty; }

        if (intelligenceLabel != null)
        {
            intelligenceLabel.text = string.Empty;
        }
        if (iVipLevel != null) { iVipLevel.text = string.Empty; }
        if (iPetAttribute != null) { iPetAttribute.text = string.Empty; }

        if (energyLabel != null)
        {
            energyLabel.text = string.Empty;
        }
        if (eVipLevel != null) { eVipLevel.text = string.Empty; }
        if (ePetAttribute != null) { ePetAttribute.text = string.Empty; }

        if (nextVip != null) { nextVip.text = string.Empty; }
    }
}
