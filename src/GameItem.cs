/*
 * Wraps a network item message together with its item sheet and turns the pair into tooltip
 * markup. It also holds inventory slot fields in a separate class and a single property value in
 * another. LoadFromPB on GameItemEx stores the message and reloads the static and additional
 * property lists. The getters read slot_info and fall back to defaults when data is missing.
 * FlushSheetCache resolves and caches the item sheet from the sheet ID. GetTooltip walks a
 * caller-ordered list of blocks, and each Append helper writes markup and reports whether it wrote
 * anything. A separator follows only when something was written, so LoadFromPB must run before
 * GetTooltip can produce anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using UnityEngine;
using Common;
using T3Sheets;

/// <summary>
/// Reads an item's state from the message in mPBMsgItem and its fixed data from the cached sheet in
/// mBaseItem. Tooltip text is built from both sources.
/// </summary>
public class GameItemEx
{
    /// <summary>
    /// Limits on item level, souls, series and property counts. Of these, only ItemStaticPropMax
    /// and ItemAddPropMax are used in this class, as array sizes.
    /// </summary>
    public const int ItemLevelMax = 128;
    public const int ItemSoulCountMax = 50;
    public const int ItemStaticPropMax = 4;
    public const int ItemAddPropMax = 10;
    public const int ItemSeriseMax = 64;
    public const int ItemInvalidSerialSlot = 64;

    /// <summary>
    /// Tooltip sections a caller can request, in any order and with repeats. GetTooltip renders
    /// them in list order, and values it has no case for add nothing.
    /// </summary>
    public enum ItemToolTipBlock
    {
        Name,
        Bind,
        Icon,
        Type,
        MinLvReq,
        RoleReq,
        StaticProp,
        StaticProp2,
        AdditionalProp,
        Des,
        BkgDes,
        BattleScore,
        SellPrice,
        Expiration,
        EndLine,
        NB_ItemToolTopBlock,
    }

    /// <summary>
    /// Fixed-size arrays whose elements are null until something assigns them.
    /// </summary>
    private CItemProp[] mStaticProp = new CItemProp[ItemStaticPropMax];
    private CItemProp[] mAddProp = new CItemProp[ItemAddPropMax];

    //Tooltip format
    public static string tpBindStaticString;
    /// <summary>
    /// Separator markup placed after the name, sell price, description and static property blocks,
    /// with blank lines around an inline line image.
    /// </summary>
    public static string tpTipInspector = "\n\n" + "<A=1><I=1,300,2>#icon_ui_2:line</I></A>" + "\n\n\n";
    public static string tpItemDefaultStyleName = "UnKnown";
    public static string tpCSSRed = "TextRed";
    public static string tpCSSYellow = "TextYellow";

    /// <summary>
    /// {0} is the sheet's itemClassValue, which picks a TipNameLv style, and {1} is the name text.
    /// For example, class 3 and name N give "&lt;A=0&gt;&lt;S=TipNameLv3&gt;N&lt;/S&gt;&lt;/A&gt;".
    /// </summary>
    public static string tpStyleStrName = "<A=0><S=TipNameLv{0}>{1}</S></A>";
    /// <summary>
    /// Same as tpStyleStrName, with the enchant level appended as " +{2}".
    /// </summary>
    public static string tpStyleStrNameWithVitalizeLevel = "<A=0><S=TipNameLv{0}>{1} +{2}</S></A>";
    public static string tpStyleStrDes = "<A=0><S=TextDesc>{0}</S></A>";
    public static string tpStyleStrIcon = "\n\n" + "<A=0><I=20, 50, 50>{0}</I></A>" + "\n\n\n";
    public static string tpStyleBagStrType = "<A=0><S={0}>{1}: {2}</S></A>";
    
    /// <summary>
    /// Static fields initialise in textual order, so this takes the already assigned tpStyleStrName
    /// value.
    /// </summary>
    public static string tpStyleStrType = tpStyleStrName;
    /// <summary>
    /// In this and the following formats, {0} is a style name such as tpItemDefaultStyleName or
    /// tpCSSRed, and the remaining slots hold a localized label and its values.
    /// </summary>
    public static string tpStyleStrNeedLevel = "<A=0><S={0}>{1}: {2}</S></A>";
    public static string tpStyleStrNeedRole1 = "<A=0><S={0}>{1}: {2}</S></A>";
    public static string tpStyleStrNeedRole2 = "<A=0><S={0}>{1}: {2} {3}</S></A>";
    public static string tpStyleStrAtkPro = "<A=0><S={0}>{1}{2}: {3}-{4}</S></A>";
    private static string tpStyleStrStaticProModi = "<A=0><S={0}>{1}{2} +{3}</S></A>";
    private static string tpStyleStrStaticProMulti = "<A=0><S={0}>{1}{2} +{3}%</S></A>";
    private static string tpStyleStrAddiProModi = "<A=0><S=TipNameLv{0}>{1}{2} +{3}</S></A>";
    /// <summary>
    /// Counter line for additional properties: style class {0}, label {1}, then current count {2}
    /// over maximum {3}, for example "(label: 3/5)". It ends in a newline.
    /// </summary>
    private static string tpStyleStrAddiProNum = "<S=TipNameLv{0}>({1}: {2}/{3})</S>\n";
    private static string tpStyleStrAddiProMuti = "<A=0><S=TipNameLv{0}>{1}{2} +{3}%</S></A>";
    public static string tpStyleStrBattleScore = "<A=0><S={0}>{1} {2}</S></A>";
    public static string tpStyleStrSellPrice = "<A=0><S={0}>{1}: {2}</S></A>";

    /// <summary>
    /// Colour format with a colour code in {0} and the text in {1}. The colour fields below are
    /// six-digit hexadecimal RGB strings.
    /// </summary>
    public static string QualityStyle = "[{0}]+{1}[-]";
    public static string WhiteColor = "ffffff";
    public static string GreenColor = "2cfa2c";
    public static string BlueColor = "57a2ff";
    public static string PurpleColor = "ff99ff";
    public static string OrangeColor = "e6ed2e";

    private Common.ItemStaticProperty mItemStaticPropList;
    private Common.ItemAdditonalProperty mItemAddPropList;
    private ZentaRix.PBMsgItem mPBMsgItem;
    private ItemSheet mBaseItem;

    public Common.ItemStaticProperty GetItemStaticProperty()
    {
        return mItemStaticPropList;
    }

    /// <summary>
    /// Each slot_info getter below returns 0 when either the message or its slot_info is null, so
    /// calling one before LoadFromPB is harmless.
    /// </summary>
    public int GetSellPrice()
    {
        if (mPBMsgItem == null
            || mPBMsgItem.slot_info == null)
        {
            return 0;
        }

        return mPBMsgItem.slot_info.price;
    }

    public int GetBatScore()
    {
        if (mPBMsgItem == null
            || mPBMsgItem.slot_info == null)
        {
            return 0;
        }

        return mPBMsgItem.slot_info.bat_score;
    }

    public int GetEnchantLv()
    {
        if (mPBMsgItem == null
            || mPBMsgItem.slot_info == null)
        {
            return 0;
        }

        return mPBMsgItem.slot_info.enchant_lv;
    }

    public int GetVitalizeImprove()
    {
        if (mPBMsgItem == null
            || mPBMsgItem.slot_info == null)
        {
            return 0;
        }

        return mPBMsgItem.slot_info.prop_up_total;
    }

    /// <summary>
    /// Expiry time 0 means the item never expires. Otherwise it is expired only when the current
    /// time is strictly past the stored time. With an expiry of 1000, a time of 1000 is still valid
    /// and 1001 is expired.
    /// </summary>
    public bool IsExpired()
    {
        uint expiredTime = GetExpired();

        if (expiredTime == 0)
        {
            return false;
        }

        uint timeNow = FenteDex.Singleton<FenteDex.CountDownManager>.GetInstance().GetTimeNow();
        if (timeNow <= expiredTime)
        {
            return false;
        }

        return true;
    }

    public uint GetExpired()
    {
        if (mPBMsgItem == null
            || mPBMsgItem.slot_info == null)
        {
            return 0;
        }

        return mPBMsgItem.slot_info.expired_time;
    }

    /// <summary>
    /// Returns an empty string when there is no expiry time or when the local-time formatting
    /// fails. Otherwise the time is formatted with the enDateTimeHHmmss type and wrapped in a
    /// Default or TextRed style.
    /// </summary>
    public string GetExpiredRText()
    {
        if (GetExpired() == 0)
        {
            return string.Empty;
        }

        string color = "Default";
        if (IsExpired())
        {
            color = "TextRed";
        }

        uint expiredTime = GetExpired();
        string expireTimeText = string.Empty;
        if (false == ClientRTextSupport.GetLocalTimeRTextEx(expiredTime, ClientRTextSupport.TDateTimeType.enDateTimeHHmmss, ref expireTimeText))
        {
            return string.Empty;
        }
        expireTimeText = string.Format("<S={0}>{1}</S>", color, expireTimeText);

        return expireTimeText;
    }

    /// <summary>
    /// With no message or slot_info the item counts as bound, unlike the other getters, which
    /// default to 0. Any positive bind value also means bound.
    /// </summary>
    public bool IsBind()
    {
        if (mPBMsgItem == null
            || mPBMsgItem.slot_info == null)
        {
            return true;
        }

        return mPBMsgItem.slot_info.bind > 0;
    }

    public uint GetSheetID()
    {
        if (mPBMsgItem == null
            || mPBMsgItem.slot_info == null)
        {
            return 0;
        }

        return mPBMsgItem.slot_info.sheet_id;
    }

    public int GetQuantity()
    {
        if (mPBMsgItem == null
            || mPBMsgItem.slot_info == null)
        {
            return 0;
        }

        return mPBMsgItem.slot_info.quantity;
    }

    public void Clear()
    {
    }

    /// <summary>
    /// A null message drops the stored reference and leaves the property list objects in place. A
    /// non-null message reuses existing list objects and reloads them. The item sheet is not
    /// touched here; the next FlushSheetCache call notices a changed sheet ID.
    /// </summary>
    public void LoadFromPB(ZentaRix.PBMsgItem pbMsgItem)
    {
        if (pbMsgItem == null)
        {
            mPBMsgItem = null;
            Clear();
            return;
        }

        mPBMsgItem = pbMsgItem;

        if (mItemStaticPropList == null)
        {
            mItemStaticPropList = new Common.ItemStaticProperty();
        }
        mItemStaticPropList.LoadFromPB(pbMsgItem.stat_prop);

        if (mItemAddPropList == null)
        {
            mItemAddPropList = new Common.ItemAdditonalProperty();
        }
        mItemAddPropList.LoadFromPB(pbMsgItem.add_prop);
    }

    /// <summary>
    /// Keeps mBaseItem in step with the current sheet ID. With force set, it always looks the sheet
    /// up again. Otherwise it keeps a cached sheet whose ID matches. With nothing cached and sheet
    /// ID 0, it skips the lookup, so mBaseItem stays null. Any other case does a lookup, and a
    /// result that is not an ItemSheet becomes null through the as cast.
    /// </summary>
    public void FlushSheetCache(bool force = false)
    {
        uint sheetID = GetSheetID();

        if (force)
        {
            mBaseItem = FenteDex.Singleton<SheetManager>.GetInstance().GetSheetByID(sheetID) as ItemSheet;
            return;
        }

        if (mBaseItem != null
            && mBaseItem.sheetID.ID == GetSheetID())
        {
            //do not need flush
            return;
        }

        if (mBaseItem == null
            || mBaseItem.sheetID == null
            )
        {
            if (GetSheetID() == 0)
            {
                return;
            }
        }

        mBaseItem = FenteDex.Singleton<SheetManager>.GetInstance().GetSheetByID(sheetID) as ItemSheet;
    }

    /// <summary>
    /// Refreshes the cache first, so the sheet returned matches the latest loaded message.
    /// </summary>
    public ItemSheet GetItemSheet()
    {
        FlushSheetCache();
        return mBaseItem;
    }

    /// <summary>
    /// An item is empty when no sheet can be resolved, for example when no message is loaded or the
    /// sheet ID is 0.
    /// </summary>
    public bool Empty()
    {
        FlushSheetCache();

        if (mBaseItem == null)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Uses the enum member's name as the localization key.
    /// </summary>
    public static string GetItemTypeStr(Common.TItemType type)
    {
        return T3StringManager.StringManagerParser.instance().GetStaticStringVal(type.ToString());
    }

    /// <summary>
    /// Bound items show the localized "Binded" text. Unbound items show the sheet's BindTypeName.
    /// An empty BindTypeName writes nothing but still returns true, so the caller still appends its
    /// newline.
    /// </summary>
    bool AppendBindTypeToolTip(ref System.Text.StringBuilderEx builder)
    {
        if (builder == null)
        {
            return false;
        }

        if (mBaseItem == null)
        {
            return false;
        }
        
        if (IsBind())
        {
            string bindStr = T3StringManager.StringManagerParser.instance().GetStaticStringVal("Binded");
            builder.Append(bindStr);
        }
        else
        {
            if (string.IsNullOrEmpty(mBaseItem.BindTypeName))
            {
                return true;
            }
            builder.Append(mBaseItem.BindTypeName);
        }

        return true;
    }

    /// <summary>
    /// Registers a sprite set under the key "Item_{atlas}+{icon}" the first time that key is seen,
    /// then emits icon markup that refers to the key. It expects mBaseItem to be set.
    /// </summary>
    bool AppendIconToolTop(ref System.Text.StringBuilderEx builder)
    {
        string icon = string.Format("Item_{0}+{1}", mBaseItem.m_Atlas, mBaseItem.m_Icon);
        if (!UIResourceManager.instance.mSpriteMap.ContainsKey(icon))
        {
            List<UIResourceManager.SpriteSet> spList = new List<UIResourceManager.SpriteSet>();
            UIResourceManager.SpriteSet sp0 =
                    new UIResourceManager.SpriteSet(mBaseItem.m_Atlas, mBaseItem.m_Icon);
            spList.Add(sp0);
            UIResourceManager.instance.mSpriteMap.Add(icon, spList);
        }
        builder.AppendFormat(tpStyleStrIcon, icon);
        return true;
    }

    /// <summary>
    /// The requirement is drawn in red when the player's level is below the sheet's userMinLevel.
    /// For example, level 20 against a requirement of 30 is red, and 30 against 30 uses the default
    /// style. Nothing is written without a user entity. It expects mBaseItem to be set, which
    /// GetTooltip ensures.
    /// </summary>
    bool AppendUserMinLevelToolTip(ref System.Text.StringBuilderEx strBuilder)
    {
        FenteDex.UserEntity udata = FenteDex.Singleton<FenteDex.EntityManager>.GetInstance().GetUserEntity();
        if (udata == null)
        {
            return false;
        }
        int level = udata.GetLevelValue();
        string meetReqColor;

        if (level >= mBaseItem.userMinLevel)
        {
            meetReqColor = tpItemDefaultStyleName;
        }
        else
        {
            meetReqColor = tpCSSRed;
        }
        strBuilder.AppendFormat(tpStyleStrNeedLevel,
                                                 meetReqColor,
                                                 T3StringManager.StringManagerParser.instance().GetStaticStringVal("ReqLv"),
                                                 mBaseItem.userMinLevel);
        return true;
    }

    bool AppendDescriptionToolTip(ref System.Text.StringBuilderEx strBuilder)
    {
        if (mBaseItem != null
            && !String.IsNullOrEmpty(mBaseItem.itemDescription))
        {
            string itemDescription = mBaseItem.itemDescription;
            strBuilder.AppendFormat(tpStyleStrDes, itemDescription);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Writes the sheet's background description, but only when the sheet's itemDescription is
    /// non-empty.
    /// </summary>
    bool AppendBKGDescriptionToolTip(ref System.Text.StringBuilderEx strBuilder)
    {
        if (mBaseItem != null
            && !String.IsNullOrEmpty(mBaseItem.itemDescription))
        {
            strBuilder.AppendFormat(tpStyleStrDes, mBaseItem.GetItemBackGroundDescription());
            return true;
        }

        return false;
    }

    /// <summary>
    /// Maps values 1 to 5 onto name style classes, for example 3 onto "NameLvSub3". Any other value
    /// falls back to "NameLv1".
    /// </summary>
    string itemStarColor(int value)
    {
        switch (value)
        {
            case 1: return "NameLv1";
            case 2: return "NameLv2";
            case 3: return "NameLvSub3";
            case 4: return "NameLv4";
            case 5: return "NameLv5";
            default: return "NameLv1";
        }
    }

    bool AppendQuantityToolTip(ref System.Text.StringBuilderEx strBuilder)
    {
        strBuilder.AppendFormat(tpStyleStrDes, GetQuantity());
        return true;
    }

    /// <summary>
    /// needLimit is true when the player's role is in the sheet's role list, and that selects the
    /// default style instead of red. Lists of one or two roles print their localized names. Empty
    /// lists, lists of three or more, and a missing sheet write nothing and return false.
    /// </summary>
    bool AppendRoleRequireToolTip(ref System.Text.StringBuilderEx builder)
    {
        if (mBaseItem != null)
        {
            List<Common.ERole> roleReqList = mBaseItem.GetRolReqList();
            if (roleReqList == null)
            {
                return false;
            }
            bool needLimit = false;

            //suppose that role will never change throughout the game
            FenteDex.UserEntity udata = FenteDex.Singleton<FenteDex.EntityManager>.GetInstance().GetUserEntity();
            if (udata != null && roleReqList.Contains(udata.mPlayerRole))
            {
                needLimit = true;
            }

            if (roleReqList.Count == 0)
            {
                //do nothing
                return false;
            }
            else if (roleReqList.Count == 1)
            {
                builder.AppendFormat(tpStyleStrNeedRole1,
                            needLimit ? tpItemDefaultStyleName : tpCSSRed,
                            T3StringManager.StringManagerParser.instance().GetStaticStringVal("RolReq"),
                            T3StringManager.StringManagerParser.instance().GetStaticStringVal(roleReqList[0].ToString()));
                return true;
            }
            else if (roleReqList.Count == 2)
            {
                builder.AppendFormat(tpStyleStrNeedRole2,
                            needLimit ? tpItemDefaultStyleName : tpCSSRed,
                            T3StringManager.StringManagerParser.instance().GetStaticStringVal("RolReq"),
                            T3StringManager.StringManagerParser.instance().GetStaticStringVal(roleReqList[0].ToString()),
                            T3StringManager.StringManagerParser.instance().GetStaticStringVal(roleReqList[1].ToString()));
                return true;
            }
            else if (roleReqList.Count == 3)
            {
                return false;
            }
        }

        return false;
    }
    
    /// <summary>
    /// Writes the localized sell price label and the slot price, followed by an inline coin image.
    /// A missing message gives a price of 0, which is still shown.
    /// </summary>
    bool AppendSellPrice(ref System.Text.StringBuilderEx refBuilder)
    {
        if (refBuilder == null
            || mBaseItem == null)
        {
            return false;
        }

        refBuilder.AppendFormat(
            tpStyleStrSellPrice,
            tpItemDefaultStyleName,
            T3StringManager.StringManagerParser.instance().GetStaticStringVal("SellPrice"),
            GetSellPrice());

        refBuilder.AppendFormat("<I=1,30,30>#item_1:tongqian</I>");

        return true;
    }

    /// <summary>
    /// A battle score of 0 is treated as absent, and the block is skipped.
    /// </summary>
    bool AppendBattleScore(ref System.Text.StringBuilderEx refBuilder)
    {
        int batScore = GetBatScore();
        if (batScore != 0
            && refBuilder != null)
        {
            refBuilder.AppendFormat(
                tpStyleStrBattleScore,
                tpCSSYellow,
                T3StringManager.StringManagerParser.instance().GetStaticStringVal("BatScore"),
                batScore);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Builds the name from the sheet's m_Name and adds the localized expired label when the item
    /// is expired. It passes the text to DrawStrWithEnable with the enable flag false for expired
    /// items. A nonzero enchant level selects the "+N" format, so level 5 renders as "name +5". A
    /// newline always follows.
    /// </summary>
    bool AppendName(ref System.Text.StringBuilderEx refBulider)
    {
        if (mBaseItem == null)
        {
            return false;
        }

        string itemNameText = string.Empty;

        if (IsBind())
        {
            itemNameText = mBaseItem.m_Name;
        }
        else
        {
            itemNameText = mBaseItem.m_Name;
        }
        if (IsExpired())
        {
            string strExpired = T3StringManager.StringManagerParser.instance().GetStaticStringVal("Consign_Expired");
            itemNameText = string.Format("{0} {1}", itemNameText, strExpired);
        }

        ClientCommon.DrawStrWithEnable(ref itemNameText, !IsExpired());

        if (GetEnchantLv() == 0)
        {
            refBulider.AppendFormat(
                tpStyleStrName,
                mBaseItem.itemClassValue,
                itemNameText);
        }
        else
        {
            refBulider.AppendFormat(
            tpStyleStrNameWithVitalizeLevel,
            mBaseItem.itemClassValue,
             itemNameText,
             GetEnchantLv());
        }

	    refBulider.Append("\n");
        return true;
    }

    /// <summary>
    /// Appends the star string that the static property list builds from the sheet. It returns
    /// false when either the sheet or the list is missing.
    /// </summary>
    public bool AppendStaticPropQualityStar(ref System.Text.StringBuilderEx builder)
    {
        if (mBaseItem == null)
        {
            return false;
        }

        if (mItemStaticPropList == null)
        {
            return false;
        }

        string starRText = mItemStaticPropList.GetStarsString(mBaseItem);
        builder.Append(starRText);

        return true;
    }

    /// <summary>
    /// Only equipment with at least one additional property gets this block. It writes a localized
    /// header and then a count line comparing the current count with the class maximum from
    /// AdditionalPropertySheetManager. Each property's text comes next. When the item is expired,
    /// the whole block is wrapped in a TextRed span.
    /// </summary>
    bool AppendAdditionalPropertyToolTip(ref System.Text.StringBuilderEx builder)
    {
        if (mBaseItem == null)
        {
            return false;
        }

        if (!ItemTypeSupport.IsEquipment(mBaseItem.m_ItemType))
        {
            return false;
        }

        if (mItemAddPropList != null
            && mItemAddPropList.Count != 0)
        {
            if (IsExpired())
            {
                builder.Append("<S=TextRed>");
            }
            builder.AppendFormat("{0}",
                T3StringManager.StringManagerParser.instance().GetStaticStringVal("AddiProp"));
            //build using a tempalte
            builder.AppendFormat(
                tpStyleStrAddiProNum,
                mBaseItem.itemClassValue,
                T3StringManager.StringManagerParser.instance().GetStaticStringVal("MaxItem"),
                mItemAddPropList.Count,
                FenteDex.Singleton<AdditionalPropertySheetManager>.GetInstance().GetCountMaxByItemClass(mBaseItem.ItemClass));

            //add prop list
            List<string> addPropList = mItemAddPropList.GetPorpRTextList(mBaseItem.ItemClass, mBaseItem.itemClassValue);
            if (addPropList != null)
	        {
                for (int iPropIndex = 0; iPropIndex < addPropList.Count; ++iPropIndex)
                {
                    string sPropRText = addPropList[iPropIndex];
                    builder.Append(sPropRText);
                }
	        }
            if (IsExpired())
            {
                builder.Append("</S>");
            }
            return true;
        }

        return false;
    }

    /// <summary>
    /// Only sheets reporting TimeLimited get this block. If GetExpiredRText returns empty, because
    /// there is no expiry time or formatting failed, only the label is written.
    /// </summary>
    bool AppendExpiration(ref System.Text.StringBuilderEx refBuilder)
    {
        if (refBuilder == null
            || mBaseItem == null)
        {
            return false;
        }
        if (!mBaseItem.TimeLimited())
        {
            return false;
        }
        string expiredRTex = GetExpiredRText();
        string expiration = string.Format("{0}{1}", T3StringManager.StringManagerParser.instance().GetStaticStringVal("expiration"), expiredRTex);

        refBuilder.Append(expiration);

        return true;
    }

    /// <summary>
    /// Only equipment with at least one static property gets this block. A nonzero vitalize total
    /// adds "(label +N%)" in the TextAscend style to the header, so 15 shows as "+15%". The star
    /// line follows, and then each property line, coloured red when the item is expired.
    /// </summary>
    bool AppendStaticPreopertyToolTip(ref System.Text.StringBuilderEx builder)
    {
        if (mBaseItem == null)
        {
            return false;
        }

        if (!ItemTypeSupport.IsEquipment(mBaseItem.m_ItemType))
        {
            return false;
        }

        if (mItemStaticPropList == null
            || mItemStaticPropList.Count <= 0)
        {
            return false;
        }

        //color string
        string strColor = IsExpired() ? "TextRed" : tpItemDefaultStyleName;

        if (GetVitalizeImprove() == 0)
        {
            builder.AppendFormat("{0}\n", T3StringManager.StringManagerParser.instance().GetStaticStringVal("StaticProp"));
        }
        else
        {
            builder.AppendFormat("{0}<S={1}>({2} +{3}%)</S>\n", 
                T3StringManager.StringManagerParser.instance().GetStaticStringVal("StaticProp"),
                "TextAscend",
                T3StringManager.StringManagerParser.instance().GetStaticStringVal("Vitalize"),
                GetVitalizeImprove());
        }

        if (AppendStaticPropQualityStar(ref builder))
        {
            builder.Append("\n");
        }

        //static prop list
        List<string> statPropList = mItemStaticPropList.GetRTextListEx(strColor);
        if ( statPropList!= null)
	    {
            for (int iPropIndex = 0; iPropIndex < statPropList.Count; ++iPropIndex)
		    {
			    string statPropText = statPropList[iPropIndex];
			    builder.Append(statPropText);
		    }
	    }

        return true;
    }

    /// <summary>
    /// Refreshes the sheet cache, then appends each requested block in list order. Helpers return
    /// whether they wrote anything, and the trailing separator or newline is added only on true.
    /// IsBagTooltip adds five extra newlines after the sell price and static property blocks. The
    /// result is empty when there is no sheet or no block list, and blocks with no case here add
    /// nothing.
    /// </summary>
    public string GetTooltip(List<ItemToolTipBlock> blockList, bool IsBagTooltip = false)
    {
        FlushSheetCache();
        if (mBaseItem == null
            || blockList == null)
        {
            return string.Empty;
        }

        System.Text.StringBuilderEx builder = new System.Text.StringBuilderEx();
        builder.Length = 0;
        for (int i = 0, iCnt = blockList.Count; i < iCnt; i++)
        {
            ItemToolTipBlock curBlock = blockList[i];
            switch (curBlock)
            {
                case ItemToolTipBlock.Name:
                    /** name string
                     0:[Line separator]
                     length
                     1: %s
                     length
                     2: color
                     3:[Line separator]
                     */
                     //line separator
                    if (AppendName(ref builder))
                    {
                        builder.Append(tpTipInspector);
                    }

                    break;
                
                case ItemToolTipBlock.Bind:
                    if (AppendBindTypeToolTip(ref builder))
                    {
                        builder.Append("\n");
                    }
                    break;
                case ItemToolTipBlock.Type:

                    // Uses the sheet's display type when it has one. Otherwise it falls back to
                    // the localized name of the item type enum.
                    if (String.IsNullOrEmpty(mBaseItem.GetItemShowType()))
                    {
                        builder.AppendFormat(tpStyleBagStrType, tpItemDefaultStyleName,
                            T3StringManager.StringManagerParser.instance().GetStaticStringVal("GoodsType"),
                            GetItemTypeStr(mBaseItem.m_ItemType));
                        builder.Append("\n");
                        break;
                    }
                    builder.AppendFormat(tpStyleBagStrType, tpItemDefaultStyleName,
                        T3StringManager.StringManagerParser.instance().GetStaticStringVal("GoodsType"),
                        mBaseItem.GetItemShowType());
                    builder.Append("\n");
                    break;

                case ItemToolTipBlock.MinLvReq:
                    /** user minimum level
                     0: color name
                     1: text:"Lv.Require"
                     2: level int
                     */
                    if (AppendUserMinLevelToolTip(ref builder))
                    {
                        builder.Append("\n");
                    }
                    break;

                case ItemToolTipBlock.RoleReq:
                    /* roler require
                     0: color
                     1: trext: "RoleRequire"
                     2: role name
                     ... 2,...n
                     */
                     if (AppendRoleRequireToolTip(ref builder))
                     {
                         builder.Append("\n");
                     }
                    break;
                case ItemToolTipBlock.SellPrice:
                    /* item sell price
                     0: [Tip separator]
                     1: sell price
                     2: [Tip separator]
                     */
                     if (AppendSellPrice(ref builder))
                     {
                         builder.Append(tpTipInspector);
                         builder.Append("\n");
                         if (IsBagTooltip == true)
                         {
                             builder.Append("\n\n\n\n\n");
                         }
                     }
                    break;

                case ItemToolTipBlock.BattleScore:
                    if (AppendBattleScore(ref builder))
                    {
                        builder.Append("\n");
                    }
                    break;

                case ItemToolTipBlock.Des:
                    /* description
                     0: [Tip Separator]
                     1: description(%S)
                     2: [Tip Separtor]
                     */
                    if (AppendDescriptionToolTip(ref builder))
                    {
                        builder.Append(tpTipInspector);
                        builder.Append("\n");
                    }
                    break;

                case ItemToolTipBlock.StaticProp:
                    /* item static prop
                     0: [Tip Separator]
                     1: Static prop
                     0: color name
                     1: prop trext
                     2: prop value
                     3:[Tip Sepearator]
                     */
                    if (AppendStaticPreopertyToolTip(ref builder))
                    {
                        builder.Append(tpTipInspector);
                        builder.Append("\n");
                        if (IsBagTooltip == true)
                        {
                            builder.Append("\n\n\n\n\n");
                        }
                    }
                    break;

                case ItemToolTipBlock.AdditionalProp:
                    /* addition prop
                     0: Addi Prop TText
                     1:  max count trext
                     2:  cur count
                     3: max count
                     4: array
                          0: color name
                          1: crt Count
                          2:prop name trext
                          3: prop value
                     */
                    if (AppendAdditionalPropertyToolTip(ref builder))
                    {
                        builder.Append("\n");
                    }
                    break;
                case ItemToolTipBlock.BkgDes:
                    //no separator
                    if (AppendBKGDescriptionToolTip(ref builder))
                    {
                        builder.Append("\n");
                    }
                    break;

               case ItemToolTipBlock.Expiration:
                    //expiration
                    if (AppendExpiration(ref builder))
                    {
                        builder.Append("\n");
                    }
                    break;

                default:
                    break;
            }
        }
    
        string tooltip = builder.ToString();

        return tooltip;
    }
}

/// <summary>
/// Caches the fields of one inventory slot message and resolves its item sheet once per load. The
/// new-item flag is kept apart from the message and changed only through SetNewItem.
/// </summary>
public class GameItemSlot
{

    private int mBind;
    private uint mSheetID;
    private int mQuantity;
    private int mEnchantLv;
    private int mBatScore;
    private int mSortWeight;
    private bool mNewItem;
    private T3Sheets.ItemSheet mItemSheet;
    private int mPropUpTotal;
    private uint mExpirtedTime;
    private int mPrice;
    private int mSlot;


    public GameItemSlot()
    {
        Clear();
    }

    public int GetSlot()
    {
        return mSlot;
    }

    /// <summary>
    /// With withBracket set, the name is framed by the localized "LeftMB" and "RightMB" strings.
    /// Both forms use the sheet's TipNameLv class style and end in a newline. The result is empty
    /// when no sheet is resolved.
    /// </summary>
    public string GetNameRText( bool withBracket=false)
    {
        string rName = string.Empty;
        T3Sheets.ItemSheet sheet = GetSheet();
        if (sheet == null)
        {
            return string.Empty;
        }

        if (withBracket)
        {
            rName = string.Format("<S=TipNameLv{0}>{1}{2}{3}</S>\n", sheet.itemClassValue,
                T3StringManager.StringManagerParser.instance().GetStaticStringVal("LeftMB"),
                sheet.m_Name,
                T3StringManager.StringManagerParser.instance().GetStaticStringVal("RightMB"));
        }
        else
        {
            rName = string.Format("<S=TipNameLv{0}>{1}</S>\n", sheet.itemClassValue, sheet.m_Name);
        }
        return rName;
    }
   
    public string GetRText()
    {
        string rName = string.Empty;

        T3Sheets.ItemSheet sheet = GetSheet();
        if (sheet == null)
        {
            return string.Empty;
        }

        rName = string.Format("<S=TipNameLv{0}>{1}</S>\n", sheet.itemClassValue, sheet.m_Name);
        if (IsBind())
        {
            string bindStr = T3StringManager.StringManagerParser.instance().GetStaticStringVal("Binded");
            rName = string.Format("{0}\n", bindStr);
        }
        rName = string.Format("<S={0}>{1}: {2}</S>", "Unknown",T3StringManager.StringManagerParser.instance().GetStaticStringVal("ReqLv"), sheet.userMinLevel);
        rName = string.Format("{0}", sheet.itemDescription);

        return rName;
    }

    public bool IsBind()
    {
        return mBind != 0;
    }

    public T3Sheets.ItemSheet GetSheet()
    {
        return mItemSheet;
    }

    public int GetQuantity()
    {
        return mQuantity;
    }

    public int GetEnchantLv()
    {
        return mEnchantLv;
    }

    public int GetBattleScore()
    {
        return mBatScore;
    }

    public int GetSortWeight()
    {
        return mSortWeight;
    }

    public bool IsNewItem()
    {
        return mNewItem;
    }

    /// <summary>
    /// Repeated calls with the same value do nothing. A real change raises the new-item add or
    /// remove event once, after the flag is updated.
    /// </summary>
    public void SetNewItem(bool isNew)
    {
        if (mNewItem == isNew)
        {
            return;
        }

        if (isNew)
        {
            mNewItem = isNew;
            FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().AddEvent(Common.GameEventID.enGEItemNewItemAdd);
        }
        else
        {
            mNewItem = isNew;
            FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().AddEvent(Common.GameEventID.enGEItemNewItemRemove);
        }
    }

    public int GetPropTotalUp()
    {
        return mPropUpTotal;
    }

    /// <summary>
    /// Uses the same rule as GameItemEx.IsExpired: 0 never expires, and the item is expired only
    /// when the time now is strictly greater. The uint.MaxValue set by Clear can never be passed.
    /// </summary>
    public bool IsExpired()
    {
        uint expiredTime = GetExpirtedTime();

        if (expiredTime == 0)
        {
            return false;
        }

        uint timeNow = FenteDex.Singleton<FenteDex.CountDownManager>.GetInstance().GetTimeNow();
        if (timeNow <= expiredTime)
        {
            return false;
        }

        return true;
    }

    public uint GetExpirtedTime()
    {
        return mExpirtedTime;
    }

    /// <summary>
    /// Returns an empty string for 0 and the localized "NoLimit" text for uint.MaxValue, the value
    /// Clear assigns. Other values are formatted as a local date, and a formatting failure also
    /// gives an empty string.
    /// </summary>
    public string GetExpirtedTimeString()
    {
        if (mExpirtedTime == 0)
        {
            return string.Empty;
        }

        if (mExpirtedTime == uint.MaxValue)
        {
            return T3StringManager.StringManagerParser.instance().GetStaticStringVal("NoLimit");
        }

        string rTime = string.Empty;
        if (false == ClientRTextSupport.GetLocalTimeRTextEx(mExpirtedTime, ClientRTextSupport.TDateTimeType.enDate, ref rTime))
        {
            return string.Empty;
        }

        return rTime;
    }

    public int GetSellPrice()
    {
        return mPrice;
    }

    /// <summary>
    /// Resets the slot to the empty state: no sheet, slot index -1, and an expiry of uint.MaxValue,
    /// which reads as unlimited.
    /// </summary>
    public void Clear()
    {
        mBind = 0;
        mSheetID = 0;
        mQuantity = 0;
        mEnchantLv = 0;
        mBatScore = 0;
        mItemSheet = null;
        mSortWeight = 0;
        mPropUpTotal = 0;
        mExpirtedTime = uint.MaxValue;
        mSlot = -1;
    }

    /// <summary>
    /// Looks the sheet up by mSheetID. An ID with no sheet, or a sheet that is not an ItemSheet,
    /// leaves mItemSheet null, and then Empty reports true.
    /// </summary>
    void UpdateSheet()
    {
        EntitySheet localeSheet = FenteDex.Singleton<SheetManager>.GetInstance().GetSheetByID(mSheetID);
        if (localeSheet == null)
        {
            mItemSheet = null;
            return;
        }
        mItemSheet = localeSheet as T3Sheets.ItemSheet;
    }

    //for bat score
    protected void TrigerBatScore(INVENTORY.TInventory invType, ZentaRix.PBMsgInvSlot pbSlot)
    {
    }

    /// <summary>
    /// Returns false for a null message and keeps the previous values. Otherwise it copies every
    /// slot field, casting prop_up_total to int, and then resolves the sheet. This order matters
    /// because UpdateSheet reads the newly set mSheetID.
    /// </summary>
    public bool LoadFromPB(INVENTORY.TInventory invType, ZentaRix.PBMsgInvSlot pbSlot)
    {
        if (pbSlot == null)
        {
            return false;
        }

        TrigerBatScore(invType, pbSlot);

        mBind = pbSlot.bind;
        mSheetID = pbSlot.sheet_id;
        mQuantity = pbSlot.quantity;
        mEnchantLv = pbSlot.enchant_lv;
        mBatScore = pbSlot.bat_score;
        mSortWeight = pbSlot.sort_weight;
        mPropUpTotal = (int)pbSlot.prop_up_total;
        mExpirtedTime = pbSlot.expired_time;
        mPrice = pbSlot.price;
        mSlot = pbSlot.slot;

        UpdateSheet();

        return true;
    }

    public bool Empty()
    {
        if (mItemSheet == null)
        {
            return true;
        }

        return false;
    }
}

/// <summary>
/// A single property value stored either as a fixed amount or as a percentage, and the accessors
/// return 0 for the form the value is not in. The constructor marks the value as fixed.
/// </summary>
public class CItemProp
{
    public CItemProp()
    {
        mPropId = 0;
        mValue = 0;
        mMaxVal = 0;
        mIsFixedValue = true;
    }

    /// <summary>
    /// Leaves mMaxVal unchanged.
    /// </summary>
    public void SetValue(int nId, int nValue, bool bIsFixed)
    {
        mPropId = nId;
        mValue = nValue;
        mIsFixedValue = bIsFixed;
    }
    public bool IsFixedValue()
    {
        return mIsFixedValue;
    }
    public int GetFixedValue()
    {
        if (!mIsFixedValue)
            return 0;
        return mValue;
    }
    /// <summary>
    /// The stored value is kept in hundredths, and integer division truncates toward zero. For
    /// example, 1250 gives 12 and -150 gives -1.
    /// </summary>
    public int GetPercentValue()
    {
        if (mIsFixedValue)
        {
            return 0;
        }
        int v = mValue / 100;
        return v;
    }
    public string GetPropName()
    {
        return string.Empty;
    }

    private int mPropId;
    private int mValue;
    private int mMaxVal;
    private bool mIsFixedValue;

}
