/*
 * Drives the item-combine panel, where a designer item, a legacy item and up to three materials
 * are combined into a target item. Three fields hold the selection: the recipe in mCurCombineInfo
 * and the inventory locations in mDesignerLoc and mLegacyLoc. Picking a designer looks up its
 * recipe and auto-picks the first matching legacy item. Every change then calls Flush, which
 * redraws each slot, the silver cost and the ready-to-compose effect from those fields. The
 * compose button sends both locations. A GEComposeSuccess event, subscribed in Awake and removed
 * in OnRemove, clears the selection and plays the success effect.
 */
using System;
using System.Collections.Generic;
using INVENTORY;
using Common;
using FenteDex;
using T3Sheets;
using UnityEngine;
using T3MsgHandle;

/// <summary>
/// Panel behaviour hosted by the UI manager; OnShow, OnClose and OnRemove are its lifecycle hooks,
/// and Awake only binds widgets and subscribes to the compose reply event.
/// </summary>
public class UICompose : GameUIPanelBase
{
    /// <summary>
    /// Recipe for the chosen designer; null means nothing is selected, and every Flush step checks
    /// it first and blanks its widget in that case.
    /// </summary>
    private CombineInfo mCurCombineInfo;
    /// <summary>
    /// Inventory location of the chosen legacy item, filled by GetFitItem or OnLegacySelected; it
    /// can be null while a recipe exists, which keeps the compose prompt off.
    /// </summary>
    private TInvLocation mLegacyLoc;
    /// <summary>
    /// Inventory location of the chosen designer item, set by OnDesignerSelected or PushPreItem.
    /// </summary>
    private TInvLocation mDesignerLoc;
    private UnityEngine.GameObject window; //和PSI_Sell 公用一个窗口

    //材料
    private UIGameItemEx2[] mUIMaterialItem;
    private UILabel[] mLabMatName;

    private UIGameItemEx2 mUIDesignerItem; //装备图纸
    private UIGameItemEx2 mUITargetItem; //装备
    private UIGameItemEx2 mUILegacyItem; //传承
    private ExUIButton mUIDesignerDesc; //装备图说明
    private ExUIButton mBtnCompose; //合成
    private ExUIRichLabel mLabelCost;   //费用
    private UnityEngine.GameObject mParentObj;
    private UILabel mLabelLegacyName;   //传承名称
    private UILabel mLabelTargetName;   //装备名称
    private UnityEngine.ParticleSystem mSuccessEffect;  //合成成功特效   
    private UnityEngine.GameObject mCanComposeEffect;   //可合成时的按钮特效

    /// <summary>
    /// Binds widgets by child path under the "hc" node. If "Anchor/Window" or "hc" is missing, it
    /// returns before the event subscription at the end, and every widget field stays null; all
    /// later methods null-check each widget before use.
    /// </summary>
    private void Awake()
    {
        window = ObjectCommon.GetChild(gameObject, "Anchor/Window", false);

        if (window == null)
        {
            return;
        }

        mParentObj = ObjectCommon.GetChild(window, "hc", false);

        if (mParentObj == null)
        {
            return;
        }
        ExUIButton button = ObjectCommon.GetChildExUIButton(mParentObj, "b_help");
        if (button != null)
        {
            button.OnButtonClick = OnHelpBtnClick;
        }
        mBtnCompose = ObjectCommon.GetChildExUIButton(mParentObj, "lv2/b_Compose");
        if (mBtnCompose != null)
        {
            mBtnCompose.OnButtonClick = OnBtnComposeClicked;
        }

        mUIDesignerDesc = ObjectCommon.GetChildExUIButton(mParentObj, "lv2/b_equipguide");
        if (mUIDesignerDesc != null)
        {
            mUIDesignerDesc.OnButtonClick = OnBtnEquipGuidClicked;
        }

        UnityEngine.GameObject go = ObjectCommon.GetChild(mParentObj, "lv1/hecheng/it0", false);

        if (go != null)
        {
            mUITargetItem = go.AddComponent<UIGameItemEx2>();
        }

        // The designer slot is looked up from window as "hc/it0", a sibling path of the target
        // slot "hc/lv1/hecheng/it0".
        go = ObjectCommon.GetChild(window, "hc/it0", false);

        if (go != null)
        {
            mUIDesignerItem = go.AddComponent<UIGameItemEx2>();
            if (mUIDesignerItem != null) mUIDesignerItem.SetOnClicked(OnDesignerClicked);
        }

        // Slot it1 belongs to the legacy item; the materials start at it2.
        go = ObjectCommon.GetChild(mParentObj, "lv1/hecheng/cailiao/it1", false);

        if (go != null)
        {
            mUILegacyItem = go.AddComponent<UIGameItemEx2>();
            if (mUILegacyItem != null) mUILegacyItem.SetOnClicked(OnLegacyClicked);
        }

        mUIMaterialItem = new UIGameItemEx2[3];
        mLabMatName = new UILabel[3];
        for (int i = 0; i < 3; i++)
        {
            // Slot i maps to child it(i+2) and label l(2i+1): i=0 gives it2 and l1, i=2 gives it4
            // and l5.
            go = ObjectCommon.GetChild(mParentObj, string.Format("lv1/hecheng/cailiao/it{0}", i + 2), false);

            if (go != null)
            {
                mUIMaterialItem[i] = go.AddComponent<UIGameItemEx2>();
                mUIMaterialItem[i].SetOnClicked(OnMaterialClicked);
            }

            mLabMatName[i] = ObjectCommon.GetChildUILabel(mParentObj, string.Format("lv1/hecheng/cailiao/l{0}", i * 2 + 1));
        }
        mLabelCost = ObjectCommon.GetChildRichLabel(mParentObj, "lv1/hecheng/rl1");

        mLabelLegacyName = ObjectCommon.GetChildUILabel(mParentObj, "lv1/hecheng/cailiao/l7");
        mLabelTargetName = ObjectCommon.GetChildUILabel(mParentObj, "lv1/hecheng/cailiao/l9");

        // Hidden at start; PlayCanComposeEffect turns it on once the selection and material counts
        // meet the recipe.
        mCanComposeEffect = ObjectCommon.GetChild(window, "hc/lv1/hecheng/effect1/u_hecheng_zhuangbei", false);

        if (mCanComposeEffect != null)
        {
            mCanComposeEffect.SetActive(false);
        }

        // Stop(true) also stops child particle systems, so the success burst does not play when
        // the panel opens.
        mSuccessEffect = ObjectCommon.GetChildComponent<ParticleSystem>(window, "hc/lv1/hecheng/effect2/u_hecheng_hc");
        if (mSuccessEffect != null)
        {
            mSuccessEffect.Stop(true);
        }
        // Compose replies reach OnCombineResponse through this subscription; OnRemove removes the
        // same handler.
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEComposeSuccess, OnCombineResponse);
    }

    //显示的时候,就不会清除数据 恢复原来页面
    public void OnDisplaying()
    {
        // When the HeCheng guide flag is reported as used, it records the guide, opens the story
        // guide for he_cheng and sets guide flag 20 before showing the window.
        if (Singleton<UIUseFlag>.GetInstance().IsGuideUsed(GuideType.HeCheng))
        {
            T3MsgHandle.MsgDebug.setGuide_Use(GuideType.HeCheng);
            Singleton<StoryGuideManager>.GetInstance().ShowStoryGuideWindow(StoryGuideKey.he_cheng);
            Singleton<UIUseFlag>.GetInstance().setGuideUse(20);
        }
        GameUIManager.instance.ShowWindow("PEC_EquipCompose", true, null, null);
        if (mParentObj != null)
        {
            mParentObj.SetActive(true);
        }
    }

    /// <summary>
    /// Hides PSI_Sell first when it is visible, then this panel's window and its "hc" node.
    /// </summary>
    public void OnHidding()
    {
        if (GameUIManager.instance.IsPanelVisible("PSI_Sell"))
        {
            GameUIManager.instance.ShowWindow("PSI_Sell", false, null, null);
        }
        GameUIManager.instance.ShowWindow("PEC_EquipCompose", false, null, null);
        if (mParentObj != null)
        {
            mParentObj.SetActive(false);
        }
    }

    /// <summary>
    /// Routes a material click by the sheet's GotoType: 0 posts a dungeon-entry event, 1 opens
    /// PMG_MaterialGuide2, 2 opens PCn_Consignment; any other value does nothing.
    /// </summary>
    private void OnMaterialClicked(UIGameItemEx2 materialItem)
    {
        if (materialItem == null)
        {
            return;
        }

        ItemSheet sheet = materialItem.GetSheet();

        //材料类型: = 0副本类型. = 1 点击跳转交易类型. =2 点击跳转寄售行类型
        if (sheet == null)
        {
            return;
        }

        if (sheet.GotoType == 0)
        {
            //材料类型: = 0副本类型
            if (string.IsNullOrEmpty(sheet.OriginPlace))
            {
                return;
            }

            // Only the first ';'-separated entry is used, so an OriginPlace of "A;B" sends "A".
            string[] dungeonArray = sheet.OriginPlace.Split(';');

            if (dungeonArray == null || dungeonArray.Length < 1 || dungeonArray[0] == null)
            {
                return;
            }

            // Posts a GEENTERDUNGDON event whose single parameter is the first dungeon entry.
            ClientEvent e = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEENTERDUNGDON);

            if (e != null)
            {
                e.SetID(GameEventID.GEENTERDUNGDON);
                e.AddParameter(dungeonArray[0]);
            }
        }
        else if (sheet.GotoType == 1)
        {
            //材料类型: = 1 点击跳转交易类型.
            List<string> listData = new List<string>();
            // The guide window gets two strings in this order: the origin place, then the sheet ID
            // as text.
            listData.Add(sheet.OriginPlace);
            listData.Add(sheet.sheetID.ID.ToString());

            GameUIManager.instance.ShowWindow("PMG_MaterialGuide2", true, listData, null);
        }
        else if (sheet.GotoType == 2)
        {
            //材料类型: = 2 点击跳转寄售行类型
            string str = string.Empty;
            // A null name becomes an empty string, so the consignment window always gets one
            // entry.
            if (sheet.m_Name != null)
            {
                str = sheet.m_Name;
            }

            List<string> listData = new List<string>();
            listData.Add(str);
            GameUIManager.instance.ShowWindow("PCn_Consignment", true, listData, null);
        }
    }

    /// <summary>
    /// Redraws everything from the three selection fields; PlayCanComposeEffect runs last so the
    /// button emphasis matches the state the slots show.
    /// </summary>
    private void Flush()
    {
        FlushTarget();
        FlushDesigner();
        FlushLegacy();
        FlushMaterials();
        FlushPrice();
        PlayCanComposeEffect();
    }

    private void FlushTarget()
    {
        if (mUITargetItem == null)
        {
            return;
        }

        if (mCurCombineInfo == null)
        {
            mUITargetItem.SetSheet(null);
            FlushTargetName(null);
            return;
        }

        // Shows the recipe's target sheet, and its name when the sheet is found.
        ItemSheet targetSheet = Singleton<SheetManager>.GetInstance().GetItemSheet(mCurCombineInfo.Target);
        mUITargetItem.SetSheet(targetSheet);
        FlushTargetName(targetSheet == null ? null : targetSheet.m_Name);
    }

    /// <summary>
    /// Writes the given name to the label as is, including a null or empty value, which blanks it.
    /// </summary>
    private void FlushLegacyName(string name)
    {
        if (mLabelLegacyName == null)
        {
            return;
        }

        if (string.IsNullOrEmpty(name))
        {
            mLabelLegacyName.text = name;
            return;
        };

        mLabelLegacyName.text = name;
    }

    /// <summary>
    /// When the legacy item is not in the inventory, it shows the recipe's legacy sheet greyed out
    /// as a hint; otherwise it shows the real slot at mLegacyLoc, which keeps its own data such as
    /// enchant level.
    /// </summary>
    private void FlushLegacy()
    {
        if (mUILegacyItem == null)
        {
            return;
        }

        if (mCurCombineInfo == null)
        {
            FlushLegacyName(null);
            mUILegacyItem.SetInfo(null);
            return;
        }

        GameItemSlot legacyItem = Singleton<PlayerInvManager>.GetInstance().GetItem(mLegacyLoc);
        ItemSheet legacySheet = Singleton<SheetManager>.GetInstance().GetItemSheet(mCurCombineInfo.Legacyitem);

        FlushLegacyName(legacySheet == null ? null : legacySheet.m_Name);

        if (legacyItem == null)
        {
            mUILegacyItem.SetSheet(legacySheet);
            mUILegacyItem.SetGrey(true);
        }
        else
        {
            mUILegacyItem.SetInfo(mLegacyLoc);
            mUILegacyItem.SetGrey(false);
        }
    }

    private void FlushTargetName(string name)
    {
        if (mLabelTargetName == null)
        {
            return;
        }

        if (string.IsNullOrEmpty(name))
        {
            mLabelTargetName.text = name;
            return;
        };

        mLabelTargetName.text = name;
    }

    /// <summary>
    /// Same pattern as FlushLegacy: the owned designer is shown from its inventory slot, else a
    /// greyed sheet is shown.
    /// </summary>
    private void FlushDesigner()
    {
        if (mUIDesignerItem == null)
        {
            return;
        }

        if (mCurCombineInfo == null)
        {
            mUIDesignerItem.SetInfo(null);
            return;
        }

        GameItemSlot dseignner = Singleton<PlayerInvManager>.GetInstance().GetItem(mDesignerLoc);
        ItemSheet sheet = Singleton<SheetManager>.GetInstance().GetItemSheet(mCurCombineInfo.Legacyitem);


        if (dseignner == null)
        {
            mUIDesignerItem.SetSheet(sheet);
            mUIDesignerItem.SetGrey(true);
        }
        else
        {
            mUIDesignerItem.SetInfo(mDesignerLoc);
            mUIDesignerItem.SetGrey(false);
        }
    }

    /// <summary>
    /// Each label is blanked first, then slot i is filled from recipe entry i or cleared. With two
    /// entries, slots 0 and 1 show sheets and slot 2 is emptied.
    /// </summary>
    private void FlushMaterials()
    {
        if (mUIMaterialItem == null || mLabMatName == null)
        {
            return;
        }

        List<MaterialInfo> materialList = null;

        if (mCurCombineInfo != null)
        {
            materialList = mCurCombineInfo.MaterialInfoList;
        }

        int matLength = mUIMaterialItem.Length;
        // Zero when there is no recipe or no list, which clears all three slots.
        int count = (materialList == null ? 0 : materialList.Count);//材料个数

        for (int i = 0; i < matLength; i++)
        {
            UIGameItemEx2 material = mUIMaterialItem[i];
            UILabel label = mLabMatName[i];

            if (material == null)
            {
                continue;
            }

            if (label != null)
            {
                label.text = string.Empty;
            }

            if (i >= count)
            {
                material.SetInfo(null);
            }
            else
            {
                MaterialInfo info = materialList[i];

                if (info == null)
                {
                    material.SetInfo(null);
                    continue;
                }

                ItemSheet sheet = Singleton<SheetManager>.GetInstance().GetItemSheet(info.Material);
                // The owned count covers bag and equipped items; SetSheet gets the sheet, the
                // owned count and the required count.
                int localCount = Singleton<PlayerInvManager>.GetInstance().GetItemCount(info.Material, TItemAssemble.enBagEquip);

                material.SetSheet(sheet, localCount, info.Count);

                if (label != null)
                {
                    label.text = sheet.m_Name;
                }
            }
        }
    }

    //获取传承洗炼需要消耗的银币
    private int GetLegacyPrice()
    {
        if (mCurCombineInfo == null)
        {
            return 0;
        }

        ItemSheet targetSheet = Singleton<SheetManager>.GetInstance().GetItemSheet(mCurCombineInfo.Target);

        if (targetSheet == null)
        {
            return 0;
        }

        GameItemSlot legacyItem = Singleton<PlayerInvManager>.GetInstance().GetItem(mLegacyLoc);

        if (legacyItem == null || legacyItem.Empty())
        {
            return 0;
        }

        ItemSheet legacySheet = legacyItem.GetSheet();
        int enchantLv = legacyItem.GetEnchantLv();

        if (enchantLv <= 0)
        {
            return 0;
        }

        //处理强化等级
        int price = 0;
        // GetLegacyCost fills price by ref; a false return discards whatever it wrote.
        if (!Singleton<PolishInvManager>.GetInstance().GetLegacyCost(legacySheet, enchantLv, targetSheet, ref price))
        {
            price = 0;
        }

        return price;
    }

    private void FlushPrice()
    {
        if (mLabelCost == null)
        {
            return;
        }

        if (mCurCombineInfo == null)
        {
            mLabelCost.text = string.Empty;
            return;
        }

        // Total is the recipe's fixed Cost plus the legacy surcharge: a Cost of 1000 with a
        // surcharge of 250 shows 1250, formatted as unbound money.
        int price = mCurCombineInfo.Cost + GetLegacyPrice();

        mLabelCost.text = ClientRTextSupport.GetPriceRichTextEx(TConsumeType.UnBoundMoney, price);
    }

    /// <summary>
    /// Drops the recipe and both locations without redrawing; callers run Flush afterwards.
    /// </summary>
    private void Clear()
    {
        mCurCombineInfo = null;
        mLegacyLoc = null;
        mDesignerLoc = null;
    }

    /// <summary>
    /// Returns the first location that GetItemCount lists for the sheet name across bag and
    /// equipment, or null when the name is empty or nothing matches.
    /// </summary>
    private TInvLocation GetFitItem(string sheetName)
    {
        if (string.IsNullOrEmpty(sheetName))
        {
            return null;
        }

        List<TInvLocation> list = null;
        Singleton<PlayerInvManager>.GetInstance().GetItemCount(sheetName, ref list, TItemAssemble.enBagEquip);

        if (list == null || list.Count <= 0)
        {
            return null;
        }

        return list[0];
    }

    /// <summary>
    /// Callback from the item selector; it stores the location as is and redraws.
    /// </summary>
    private void OnLegacySelected(TInvLocation invLoc)
    {
        mLegacyLoc = invLoc;

        Flush();
    }

    /// <summary>
    /// Accepts only an existing item of type Designer. It clears the old selection first, so a
    /// legacy item from the previous recipe is dropped. If no recipe matches the designer's sheet
    /// name, only mDesignerLoc is set and the method returns before redrawing.
    /// </summary>
    private void OnDesignerSelected(TInvLocation invLoc)
    {
        if (invLoc == null)
        {
            return;
        }

        GameItemSlot item = Singleton<PlayerInvManager>.GetInstance().GetItem(invLoc);

        if (item == null || item.GetSheet() == null)
        {
            return;
        }

        ItemSheet sheet = item.GetSheet();

        if (sheet.m_ItemType != TItemType.Designer)
        {
            return;
        }

        Clear();
        mDesignerLoc = invLoc;

        CombineInfo info = Singleton<ItemCombineListSheet2Manager>.GetInstance().GetCombineInfo(sheet.sheetID.Name);

        if (info == null)
        {
            return;
        }
        mCurCombineInfo = info;

        //自动选择传承
        mLegacyLoc = GetFitItem(mCurCombineInfo.Legacyitem);

        Flush();
    }

    /// <summary>
    /// Lists owned items, bag and equipped, whose sheet name matches the recipe's legacy item. With
    /// none, the player is sent to that item's source through ShowMaterialGuide; otherwise the
    /// selector opens and reports back through OnLegacySelected.
    /// </summary>
    private void OnLegacyClicked(UIGameItemEx2 currentSelect)
    {
        if (mCurCombineInfo == null)
        {
            return;
        }

        PlayerInvManager.CItemFilterParam filter = Singleton<PlayerInvManager>.GetInstance().GetFilterParam(TItemFilterType.enSheetName);

        if (filter != null)
        {
            filter.SetParam(TItemFilterType.enSheetName, mCurCombineInfo.Legacyitem);
        }

        List<TInvLocation> list = Singleton<PlayerInvManager>.GetInstance().GetSortedList(filter,
       TItemAssemble.enBagEquip);

        if (list == null || list.Count < 1)
        {
            ShowMaterialGuide(currentSelect);
            return;
        }

        Singleton<ItemSelectManager>.GetInstance().ShowItemSelect(ItemSelectManager.TSelectUIType.enCommon, list,
                       OnLegacySelected, 1, true);
    }

    /// <summary>
    /// Same GotoType routing as OnMaterialClicked, used from the legacy slot when no matching item
    /// is owned.
    /// </summary>
    private void ShowMaterialGuide(UIGameItemEx2 selectItem)
    {
        if (selectItem == null)
        {
            return;
        }

        ItemSheet sheet = selectItem.GetSheet();

        //材料类型: = 0副本类型. = 1 点击跳转交易类型. =2 点击跳转寄售行类型
        if (sheet == null)
        {
            return;
        }

        if (sheet.GotoType == 0)
        {
            //材料类型: = 0副本类型
            if (string.IsNullOrEmpty(sheet.OriginPlace))
            {
                return;
            }

            string[] dungeonArray = sheet.OriginPlace.Split(';');

            if (dungeonArray == null || dungeonArray.Length < 1 || dungeonArray[0] == null)
            {
                return;
            }

            ClientEvent e = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEENTERDUNGDON);

            if (e != null)
            {
                e.SetID(GameEventID.GEENTERDUNGDON);
                e.AddParameter(dungeonArray[0]);
            }
        }
        else if (sheet.GotoType == 1)
        {
            //材料类型: = 1 点击跳转交易类型.
            List<string> listData = new List<string>();
            listData.Add(sheet.OriginPlace);
            listData.Add(sheet.sheetID.ID.ToString());

            GameUIManager.instance.ShowWindow("PMG_MaterialGuide2", true, listData, null);
        }
        else if (sheet.GotoType == 2)
        {
            //材料类型: = 2 点击跳转寄售行类型
            string str = string.Empty;
            if (sheet.m_Name != null)
            {
                str = sheet.m_Name;
            }

            List<string> listData = new List<string>();
            listData.Add(str);
            GameUIManager.instance.ShowWindow("PCn_Consignment", true, listData, null);
        }
    }

    /// <summary>
    /// Lists designer items from the bag only, not equipped ones, whatever the current selection
    /// is; the choice comes back through OnDesignerSelected.
    /// </summary>
    private void OnDesignerClicked(UIGameItemEx2 currentSelect)
    {
        PlayerInvManager.CItemFilterParam filter = Singleton<PlayerInvManager>.GetInstance().
                                                   GetFormulaFilterParam(TItemSelectType.DesignerList);

        List<TInvLocation> list = Singleton<PlayerInvManager>.GetInstance().GetSortedList(filter,
        TItemAssemble.enBag);

        Singleton<ItemSelectManager>.GetInstance().ShowItemSelect(ItemSelectManager.TSelectUIType.enCommon, list,
            OnDesignerSelected, 1, true);

    }

    #region button 事件

    /// <summary>
    /// Missing locations are replaced with new empty TInvLocation objects, so the message always
    /// carries two locations. Material counts are not checked here, and the reply is handled in
    /// OnCombineResponse.
    /// </summary>
    private void OnBtnComposeClicked()
    {
        TInvLocation designer = mDesignerLoc;
        TInvLocation legacy = mLegacyLoc;

        if (designer == null)
        {
            designer = new TInvLocation();
        }

        if (legacy == null)
        {
            legacy = new TInvLocation();
        }

        MsgItem.SendComponse(designer, legacy);
    }

    private void OnBtnEquipGuidClicked()
    {
        GameUIManager.instance.ShowWindow("PEG_EquipGuide", true, null, null);
    }

    private void OnCombineResponse(ClientEvent eve)
    {
        if (eve == null)
        {
            return;
        }

        ZentaRix.PBMsgCombineResponse response = null;
        eve.GetParameter(ref response, 0);

        if (response == null)
        {
            return;
        }

        // Only ret_code 1 counts as success; any other code is passed as text to MessageCodeMgr to
        // show its message.
        if (response.ret_code != 1)
        {
            RSingleton<MessageCodeMgr>.GetInstance().ShowMessage(response.ret_code.ToString());
            return;
        }
        // Clearing and then flushing empties every slot. PlaySuccessEffect then hides the ready
        // effect, which PlayCanComposeEffect's false paths leave active.
        Clear();

        Flush();

        PlaySuccessEffect();
    }

    /// <summary>
    /// Reads the unit prepared by UIPolishPcEx and, when it is a designer, preloads the designer,
    /// its recipe and a fitting legacy item. It does not clear or redraw; OnShow calls Flush right
    /// after, and a non-designer item leaves the current selection as it was.
    /// </summary>
    private void PushPreItem()
    {
        TInvLocation loc = UIPolishPcEx.GetNewPrePolishUnit().GetTInvLocation();

        if (loc == null)
        {
            return;
        }

        GameItemSlot item = Singleton<PlayerInvManager>.GetInstance().GetItem(loc);

        if (item == null)
        {
            return;
        }

        ItemSheet sheet = item.GetSheet();

        if (sheet == null || sheet.sheetID == null)
        {
            return;
        }

        if (sheet.m_ItemType == TItemType.Designer)
        {
            mDesignerLoc = loc;
            mCurCombineInfo = Singleton<ItemCombineListSheet2Manager>.GetInstance().GetCombineInfo(sheet.sheetID.Name);

            if (mCurCombineInfo != null)
            {
                mLegacyLoc = GetFitItem(mCurCombineInfo.Legacyitem);
            }

            return;
        }
    }
    #endregion

    #region 帮助功能
    private void OnHelpBtnClick()
    {
        Singleton<StoryGuideManager>.GetInstance().ShowStoryGuideWindow(StoryGuideKey.he_cheng);
    }
    #endregion

    /// <summary>
    /// Hides the panel paired with this one through AutoHideWindow. PushPreItem must run before
    /// Flush so the preloaded selection is drawn.
    /// </summary>
    public override void OnShow(object showParam = null)
    {
        GameUIManager.instance.AutoHideWindow("PEP_EquipPolish", "PEC_EquipCompose");

        //检测背包是否存在强化前置.
        PushPreItem();
        Flush();
    }

    public override void OnClose()
    {

    }

    /// <summary>
    /// Removes the handler added in Awake so a removed panel no longer receives compose replies.
    /// </summary>
    public override void OnRemove()
    {
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEComposeSuccess, OnCombineResponse);
    }

    /// <summary>
    /// Returns whether a success particle system was bound and started.
    /// </summary>
    public bool PlaySuccessEffect()
    {
        if (mCanComposeEffect != null)
        {
            mCanComposeEffect.SetActive(false);
        }

        if (mSuccessEffect != null)
        {
            mSuccessEffect.Play(true);
            return true;
        }
        return false;
    }

    /// <summary>
    /// 播放可合成提示特效
    /// </summary>
    /// <returns></returns>
    public bool PlayCanComposeEffect()
    {
        if (mDesignerLoc == null || mCurCombineInfo == null || mLegacyLoc == null)
        {
            ButtonEmphasize(false);
            return false;//没有合成条件
        }

        List<MaterialInfo> materialList = mCurCombineInfo.MaterialInfoList;

        if (materialList == null)
        {
            return false;
        }

        for (int i = 0; i < materialList.Count; i++)
        {
            MaterialInfo info = materialList[i];
            if (info == null)
            {
                ButtonEmphasize(false);
                return false;
            }

            ItemSheet sheet = Singleton<SheetManager>.GetInstance().GetItemSheet(info.Material);
            if (sheet == null)
            {
                ButtonEmphasize(false);
                return false;
            }
            int localCount = Singleton<PlayerInvManager>.GetInstance().GetItemCount(info.Material, TItemAssemble.enBagEquip);
            if (localCount < info.Count)
            {
                ButtonEmphasize(false);
                return false;
            }
        }

        //可以合成,播放提示特效
        if (mCanComposeEffect != null)
        {
            mCanComposeEffect.SetActive(true);
        }
        ButtonEmphasize(true);
        return true;
    }

    /// <summary>
    /// Turns the compose button's emphasis on or off; it does nothing when the button was not found
    /// in Awake.
    /// </summary>
    private void ButtonEmphasize(bool flag)
    {
        if (mBtnCompose == null)
        {
            return;
        }

        if (flag)
        {
            mBtnCompose.EnableEmphasize();
        }
        else
        {
            mBtnCompose.CancelEmphasize();
        }
    }
}
