/*
 * Holds the shared state behind the gifts and item preview window on a singleton: an item-sheet
 * list or a gift's item list, an optional callback with its button text and title, and a
 * probability flag. LoadGiftsItemConfig parses XML into per-gift item lists and per-gift flags
 * that persist across openings. The SetItemInfo overloads and the present-item SetShowItemInfo
 * fill the per-opening fields, then call ShowPanel with one mode string, "ItemSheet" or
 * "GiftsName", for the "PGS_GiftsShow" window. For a gift name with no configured list, its item
 * tooltip opens instead. ItemShowPanel reads the state back through the getters and calls
 * ClearInfo on close, which keeps the loaded config.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using T3Sheets;
using System.Xml;
using System.IO;

namespace FenteDex
{
    internal class ItemShowManager : Singleton<ItemShowManager>
    {
        /// <summary>
        /// Signature of the callback run by the panel's delegate button; it takes no arguments and
        /// returns nothing.
        /// </summary>
        public delegate void ButtonClicked();

        /// <summary>
        /// These are keys for T3StringManager's static string lookup, not display text; Confirm is
        /// the panel's default button text and Gift_Preview its default title.
        /// </summary>
        public static string Confirm = "Confirm";
        public static string Gift_Preview = "Gift_Preview";
        public static string reward = "reward";

        public static string Gift_Show_Button_Name = "Gift_Show_Button_Name";
        public static string Gift_Show_Title = "Gift_Show_Title";
        public static string Goods_Preview = "Goods_Preview";
        /// <summary>
        /// Static, so the callback belongs to the type rather than the instance; ItemShowPanel
        /// calls it directly when its delegate button is pressed, and Clear and ClearInfo set it
        /// back to null.
        /// </summary>
        public static ButtonClicked mButtonClicked;

        /// <summary>
        /// Sheets shown in "ItemSheet" mode; only the list overload of SetItemInfo assigns a list
        /// here.
        /// </summary>
        private List<ItemSheet> mItemSheetList;
        /// <summary>
        /// Items shown in "GiftsName" mode. SetItemInfo(string) assigns the list held in
        /// mGiftsItemDict itself, so changing this list changes the stored config too.
        /// </summary>
        private List<ShowItemInfo> mItemInfoList;
        /// <summary>
        /// Gift name to its item list, filled by LoadGiftsItemConfig; ClearInfo leaves it intact,
        /// only Clear and a reload empty it.
        /// </summary>
        private Dictionary<string, List<ShowItemInfo>> mGiftsItemDict = new Dictionary<string, List<ShowItemInfo>>();
        /// <summary>
        /// Gift name to its lower-cased IsProbability text; LoadGiftsItemConfig writes into it
        /// without clearing first, so entries from an earlier load stay unless the same name is
        /// loaded again.
        /// </summary>
        private Dictionary<string, string> mGiftsProbability = new Dictionary<string, string>();
        private string mButtonName = string.Empty;
        private string mTitle = string.Empty;
        /// <summary>
        /// Kept as text; the panel hides its probability prompt only when this is exactly "false".
        /// A GiftsName element with a Name but no IsProbability attribute stores an empty string,
        /// which shows the prompt.
        /// </summary>
        private string mProbability = "false";
        /// <summary>
        /// Read by ItemShowPanel.SetButtonState, which overrides the button text with Confirm only
        /// while this is false; closing the panel sets it back to true.
        /// </summary>
        private bool isDisable = true;

        public void Init()
        {
        }

        /// <summary>
        /// Full reset: does what ClearInfo does and also empties both loaded gift dictionaries, so
        /// gift names no longer resolve until LoadGiftsItemConfig runs again.
        /// </summary>
        public void Clear()
        {
            mItemSheetList = null;
            mItemInfoList = null;
            mButtonName = string.Empty;
            mTitle = string.Empty;
            mButtonClicked = null;
            mGiftsItemDict.Clear();
            mGiftsProbability.Clear();
            mProbability = "false";
        }

        /// <summary>
        /// Builds mItemInfoList from loot entries, using each entry's quality as the shown count
        /// and skipping entries whose sheetId has no item sheet. It does not set the callback,
        /// button text or title and does not open the panel.
        /// </summary>
        public void SetShowItemInfo(DungeonRushManager.SLootItem[] lootItem)
        {
            // Null input returns early and leaves the previous list in place.
            if (lootItem == null)
            {
                return;
            }

            if (mItemInfoList == null)
            {
                mItemInfoList = new List<ShowItemInfo>();
            }
            // A fresh list is used, so its contents are replaced rather than appended to.
            mItemInfoList = new List<ShowItemInfo>();

            for (int i = 0; i < lootItem.Length; ++i)
            {
                ShowItemInfo info = new ShowItemInfo();

                ItemSheet sheet = SheetManager.GetInstance().GetItemSheet(lootItem[i].sheetId);
                if (sheet == null)
                {
                    continue;
                }
                // The sheet ID string is stored so GiftsItem.FillGiftsInfo can look the sheet up
                // again by name.
                info.itemName = sheet.sheetID.GetSheetID();
                info.itemNumber = lootItem[i].quality;
                mItemInfoList.Add(info);
            }
        }

        /// <summary>
        /// Resets only the fields used for one opening of the panel; the gift config in
        /// mGiftsItemDict and mGiftsProbability is kept. ItemShowPanel.OnClose calls this.
        /// </summary>
        public void ClearInfo()
        {
            mItemSheetList = null;
            mItemInfoList = null;
            mButtonName = string.Empty;
            mTitle = string.Empty;
            mButtonClicked = null;
            mProbability = "false";
        }

        /// <summary>
        /// 加载表
        /// </summary>
        /// <param name="xmlText"></param>
        public void LoadGiftsItemConfig(string xmlText)
        {
            mGiftsItemDict.Clear();

            // Reads forward-only. Expected shape: Gifts elements, each with a GiftsName element
            // carrying Name and optional IsProbability, then Item elements carrying ItemName and
            // ItemNumber. Example: a Gifts block whose GiftsName has Name "A", followed by two
            // Items, yields mGiftsItemDict["A"] with two entries.
            XmlReader reader = XmlReader.Create(new StringReader(xmlText));
            while (reader.Read())
            {
                // Recreated on every outer Read, so a gift's name and items only live for one
                // Gifts subtree.
                string giftName = string.Empty;
                string isProbability = string.Empty;
                List<ShowItemInfo> infoList = new List<ShowItemInfo>();

                if (reader.MoveToContent() == XmlNodeType.Element && reader.Name == "Gifts")
                {
                    // ReadSubtree limits the inner loop to the current Gifts element; closing it
                    // leaves the outer reader on that element's end tag, so the next outer Read
                    // continues after it.
                    XmlReader inner = reader.ReadSubtree();
                    if (inner == null)
                    {
                        continue;
                    }

                    while (inner.Read())
                    {
                        ShowItemInfo info = new ShowItemInfo();

                        // An Item read before the GiftsName element in the same block is dropped,
                        // because giftName is still empty at that point.
                        if (inner.MoveToContent() == XmlNodeType.Element && inner.Name == "GiftsName")
                        {
                            //存储礼品包查看详细信息是否显示概率的字段
                            if (inner.HasAttributes)
                            {
                                if (inner.GetAttribute("Name") != null)
                                {
                                    giftName = inner.GetAttribute("Name");
                                }
                                if (inner.GetAttribute("IsProbability") != null)
                                {
                                    isProbability=inner.GetAttribute("IsProbability");
                                }
                                // Lower-cased so that "False" or "FALSE" in the XML still hides
                                // the prompt, since the panel compares against "false".
                                mGiftsProbability[giftName] = isProbability.ToLower();
                            }
                        }
                        else if (inner.MoveToContent() == XmlNodeType.Element && inner.Name == "Item")
                        {
                            if (inner.HasAttributes)
                            {
                                if (inner.GetAttribute("ItemName") != null)
                                {
                                    info.itemName = inner.GetAttribute("ItemName");
                                }
                                // A missing or non-integer ItemNumber gives a count of 0, because
                                // int.TryParse writes 0 to number when it fails; for example "x3"
                                // yields 0.
                                int number = 0;
                                if (inner.GetAttribute("ItemNumber") != null)
                                {
                                    bool isDouble = int.TryParse(inner.GetAttribute("ItemNumber"), out number);
                                    if (!isDouble)
                                    {
                                        info.itemNumber = 0;
                                    }
                                    info.itemNumber = number;
                                }
                                else
                                {
                                    info.itemNumber = 0;
                                }
                            }

                            if (giftName != "" && giftName != string.Empty && info != null)
                            {
                                infoList.Add(info);
                            }
                        }
                    }
                    inner.Close();
                }

                // Runs after every outer Read, but only a parsed Gifts block sets giftName; a
                // later block with the same Name replaces the earlier item list.
                if (giftName != "" && giftName != string.Empty && infoList != null)
                {
                    mGiftsItemDict[giftName] = infoList;
                }
            }

            reader.Close();
        }

        /// <summary>
        /// 传要显示物品的物品表列表(ItemSheet)
        /// </summary>
        /// <param name="itemSheetList"></param>提供的显示物品的ItemSheet列表
        /// <param name="fun"></param>供调用的回调函数
        /// <param name="buttonName"></param>回调函数的按钮名字，可选
        /// <param name="title"></param>大标题提示，可选
        public void SetItemInfo(List<ItemSheet> itemSheetList,ButtonClicked fun = null,string buttonName = null,string title = null)
        {
            if (itemSheetList == null)
            {
                return;
            }
            // State is stored before the window opens so ItemShowPanel can read it back through
            // the getters; a null buttonName or title makes the panel fall back to Confirm and
            // Gift_Preview.
            mButtonClicked = fun;
            mItemSheetList = itemSheetList;
            mButtonName = buttonName;
            mTitle = title;

            // This single mode argument makes ItemShowPanel.ShowItem call ShowSheetInfo.
            List<string> args = new List<string>();
            args.Add("ItemSheet");
            ShowPanel(args);
        }

        /// <summary>
        /// 传礼品包显示物品的物品表(ItemSheet)
        /// </summary>
        /// <param name="itemSheet"></param>
        ///<param name="fun"></param>供调用的回调函数
        /// <param name="buttonName"></param>回调函数的按钮名字，可选
        /// <param name="title"></param>大标题提示，可选
        public void SetItemInfo(ItemSheet itemSheet, ButtonClicked fun = null, string buttonName = null, string title = null)
        {
            if (itemSheet == null)
            {
                return;
            }

            // Forwards the sheet's Name, which then serves as the key into mGiftsItemDict.
            SetItemInfo(itemSheet.sheetID.Name, fun, buttonName, title);
        }

        /// <summary>
        /// 传礼包的名称
        /// </summary>
        /// <param name="giftsName"></param>
        ///<param name="fun"></param>供调用的回调函数
        /// <param name="buttonName"></param>回调函数的按钮名字，可选
        /// <param name="title"></param>大标题提示，可选
        public void SetItemInfo(string giftsName,ButtonClicked fun = null,string buttonName = null,string title = null)
        {
            if (giftsName == null || giftsName == "" || giftsName == string.Empty)
            {
                return;
            }

            // Looked up first so the fallbacks below can open the plain item tooltip when no gift
            // content is configured for this name.
            ItemSheet itemSheet = SheetManager.GetInstance().GetItemSheet(giftsName);
            if (mGiftsProbability == null || mGiftsItemDict == null)
            {
                if (itemSheet != null)
                {
                    UIToolTipManagerEx.GetInstance().OpenToolTip(itemSheet.GetTooltip(UIItemBase.ItemToolTipCSS.GetInstance().GetBagTPCSS(), true), null, null, UIToolTipManagerEx.TTipPlaceType.enNB);
                }
                return;
            }
            // Reset first so a name missing from the config cannot leave the previous list in
            // place. Example: the config has only "A"; SetItemInfo("B") finds no entry and opens
            // B's tooltip, if B has a sheet, instead of the panel.
            mItemInfoList = null;
            if (mGiftsItemDict.ContainsKey(giftsName))
            {
                mItemInfoList = mGiftsItemDict[giftsName];
            }
            if (mItemInfoList == null)
            {
                if (itemSheet != null)
                {
                    UIToolTipManagerEx.GetInstance().OpenToolTip(itemSheet.GetTooltip(UIItemBase.ItemToolTipCSS.GetInstance().GetBagTPCSS(), true), null, null, UIToolTipManagerEx.TTipPlaceType.enNB);
                }
                return;
            }
            // Set only once a gift list exists, so the tooltip fallback leaves the previous
            // callback, button text and title as they were.
            mButtonClicked = fun;
            mButtonName = buttonName;
            mTitle = title;

            //判断是否需要存储概率
            if (mGiftsProbability.ContainsKey(giftsName))
            {
                // Without a flag entry mProbability keeps its current value, which ClearInfo
                // resets to "false" when the panel closes.
                mProbability = mGiftsProbability[giftsName];
            }

            List<string> args = new List<string>();
            args.Add("GiftsName");
            ShowPanel(args);
        }

        /// <summary>
        /// 礼包或物品公用方法
        /// </summary>
        /// <param name="gameItem"></param>
        ///<param name="fun"></param>供调用的回调函数
        /// <param name="buttonName"></param>回调函数的按钮名字，可选
        /// <param name="title"></param>大标题提示，可选
        public void SetItemInfo(GameItemSlot gameItem, ButtonClicked fun = null, string buttonName = null, string title = null)
        {
            // Both the slot and its sheet must exist; the sheet Name then serves as the gift key,
            // as in the ItemSheet overload.
            if (gameItem == null || gameItem.GetSheet() == null)
            {
                return;
            }
            Singleton<ItemShowManager>.GetInstance().SetItemInfo(gameItem.GetSheet().sheetID.Name, fun, buttonName, title);
        }

        /// <summary>
        /// Builds the gift list from active present entries and opens the panel in "GiftsName"
        /// mode, skipping null entries and entries without a sheet. Unlike SetItemInfo(string), it
        /// leaves mProbability unchanged.
        /// </summary>
        public void SetShowItemInfo(PresentManager.SActivePresentItem[] ActiveItems, ButtonClicked fun = null, string buttonName = null, string title = null)
        {
            if (ActiveItems == null)
            {
                return;
            }

            if (mItemInfoList == null)
            {
                mItemInfoList = new List<ShowItemInfo>();
            }
            mButtonClicked = fun;
            mButtonName = buttonName;
            mTitle = title;
            mItemInfoList = new List<ShowItemInfo>();

            for (int i = 0; i < ActiveItems.Length; ++i)
            {
                if (ActiveItems[i] == null)
                {
                    continue;
                }
                if (ActiveItems[i].itemSheet == null)
                {
                    continue;
                }
                ItemSheet sheet = ActiveItems[i].itemSheet;
                ShowItemInfo info = new ShowItemInfo();
                info.itemName = sheet.sheetID.GetSheetID();
                info.itemNumber = (int)ActiveItems[i].ItemCount;
                mItemInfoList.Add(info);
            }

            List<string> args = new List<string>();
            args.Add("GiftsName");
            ShowPanel(args);
        }

        /// <summary>
        /// 显示面板
        /// </summary>
        /// <param name="args"></param>
        public void ShowPanel(List<string> args)
        {
            // An empty list opens nothing, since the panel needs args[0] to pick its mode.
            if (args == null || args.Count <= 0)
            {
                return;
            }

            // If the window is already visible ShowWindow is skipped, so the new args are not
            // passed on even though the state fields above were already overwritten.
            if (!GameUIManager.instance.IsPanelVisible("PGS_GiftsShow"))
            {
               GameUIManager.instance.ShowWindow("PGS_GiftsShow", true, args);
            }
        }

        public List<ItemSheet> GetItemSheetList()
        {
            return mItemSheetList;
        }

        public List<ShowItemInfo> GetItemInfoList()
        {
            return mItemInfoList;
        }

        public string GetButtonName()
        {
            return mButtonName;
        }

        public string GetTitle()
        {
            return mTitle;
        }

        /// <summary>
        /// Returns the stored flag text rather than a bool; "false" is the only value the panel
        /// treats as off.
        /// </summary>
        public string GetProbability()
        {
            return mProbability;
        }

        /// <summary>
        /// 判断礼包是否存在
        /// </summary>
        /// <param name="giftsName"></param>
        /// <returns></returns>
        public bool GiftsIsExist(string giftsName)
        {
            if (mGiftsItemDict == null)
            {
                return false;
            }
            // Only reflects gifts parsed by LoadGiftsItemConfig; a null name makes
            // Dictionary.ContainsKey throw.
            return mGiftsItemDict.ContainsKey(giftsName);
        }

        public bool IsDisable
        {
            get { return isDisable;}
            set { isDisable = value;}
        }
    }
}
