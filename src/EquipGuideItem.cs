/*
 * Shows one crafting recipe row for a target equipment sheet. Init binds the child widgets by name
 * and must run first; DataInit then looks up the target's combine recipe and fills the designer,
 * legacy and up to three material slots with the required item and the count the player holds.
 * Those Flush steps set the three FullFilled flags, and the flags decide whether the make button
 * is disabled or emphasized. Clicking a requirement slot routes on the item's GotoType to a
 * dungeon event or to one of two windows. The make button opens the polish window and can preload
 * a held designer item.
 */
using UnityEngine;
using System.Collections.Generic;
using FenteDex;
using Common;

public class EquipGuideItem : EXUIListItemTest
{
    /// <summary>
    /// Number of material slots. Init binds them to the children it3 to it5, after it0 (target),
    /// it1 (designer) and it2 (legacy).
    /// </summary>
    private const byte MaxMaterials = 3;
    /// <summary>
    /// These flags are written by the Flush methods during DataInit and read by SetBtnState. The
    /// designer and legacy flags keep their previous value when there is no recipe, because those
    /// paths return before assigning them.
    /// </summary>
    public bool LegacyFullFilled = false;
    public bool DesignerFullFilled = false;
    public bool MaterialsFullFilled = false;

    /// <summary>
    /// The recipe for the current target, replaced on every DataInit. When it is null, Flush clears
    /// every slot except the target.
    /// </summary>
    private CombineInfo mCurCombineInfo;
    private UIGameItemEx2 mTargetItem;
    private UIGameItemEx2 mDesignerItem;
    private UIGameItemEx2 mLegacyItem;
    /// <summary>
    /// An entry stays null when its child widget is missing, and FlushMaterials skips such entries.
    /// </summary>
    private UIGameItemEx2[] mMaterialItemList = new UIGameItemEx2[MaxMaterials];
    private ExUIButton mMakeBtn;
    private GameObject mEffects;
    private GameObject mActiveObj;
    private ExUITab uiTab;

    public override void Init(GameObject obj)
    {
        base.Init(obj);
        mMakeBtn = ObjectCommon.GetChildExUIButton(obj, "b_ok");
        if (mMakeBtn != null)
        {
            mMakeBtn.OnButtonClick = OnMakeBtnClick;
        }
        mEffects = ObjectCommon.GetChild(obj, "effect");
        if (mEffects != null)
        {
            mEffects.SetActive(false);
        }
        mTargetItem = ObjectCommon.AddChildComponent<UIGameItemEx2>(obj, "it0");
        mDesignerItem = ObjectCommon.AddChildComponent<UIGameItemEx2>(obj, "it1");
        if (mDesignerItem != null)
        {
            mDesignerItem.SetOnClicked(OnItemClicked);
        }
        mLegacyItem = ObjectCommon.AddChildComponent<UIGameItemEx2>(obj, "it2");
        if (mLegacyItem != null)
        {
            mLegacyItem.SetOnClicked(OnItemClicked);
        }
        // Slot i binds the child named it{i+3}: i=0 gives "it3" and i=2 gives "it5". The builder
        // is emptied first so each name is formatted from scratch.
        for (byte i = 0; i < MaxMaterials; ++i)
        {
            mStrBuilder.Length = 0;
            mStrBuilder.AppendFormat("it{0}", i + 3);
            UIGameItemEx2 item = ObjectCommon.AddChildComponent<UIGameItemEx2>(obj, mStrBuilder.ToString());
            if (item != null)
            {
                mMaterialItemList[i] = item;
                mMaterialItemList[i].SetOnClicked(OnItemClicked);
            }
        }
        // The tab component is taken from the row object itself, not from a child.
        mActiveObj = ObjectCommon.GetChild(obj, "ss1n");
        if (obj != null)
        {
            uiTab = obj.GetComponent<ExUITab>();
            if (uiTab != null)
            {
                uiTab.IsChangeLabelColor = false;
                uiTab.OnTabClick = OnSelect;
            }
        }
    }
    public override void Select()
    {
        if (uiTab != null)
        {
            // Marks this row's tab as pressed when the list selects the row.
            uiTab.pressed = true;
        }
    }
    
    void OnSelect(GameObject go)
    {
    }

    private void OnTargetClicked(UIGameItemEx2 item)
    {
        if (item == null)
        {
            return;
        }
        T3Sheets.ItemSheet sheet = item.GetSheet();
        if (sheet == null)
        {
            return;
        }
        string str = sheet.GetTooltip(UIItemBase.ItemToolTipCSS.GetInstance().GetBagTPCSS(), true);
        UIToolTipManagerEx.GetInstance().OpenToolTip(str, null, null, UIToolTipManagerEx.TTipPlaceType.enNB);
    }

    private void OnItemClicked(UIGameItemEx2 item)
    {
        if (item == null)
        {
            return;
        }
        T3Sheets.ItemSheet sheet = item.GetSheet();
        if (sheet == null)
        {
            return;
        }
        // GotoType 0 sends a dungeon-enter event whose only parameter is the first ';'-separated
        // entry of OriginPlace. For example, "a;b" passes "a". An empty OriginPlace does nothing.
        if (sheet.GotoType == 0)
        {
            if (string.IsNullOrEmpty(sheet.OriginPlace))
            {
                return;
            }
            string[] pieces = sheet.OriginPlace.Split(new char[] { ';' });
            if (pieces.Length == 0)
            {
                return;
            }
            ClientEvent ce = ClientEventManager.GetInstance().AddEvent(GameEventID.GEENTERDUNGDON);
            if (ce != null)
            {
                ce.SetID(GameEventID.GEENTERDUNGDON);
                ce.AddParameter(pieces[0]);
            }
        }
        else if (sheet.GotoType == 1)
        {
            // GotoType 1 passes OriginPlace and the sheet's numeric ID, both as strings, to the
            // guide window.
            List<string> list = new List<string>();

            list.Add(sheet.OriginPlace);
            list.Add(sheet.sheetID.ID.ToString());

            GameUIManager.instance.ShowWindow("PMG_MaterialGuide2", true, list);
        }
        else if(sheet.GotoType == 2)
        {
            // GotoType 2 opens the consignment window with the item's name as its one parameter,
            // or an empty string when the name is null. Any other GotoType does nothing.
            string searchText = string.Empty; ;
            if (sheet.m_Name != null)
            {
                searchText = sheet.m_Name;
            }
            List<string> list = new List<string>();

            list.Add(searchText);

            GameUIManager.instance.ShowWindow("PCn_Consignment", true ,list) ;
        }
    }

    /// <summary>
    /// Returns true, meaning "disable the button", unless all three flags are true. DataInit uses
    /// the result both for the disabled state and to choose between emphasizing the button and
    /// cancelling the emphasis.
    /// </summary>
    bool SetBtnState()
    {
        if (!DesignerFullFilled || !LegacyFullFilled || !MaterialsFullFilled)
        {
            return true;
        }
        else if (DesignerFullFilled && LegacyFullFilled && MaterialsFullFilled)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 刷新信息数据结构
    /// </summary>
    private void Flush()
    {
        // The target slot is not refreshed here, because DataInit sets it directly from the sheet
        // name.
        FlushDesigner();
        FlushLegacy();
        FlushMaterials();
    }

    private void FlushTarget()
    {
        if (mTargetItem == null)
        {
            return;
        }
        if (mCurCombineInfo == null)
        {
            mTargetItem.SetSheet(null);
            return;
        }
        T3Sheets.ItemSheet sheet = SheetManager.GetInstance().GetItemSheet(mCurCombineInfo.Target);
        mTargetItem.SetSheet(sheet);
    }

    private void FlushDesigner()
    {
        if (mDesignerItem == null)
        {
            return;
        }
        if (mCurCombineInfo == null)
        {
            mDesignerItem.SetInfo(null);
            return;
        }
        // The designer requirement is one copy found in enBagEquip. The slot shows the held count
        // against a required count of 1.
        T3Sheets.ItemSheet sheet = SheetManager.GetInstance().GetItemSheet(mCurCombineInfo.Designer);
        int desginerNum = PlayerInvManager.GetInstance().GetItemCount(mCurCombineInfo.Designer, TItemAssemble.enBagEquip);
        DesignerFullFilled = desginerNum >= 1 ? true : false;
        mDesignerItem.SetSheet(sheet, desginerNum, 1);
    }

    private void FlushLegacy()
    {
        if (mLegacyItem == null)
        {
            return;
        }

        if (mCurCombineInfo == null)
        {
            mLegacyItem.SetInfo(null);
            return;
        }
        // The legacy item uses the same rule as the designer: one copy in enBagEquip marks it as
        // met.
        T3Sheets.ItemSheet sheet = SheetManager.GetInstance().GetItemSheet(mCurCombineInfo.Legacyitem);
        int legacyNum = PlayerInvManager.GetInstance().GetItemCount(mCurCombineInfo.Legacyitem, TItemAssemble.enBagEquip);
        LegacyFullFilled = legacyNum >= 1 ? true : false;
        mLegacyItem.SetSheet(sheet, legacyNum, 1);
    }

    private void FlushMaterials()
    {
        if (mMaterialItemList == null)
        {
            return;
        }
        // With a recipe of 2 materials and 3 slots, slot 2 is cleared. If both materials are met,
        // finish = 2 = Min(2, 3), so the flag becomes true. A null material entry is cleared and
        // not counted, so the flag is false.
        List<MaterialInfo> materials =  mCurCombineInfo == null ? null : mCurCombineInfo.MaterialInfoList;
        int listLen = mMaterialItemList.Length;
        int matLen = materials == null ? 0 : materials.Count;
        int finish = 0;
        for (int i = 0; i < listLen; ++i)
        {
            UIGameItemEx2 item = mMaterialItemList[i];
            if (item == null)
            {
                continue;
            }
            if (i >= matLen)
            {
                item.SetInfo(null);
                continue;
            }
            MaterialInfo material = materials[i];
            if (material == null)
            {
                item.SetInfo(null);
                continue;
            }
            T3Sheets.ItemSheet sheet = SheetManager.GetInstance().GetItemSheet(material.Material);
            
            // The held count in enBagEquip is compared with the material's required Count. The
            // slot displays both numbers.
            int matNum = PlayerInvManager.GetInstance().GetItemCount(material.Material, TItemAssemble.enBagEquip);

            if (matNum >= material.Count) MaterialsFullFilled = true;
            else
            {
                MaterialsFullFilled = false;
            }

            if (matNum >= material.Count)
            {
                finish++;
            }

            item.SetSheet(sheet, matNum, material.Count);
        }
        
        // The per-item assignments above are overridden here. Every listed material shown in a
        // slot must be met, so a null slot never counts as complete.
        if (materials != null && finish == Mathf.Min(matLen, listLen))
        {
            MaterialsFullFilled = true;
        }
        else
        {
            MaterialsFullFilled = false;
        }

    }

    /// <summary>
    /// 装备初始化信息并刷新数据结构
    /// </summary>
    /// <param name="equipSheetName"></param>
    public void DataInit(string equipSheetName)
    {
        // A null name returns at once, which leaves the row showing its previous recipe and flags.
        if (equipSheetName == null)
        {
            return;
        }
        // The target slot is set from the sheet even when no recipe exists for it.
        T3Sheets.ItemSheet sheet = SheetManager.GetInstance().GetItemSheet(equipSheetName);
        if (mTargetItem != null)
        {
            mTargetItem.SetSheet(sheet);
        }
        // The recipe must be stored before Flush, because every Flush step reads mCurCombineInfo.
        mCurCombineInfo = ItemCombineListSheet2Manager.GetInstance().GetCombineIngoByTarget(equipSheetName);
        Flush();
        if (mMakeBtn != null)
        {
            mMakeBtn.disable = SetBtnState();
        }

        // Emphasis is applied only when the button is enabled, so the disabled state and the
        // emphasis always come from the same flags.
        if (!SetBtnState())
        {
            BtnEnableEmphasize();
        }
        else
        {
            BtnCancelEmphasize();
        }
    }

    void BtnEnableEmphasize()
    {
        if (mMakeBtn != null)
        {
            mMakeBtn.EnableEmphasize();
        }
    }

    void BtnCancelEmphasize()
    {
        if (mMakeBtn != null)
        {
            mMakeBtn.CancelEmphasize();
        }
    }


    /// <summary>
    /// The item comes from the designer slot's sheet, but its count and locations are looked up in
    /// enBag, not the enBagEquip used for the slot display. If no copy is found, the click does
    /// nothing.
    /// </summary>
    void OnMakeBtnClick()
    {
        if (mDesignerItem == null)
        {
            return;
        }
        T3Sheets.ItemSheet sheet = mDesignerItem.GetSheet();
        if (sheet == null || sheet.sheetID == null)
        {
            return;
        }

        List<INVENTORY.TInvLocation> outList = null;
        int count = PlayerInvManager.GetInstance().GetItemCount(sheet.sheetID.Name, ref outList, TItemAssemble.enBag);
        if (count < 1 || outList == null)
        {
            return;
        }

        // Only a Designer-type item preloads the first bag location found into the polish unit.
        // The window still opens for other item types.
        if (sheet.m_ItemType == Common.TItemType.Designer)
        {
            UIPolishPcEx.GetNewPrePolishUnit().SetPolishPreItemUnit(outList[0], PolishViewType.Count);
        }

        // The window is opened with the single string parameter "3".
        int type = 3;
        List<string> list = new List<string>();
        list.Add(type.ToString());
        GameUIManager.instance.ShowWindow("PEP_EquipPolish", true, list);

    }

    /// <summary>
    /// Only the button, effect and active-object references are dropped. The slot components and
    /// the recipe keep their references.
    /// </summary>
    public override void Release()
    {
        base.Release();
        mMakeBtn = null;
        mEffects = null;
        mActiveObj = null;
    }
}
