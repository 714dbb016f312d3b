/*
 * Builds item and text tooltips and carries out the actions of their buttons. LoadConfig reads an
 * XML config into three tables: named button sets, one rule list per tooltip place, and item-use
 * rules. ShowItemToolTip saves the place, the item location and a request sequence ID, then asks
 * PlayerInvManager for the item data. The reply callback drops replies whose ID is stale. It then
 * resolves buttons along the chain place, CTipConfig key, CTipBtnCSS, and fills the shared
 * CTipShowParam that FetchTipShowParam returns. Clicks come back as button names and are sent to
 * per-action handlers. Until LoadConfig has run, item tips have no buttons and Use does nothing.
 */
using Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using FenteDex;
using UnityEngine;
/// <summary>
/// Singleton that holds the loaded config tables and the state of the one item tooltip request
/// currently pending.
/// </summary>
public class UIToolTipManagerEx : FenteDex.Singleton<UIToolTipManagerEx>
{
    /// <summary>
    /// The order of these values must match BtnNameTable, because CTipBtnCSS converts between the
    /// two by array position. enNB is the result for any name that is not in the table.
    /// </summary>
    public enum TTipButtonType
    {
        enDaZao,
        enEquip,
        enEquipOff,
        enShow,
        enSell,
        enUpgrade,
        enComposition,
        enSwitch,
        enUse,
        enSwallow,
        enFashUp,
        enFashTrans,
        enRemoveGem,
        enSpecialItemUse,
        enEquipGuide,
        enNB
    }
    /// <summary>
    /// enBag and enEquip are positions in TipPlaceTable. enOther is 256, which is why LoadConfig
    /// allocates 257 CTipConfig slots. enNB (257) is one past the last slot, so it can never index
    /// the array.
    /// </summary>
    public enum TTipPlaceType
    {
        enBag,
        enEquip,
        enGroupBuild,
        enOther = 256,
        enNB = 257
    }
    /// <summary>
    /// A named button set, loaded from a button_css list element or built by GetConsumeBtnCSS. The
    /// tooltip rules refer to these sets by mKey.
    /// </summary>
    public class CTipBtnCSS
    {
        /// <summary>
        /// Lookup key matched exactly by GetButtonCSS. When several sets share a key, the first one
        /// loaded wins.
        /// </summary>
        public string mKey;
        /// <summary>
        /// Button names split on ':' from the buttons attribute. It stays null when that attribute
        /// is missing or empty.
        /// </summary>
        public string[] mBtnList;

        public CTipBtnCSS()
        {
            this.mKey = string.Empty;
            this.mBtnList = null;
        }

        /// <summary>
        /// One name per TTipButtonType value, indexed by the enum's integer value. It has fifteen
        /// entries and no name for enNB.
        /// </summary>
        private static string[] BtnNameTable = new string[]
	{
		"DaZao",
		"Equip",
		"EquipOff",
		"Show",
		"Sell",
		"Upgrade",
		"Composition",
		"Switch",
		"Use",
		"Swallow",
		"FashUp",
		"FashTrans",
		"RemoveGem",
		"SpecialItemUse",
		"EquipGuide"
	};

        /// <summary>
        /// Returns the table entry at the enum's integer position. A value outside 0..14, including
        /// enNB, gives an empty string.
        /// </summary>
        public static string ToString(UIToolTipManagerEx.TTipButtonType tType)
        {
            int num = (int)tType;
            if (num < 0 || num >= UIToolTipManagerEx.CTipBtnCSS.BtnNameTable.Length)
            {
                return string.Empty;
            }
            return UIToolTipManagerEx.CTipBtnCSS.BtnNameTable[num];
        }

        /// <summary>
        /// Compares the name exactly and case-sensitively against each table entry and casts the
        /// matching index back to the enum. For example, "Sell" matches index 4, which is enSell,
        /// while "sell" gives enNB.
        /// </summary>
        public static UIToolTipManagerEx.TTipButtonType FromString(string name)
        {
            int num = UIToolTipManagerEx.CTipBtnCSS.BtnNameTable.Length;
            for (int i = 0; i < num; i++)
            {
                if (UIToolTipManagerEx.CTipBtnCSS.BtnNameTable[i] == name)
                {
                    return (UIToolTipManagerEx.TTipButtonType)i;
                }
            }
            return UIToolTipManagerEx.TTipButtonType.enNB;
        }
    }
    /// <summary>
    /// One button_list rule. The item at a location matches when its sheet passes the level, class,
    /// type and equipment filters. A filter left unset in the XML lets every item through.
    /// </summary>
    public class CTipButtonConfig
    {
        /// <summary>
        /// mLvMin and mLvMax are inclusive bounds on the sheet's userMinLevel. The defaults of 0
        /// and 268435455 let effectively any level pass.
        /// </summary>
        private int mLvMin;

        private int mLvMax;

        private Common.TItemClass[] mItemClassList;

        private Common.TItemType[] mItemTypeList;

        /// <summary>
        /// Three-state flag. 0 means no equipment filter, 1 means the item must be equipment, and
        /// -1 means it must not be.
        /// </summary>
        private int mIsEquip;

        private string mKey;

        public CTipButtonConfig()
        {
            this.mKey = string.Empty;
            this.mLvMin = 0;
            this.mLvMax = 268435455;
            this.mItemClassList = null;
            this.mItemTypeList = null;
        }

        /// <summary>
        /// Only the exact, case-sensitive string "true" sets 1. Any other non-empty value, such as
        /// "false" or "True", sets -1 and so requires non-equipment.
        /// </summary>
        private void LoadIsEquip(string strValue)
        {
            if (string.IsNullOrEmpty(strValue))
            {
                this.mIsEquip = 0;
                return;
            }
            if (strValue == "true")
            {
                this.mIsEquip = 1;
                return;
            }
            this.mIsEquip = -1;
        }

        /// <summary>
        /// Parameters come max first, then min. Each bound keeps its default when its attribute is
        /// missing and falls back to the default when parsing fails. For example, lv_min="10" with
        /// no lv_max gives the range 10..268435455.
        /// </summary>
        private void LoadLv(string strValueMax, string strValueMin)
        {
            if (!string.IsNullOrEmpty(strValueMin))
            {
                try
                {
                    this.mLvMin = Convert.ToInt32(strValueMin);
                }
                catch (Exception)
                {
                    this.mLvMin = 0;
                }
            }
            if (!string.IsNullOrEmpty(strValueMax))
            {
                try
                {
                    this.mLvMax = Convert.ToInt32(strValueMax);
                }
                catch (Exception)
                {
                    this.mLvMax = 268435455;
                }
            }
        }

        /// <summary>
        /// Parses a ':'-separated list of TItemClass names or numbers. A null or empty attribute
        /// leaves the list null, which IsClassFixed treats as "any class".
        /// </summary>
        private void LoadClass(string strValue)
        {
            if (string.IsNullOrEmpty(strValue))
            {
                this.mItemClassList = null;
                return;
            }
            string[] array = strValue.Split(new char[]
			{
				':'
			});
            if (array == null || array.Length <= 0)
            {
                this.mItemClassList = null;
                return;
            }
            // Each token gets its own slot, so a token that fails to parse does not shift the
            // others.
            this.mItemClassList = new Common.TItemClass[array.Length];
            for (int i = 0; i < array.Length; i++)
            {
                string value = array[i];
                try
                {
                    // Enum.Parse is case-sensitive here and throws on empty tokens or unknown
                    // names. Those cases fall into the catch below.
                    Common.TItemClass tItemClass = (Common.TItemClass)((int)Enum.Parse(typeof(Common.TItemClass), value));
                    this.mItemClassList[i] = tItemClass;
                }
                catch (Exception)
                {
                    // A bad token becomes UnKnown rather than being dropped, so it only matches
                    // sheets whose class is UnKnown.
                    this.mItemClassList[i] = Common.TItemClass.UnKnown;
                }
            }
        }

        /// <summary>
        /// Works the same way as LoadClass, but for TItemType. A token that fails to parse becomes
        /// UNDEFINED.
        /// </summary>
        private void LoadType(string strValue)
        {
            if (string.IsNullOrEmpty(strValue))
            {
                this.mItemTypeList = null;
                return;
            }
            string[] array = strValue.Split(new char[]
			{
				':'
			});
            if (array == null || array.Length <= 0)
            {
                this.mItemTypeList = null;
                return;
            }
            this.mItemTypeList = new Common.TItemType[array.Length];
            for (int i = 0; i < array.Length; i++)
            {
                string value = array[i];
                try
                {
                    Common.TItemType tItemType = (Common.TItemType)((int)Enum.Parse(typeof(Common.TItemType), value));
                    this.mItemTypeList[i] = tItemType;
                }
                catch (Exception)
                {
                    this.mItemTypeList[i] = Common.TItemType.UNDEFINED;
                }
            }
        }

        /// <summary>
        /// Accepts only a reader positioned on a button_list element and reads its attributes
        /// without moving the reader. Filters whose attributes are missing keep their "allow all"
        /// state.
        /// </summary>
        public bool LoadFromXML(XmlReader xmlReader)
        {
            if (xmlReader == null)
            {
                return false;
            }
            // Rejects any other element, so AddTipConf adds this rule only when it returns true.
            if (xmlReader.Name != "button_list")
            {
                return false;
            }
            this.mKey = xmlReader.GetAttribute("key");
            string attribute = xmlReader.GetAttribute("is_equip");
            this.LoadIsEquip(attribute);
            string attribute2 = xmlReader.GetAttribute("item_class");
            this.LoadClass(attribute2);
            string attribute3 = xmlReader.GetAttribute("item_type");
            this.LoadType(attribute3);
            string attribute4 = xmlReader.GetAttribute("lv_min");
            string attribute5 = xmlReader.GetAttribute("lv_max");
            // Passes lv_max first to match LoadLv's parameter order.
            this.LoadLv(attribute5, attribute4);
            return true;
        }

        /// <summary>
        /// An inclusive range test. An item whose userMinLevel equals mLvMin or mLvMax passes.
        /// </summary>
        private bool IsLvFixed(T3Sheets.ItemSheet itemSheet)
        {
            if (itemSheet == null)
            {
                return false;
            }
            return itemSheet.userMinLevel >= this.mLvMin && itemSheet.userMinLevel <= this.mLvMax;
        }

        /// <summary>
        /// A null or empty list allows every class. Otherwise the sheet's ItemClass must equal one
        /// of the entries.
        /// </summary>
        private bool IsClassFixed(T3Sheets.ItemSheet itemSheet)
        {
            if (itemSheet == null)
            {
                return false;
            }
            if (this.mItemClassList == null)
            {
                return true;
            }
            int num = this.mItemClassList.Length;
            if (num == 0)
            {
                return true;
            }
            Common.TItemClass tItemClass = itemSheet.ItemClass;
            for (int i = 0; i < num; i++)
            {
                if (tItemClass == this.mItemClassList[i])
                {
                    return true;
                }
            }
            return false;
        }

        private bool IsEquipFixed(T3Sheets.ItemSheet itemSheet)
        {
            if (itemSheet == null)
            {
                return false;
            }
            Common.TItemType itemType = itemSheet.m_ItemType;
            // 0 means the rule set no is_equip attribute, so equipment state is ignored.
            if (this.mIsEquip == 0)
            {
                return true;
            }
            // Passes when the item's equipment status agrees with the flag. For example, with -1
            // an equipment item fails and a consumable passes.
            bool flag = this.mIsEquip > 0;
            bool flag2 = Common.ItemTypeSupport.IsEquipment(itemType);
            return flag2 == flag;
        }

        /// <summary>
        /// The same membership test as IsClassFixed, applied to the sheet's m_ItemType.
        /// </summary>
        private bool IsTypeFixed(T3Sheets.ItemSheet itemSheet)
        {
            if (itemSheet == null)
            {
                return false;
            }
            if (this.mItemTypeList == null)
            {
                return true;
            }
            int num = this.mItemTypeList.Length;
            if (num == 0)
            {
                return true;
            }
            Common.TItemType tItemType = itemSheet.m_ItemType;
            for (int i = 0; i < num; i++)
            {
                if (tItemType == this.mItemTypeList[i])
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads the item currently stored at the location from PlayerInvManager, so the result
        /// follows the live inventory. An empty slot or a missing sheet never matches.
        /// </summary>
        public bool IsFixed(INVENTORY.TInvLocation tInvLoc)
        {
            GameItemSlot item = FenteDex.Singleton<PlayerInvManager>.GetInstance().GetItem(tInvLoc);
            if (item == null)
            {
                return false;
            }
            T3Sheets.ItemSheet sheet = item.GetSheet();
            if (sheet == null)
            {
                return false;
            }
            // All four filters must pass, and evaluation stops at the first one that fails.
            return this.IsLvFixed(sheet) && this.IsClassFixed(sheet) && this.IsTypeFixed(sheet) && this.IsEquipFixed(sheet);
        }

        public string GetKey()
        {
            return this.mKey;
        }
    }

    /// <summary>
    /// Tooltip rules for one place: an ordered list of button_list rules plus a fallback key.
    /// </summary>
    public class CTipConfig
    {
        /// <summary>
        /// Searched in XML order by GetKey, so an earlier rule takes priority over any later rule
        /// that also matches.
        /// </summary>
        public List<UIToolTipManagerEx.CTipButtonConfig> mBtnCfgList;

        /// <summary>
        /// Taken from the default_key attribute. It is null when that attribute is missing, and
        /// GetButtonCSS then returns no buttons.
        /// </summary>
        public string mDefaultKey;

        public CTipConfig()
        {
            this.mDefaultKey = string.Empty;
            this.mBtnCfgList = new List<UIToolTipManagerEx.CTipButtonConfig>();
        }

        /// <summary>
        /// Positions 0 and 1 line up with enBag and enEquip. FromString remaps "Other" to enOther.
        /// </summary>
        private static string[] TipPlaceTable = new string[]
	{
		"Bag",
		"Equip",
		"Other"
	};

        /// <summary>
        /// This returns the table index cast to the enum, so a place name maps to its position in
        /// TipPlaceTable, except that "Other" maps to enOther. Names that are not in the table give
        /// enNB.
        /// </summary>
        public static UIToolTipManagerEx.TTipPlaceType FromString(string strType)
        {
            int num = UIToolTipManagerEx.CTipConfig.TipPlaceTable.Length;
            for (int i = 0; i < num; i++)
            {
                if (UIToolTipManagerEx.CTipConfig.TipPlaceTable[i] == strType)
                {
                    if (strType == "Other")
                    {
                        return UIToolTipManagerEx.TTipPlaceType.enOther;
                    }
                    return (UIToolTipManagerEx.TTipPlaceType)i;
                }
            }
            return UIToolTipManagerEx.TTipPlaceType.enNB;
        }

        /// <summary>
        /// Indexes the table by the enum's integer value. enOther (256) and enNB are out of range
        /// and give an empty string.
        /// </summary>
        public static string ToString(UIToolTipManagerEx.TTipPlaceType tType)
        {
            int num = (int)tType;
            if (num < 0 || num >= UIToolTipManagerEx.CTipConfig.TipPlaceTable.Length)
            {
                return string.Empty;
            }
            return UIToolTipManagerEx.CTipConfig.TipPlaceTable[num];
        }

        /// <summary>
        /// Returns the key of the first rule that matches the item at the location, or mDefaultKey
        /// when no rule matches.
        /// </summary>
        public string GetKey(INVENTORY.TInvLocation tInvLoc)
        {
            if (this.mBtnCfgList == null)
            {
                return this.mDefaultKey;
            }
            int count = this.mBtnCfgList.Count;
            for (int i = 0; i < count; i++)
            {
                UIToolTipManagerEx.CTipButtonConfig cTipButtonConfig = this.mBtnCfgList[i];
                if (cTipButtonConfig != null)
                {
                    if (cTipButtonConfig.IsFixed(tInvLoc))
                    {
                        string key = cTipButtonConfig.GetKey();
                        return key;
                    }
                }
            }
            return this.mDefaultKey;
        }
    }

    /// <summary>
    /// One use rule. It matches an item by sheet name or by item type, and on a Use click it
    /// forwards a trigger and an event type to UseItemManager.
    /// </summary>
    public class CUseConfig
    {
        /// <summary>
        /// When null or empty, this rule does not match by sheet name.
        /// </summary>
        public string mSheetName;

        /// <summary>
        /// UNDEFINED turns off matching by type.
        /// </summary>
        public Common.TItemType mItemType;

        public Common.UseItemEventType mEventType;

        public string mTrigger;

        public CUseConfig()
        {
            this.mSheetName = null;
            this.mItemType = Common.TItemType.UNDEFINED;
            this.mEventType = Common.UseItemEventType.Unknown;
            this.mTrigger = string.Empty;
        }

        /// <summary>
        /// Forwards the trigger, the event type and the location. What happens next is up to
        /// UseItemManager.
        /// </summary>
        public void PushEvent(INVENTORY.TInvLocation tInvLoc)
        {
            FenteDex.Singleton<UseItemManager>.GetInstance().UseDiffItemManager(this.mTrigger, this.mEventType, tInvLoc);
        }

        /// <summary>
        /// A rule matches when either criterion matches. The sheet-name test is checked first, and
        /// the type test is tried only if it fails.
        /// </summary>
        public bool IsFix(T3Sheets.ItemSheet sheet)
        {
            if (sheet == null)
            {
                return false;
            }
            if (!string.IsNullOrEmpty(this.mSheetName) && sheet.sheetID != null && sheet.sheetID.Name == this.mSheetName)
            {
                return true;
            }
            if (this.mItemType != Common.TItemType.UNDEFINED && sheet.m_ItemType == this.mItemType)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Resets every field before reading, so nothing from an earlier load survives. An
        /// unparsable item_type or event_type falls back to UNDEFINED or Unknown.
        /// </summary>
        public bool LoadFromConfig(XmlReader xmlReader)
        {
            if (xmlReader == null)
            {
                return false;
            }
            if (xmlReader.Name != "use")
            {
                return false;
            }
            this.mSheetName = null;
            this.mItemType = Common.TItemType.UNDEFINED;
            this.mEventType = Common.UseItemEventType.Unknown;
            this.mTrigger = string.Empty;
            this.mSheetName = xmlReader.GetAttribute("sheet");
            this.mTrigger = xmlReader.GetAttribute("trigger");
            string attribute = xmlReader.GetAttribute("item_type");
            if (!string.IsNullOrEmpty(attribute))
            {
                try
                {
                    this.mItemType = (Common.TItemType)((int)Enum.Parse(typeof(Common.TItemType), attribute));
                }
                catch (Exception)
                {
                    this.mItemType = Common.TItemType.UNDEFINED;
                }
            }
            string attribute2 = xmlReader.GetAttribute("event_type");
            if (!string.IsNullOrEmpty(attribute2))
            {
                try
                {
                    this.mEventType = (Common.UseItemEventType)((int)Enum.Parse(typeof(Common.UseItemEventType), attribute2));
                }
                catch (Exception)
                {
                    this.mEventType = Common.UseItemEventType.Unknown;
                }
            }
            return true;
        }
    }

    public class CUseConfigList
    {
        private List<UIToolTipManagerEx.CUseConfig> mConfList;

        public CUseConfigList()
        {
            this.mConfList = new List<UIToolTipManagerEx.CUseConfig>();
        }

        /// <summary>
        /// Reads every use element inside an item_use_config element, in document order. That order
        /// decides priority in GetUseConfig.
        /// </summary>
        public bool LoadFromFonfig(XmlReader xmlReader)
        {
            if (xmlReader == null)
            {
                return false;
            }
            if (xmlReader.Name != "item_use_config")
            {
                return false;
            }
            // A subtree reader limits the loop to this element's descendants.
            XmlReader xmlReader2 = xmlReader.ReadSubtree();
            if (xmlReader2 == null)
            {
                return false;
            }
            while (xmlReader2.Read())
            {
                if (xmlReader2.MoveToContent() == XmlNodeType.Element)
                {
                    // Each use element is added even when it sets neither sheet nor item_type.
                    // Such a rule can never match.
                    if (xmlReader2.Name == "use")
                    {
                        UIToolTipManagerEx.CUseConfig cUseConfig = new UIToolTipManagerEx.CUseConfig();
                        cUseConfig.LoadFromConfig(xmlReader2);
                        this.mConfList.Add(cUseConfig);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the first rule that matches the item now at the location. It returns null when
        /// there is no location, no item, no sheet or no matching rule, and HandleTipUse then falls
        /// back to a plain use.
        /// </summary>
        public UIToolTipManagerEx.CUseConfig GetUseConfig(INVENTORY.TInvLocation tInvLoc)
        {
            if (this.mConfList == null)
            {
                return null;
            }
            if (tInvLoc == null)
            {
                return null;
            }
            GameItemSlot item = FenteDex.Singleton<PlayerInvManager>.GetInstance().GetItem(tInvLoc);
            if (item == null)
            {
                return null;
            }
            T3Sheets.ItemSheet sheet = item.GetSheet();
            if (sheet == null)
            {
                return null;
            }
            // Scans in insertion order, so the rule declared first in the XML wins.
            int count = this.mConfList.Count;
            for (int i = 0; i < count; i++)
            {
                UIToolTipManagerEx.CUseConfig cUseConfig = this.mConfList[i];
                if (cUseConfig != null)
                {
                    if (cUseConfig.IsFix(sheet))
                    {
                        return cUseConfig;
                    }
                }
            }
            return null;
        }
    }

    private class CItemSequenceInfo
    {
        public int mSeqID;
        public UIToolTipManagerEx.TTipPlaceType mTipPlace;
    }

    /// <summary>
    /// Everything the tips window needs to draw one tooltip. A single instance is reused and
    /// overwritten by each OpenToolTip call.
    /// </summary>
    public class CTipShowParam
    {
        public UIToolTipManagerEx.CTipBtnCSS mTipButtons;
        public List<string> mTipString;
        /// <summary>
        /// Passed back with button actions. For item tips it is the item's TInvLocation, and for
        /// item tips of another character it is null.
        /// </summary>
        public object mHandleParam;
        public UIToolTipManagerEx.TTipPlaceType mTipSource;
        /// <summary>
        /// Screen position of the touch that opened the tip. It is zero when there is no current
        /// touch.
        /// </summary>
        public Vector3 mPos;
        public CTipShowParam()
        {
            this.mTipButtons = null;
            this.mTipString = null;
            this.mHandleParam = null;
            this.mTipSource = UIToolTipManagerEx.TTipPlaceType.enNB;
        }

        public int GetTipCount()
        {
            if (this.mTipString == null)
            {
                return 0;
            }
            return this.mTipString.Count;
        }

        /// <summary>
        /// Resets every field, including mPos, which the constructor leaves at its default value.
        /// </summary>
        public void Clear()
        {
            this.mTipButtons = null;
            this.mTipString = null;
            this.mHandleParam = null;
            this.mTipSource = UIToolTipManagerEx.TTipPlaceType.enNB;
            this.mPos = Vector3.zero;
        }
    }

    /// <summary>
    /// Sequence ID returned by the latest RequireItem or RequireItemList call. Both reply callbacks
    /// ignore any reply with a different ID, so only the newest request opens a tip.
    /// </summary>
    private int mCurItemSeqID;
	
	private UIToolTipManagerEx.TTipPlaceType mCurItemPlaceType;
	
	/// <summary>
	/// Location of the item whose tip was last requested. It is set to null when the tip is for
	/// another character's item.
	/// </summary>
	private INVENTORY.TInvLocation mCurInvLoc;
	
	/// <summary>
	/// Button sets from button_css, searched by key in load order.
	/// </summary>
	private List<UIToolTipManagerEx.CTipBtnCSS> mBtnCSSList;
	
	/// <summary>
	/// Indexed by the integer value of TTipPlaceType. It is allocated with 257 slots so that
	/// enOther (256) fits. Slots without a tip_config element stay null.
	/// </summary>
	private UIToolTipManagerEx.CTipConfig[] mTipConfigList;
	
	/// <summary>
	/// Created by LoadConfig. While it is null, the Use handler returns without doing anything.
	/// </summary>
	private UIToolTipManagerEx.CUseConfigList mItemUseConfigList;
	
	/// <summary>
	/// Created lazily by the first OpenToolTip call. FetchTipShowParam returns null until then.
	/// </summary>
	private UIToolTipManagerEx.CTipShowParam mTipShowParam;

	public UIToolTipManagerEx()
	{
	}

	/// <summary>
	/// Returns the shared instance itself. Its contents change whenever another tip is opened.
	/// </summary>
	public UIToolTipManagerEx.CTipShowParam FetchTipShowParam()
	{
		return this.mTipShowParam;
	}

	/// <summary>
	/// Maps the clicked button name to TTipButtonType and calls the matching handler with the same
	/// parameter.
	/// </summary>
	public void OnTipButtonClicked(string btnType, object param)
	{
		// Unknown names become enNB and reach the default case, so they are ignored.
		UIToolTipManagerEx.TTipButtonType tTipButtonType = UIToolTipManagerEx.CTipBtnCSS.FromString(btnType);
		switch (tTipButtonType)
		{
		case UIToolTipManagerEx.TTipButtonType.enDaZao:
			this.HandleTipDaZao(param);
			break;
		case UIToolTipManagerEx.TTipButtonType.enEquip:
			this.HandleTipEquip(param);
			break;
		case UIToolTipManagerEx.TTipButtonType.enEquipOff:
			this.HandleTipUnEquip(param);
			break;
		case UIToolTipManagerEx.TTipButtonType.enShow:
			this.HandleTipShow(param);
			break;
		case UIToolTipManagerEx.TTipButtonType.enSell:
			this.HandleTipSell(param);
			break;
		case UIToolTipManagerEx.TTipButtonType.enUpgrade:
			this.HandleTipUpgrade(param);
			break;
		case UIToolTipManagerEx.TTipButtonType.enComposition:
			this.HandleTipCompose(param);
			break;
		case UIToolTipManagerEx.TTipButtonType.enSwitch:
			this.HandleTipSwith(param);
			break;
		case UIToolTipManagerEx.TTipButtonType.enUse:
			this.HandleTipUse(param);
			break;
		case UIToolTipManagerEx.TTipButtonType.enSwallow:
			this.HandleTipSwallow(param);
			break;
		case UIToolTipManagerEx.TTipButtonType.enFashTrans:
			this.HandleTipFashTrans(param);
			break;
		case UIToolTipManagerEx.TTipButtonType.enFashUp:
			this.HandleTipFashUp(param);
			break;
		case UIToolTipManagerEx.TTipButtonType.enRemoveGem:
			this.HandleTipRemoveGem(param);
			break;
		case UIToolTipManagerEx.TTipButtonType.enSpecialItemUse:
			this.HandleTipSpecialItemUse(param);
			break;
		case UIToolTipManagerEx.TTipButtonType.enEquipGuide:
			this.HandleTipEquipGuide(param);
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Asks PlayerInvManager for an item belonging to the character charId. Clearing mCurInvLoc
	/// makes the reply skip the button lookup, which needs a local location.
	/// </summary>
	public void ShowItemToolTip(UIToolTipManagerEx.TTipPlaceType tPlaceType, ulong charId, INVENTORY.TInvLocation tInvLoc)
	{
		this.mCurItemPlaceType = tPlaceType;
		this.mCurInvLoc = null;
		this.mCurItemSeqID = FenteDex.Singleton<PlayerInvManager>.GetInstance().RequireItem(tInvLoc, new PlayerInvManager.HandleItemInfo(this.HandleOtherCharItemInfo), charId);
	}

	/// <summary>
	/// Shows the tip of a local item. It returns without a request when the location, item or sheet
	/// is missing. The place and location are stored for HandleItemInfo to read when the reply
	/// arrives.
	/// </summary>
	public void ShowItemToolTip(UIToolTipManagerEx.TTipPlaceType tPlaceType, INVENTORY.TInvLocation tInvLoc)
	{
		if (tInvLoc == null)
		{
			return;
		}
		GameItemSlot item = FenteDex.Singleton<PlayerInvManager>.GetInstance().GetItem(tInvLoc);
		if (item == null)
		{
			return;
		}
		T3Sheets.ItemSheet sheet = item.GetSheet();
		if (sheet == null)
		{
			return;
		}
		this.mCurItemPlaceType = tPlaceType;
		this.mCurInvLoc = tInvLoc;
		// Equipment in the bag requests a list: the bag item first, then every equip location for
		// that sheet that currently holds an item. Empty equip slots are left out of the request.
		if (tInvLoc.InvType == INVENTORY.TInventory.enBag && Common.ItemTypeSupport.IsEquipment(sheet.m_ItemType))
		{
			List<INVENTORY.TInvLocation> equipLocation = sheet.GetEquipLocation();
			List<INVENTORY.TInvLocation> list = new List<INVENTORY.TInvLocation>();
			list.Add(tInvLoc);
			if (equipLocation != null)
			{
				for (int i = 0; i < equipLocation.Count; i++)
				{
					GameItemSlot item2 = FenteDex.Singleton<PlayerInvManager>.GetInstance().GetItem(equipLocation[i]);
					if (item2 != null)
					{
						if (!item2.Empty())
						{
							list.Add(equipLocation[i]);
						}
					}
				}
			}
			// Charge 0 asks for local data. The returned ID replaces any older one, so a reply to
			// a previous request is ignored.
			this.mCurItemSeqID = FenteDex.Singleton<PlayerInvManager>.GetInstance().RequireItemList(list, new PlayerInvManager.HandleItemInfo(this.HandleItemInfo), 0uL);
		}
		else
		{
			this.mCurItemSeqID = FenteDex.Singleton<PlayerInvManager>.GetInstance().RequireItem(tInvLoc, new PlayerInvManager.HandleItemInfo(this.HandleItemInfo), 0uL);
		}
	}

	/// <summary>
	/// Parses one tip_config element into the mTipConfigList slot for its place attribute. It
	/// returns false when the place is missing or unknown. For example, "Other" maps to 256, which
	/// fits in the 257 slots, while an unknown name maps to enNB (257) and is rejected by the range
	/// check.
	/// </summary>
	private bool AddTipConf(ref XmlReader xmlReader)
	{
		if (this.mTipConfigList == null)
		{
			return false;
		}
		if (xmlReader == null)
		{
			return false;
		}
		if (xmlReader.Name != "tip_config")
		{
			return false;
		}
		string attribute = xmlReader.GetAttribute("place");
		if (string.IsNullOrEmpty(attribute))
		{
			return false;
		}
		int num = (int)UIToolTipManagerEx.CTipConfig.FromString(attribute);
		if (num < 0)
		{
			return false;
		}
		if (num >= this.mTipConfigList.Length)
		{
			return false;
		}
		UIToolTipManagerEx.CTipConfig cTipConfig = new UIToolTipManagerEx.CTipConfig();
		// The slot is replaced before the children are read, so a later tip_config with the same
		// place discards the earlier one completely.
		this.mTipConfigList[num] = cTipConfig;
		cTipConfig.mDefaultKey = xmlReader.GetAttribute("default_key");
		XmlReader xmlReader2 = xmlReader.ReadSubtree();
		// Goes through every descendant of this element and keeps each button_list whose
		// LoadFromXML call succeeds, in document order.
		while (xmlReader2 != null)
		{
			if (!xmlReader2.Read())
			{
				break;
			}
			if (xmlReader2.MoveToContent() == XmlNodeType.Element)
			{
				if (xmlReader2.Name == "button_list")
				{
					UIToolTipManagerEx.CTipButtonConfig cTipButtonConfig = new UIToolTipManagerEx.CTipButtonConfig();
					if (cTipButtonConfig.LoadFromXML(xmlReader2))
					{
						if (cTipConfig.mBtnCfgList == null)
						{
							cTipConfig.mBtnCfgList = new List<UIToolTipManagerEx.CTipButtonConfig>();
						}
						cTipConfig.mBtnCfgList.Add(cTipButtonConfig);
					}
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Adds one CTipBtnCSS for each list child that has a non-empty key attribute. Children without
	/// attributes or without a key are skipped.
	/// </summary>
	private bool LoadBtnCSS(ref XmlReader xmlReader)
	{
		if (this.mBtnCSSList == null)
		{
			return false;
		}
		if (xmlReader == null)
		{
			return false;
		}
		if (xmlReader.Name != "button_css")
		{
			return false;
		}
		XmlReader xmlReader2 = xmlReader.ReadSubtree();
		if (xmlReader2 == null)
		{
			return true;
		}
		while (xmlReader2.Read())
		{
			if (xmlReader2.MoveToContent() == XmlNodeType.Element)
			{
				if (xmlReader2.Name == "list")
				{
					if (xmlReader2.HasAttributes)
					{
						string attribute = xmlReader2.GetAttribute("key");
						string attribute2 = xmlReader2.GetAttribute("buttons");
						if (!string.IsNullOrEmpty(attribute))
						{
							UIToolTipManagerEx.CTipBtnCSS cTipBtnCSS = new UIToolTipManagerEx.CTipBtnCSS();
							this.mBtnCSSList.Add(cTipBtnCSS);
							cTipBtnCSS.mKey = attribute;
							// When the buttons attribute is missing, the set is still added but
							// mBtnList stays null.
							if (!string.IsNullOrEmpty(attribute2))
							{
								cTipBtnCSS.mBtnList = attribute2.Split(new char[]
								{
									':'
								});
							}
						}
					}
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Each call replaces all three tables, so reloading discards the previous config. Null text
	/// returns false before anything is cleared. Elements are handled in document order, wherever
	/// they appear in the tree.
	/// </summary>
	public bool LoadConfig(string xmlText)
	{
		if (xmlText == null)
		{
			return false;
		}
		this.mBtnCSSList = new List<UIToolTipManagerEx.CTipBtnCSS>();
		// 257 slots, indexed 0 through 256, so that enOther has a slot.
		this.mTipConfigList = new UIToolTipManagerEx.CTipConfig[257];
		this.mItemUseConfigList = new UIToolTipManagerEx.CUseConfigList();
		StringReader input = new StringReader(xmlText);
		XmlReader xmlReader = XmlReader.Create(input);
		if (xmlReader == null)
		{
			return false;
		}
		while (xmlReader.Read())
		{
			if (xmlReader.MoveToContent() == XmlNodeType.Element)
			{
				if (xmlReader.Name == "button_css")
				{
					this.LoadBtnCSS(ref xmlReader);
				}
				else
				{
					// tip_config and item_use_config are checked separately, each on the reader's
					// current name.
					if (xmlReader.Name == "tip_config")
					{
						this.AddTipConf(ref xmlReader);
					}
					if (xmlReader.Name == "item_use_config")
					{
						this.mItemUseConfigList.LoadFromFonfig(xmlReader);
					}
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Returns the first set whose key equals the given key exactly. A null or empty key returns
	/// null, so a rule without default_key produces a tip without buttons.
	/// </summary>
	private UIToolTipManagerEx.CTipBtnCSS GetButtonCSS(string key)
	{
		if (string.IsNullOrEmpty(key))
		{
			return null;
		}
		if (this.mBtnCSSList == null)
		{
			return null;
		}
		int count = this.mBtnCSSList.Count;
		for (int i = 0; i < count; i++)
		{
			UIToolTipManagerEx.CTipBtnCSS cTipBtnCSS = this.mBtnCSSList[i];
			if (cTipBtnCSS != null)
			{
				if (cTipBtnCSS.mKey == key)
				{
					return cTipBtnCSS;
				}
			}
		}
		return null;
	}

	private UIToolTipManagerEx.CTipBtnCSS GetTipButton(UIToolTipManagerEx.TTipPlaceType placeTyep)
	{
		return null;
	}

	/// <summary>
	/// Resolves buttons for an item tip in three steps: the place selects a CTipConfig, its rules
	/// select a key for the item at the location, and that key selects a CTipBtnCSS. A null at any
	/// step gives null.
	/// </summary>
	private UIToolTipManagerEx.CTipBtnCSS GetTipButton(UIToolTipManagerEx.TTipPlaceType placeType, INVENTORY.TInvLocation tLoc)
	{
		int num = (int)placeType;
		if (this.mTipConfigList == null)
		{
			return null;
		}
		if (num < 0)
		{
			return null;
		}
		if (num >= this.mTipConfigList.Length)
		{
			return null;
		}
		// Null when LoadConfig found no tip_config for this place.
		UIToolTipManagerEx.CTipConfig cTipConfig = this.mTipConfigList[num];
		if (cTipConfig == null)
		{
			return null;
		}
		string key = cTipConfig.GetKey(tLoc);
		UIToolTipManagerEx.CTipBtnCSS buttonCSS = this.GetButtonCSS(key);
		return buttonCSS;
	}

	/// <summary>
	/// Shows a single text tip. A null or empty string is ignored. The shared CTipShowParam is
	/// filled in before the window opens.
	/// </summary>
	public void OpenToolTip(string tip, UIToolTipManagerEx.CTipBtnCSS tipButton=null, object tipParam=null, UIToolTipManagerEx.TTipPlaceType tTipPos = UIToolTipManagerEx.TTipPlaceType.enNB)
	{
		if (string.IsNullOrEmpty(tip))
		{
			return;
		}
		if (this.mTipShowParam == null)
		{
			this.mTipShowParam = new UIToolTipManagerEx.CTipShowParam();
		}
		List<string> list = new List<string>();
		list.Add(tip);
		this.mTipShowParam.mTipString = list;
		this.mTipShowParam.mTipButtons = tipButton;
		this.mTipShowParam.mHandleParam = tipParam;
		this.mTipShowParam.mTipSource = tTipPos;
		// UICamera.currentTouch.pos is a Vector2. Assigning it to the Vector3 field sets z to 0.
		Vector2 v = (UICamera.currentTouch == null) ? Vector2.zero : UICamera.currentTouch.pos;
		this.mTipShowParam.mPos = v; 
		GameUIManager.instance.ShowWindow("PTi_Tips", true, null, null);
	}

	/// <summary>
	/// Like the single-string overload, but it stores the caller's list without copying it, so
	/// later changes to that list show up in the shared parameters.
	/// </summary>
	public void OpenToolTip(List<string> tipList,  UIToolTipManagerEx.CTipBtnCSS tipButton=null, object tipParam=null, UIToolTipManagerEx.TTipPlaceType tTipPos = UIToolTipManagerEx.TTipPlaceType.enNB)
	{
		if (tipList == null || tipList.Count <= 0)
		{
			return;
		}
		if (this.mTipShowParam == null)
		{
			this.mTipShowParam = new UIToolTipManagerEx.CTipShowParam();
		}
		this.mTipShowParam.mTipString = tipList;
		this.mTipShowParam.mTipButtons = tipButton;
		this.mTipShowParam.mHandleParam = tipParam;
		this.mTipShowParam.mTipSource = tTipPos;
		Vector2 v = (UICamera.currentTouch == null) ? Vector2.zero : UICamera.currentTouch.pos;
		this.mTipShowParam.mPos = v; 
		GameUIManager.instance.ShowWindow("PTi_Tips", true, null, null);
	}

	/// <summary>
	/// Builds one tooltip string per non-null item using the bag tooltip layout, then opens them
	/// together. Null items are skipped, so the number of strings can be lower than the number of
	/// items.
	/// </summary>
	private void OpenItemToolTip(UIToolTipManagerEx.TTipPlaceType tTipPlaceType, List<GameItemEx> itemList, UIToolTipManagerEx.CTipBtnCSS tipButton, object tipParam)
	{
		if (itemList == null)
		{
			return;
		}
		int count = itemList.Count;
		List<string> list = new List<string>();
		for (int i = 0; i < itemList.Count; i++)
		{
			GameItemEx gameItemEx = itemList[i];
			if (gameItemEx != null)
			{
				List<GameItemEx.ItemToolTipBlock> bagTPCSS = FenteDex.Singleton<UIItemBase.ItemToolTipCSS>.GetInstance().GetBagTPCSS();
				string tooltip = gameItemEx.GetTooltip(bagTPCSS, false);
				list.Add(tooltip);
			}
		}
		this.OpenToolTip(list, tipButton, tipParam, tTipPlaceType);
	}

	/// <summary>
	/// Wraps a caller's button names in a new CTipBtnCSS with the fixed key "key". The result is
	/// not added to mBtnCSSList.
	/// </summary>
	public UIToolTipManagerEx.CTipBtnCSS GetConsumeBtnCSS(string[] btnList)
	{
		if (btnList == null)
		{
			return null;
		}
		return new UIToolTipManagerEx.CTipBtnCSS
		{
			mKey = "key",
			mBtnList = btnList
		};
	}

	/// <summary>
	/// Opens the polish window for the item. The preview unit is set before the window is shown.
	/// </summary>
	private void HandleTipDaZao(object param)
	{
		INVENTORY.TInvLocation tInvLocation = param as INVENTORY.TInvLocation;
		if (tInvLocation == null)
		{
			return;
		}
		// Starts as Count and becomes Combine only for Designer items.
		PolishViewType type = PolishViewType.Count;
		GameItemSlot item = FenteDex.Singleton<PlayerInvManager>.GetInstance().GetItem(tInvLocation);
		if (item == null)
		{
			return;
		}
		T3Sheets.ItemSheet sheet = item.GetSheet();
		if (sheet != null && sheet.m_ItemType == Common.TItemType.Designer)
		{
			type = PolishViewType.Combine;
		}
		UIPolishPcEx.GetNewPrePolishUnit().SetPolishPreItemUnit(tInvLocation, type);
		GameUIManager.instance.ShowWindow("PEP_EquipPolish", true, null, null);
	}

	/// <summary>
	/// Only acts on items in the bag and sends the bag slot index to PlayerInvManager.
	/// </summary>
	private void HandleTipEquip(object param)
	{
		INVENTORY.TInvLocation tInvLocation = param as INVENTORY.TInvLocation;
		if (tInvLocation == null)
		{
			return;
		}
		if (tInvLocation.InvType != INVENTORY.TInventory.enBag)
		{
			return;
		}
		FenteDex.Singleton<PlayerInvManager>.GetInstance().RequireEquipItem(tInvLocation.Slot);
	}

	/// <summary>
	/// Only acts on items in the equipment inventory.
	/// </summary>
	private void HandleTipUnEquip(object param)
	{
		INVENTORY.TInvLocation tInvLocation = param as INVENTORY.TInvLocation;
		if (tInvLocation == null)
		{
			return;
		}
		if (tInvLocation.InvType != INVENTORY.TInventory.enEquipment)
		{
			return;
		}
		FenteDex.Singleton<PlayerInvManager>.GetInstance().RequireUnEquipItem(tInvLocation.Slot);
	}

	/// <summary>
	/// Puts the location's chat string into a new list for the chat window.
	/// </summary>
	private void HandleTipShow(object param)
	{
		INVENTORY.TInvLocation tInvLocation = param as INVENTORY.TInvLocation;
		if (tInvLocation == null)
		{
			return;
		}
		List<string> list = new List<string>();
		list.Add(tInvLocation.ToChatString());
		// The chat window opens only if the chat panel is hidden. If it is already visible,
		// nothing is sent.
		if (!GameUIManager.instance.IsPanelVisible("PC2_Chat"))
		{
			FenteDex.Singleton<FenteDex.ChatManager>.GetInstance().ShowChatWindow(FenteDex.Singleton<FenteDex.ChatManager>.GetInstance().GetUIChatChannel(), list);
		}
	}

	/// <summary>
	/// Sells the slot's entire current quantity. The bag check runs after the lookup and before the
	/// null test, and items outside the bag are ignored.
	/// </summary>
	private void HandleTipSell(object param)
	{
		INVENTORY.TInvLocation tInvLocation = param as INVENTORY.TInvLocation;
		if (tInvLocation == null)
		{
			return;
		}
		GameItemSlot item = FenteDex.Singleton<PlayerInvManager>.GetInstance().GetItem(tInvLocation);
		if (tInvLocation.InvType != INVENTORY.TInventory.enBag)
		{
			return;
		}
		if (item == null)
		{
			return;
		}
		FenteDex.Singleton<PlayerInvManager>.GetInstance().RequireSellItem(tInvLocation.Slot, item.GetQuantity());
	}

	private void HandleTipUpgrade(object param)
	{
	}

	/// <summary>
	/// Acts only on Gem items and opens the gem window with the argument "2".
	/// </summary>
	private void HandleTipCompose(object param)
	{
		INVENTORY.TInvLocation tInvLocation = param as INVENTORY.TInvLocation;
		if (tInvLocation == null)
		{
			return;
		}
		GameItemSlot item = FenteDex.Singleton<PlayerInvManager>.GetInstance().GetItem(tInvLocation);
		if (item == null)
		{
			return;
		}
		T3Sheets.ItemSheet sheet = item.GetSheet();
		if (sheet == null)
		{
			return;
		}
		// Items of any other type do nothing.
		if (sheet.m_ItemType == Common.TItemType.Gem)
		{
			int num = 2;
			List<string> list = new List<string>();
			list.Add(num.ToString());
			GameUIManager.instance.ShowWindow("PGe_GemSelf", true, list, null);
		}
	}

	/// <summary>
	/// The same gem-only path as HandleTipCompose, but it passes "3" to the gem window.
	/// </summary>
	private void HandleTipSwith(object param)
	{
		INVENTORY.TInvLocation tInvLocation = param as INVENTORY.TInvLocation;
		if (tInvLocation == null)
		{
			return;
		}
		GameItemSlot item = FenteDex.Singleton<PlayerInvManager>.GetInstance().GetItem(tInvLocation);
		if (item == null)
		{
			return;
		}
		T3Sheets.ItemSheet sheet = item.GetSheet();
		if (sheet == null)
		{
			return;
		}
		if (sheet.m_ItemType == Common.TItemType.Gem)
		{
			int num = 3;
			List<string> list = new List<string>();
			list.Add(num.ToString());
			GameUIManager.instance.ShowWindow("PGe_GemSelf", true, list, null);
		}
	}

	/// <summary>
	/// Tries the configured use rules first and falls back to PlayerInvManager.UseItem when no rule
	/// matches the item.
	/// </summary>
	private void HandleTipUse(object param)
	{
		INVENTORY.TInvLocation tInvLocation = param as INVENTORY.TInvLocation;
		if (tInvLocation == null)
		{
			return;
		}
		if (this.mItemUseConfigList == null)
		{
			return;
		}
		UIToolTipManagerEx.CUseConfig useConfig = this.mItemUseConfigList.GetUseConfig(tInvLocation);
		if (useConfig == null)
		{
			FenteDex.Singleton<PlayerInvManager>.GetInstance().UseItem(tInvLocation);
			return;
		}
		// A matching rule sends its trigger and event type instead of using the item directly.
		useConfig.PushEvent(tInvLocation);
	}

	/// <summary>
	/// Fills a quantity-input parameter for the swallow action: the whole stack as the maximum
	/// count, plus the cost from MagicWeaponManager. It stores this parameter on that manager
	/// before OnRealSwallow runs, either immediately or after the user confirms.
	/// </summary>
	private void HandleTipSwallow(object param)
	{
		INVENTORY.TInvLocation tInvLocation = param as INVENTORY.TInvLocation;
		if (tInvLocation == null)
		{
			return;
		}
		GameItemSlot item = FenteDex.Singleton<PlayerInvManager>.GetInstance().GetItem(tInvLocation);
		if (item == null)
		{
			return;
		}
		ConsignNBInputPanel.ItemNBInputParam itemNBInputParam = new ConsignNBInputPanel.ItemNBInputParam();
		itemNBInputParam.mEventId = Common.GameEventID.GENBItemSwallow;
		itemNBInputParam.mMaxCount = item.GetQuantity();
		itemNBInputParam.mInvLoc = tInvLocation;
		itemNBInputParam.mCostMoney = FenteDex.Singleton<FenteDex.MagicWeaponManager>.GetInstance().GetResolveItemCost(tInvLocation);
		FenteDex.Singleton<FenteDex.MagicWeaponManager>.GetInstance().mInputParam = itemNBInputParam;
		// Items whose ItemClass is 4 or higher go through the confirmation window, which calls
		// OnRealSwallow when the user affirms. Lower classes call it right away.
		if ((int)item.GetSheet().ItemClass >= 4)
		{
			FenteDex.Singleton<AffrimManager>.GetInstance().OnAffirmed = new Common.VoidDelegate(FenteDex.Singleton<FenteDex.MagicWeaponManager>.GetInstance().OnRealSwallow);
			FenteDex.Singleton<AffrimManager>.GetInstance().WarningWords = T3StringManager.StringManagerParser.instance().GetStaticStringVal("warning_swallow");
			GameUIManager.instance.ShowWindow("PAF_Affirm", true, null, null);
		}
		else
		{
			FenteDex.Singleton<FenteDex.MagicWeaponManager>.GetInstance().OnRealSwallow();
		}
	}

	private void HandleTipFashTrans(object param)
	{
	}

	private void HandleTipFashUp(object param)
	{
	}

	/// <summary>
	/// Raises a client event and ignores the parameter.
	/// </summary>
	private void HandleTipRemoveGem(object param)
	{
		FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().AddEvent(Common.GameEventID.GEGemClick);
	}
	
	/// <summary>
	/// Opens the gold bag window, passing the slot number as a string argument.
	/// </summary>
	private void HandleGoldenBagUse(INVENTORY.TInvLocation tInvLoc)
	{
		if (tInvLoc == null)
		{
			return;
		}
		int slot = tInvLoc.Slot;
		List<string> list = new List<string>();
		list.Add(slot.ToString());
		GameUIManager.instance.ShowWindow("PGB_GoldBag", true, list, null);		
	}
	
	/// <summary>
	/// Opens the rename window, passing the slot number as a string argument.
	/// </summary>
	private void HandleChangeNameBookUse(INVENTORY.TInvLocation tInvLoc)
	{
		if (tInvLoc == null)
		{
			return;
		}
		int slot = tInvLoc.Slot;
		List<string> list = new List<string>();
		list.Add(slot.ToString());
		GameUIManager.instance.ShowWindow("PRe_Rename", true, list, null);	
	}

	/// <summary>
	/// Sends special items to their own windows based on item type. Types other than GoldenBag and
	/// ChangeNameBook do nothing.
	/// </summary>
	private void HandleTipSpecialItemUse(object param)
	{
		INVENTORY.TInvLocation tInvLoc = param as INVENTORY.TInvLocation;
		if (tInvLoc == null)
		{
			return;
		}
		GameItemSlot item = FenteDex.Singleton<PlayerInvManager>.GetInstance().GetItem(tInvLoc);
		if (item == null)
		{
			return;
		}
		T3Sheets.ItemSheet sheet = item.GetSheet();
		if (sheet == null)
		{
			return;
		}
		Common.TItemType m_ItemType = sheet.m_ItemType;
		switch (m_ItemType)
		{
		case Common.TItemType.GoldenBag:
			this.HandleGoldenBagUse(tInvLoc);			
			break;
		case Common.TItemType.ChangeNameBook:
			this.HandleChangeNameBookUse(tInvLoc);			
			break;
		}
	}

	/// <summary>
	/// Opens the equipment guide with three arguments: a tier number, a guide index and the name of
	/// the item type. The tier and index depend on the item's class and on the player's level.
	/// </summary>
	private void HandleTipEquipGuide(object param)
	{
		INVENTORY.TInvLocation tInvLocation = param as INVENTORY.TInvLocation;
		if (tInvLocation == null)
		{
			return;
		}
		GameItemSlot item = FenteDex.Singleton<PlayerInvManager>.GetInstance().GetItem(tInvLocation);
		if (item == null)
		{
			return;
		}
		T3Sheets.ItemSheet sheet = item.GetSheet();
		if (sheet == null)
		{
			return;
		}
		int num = 0;
		FenteDex.UserEntity userEntity = FenteDex.Singleton<FenteDex.EntityManager>.GetInstance().GetUserEntity();
		if (userEntity == null)
		{
			return;
		}
		List<string> list = new List<string>();
		// Items that are neither Purple nor Orange get tier 0 and index 0.
		if (sheet.ItemClass != Common.TItemClass.Purple && sheet.ItemClass != Common.TItemClass.Orange)
		{
			list.Add(0.ToString());
			list.Add(0.ToString());
			list.Add(sheet.m_ItemType.ToString());
			GameUIManager.instance.ShowWindow("PEG_EquipGuide", true, list, null);			
		}
		else
		{
			// The player's level is looked up here only for Purple or Orange items. A failed
			// purple_equip level-key lookup falls back to "0","0".
			num = userEntity.GetLevelValue();
			int num2 = 0;
			if (!FenteDex.Singleton<EquipeGuideManager>.GetInstance().GetLevelKeyFromUserLevel(EquipItemType.purple_equip, num, ref num2))
			{
				list.Add(0.ToString());
				list.Add(0.ToString());
				list.Add(sheet.m_ItemType.ToString());
				GameUIManager.instance.ShowWindow("PEG_EquipGuide", true, list, null);				
			}
			else
			{
				// When the player is below the item's userMinLevel, an error is logged and the
				// guide shows the item's own class: tier 0 for Purple, tier 1 for Orange.
				if (num < (int)sheet.userMinLevel)
				{
					Debug.LogError("userLevel < equipSheet.userMinLevel！！！！！！！！！！");
					if (sheet.ItemClass == Common.TItemClass.Purple)
					{
						list.Add(0.ToString());
						list.Add(FenteDex.Singleton<EquipeGuideManager>.GetInstance().GetIndexFromLevelKey(EquipItemType.purple_equip, num2).ToString());
						list.Add(sheet.m_ItemType.ToString());
					}
					else if (sheet.ItemClass == Common.TItemClass.Orange)
					{
						list.Add(1.ToString());
						list.Add(FenteDex.Singleton<EquipeGuideManager>.GetInstance().GetIndexFromLevelKey(EquipItemType.orange_equip, num2).ToString());
						list.Add(sheet.m_ItemType.ToString());
					}
					GameUIManager.instance.ShowWindow("PEG_EquipGuide", true, list, null);
					return;
				}
				int num3 = 0;
				// A Purple item moves up to the orange_equip guide when the player's level has an
				// orange key. For example, that gives tier "1" with the orange index. Otherwise
				// the guide stays on the purple entry.
				if (sheet.ItemClass == Common.TItemClass.Purple)
				{
					if (FenteDex.Singleton<EquipeGuideManager>.GetInstance().GetLevelKeyFromUserLevel(EquipItemType.orange_equip, num, ref num3))
					{
						list.Add(1.ToString());
						list.Add(FenteDex.Singleton<EquipeGuideManager>.GetInstance().GetIndexFromLevelKey(EquipItemType.orange_equip, num3).ToString());
						list.Add(sheet.m_ItemType.ToString());
					}
					else
					{
						list.Add(0.ToString());
						list.Add(FenteDex.Singleton<EquipeGuideManager>.GetInstance().GetIndexFromLevelKey(EquipItemType.purple_equip, num2).ToString());
						list.Add(sheet.m_ItemType.ToString());
					}
				}
				else if (sheet.ItemClass == Common.TItemClass.Orange)
				{
					// An Orange item moves up to the god_equip guide, tier "2", when the player's
					// level has a god key. Otherwise it uses tier "1" with the purple_equip index.
					if (FenteDex.Singleton<EquipeGuideManager>.GetInstance().GetLevelKeyFromUserLevel(EquipItemType.god_equip, num, ref num3))
					{
						list.Add(2.ToString());
						list.Add(FenteDex.Singleton<EquipeGuideManager>.GetInstance().GetIndexFromLevelKey(EquipItemType.god_equip, num3).ToString());
						list.Add(sheet.m_ItemType.ToString());
					}
					else
					{
						list.Add(1.ToString());
						list.Add(FenteDex.Singleton<EquipeGuideManager>.GetInstance().GetIndexFromLevelKey(EquipItemType.purple_equip, num2).ToString());
						list.Add(sheet.m_ItemType.ToString());
					}
				}
				GameUIManager.instance.ShowWindow("PEG_EquipGuide", true, list, null);				
			}
		}
	}

	/// <summary>
	/// Reply to ShowItemToolTip for another character. Stale replies are dropped, and the tip opens
	/// with no buttons and no handle parameter.
	/// </summary>
	private void HandleOtherCharItemInfo(int retCode, int seqID, List<GameItemEx> itemList)
	{
		if (seqID != this.mCurItemSeqID)
		{
			return;
		}
		this.OpenItemToolTip(this.mCurItemPlaceType, itemList, null, null);
	}

	/// <summary>
	/// Reply for a local item. The button set is resolved at this point, against the inventory as
	/// it is when the reply arrives.
	/// </summary>
	private void HandleItemInfo(int retCode, int seqID, List<GameItemEx> itemList)
	{
		if (seqID != this.mCurItemSeqID)
		{
			return;
		}
		// Uses the place and location that the latest ShowItemToolTip call stored.
		UIToolTipManagerEx.CTipBtnCSS tipButton = this.GetTipButton(this.mCurItemPlaceType, this.mCurInvLoc);
		this.OpenItemToolTip(this.mCurItemPlaceType, itemList, tipButton, this.mCurInvLoc);
	}
	
	/// <summary>
	/// Null after a tip for another character's item, or before any item tip has been shown.
	/// </summary>
	public INVENTORY.TInvLocation GetCurInvLoc()
	{
		return this.mCurInvLoc;
	}

}
