/*
 * Shows a panel for teaching a pet a gift skill from a skill book in the bag, with the pet icon,
 * the chosen book and its money cost, and four current gift slots above four replacement slots.
 * OnShow takes the book slot from the first show argument parsed as an int, or else from the first
 * PetSkillBook in the sorted bag list. It then picks the active pet, refreshes the panel and
 * subscribes event handlers; OnClose drops the show arguments and removes those handlers. The
 * learn button sends the pet id with the book slot, and the confirm button sends a learn-affirm
 * for the pet alone. The book slot can change through the item-selector callback or
 * GEClickPetBook, and the pet through GEFlushPetIdLearnSkill.
 */
using Common;
using System;
using System.Collections.Generic;
using FenteDex;
using T3MsgHandle;
using T3Sheets;
using T3StringManager;
using UnityEngine;

/// <summary>
/// 宠物学习技能窗口
/// </summary>
internal class PetSkillLearnPanel : GameUIPanelBase
{
    #region Internal type definitions

    /// <summary>
    /// Number of gift slots per row; it sizes both arrays, and RefreshSkillInfo clamps the pet's
    /// open count to it.
    /// </summary>
    private const int MAX_PET_GIFTS = 4;
    #endregion Internal type definitions

    // 当前选中的宠物;
    private UInt64 mSelectPetId = 0;
    #region UI控件

    // Money
    private ExUIRichLabel mRLabelMoney = null;

    // Book and pet icons
    private UIGameItemEx2 mIconBook = null;
    /// <summary>
    /// Both icons are UIGameItemEx2 components added at runtime in Awake, and each opens a selector
    /// when clicked.
    /// </summary>
    private UIGameItemEx2 mIconPet = null;

    // These are list for skill icon
    private UILWSkill[] mGiftSkill = new UILWSkill[MAX_PET_GIFTS];
    /// <summary>
    /// Index i here shows the flushed gift for the same slot i as mGiftSkill[i], so the two arrays
    /// must stay index-aligned.
    /// </summary>
    private UILWSkill[] mReplaceGiftSkill = new UILWSkill[MAX_PET_GIFTS];

    #endregion UI控件

    /// <summary>
    /// Bag slot of the chosen skill book, where -1 means none. OnButtonLearnClicked shows
    /// PET_NOBOOK for -1 and casts to uint only after that check.
    /// </summary>
    private int mBookSlot = -1;
    private StringBuilderEx mStrBuilder = new StringBuilderEx(32);

    //初始化Mono
    private void Awake()
    {
        // lv1
        GameObject rootObj = ObjectCommon.GetChild(gameObject, "Anchor/Window");
        // Every later section is looked up under this root, so failing here leaves all controls
        // unset.
        if (rootObj == null)
        {
            Debug.LogError("obj win is null");
            return;
        }
        ExUIButton quitBtn = ObjectCommon.GetChildExUIButton(rootObj, "lv1/b_quxiao");
        if (null != quitBtn)
        {
            quitBtn.OnButtonClick = OnButtonQuitClicked;
        }

        // lv2
        GameObject obj = ObjectCommon.GetChild(rootObj, "lv2");
        if (obj == null)
        {
            Debug.LogError("obj lv2 null");
            return;
        }

        // it1
        GameObject iconObj = ObjectCommon.GetChild(obj, "it1");
        if (iconObj != null)
        {
            // Clicking the pet icon opens the pet selector in learn-skill mode.
            mIconPet = iconObj.AddComponent<UIGameItemEx2>();
            if (mIconPet != null)
            {
                mIconPet.SetOnClicked(OnButtonSelectClicked);
            }
        }

        // lv3
        GameObject opObj = ObjectCommon.GetChild(rootObj, "lv3");
        if (opObj == null)
        {
            Debug.LogError("obj lv3 null");
            return;
        }

        // b1 confirms the learned replacement and b3 learns from the chosen book.
        ExUIButton btn = ObjectCommon.GetChildExUIButton(opObj, "b1");
        if (null != btn)
        {
            btn.OnButtonClick = OnButtonReplaceClicked;
        }

        btn = ObjectCommon.GetChildExUIButton(opObj, "b3");
        if (null != btn)
        {
            btn.OnButtonClick = OnButtonLearnClicked;
        }

        mRLabelMoney = ObjectCommon.GetChildRichLabel(opObj, "rl1");

        // lv4
        GameObject infoObj = ObjectCommon.GetChild(rootObj, "lv4");
        if (infoObj == null)
        {
            Debug.LogError("obj lv4 null");
            return;
        }
        // The book icon is child it1 under lv4, the same name as the pet icon but under a
        // different parent.
        iconObj = ObjectCommon.GetChild(infoObj, "it1");
        if (iconObj != null)
        {
            mIconBook = iconObj.AddComponent<UIGameItemEx2>();
            if (mIconBook != null)
            {
                mIconBook.SetOnClicked(OnButtonBookClicked);
            }
        }

        // Current gifts are it2..it5 and replacements are it6..it9; for example i = 3 gives it5
        // and it9.
        for (int i = 0; i < MAX_PET_GIFTS; i++)
        {
            mStrBuilder.Length = 0;
            mStrBuilder.AppendFormat("it{0}", (i + 2));
            mGiftSkill[i] = ObjectCommon.AddChildComponent<UILWSkill>(infoObj, mStrBuilder.ToString());

            mStrBuilder.Length = 0;
            mStrBuilder.AppendFormat("it{0}", (i + 6));
            mReplaceGiftSkill[i] = ObjectCommon.AddChildComponent<UILWSkill>(infoObj, mStrBuilder.ToString());
        }
    }

    /// <summary>
    /// The book icon is cleared before the reference is dropped; this needs Awake to have reached
    /// lv4, since mIconBook is used without a null check.
    /// </summary>
    public override void OnRemove()
    {
        mRLabelMoney = null;
        mIconBook.Clear();
        mIconBook = null;

        for (int i = 0; i < MAX_PET_GIFTS; i++)
        {
            mGiftSkill[i] = null;
            mReplaceGiftSkill[i] = null;
        }
    }

    public override void OnShow(object showParam = null)
    {
        // Reset on each showing so a slot from an earlier showing is never used.
        mBookSlot = -1;
        // A caller passes the book slot as the first string of the PSL_PetSkillLearn arguments;
        // for example, ["12"] selects slot 12. A parse failure is logged and leaves -1.
        List<string> param = GameUIManager.instance.GetShowArgs("PSL_PetSkillLearn") as List<string>;
        if (param != null && param.Count > 0)
        {
            try
            {
                mBookSlot = Convert.ToInt32(param[0]);
            }
            catch (Exception ex)
            {
                Common.DebugLog.LogException(ex.Message);
            }
            // The argument list is emptied after reading, so a later showing without new arguments
            // takes the bag-scan path.
            param.Clear();
            param = null;
        }
        else
        {
            // With no arguments the first book in the sorted bag list is preselected, and an empty
            // list leaves -1.
            PlayerInvManager.CItemFilterParam filterParam = Singleton<PlayerInvManager>.GetInstance().GetFormulaFilterParam(TItemSelectType.PetSkillBook);
            List<INVENTORY.TInvLocation> itemList = Singleton<PlayerInvManager>.GetInstance().GetSortedList(filterParam, TItemAssemble.enBag);
            if (itemList.Count > 0)
            {
                mBookSlot = itemList[0].Slot;
            }
        }

        // we use active petId when loadding ui
        mSelectPetId = Singleton<MagicWeaponManager>.GetInstance().GetActiveMagicWeaponId();

        // RefreshSkillInfo also clears the book display when the pet does not resolve, so it runs
        // after RefreshBookInfo; reversing the order would redraw the book after it had been
        // cleared.
        RefreshPetInfo();
        RefreshBookInfo();
        RefreshSkillInfo();

        // GEPetGiftChanged and GEFLushPetSkill both redraw the gift rows, and each registration
        // must be matched by a removal with the same delegate in OnClose.
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEMoneyChanged, OnRichesChanged);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEClickPetBook, OnBookChanged);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEPetGiftChanged, OnPetGiftChanged);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEFLushPetSkill, OnPetGiftChanged);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEFlushPetIdLearnSkill, OnPetIdChanged);
    }

    public override void OnClose()
    {
        // Dropping the show arguments keeps the next opening from reusing this opening's book
        // slot.
        GameUIManager.instance.RemoveShowArgs("PSL_PetSkillLearn");

        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEMoneyChanged, OnRichesChanged);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEClickPetBook, OnBookChanged);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEPetGiftChanged, OnPetGiftChanged);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEFLushPetSkill, OnPetGiftChanged);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEFlushPetIdLearnSkill, OnPetIdChanged);
    }

    private void OnButtonSelectClicked(UIGameItemEx2 obj)
    {
        List<string> param = new List<string>();
        param.Add(TSelectPetType.enLearnSkill.ToString());

        GameUIManager.instance.ShowWindow("PPS_PetSelect", true, param);
    }
    //---------------------------------------------------------
    // UI按键处理回调接口。。
    private void OnButtonQuitClicked()
    {
        GameUIManager.instance.ShowWindow("PSL_PetSkillLearn", false);
    }

    private void OnButtonReplaceClicked()
    {
        // With no pet selected, no confirmation dialog is shown.
        if (mSelectPetId == 0)
        {
            return;
        }

        Singleton<AffrimManager>.GetInstance().ShowAffrimWindow(StringManagerParser.instance().GetStaticStringVal("conf_pet_learn"), OnRealReplace);
    }

    private void OnRealReplace()
    {
        // Only the pet id is sent, and the book slot plays no part in the confirmation.
        MsgMagicWeapon.SendLearnSkillAffirm(mSelectPetId);
    }

    private void OnButtonLearnClicked()
    {
        if (mSelectPetId == 0)
        {
            return;
        }
        // The checks run in order: no pet, no book, unknown pet, no open gift slots. The request
        // goes out only when all four pass.
        UInt64 petId = mSelectPetId;
        if (mBookSlot == -1)
        {
            RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("PET_NOBOOK");
            return;
        }

        MagicWeapon weapon = Singleton<MagicWeaponManager>.GetInstance().GetMagicWeapnById(petId);
        if (weapon == null)
        {
            return;
        }
        // A pet with zero open gift slots gets the PET_WHITE message instead.
        if (weapon.GetOpenGiftNB() == 0)
        {
            RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("PET_WHITE");
            return;
        }

        // mBookSlot is known not to be -1 here, so a slot such as 5 is sent as 5u.
        MsgMagicWeapon.SendLearnSkill(petId, (uint)mBookSlot);
    }

    private void OnButtonBookClicked(UIGameItemEx2 obj)
    {
        // Uses the same filter and bag sorting as the fallback in OnShow, so the list's first
        // entry matches the default book.
        PlayerInvManager.CItemFilterParam filterParam = Singleton<PlayerInvManager>.GetInstance().GetFormulaFilterParam(TItemSelectType.PetSkillBook);
        List<INVENTORY.TInvLocation> itemList = Singleton<PlayerInvManager>.GetInstance().GetSortedList(filterParam, TItemAssemble.enBag);

        // The chosen location is handed to OnRefreshBookInfo, which stores it and redraws the
        // book.
        Singleton<ItemSelectManager>.GetInstance().ShowItemSelect(ItemSelectManager.TSelectUIType.enCommon, itemList,
            OnRefreshBookInfo, 1, true);
    }

    // UI按键处理回调接口。。
    //---------------------------------------------------------
    public void OnRefreshBookInfo(INVENTORY.TInvLocation itemInv)
    {
        // Public because it is passed out as the selector callback; only the book is redrawn, not
        // the pet or gift rows.
        mBookSlot = itemInv.Slot;
        RefreshBookInfo();
    }

    private void OnRichesChanged(ClientEvent eve)
    {
    }

    private void OnBookChanged(ClientEvent eve)
    {
        // GEClickPetBook carries the new book slot as parameter 0, written into mBookSlot by
        // reference.
        eve.GetParameterInt32(ref mBookSlot, 0);
        RefreshBookInfo();
    }

    private void RefreshBookInfo()
    {
        // If no bag item or item sheet is found for mBookSlot, both the cost label and the book
        // icon are blanked.
        GameItemSlot iem = Singleton<PlayerInvManager>.GetInstance().GetItem(INVENTORY.TInventory.enBag, mBookSlot);
        if (iem == null)
        {
            ClearBookInfo();
            return;
        }
        ItemSheet sheet = iem.GetSheet();
        if (sheet == null)
        {
            ClearBookInfo();
            return;
        }

        if (mIconBook != null)
        {
            // The icon shows the book's sheet together with its stack quantity.
            mIconBook.SetSheet(sheet, iem.GetQuantity(), false);
        }

        if (mRLabelMoney != null)
        {
            // The money cost comes from the book's pet-book definition, not from the pet; for
            // example, 500 becomes "500" plus a coin tag, drawn according to CanAfford.
            DfnItemPetBook info = sheet.GetItemPetBook;
            if (info != null)
            {
                bool canAfford = Singleton<MoneyManger>.GetInstance().CanAfford(T3MoneyType.UNBOUND_MONEY, info.mMoneyNeed);
                mStrBuilder.Length = 0;
                mStrBuilder.AppendFormat("{0}{1}", info.mMoneyNeed.ToString(), "<I=1,30,30>#item_1:tongqian</I>");

                string valStr = mStrBuilder.ToString();
                ClientCommon.DrawStrWithEnable(ref valStr, canAfford);
                mRLabelMoney.text = valStr;
            }
            else
            {
                Debug.LogError("book info null");
            }
        }
    }

    private void ClearBookInfo()
    {
        if (mRLabelMoney != null)
        {
            // Also called when the selected pet cannot be found, so the book display goes blank in
            // that case too.
            mRLabelMoney.text = string.Empty;
        }

        mIconBook.Clear();
    }

    private void OnPetGiftChanged(ClientEvent eve)
    {
        RefreshSkillInfo();
    }

    private void RefreshSkillInfo()
    {
        if (mGiftSkill == null || mReplaceGiftSkill == null)
        {
            UnityEngine.Debug.LogError("ui error");
        }

        // When the pet is missing, both the book display and both gift rows are cleared.
        MagicWeapon weapon = Singleton<MagicWeaponManager>.GetInstance().GetMagicWeapnById(mSelectPetId);
        if (weapon == null)
        {
            ClearBookInfo();
            ClearSkillInfo();
            return;
        }

        int openNB = weapon.GetOpenGiftNB();
        // For example, 6 open gifts are clamped to 4, while 2 open gifts fill two slots and lock
        // the other two.
        if (openNB >= MAX_PET_GIFTS)
        {
            openNB = MAX_PET_GIFTS;
        }

        for (int i = 0; i < openNB; i++)
        {
            if (mGiftSkill[i] != null)
            {
                UInt32 skillId = weapon.GetGiftSkill(i);
                // Id 0 marks an open gift slot with no skill, shown as a hole.
                if (skillId != 0)
                {
                    mGiftSkill[i].SetPhrase(skillId);
                    mGiftSkill[i].SetNew(false);
                }
                else
                {
                    mGiftSkill[i].SetHole();
                }
            }

            if (mReplaceGiftSkill[i] != null)
            {
                UInt32 flushedId = weapon.GetGiftFlushedSkill(i);
                if (flushedId != 0)
                {
                    mReplaceGiftSkill[i].SetPhrase(flushedId);
                    // Unlike the current row, newness here comes from
                    // weapon.isNewSkill(flushedId), not from a comparison with the same slot.
                    mReplaceGiftSkill[i].SetNew(weapon.isNewSkill(flushedId));
                }
                else
                {
                    mReplaceGiftSkill[i].SetHole();
                }
            }
        }

        // set unopen as locked
        for(int i = openNB; i < MAX_PET_GIFTS; i++)
        {
            // Reached for slots from openNB up to 3; for example, with openNB 3, only index 3 in
            // each row is locked.
            if (mGiftSkill[i] != null)
            {
                mGiftSkill[i].SetLock();
            }

            if (mReplaceGiftSkill[i] != null)
            {
                mReplaceGiftSkill[i].SetLock();
            }
        }
    }

    private void RefreshPetInfo()
    {
        // The icon is cleared first, so a failed pet or sheet lookup leaves it blank instead of
        // showing the previous pet.
        if (mIconPet != null)
        {
            mIconPet.Clear();
        }

        MagicWeapon weapon = Singleton<MagicWeaponManager>.GetInstance().GetMagicWeapnById(mSelectPetId);
        if (weapon == null)
        {
            return;
        }

        MagicWeaponSheet sheet = weapon.GetSheet();
        if (sheet == null)
        {
            return;
        }

        if (mIconPet != null)
        {
            mIconPet.SetMagicWeapon(sheet, 0);
        }
    }

    private void ClearSkillInfo()
    {
        // Blanks all four slots in both rows, unlike the lock state given to slots that are not
        // yet open.
        for(int i = 0; i < MAX_PET_GIFTS; i++)
        {
            if (mGiftSkill[i] != null)
            {
                mGiftSkill[i].Clear();
            }

            if (mReplaceGiftSkill[i] != null)
            {
                mReplaceGiftSkill[i].Clear();
            }
        }
    }

    private void OnPetIdChanged(ClientEvent eve)
    {
        // Only the pet icon and gift rows are redrawn; the book slot and its cost label are left
        // as they were.
        eve.GetParameterUInt64(ref mSelectPetId, 0);
        RefreshPetInfo();
        RefreshSkillInfo();
    }
}
