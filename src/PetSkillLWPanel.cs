/*
 * Shows a popup for one pet, a MagicWeapon looked up by mSelectPetId, with its current skills in
 * one row and re-rolled replacement skills in a second row of four slots each. It also shows the
 * LingQi and money cost of a re-roll, and offers buttons to re-roll or to swap in the re-rolled
 * skills. Awake binds the buttons and adds the UILWSkill components once. OnShow picks the active
 * pet, fills the panel through RefreshPetInfo, RefreshRichInfo and RefreshAllSkill, and subscribes
 * event handlers that re-run those refreshers; OnClose removes the same handlers. Both actions
 * pass through a confirmation step and then send a message carrying the pet id, and the panel
 * redraws only when later events arrive.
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
/// 宠物技能灵悟弹出窗口
/// </summary>
internal class PetSkillLWPanel : GameUIPanelBase
{
    #region Internal type definitions

    #region Variables

    /// <summary>
    /// Number of skill slots per row; it sizes both UILWSkill arrays and bounds the loops that
    /// create, clear and lock the slots.
    /// </summary>
    private const int mSkillCount = 4;

    #endregion Variables

    #endregion Internal type definitions

    /// <summary>
    /// Id of the pet being shown, where 0 means none; OnRealReplace and OnRealRecast send nothing
    /// while it is 0. OnShow, OnClose and the GEFlushPetIdLWSkill handler overwrite it.
    /// </summary>
    private ulong mSelectPetId = 0;

    #region UI控件

    private ExUIRichLabel mRLabelMoney = null;
    private ExUIRichLabel mRLabelAura = null;
    private UIGameItemEx2 mIconPet = null;

    // These are list for skill icon
    private UILWSkill[] mUISkill = new UILWSkill[mSkillCount];
    /// <summary>
    /// Index i here shows the re-rolled skill for the same slot i as mUISkill[i], so the two arrays
    /// must stay index-aligned.
    /// </summary>
    private UILWSkill[] mReplaceUISkill = new UILWSkill[mSkillCount];

    #endregion UI控件

    /// <summary>
    /// Buffer shared by Awake and RefreshRichInfo; every use resets Length to 0 first, so text from
    /// an earlier format never leaks into the next string.
    /// </summary>
    private StringBuilderEx mStrBuilder = new StringBuilderEx(32);

    //初始化Mono
    private void Awake()
    {
        // lv1
        GameObject obj = ObjectCommon.GetChild(gameObject, "Anchor/Window");
        // The quit button is found under Anchor/Window, while lv2, lv3 and lv4 are looked up from
        // the panel root.
        ExUIButton quitBtn = ObjectCommon.GetChildExUIButton(obj, "lv1/b_quxiao");
        if (quitBtn != null)
        {
            quitBtn.OnButtonClick = OnButtonQuitClicked;
        }

        // lv2
        obj = ObjectCommon.GetChild(gameObject, "lv2");
        // An early return here leaves every later control unset; the refresh methods null-check
        // each field and slot before touching it.
        if (obj == null)
        {
            Debug.LogError("obj lv2 null");
            return;
        }

        // it1
        GameObject iconObj = ObjectCommon.GetChild(obj, "it1");
        if (iconObj != null)
        {
            // The icon component is added at runtime rather than found, and clicking it opens the
            // pet selector.
            mIconPet = iconObj.AddComponent<UIGameItemEx2>();
            if (mIconPet != null)
            {
                mIconPet.SetOnClicked(OnButtonSelectClicked);
            }
        }

        // lv3
        obj = ObjectCommon.GetChild(gameObject, "lv3");
        if (null == obj)
        {
            Debug.LogError("obj lv3 null");
            return;
        }

        ExUIButton btn = ObjectCommon.GetChildExUIButton(obj, "b1");
        if (btn != null)
        {
            // b1 starts the swap of re-rolled skills into place, and b3 starts a re-roll.
            btn.OnButtonClick = OnButtonReplaceClicked;
        }

        btn = ObjectCommon.GetChildExUIButton(obj, "b3");
        if (btn != null)
        {
            btn.OnButtonClick = OnButtonLWClicked;
        }

        // rl1 shows the money cost and rl2 the LingQi cost; both are filled only by
        // RefreshRichInfo.
        mRLabelMoney = ObjectCommon.GetChildRichLabel(obj, "rl1");
        mRLabelAura = ObjectCommon.GetChildRichLabel(obj, "rl2");

        // lv4
        GameObject skillContainer = ObjectCommon.GetChild(gameObject, "lv4");
        if (skillContainer == null)
        {
            Debug.LogError("obj lv4 is null");
            return;
        }

        // Current-skill slots are children it2..it5 and replacement slots are it6..it9; for
        // example i = 1 gives it3 and it7.
        for (int i = 0; i < mSkillCount; i++)
        {
            mStrBuilder.Length = 0;
            mStrBuilder.AppendFormat("it{0}", (i + 2).ToString());
            mUISkill[i] = ObjectCommon.AddChildComponent<UILWSkill>(skillContainer, mStrBuilder.ToString());

            mStrBuilder.Length = 0;
            mStrBuilder.AppendFormat("it{0}", (i + 6).ToString());
            mReplaceUISkill[i] = ObjectCommon.AddChildComponent<UILWSkill>(skillContainer, mStrBuilder.ToString());
        }
    }

    /// <summary>
    /// Drops references to the labels and skill slots; event handlers are removed separately in
    /// OnClose.
    /// </summary>
    public override void OnRemove()
    {
        mRLabelMoney = null;
        mRLabelAura = null;

        for (int i = 0; i < mUISkill.Length; i++)
        {
            mUISkill[i] = null;
            mReplaceUISkill[i] = null;
        }
    }

    public override void OnShow(object showParam = null)
    {
        // Each showing starts from the active pet, so a pet picked during an earlier showing is
        // not carried over.
        mSelectPetId = Singleton<MagicWeaponManager>.GetInstance().GetActiveMagicWeaponId();

        // Each refresher reads mSelectPetId on its own, so they share no state except that field.
        RefreshPetInfo();
        RefreshRichInfo();
        RefreshAllSkill();

        // Money and riches changes only recalculate the cost labels. Each handler must be removed
        // with the same delegate in OnClose or it keeps firing after the panel closes.
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEMoneyChanged, OnRichesChanged);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GERichesChanged, OnRichesChanged);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEFLushPetSkill, OnPetSkillChanged);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEUIMagicWeaponChanged, OnPetChanged);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEFlushPetIdLWSkill, OnPetIdChanged);
    }

    public override void OnClose()
    {
        // The selection is set back to the active pet here as well, before the handlers are
        // removed.
        mSelectPetId = Singleton<MagicWeaponManager>.GetInstance().GetActiveMagicWeaponId();

        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEMoneyChanged, OnRichesChanged);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GERichesChanged, OnRichesChanged);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEFLushPetSkill, OnPetSkillChanged);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEUIMagicWeaponChanged, OnPetChanged);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEFlushPetIdLWSkill, OnPetIdChanged);
    }

    //---------------------------------------------------------
    // UI按键处理回调接口。。
    private void OnButtonQuitClicked()
    {
        GameUIManager.instance.ShowWindow("PSK_PetSkillKnow", false);
    }

    private void OnButtonReplaceClicked()
    {
        // The swap happens only if the player confirms the conf_pet_lingwu text; OnRealReplace is
        // the confirm callback.
        Singleton<AffrimManager>.GetInstance().ShowAffrimWindow(StringManagerParser.instance().GetStaticStringVal("conf_pet_lingwu"),
            OnRealReplace);
    }

    private void OnRealReplace()
    {
        // The id is read when the confirmation fires, not when the button was pressed, so a pet
        // change in between applies.
        if (mSelectPetId == 0)
        {
            return;
        }

        MsgMagicWeapon.SendSwapSkill(mSelectPetId);
    }

    private void OnButtonLWClicked()
    {
        MagicWeapon weapon = Singleton<MagicWeaponManager>.GetInstance().GetMagicWeapnById(mSelectPetId);
        if (weapon == null)
        {
            return;
        }

        // A pet with no open skill slots cannot be re-rolled, so the PET_WHITE_LW message is shown
        // instead.
        if (weapon.GetOpenSkillNB() == 0)
        {
            RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("PET_WHITE_LW");
            return;
        }

        var sheet = weapon.GetSheet();
        if (sheet != null)
        {
            // WantConsume receives the LingQi amount from the sheet and OnRealRecast as its
            // continuation, so the recast request is sent only through that callback.
            Singleton<VItemManager>.GetInstance().WantConsume(TConsumeFunction.PetEnchant,
                sheet.GetWashSkillLingQi(), OnRealRecast);
        }
    }

    private void OnRealRecast()
    {
        if (mSelectPetId == 0)
        {
            return;
        }
        // Nothing is redrawn here; the rows change only when GEFLushPetSkill or the pet events
        // later reach their handlers.
        MsgMagicWeapon.SendRecast(mSelectPetId);
    }

    // UI按键处理回调接口。。
    //---------------------------------------------------------
    private void RefreshRichInfo()
    {
        // Without a user entity, a pet or its sheet, both cost labels keep whatever text they had
        // before.
        var entity = Singleton<EntityManager>.GetInstance().GetUserEntity();
        if (entity == null)
            return;

        MagicWeapon weapon = Singleton<MagicWeaponManager>.GetInstance().GetMagicWeapnById(mSelectPetId);
        if (weapon == null)
        {
            return;
        }

        var sheet = weapon.GetSheet();
        if (sheet == null)
        {
            return;
        }
        int value = Singleton<Riches>.GetInstance().GetRiches(TRichesType.LingQi);
        // For example, a cost of 200 with 150 LingQi gives false, and DrawStrWithEnable rewrites
        // the label string by reference according to that flag.
        bool aura = sheet.GetWashSkillLingQi() <= value;
        if (mRLabelAura != null)
        {
            mStrBuilder.Length = 0;
            // The label is the number followed by an inline icon tag, so a cost of 200 becomes
            // "200" plus the tag.
            mStrBuilder.AppendFormat("{0}{1}", sheet.GetWashSkillLingQi().ToString(), "<I=1,30,30>#item_1:zhenqi</I>");
            string valStr = mStrBuilder.ToString();
            ClientCommon.DrawStrWithEnable(ref valStr, aura);
            mRLabelAura.text = valStr;
        }

        // Money is checked through MoneyManger against unbound money, while LingQi is read from
        // Riches.
        bool canAfford = Singleton<MoneyManger>.GetInstance().CanAfford(T3MoneyType.UNBOUND_MONEY, sheet.GetWashSkillMoney());
        if (mRLabelMoney != null)
        {
            mStrBuilder.Length = 0;
            mStrBuilder.AppendFormat("{0}{1}", sheet.GetWashSkillMoney().ToString(), "<I=1,30,30>#item_1:tongqian</I>");
            string valStr = mStrBuilder.ToString();
            ClientCommon.DrawStrWithEnable(ref valStr, canAfford);
            mRLabelMoney.text = valStr;
        }
    }

    private void OnRichesChanged(ClientEvent eve)
    {
        RefreshRichInfo();
    }

    private void OnPetSkillChanged(ClientEvent eve)
    {
        RefreshAllSkill();
    }

    private void OnPetChanged(ClientEvent eve)
    {
        RefreshRichInfo();
        RefreshAllSkill();
    }

    private void RefreshAllSkill()
    {
        // Rebuilds both rows from the pet: each slot below GetOpenSkillNB shows a skill or an
        // empty open slot, and the remaining slots are marked as not open.
        MagicWeapon weapon = Singleton<MagicWeaponManager>.GetInstance().GetMagicWeapnById(mSelectPetId);
        if (weapon == null)
        {
            ClearSkillInfo();
            return;
        }

        int openNb = weapon.GetOpenSkillNB();
        for (int i = 0; i < openNb; i++)
        {
            if (mUISkill[i] != null)
            {
                UInt32 skillId = weapon.GetSkillID(i);
                // Skill id 0 marks an open slot that holds no skill yet.
                if (skillId == 0)
                {
                    mUISkill[i].SetLingwuable();
                }
                else
                {
                    mUISkill[i].SetPhrase(skillId);
                    mUISkill[i].SetNew(false);
                }
            }

            if (mReplaceUISkill[i] != null)
            {
                UInt32 reSkillId = weapon.GetSkillIdFlushed(i);
                if (reSkillId == 0)
                {
                    mReplaceUISkill[i].SetLingwuable();
                }
                else
                {
                    mReplaceUISkill[i].SetPhrase(reSkillId);
                    // A replacement is flagged new only when it differs from the current skill in
                    // the same slot; for example, current 1001 with flushed 1002 is new, and
                    // flushed 1001 is not.
                    mReplaceUISkill[i].SetNew(reSkillId != weapon.GetSkillID(i));
                }
            }
        }

        // set unused as unopen
        for (int i = openNb; i < mSkillCount; i++)
        {
            // Reached for slots from openNb up to 3; for example, with 2 open slots, indexes 2 and
            // 3 in both rows are set un-lingwuable.
            if (mUISkill[i] != null)
            {
                mUISkill[i].SetUnLingwuable();
            }

            if (mReplaceUISkill[i] != null)
            {
                mReplaceUISkill[i].SetUnLingwuable();
            }

        }
    }

    private void RefreshPetInfo()
    {
        // The icon is cleared first, so if the pet or sheet lookup fails the icon stays empty
        // instead of showing the previous pet.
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

    /// <summary>
    /// Used when the selected pet no longer resolves; it blanks every slot in both rows instead of
    /// marking them un-lingwuable.
    /// </summary>
    private void ClearSkillInfo()
    {
        for (int i = 0; i < mSkillCount; i++)
        {
            if (mUISkill[i] != null)
            {
                mUISkill[i].Clear();
            }

            if (mReplaceUISkill[i] != null)
            {
                mReplaceUISkill[i].Clear();
            }
        }
    }

    private void OnButtonSelectClicked(UIGameItemEx2 obj)
    {
        List<string> param = new List<string>();
        // The selector is passed enLingWuSkill as a string; this panel learns the chosen pet only
        // through its GEFlushPetIdLWSkill handler.
        param.Add(TSelectPetType.enLingWuSkill.ToString());

        GameUIManager.instance.ShowWindow("PPS_PetSelect", true, param);
    }

    private void OnPetIdChanged(ClientEvent eve)
    {
        // Parameter 0 overwrites mSelectPetId by reference, then the same three refreshers as
        // OnShow re-read it.
        eve.GetParameterUInt64(ref mSelectPetId, 0);
        RefreshPetInfo();
        RefreshRichInfo();
        RefreshAllSkill();
    }
}
