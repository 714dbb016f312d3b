/*
 * Shows the weapon picked for advancement beside what it advances into, with its current and
 * preview properties, its level and the costs: spirit energy, coins, one special item and up to
 * three materials, each marked by whether the player has enough. Awake binds child widgets by
 * path, and most later code null-checks them because a lookup can fail. OnEnable takes the active
 * weapon's id, clears and refreshes, then subscribes to three events that OnDisable removes.
 * Picking another weapon through the selection window arrives as an event that sets mSelectPetId
 * and refreshes. The confirm button runs CheckMaterial, then WantConsume, passing SendAdvance as
 * its callback.
 */
using System.Collections.Generic;
using System;
using FenteDex;
using T3Sheets;
using T3StringManager;
using Common;
using UnityEngine;

class PetAdvancePanel : MonoBehaviour
{

    /// <summary>
    /// Sizes the four per-slot arrays below, so materials after the third are neither shown nor
    /// counted.
    /// </summary>
    private const int MAX_MATERIAL_NB = 3; //进阶材料槽数量
    /// <summary>
    /// One scratch builder shared by every method here; each use first sets Length to 0, so two
    /// uses must not overlap.
    /// </summary>
    StringBuilderEx mStrBuilder = new StringBuilderEx(32);
    /// <summary>
    /// Id of the weapon being shown, where 0 means none: RefreshPanel, the confirm handler,
    /// SendAdvance and CheckMaterial all stop early on 0.
    /// </summary>
    private ulong mSelectPetId = 0;
    /// <summary>
    /// Item sheet of the first special material found by the last RefreshPanel, or null;
    /// OnSpecialsClick shows its description as a tooltip.
    /// </summary>
    private ItemSheet mSpecialsItem;

    private SimpleIcon[] mJinjieSucai = new SimpleIcon[MAX_MATERIAL_NB];      //进阶材料图标
    private ExUIRichLabel[] mAMlNameLabel = new ExUIRichLabel[MAX_MATERIAL_NB];       //进阶材料名字标签
    private ExUIRichLabel[] mAMNumLabel = new ExUIRichLabel[MAX_MATERIAL_NB];       //进阶材料拥有数量/消耗数量标签
    /// <summary>
    /// RefreshPanel sets each slot's mWords to that slot's item description and empties it for
    /// unused slots; clicks go to OnMateialClick.
    /// </summary>
    private TempMateialButton[] mTempMaterialBtn = new TempMateialButton[MAX_MATERIAL_NB];
    private ExUIRichLabel mRLabelMoney;
    private ExUIRichLabel mRLabelLingQi;

    private SimpleIcon mIconVicePet;
    private ExUIRichLabel mRLabelVicePetName;
    private ExUIRichLabel mRLabelViceNB;
    private TempMateialButton mTempButtonVice;

    //神器属性图标
    private UILabel mJinHuaLevelLabel;
    private UILabel mJinHuaPreviewLabel;
    /// <summary>
    /// Both arrays are indexed by CharacteristicsType values 0 to 4, cast from the loop counter.
    /// </summary>
    private UILabel[] mJinHuaProperyLabels = new UILabel[5];
    private UILabel[] mJinHuaPreViewPropertyLabels = new UILabel[5];
    private ExUIRichLabel mRLabelName;
    private ExUIRichLabel mRLabelPreviewName;
    private SimpleIcon mJinHuaIcon;
    private SimpleIcon mQualityIcon;
    private SimpleIcon mJinjiePreViewIcon;
    private SimpleIcon mPreviewQualityIcon;

    private ExUIButton mAddAdvanceBtn;

    void Awake()
    {
        ExUIButton eButton = ObjectCommon.GetChildExUIButton(gameObject, "b1");
        if (eButton != null)
        {
            eButton.OnButtonClick = OnButtonAffirmClicked;
        }

        ExUIButton eButton3 = ObjectCommon.GetChildExUIButton(gameObject, "b3");
        if (eButton3 != null)
        {
            // The manual button starts hidden but is still bound, so showing it later opens the
            // pet book window.
            eButton3.gameObject.SetActive(false);
            eButton3.OnButtonClick = OnButtonManualClicked;
        }

        mRLabelMoney = ObjectCommon.GetChildRichLabel(gameObject, "rl2");
        mRLabelLingQi = ObjectCommon.GetChildRichLabel(gameObject, "rl3");

        // Material slots live under sucai/it4 to it6; for example i = 0 builds "sucai/it4/ss2".
        // The special item uses sucai/it2.
        for (uint i = 0; i < MAX_MATERIAL_NB; ++i)
        {
            mStrBuilder.Length = 0;
            mStrBuilder.AppendFormat("sucai/it{0}/ss2", (i+4).ToString());
            mJinjieSucai[i] = ObjectCommon.AddChildSimpleIcon(gameObject, mStrBuilder.ToString());

            mStrBuilder.Length = 0;
            mStrBuilder.AppendFormat("sucai/it{0}/rl1", (i + 4).ToString());
            mAMlNameLabel[i] = ObjectCommon.GetChildRichLabel(gameObject, mStrBuilder.ToString());

            mStrBuilder.Length = 0;
            mStrBuilder.AppendFormat("sucai/it{0}/l1", (i + 4).ToString());
            mAMNumLabel[i] = ObjectCommon.GetChildRichLabel(gameObject, mStrBuilder.ToString());

            mStrBuilder.Length = 0;
            mStrBuilder.AppendFormat("sucai/it{0}/b1", (i + 4).ToString());
            ExUIButton eMBit = ObjectCommon.GetChildExUIButton(gameObject, mStrBuilder.ToString());
            // The wrapper is created whatever the lookup returned, and every slot routes its click
            // to OnMateialClick.
            mTempMaterialBtn[i] = new TempMateialButton(eMBit);
            mTempMaterialBtn[i].OnClick = OnMateialClick;
        }

        mIconVicePet = ObjectCommon.AddChildSimpleIcon(gameObject, "sucai/it2/ss2");
        mRLabelVicePetName = ObjectCommon.GetChildRichLabel(gameObject, "sucai/it2/rl1");
        mRLabelViceNB = ObjectCommon.GetChildRichLabel(gameObject, "sucai/it2/l1");

        ExUIButton eButton7 = ObjectCommon.GetChildExUIButton(gameObject, "sucai/it2/b1");
        if (eButton7 != null)
        {
            eButton7.OnButtonClick = OnSpecialsClick;
        }

        mJinHuaLevelLabel = ObjectCommon.GetChildUILabel(gameObject,"xiangqing/shuxing1/l1");
        mJinHuaPreviewLabel = ObjectCommon.GetChildUILabel(gameObject, "xiangqing/shuxing1/l2");
        // Rows shuxing2 to shuxing6 hold the five properties, while shuxing1 holds the level
        // labels bound just above.
        for (byte i = 0; i < 5; ++i)
        {
            mStrBuilder.Length = 0;
            mStrBuilder.AppendFormat("xiangqing/shuxing{0}/l1", (i + 2).ToString());
            mJinHuaProperyLabels[i] =  ObjectCommon.GetChildUILabel(gameObject, mStrBuilder.ToString());

            mStrBuilder.Length = 0;
            mStrBuilder.AppendFormat("xiangqing/shuxing{0}/l2", (i + 2).ToString());
            mJinHuaPreViewPropertyLabels[i] =  ObjectCommon.GetChildUILabel(gameObject, mStrBuilder.ToString());
        }

        mJinHuaIcon = ObjectCommon.AddChildSimpleIcon(gameObject, "xiangqing/it1/ss2");
        mQualityIcon = ObjectCommon.AddChildSimpleIcon(gameObject, "xiangqing/it1/ss3");
        mRLabelName = ObjectCommon.AddChildComponent<ExUIRichLabel>(gameObject, "xiangqing/rl1");

        // The icon's sprite is set to the sliced sprite at the same path the icon component was
        // added to.
        mJinHuaIcon.mSprite = ObjectCommon.GetChildUISlicedSprite(gameObject,"xiangqing/it1/ss2");
        mJinjiePreViewIcon = ObjectCommon.AddChildSimpleIcon(gameObject, "xiangqing/it2/ss2");
        mPreviewQualityIcon = ObjectCommon.AddChildSimpleIcon(gameObject, "xiangqing/it2/ss3");
        mRLabelPreviewName = ObjectCommon.GetChildRichLabel(gameObject, "xiangqing/rl2");
        mJinjiePreViewIcon.mSprite = ObjectCommon.GetChildUISlicedSprite(gameObject, "xiangqing/it2/ss2");

        mAddAdvanceBtn = ObjectCommon.GetChildExUIButton(gameObject, "xiangqing/it1/b1");
        if (mAddAdvanceBtn != null)
        {
            mAddAdvanceBtn.OnButtonClick = OnAddAdvancePet;
        }
 
    }

    void OnDestroy()
    {
    }

    /// <summary>
    /// Each enable resets the selection to the active weapon, so a weapon picked earlier through
    /// the selection window does not carry over. Clear runs first because RefreshPanel returns
    /// without clearing when the id is 0.
    /// </summary>
    void OnEnable()
    {
        mSelectPetId = Singleton<MagicWeaponManager>.GetInstance().GetActiveMagicWeaponId();

        //根据当前神器，进阶情况
        Clear();
        RefreshPanel();

        // Paired with the removals in OnDisable, so these handlers run only while the panel is
        // enabled.
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GESelectAdvancePet, OnSelectAdvancePet);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEUIMagicWeaponChanged, OnPetChanged);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEPetAdvanceFx, OnPetAdvanceFX);
    }

    void OnDisable()
    {
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GESelectAdvancePet, OnSelectAdvancePet);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEUIMagicWeaponChanged, OnPetChanged);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEPetAdvanceFx, OnPetAdvanceFX);
    }

    /// <summary>
    /// Follows weapon, then its sheet, then its advance sheet, and clears the panel and stops if
    /// any of them is missing. It then fills the current and preview icons, names and properties,
    /// works out each cost against what the player holds, and fills the material slots.
    /// </summary>
    private void RefreshPanel()
    {
        // Returns without clearing, so leftover contents stay; OnEnable clears just before calling
        // this.
        if(mSelectPetId == 0)
        {
            return;
        }

        MagicWeapon mw = Singleton<MagicWeaponManager>.GetInstance().GetMagicWeapnById(mSelectPetId);
        if(mw == null)
        {
            Clear();
            return;
        }

        //当前进阶魔宠
        MagicWeaponSheet mSheet = mw.GetSheet();
        if(mSheet == null)
        {
            Clear();
            return;
        }

        string strAdvanceSheet = mSheet.GetAdvanceSheet();

        //进阶上去的魔宠
        MagicWeaponSheet sheetAdvance = Singleton<SheetManager>.GetInstance().GetMagicWeaponSheet(strAdvanceSheet);
        if(sheetAdvance == null)
        {
            Clear();
            return;
        }

        //刷新当前魔宠
        if (mJinHuaIcon != null) { mJinHuaIcon.SetIcon(mSheet.GetAtlas(), mSheet.GetSprite()); }
        if (mQualityIcon != null) { Singleton<MagicWeaponManager>.GetInstance().FlushQualityIcon(mSheet, mQualityIcon); }

        if (mRLabelName != null) { mRLabelName.text = mSheet.GetNameWithColor(); }

        //刷新进阶预览
        if(sheetAdvance != null)
        {
            if (mJinjiePreViewIcon != null) { mJinjiePreViewIcon.SetIcon(sheetAdvance.GetAtlas(), sheetAdvance.GetSprite()); }
            if (mPreviewQualityIcon != null) { Singleton<MagicWeaponManager>.GetInstance().FlushQualityIcon(sheetAdvance, mPreviewQualityIcon); }
            if (mRLabelPreviewName != null) { mRLabelPreviewName.text = sheetAdvance.GetNameWithColor(); }
        }

      
        // 进化本体神器属性
        for (byte i = 0; i < 5; ++i)
        {
            // Current values come from the weapon itself, while the preview values further down
            // are computed from the advance sheet.
            mJinHuaProperyLabels[i].text = mw.GetProperyValue((CharacteristicsType)i).ToString();
        }

        // 等级
        if (mJinHuaLevelLabel != null) { mJinHuaLevelLabel.text = mw.GetLevel().ToString(); }

        // 进阶预览神器神器属性+等级
        if(sheetAdvance != null)
        {
            // The preview level shows the current level, the same level used to compute the
            // preview properties below.
            if (mJinHuaPreviewLabel != null) { mJinHuaPreviewLabel.text = mw.GetLevel().ToString(); }
        }
        else
        {
            if (mJinHuaPreviewLabel != null) { mJinHuaPreviewLabel.text = string.Empty; }
        }


        // Each requirement below ANDs its result into this flag, so a single unmet cost turns it
        // false.
        bool bReqCan = true;

        // With no player entity the panel is cleared, even though the weapon data was already
        // shown above.
        UserEntity mainPlayer = Singleton<EntityManager>.GetInstance().GetUserEntity();
        if (mainPlayer == null)
        {
            Clear();
            return;
        }

        //检测灵气
        int LingQi = Singleton<Riches>.GetInstance().GetRiches(TRichesType.LingQi);
        // Enough when the cost is at most what is held; a cost of 100 with 100 held passes.
        bool can_LingQi = (mSheet.GetConsumeLingQi() <= LingQi);
        bReqCan &= can_LingQi;

        if (mRLabelLingQi != null)
        {
            mStrBuilder.Length = 0;
            // Text is the cost followed by an inline icon tag; DrawStrWithEnable then restyles the
            // whole string by the flag.
            mStrBuilder.AppendFormat("{0}{1}", mSheet.GetConsumeLingQi().ToString(), "<I=1,30,30>#item_1:zhenqi</I>");
            string lingQiWords = mStrBuilder.ToString();
            ClientCommon.DrawStrWithEnable(ref lingQiWords, can_LingQi);
            mRLabelLingQi.text = lingQiWords;
        }

        //检测铜钱
        bool can_Coin = Singleton<MoneyManger>.GetInstance().CanAfford(T3MoneyType.UNBOUND_MONEY, mSheet.GetConsumeMoney());
        bReqCan &= can_Coin;
        if (mRLabelMoney != null)
        {
            mStrBuilder.Length = 0;
            mStrBuilder.AppendFormat("{0}{1}", mSheet.GetConsumeMoney().ToString(), "<I=1,30,30>#item_1:tongqian</I>");
            string moneyWords = mStrBuilder.ToString();
            ClientCommon.DrawStrWithEnable(ref moneyWords, can_Coin);
            mRLabelMoney.text = moneyWords;
        }

        //检测特殊材料
        mSpecialsItem = null;
        if (mIconVicePet != null)
            mIconVicePet.ClearIcon();
        if (mRLabelVicePetName != null)
            mRLabelVicePetName.text = string.Empty;
        if (mRLabelViceNB != null)
            mRLabelViceNB.text = string.Empty;
        // Only the first special entry is displayed and counted here, while CheckMaterial checks
        // every entry.
        if (mSheet.GetConsumeSpecials() != null && mSheet.GetConsumeSpecials().Length > 0)
        {
            ItemSheet itemSheet = Singleton<SheetManager>.GetInstance().GetItemSheet(mSheet.GetConsumeSpecials()[0].Sheet);
            if (itemSheet != null)
            {
                if (mIconVicePet != null)
                    mIconVicePet.SetIcon(itemSheet.m_Atlas, itemSheet.m_Icon);

                string m_Name = itemSheet.m_Name;
                ClientCommon.DrawStrWithColor(ref m_Name, itemSheet.ItemClass);
                if (mRLabelVicePetName != null)
                    mRLabelVicePetName.text = m_Name;

                uint required_nb = mSheet.GetConsumeSpecials()[0].Number;
                int count = Singleton<PlayerInvManager>.GetInstance().GetItemCount(itemSheet.sheetID.Name, TItemAssemble.enBagEquip);
                mStrBuilder.Length = 0;
                // Written as owned/required; with 2 owned and 3 required, "2/3" is drawn as not
                // met.
                mStrBuilder.AppendFormat("{0}/{1}", count, required_nb);
                string viceNB = mStrBuilder.ToString();
                ClientCommon.DrawStrWithEnable(ref viceNB, required_nb <= count);
                // Comparing a uint with an int promotes both to long, so a negative count still
                // compares as smaller.
                bReqCan &= required_nb <= count;

                if (mRLabelViceNB != null)
                    mRLabelViceNB.text = viceNB;

                if (mTempButtonVice != null)
                    mTempButtonVice.mWords = string.Empty;

                mSpecialsItem = itemSheet;
            }
        }

        //检测材料
        uint index = 0;
        if (mSheet.GetConsumeItems() != null)
        {
            for (uint i = 0; i<mSheet.GetConsumeItems().Length;i++)
            {
                ItemSheet itemSheet = Singleton<SheetManager>.GetInstance().GetItemSheet(mSheet.GetConsumeItems()[i].Sheet);
                if(itemSheet == null)
                {
                    continue;
                }

                // Entries beyond the third filled slot are skipped entirely, so they neither show
                // nor affect bReqCan.
                if (index < MAX_MATERIAL_NB)
                {
                    // If a slot's widgets are missing, index stays the same, so the next material
                    // tries that same slot.
                    if (mJinjieSucai[index] == null || mAMlNameLabel[index] == null || mAMNumLabel[index] == null || mTempMaterialBtn[index] == null)
                    {
                        continue;
                    }

                    mJinjieSucai[index].SetIcon(itemSheet.m_Atlas, itemSheet.m_Icon);

                    string m_Name = itemSheet.m_Name;
                    ClientCommon.DrawStrWithColor(ref m_Name, itemSheet.ItemClass);
                    mAMlNameLabel[index].text = m_Name;

                    uint required_nb = mSheet.GetConsumeItems()[i].Number;
                    int count = Singleton<PlayerInvManager>.GetInstance().GetItemCount(itemSheet.sheetID.Name, TItemAssemble.enBagEquip);
                    mStrBuilder.Length = 0;
                    mStrBuilder.AppendFormat("{0}/{1}", count, required_nb);
                    string nb = mStrBuilder.ToString();
                    ClientCommon.DrawStrWithEnable(ref nb, required_nb <= count);
                    bReqCan &= required_nb <= count;

                    mAMNumLabel[index].text = nb;

                    mTempMaterialBtn[index].mWords = itemSheet.itemDescription;

                    index++;
                }
            }
        }

        // Blanks the slots no material filled; with two materials, slot 2 is emptied.
        for (uint i = index; i < MAX_MATERIAL_NB; ++i)
        {
            if (mJinjieSucai[i] != null)
                mJinjieSucai[i].ClearIcon();
            if (mAMlNameLabel[i] != null)
                mAMlNameLabel[i].text = string.Empty;
            if (mAMNumLabel[i] != null)
                mAMNumLabel[i].text = string.Empty;
            if (mTempMaterialBtn[i] != null)
                mTempMaterialBtn[i].mWords = string.Empty;
        }

        if(sheetAdvance!=null)
        {
            byte bLevel = mw.GetLevel();
            // Bounded both by the five labels and by the manager's mPropertyPrevie array length.
            for (UInt32 iProperty = 0; iProperty < 5 && iProperty < Singleton<MagicWeaponManager>.GetInstance().mPropertyPrevie.Length; iProperty++)
            {
                if (mJinHuaPreViewPropertyLabels[iProperty] != null)
                {
                    // Each preview value is the advance sheet's base plus its growth at the
                    // weapon's current level.
                    mJinHuaPreViewPropertyLabels[iProperty].text = getPropertyBySheetAndLevel((CharacteristicsType)(int)iProperty, sheetAdvance, bLevel).ToString();
                }
            }
        }
        else
        {
            for (UInt32 iProperty = 0; iProperty < 5 && iProperty < Singleton<MagicWeaponManager>.GetInstance().mPropertyPrevie.Length; iProperty++)
            {
                if (mJinHuaPreViewPropertyLabels[iProperty] != null)
                {
                    mJinHuaPreViewPropertyLabels[iProperty].text = string.Empty;
                }
            }
        }
    }

    /// <summary>
    /// Returns base + growth × level, rounded with Math.Round's default to-even rule: base 100,
    /// growth 2.5 and level 3 give 107.5, which rounds to 108. A null sheet yields int.MinValue.
    /// </summary>
    int getPropertyBySheetAndLevel(CharacteristicsType ctype, MagicWeaponSheet advanceSheet, byte level)
    {
        if (advanceSheet == null)
        {
            return int.MinValue;
        }

        int baseVal = advanceSheet.ProperyBase(ctype);
        float growth = advanceSheet.ProperyGrowth(ctype);

        float finalVal = baseVal + growth * level;
        int ret = (int)Math.Round(finalVal);
        return ret;
    }

    /// <summary>
    /// Blanks every widget and drops mSpecialsItem but leaves mSelectPetId untouched, so a later
    /// RefreshPanel can refill the panel.
    /// </summary>
    private void Clear()
    {
        if (mJinHuaIcon != null) { mJinHuaIcon.ClearIcon(); }
        if (mRLabelName != null) { mRLabelName.text = string.Empty; }
        if (mJinjiePreViewIcon != null) { mJinjiePreViewIcon.ClearIcon(); }
        if (mRLabelPreviewName != null) { mRLabelPreviewName.text = string.Empty; }

        for (byte i=0; i<5;i++)
        {
            UILabel lbProperty = mJinHuaProperyLabels[i];
            if(lbProperty != null){lbProperty.text = string.Empty;}
        }
        for (byte i=0; i<5; i++)
        {
            UILabel PRLabel = mJinHuaPreViewPropertyLabels[i];
            if (PRLabel != null) { PRLabel.text = string.Empty; }
        }

        if (mQualityIcon != null) { mQualityIcon.ClearIcon(); }
        if (mJinHuaLevelLabel != null) { mJinHuaLevelLabel.text = string.Empty; }
        if (mJinHuaPreviewLabel != null) { mJinHuaPreviewLabel.text = string.Empty; }

        if (mRLabelLingQi != null)
            mRLabelLingQi.text = string.Empty;

        if (mRLabelMoney != null)
            mRLabelMoney.text = string.Empty;

        if (mIconVicePet != null)
            mIconVicePet.ClearIcon();

        if (mRLabelVicePetName != null)
            mRLabelVicePetName.text = string.Empty;

        if (mRLabelViceNB != null)
            mRLabelViceNB.text = string.Empty;

        if (mTempButtonVice != null)
            mTempButtonVice.mWords = string.Empty;

        if (mIconVicePet != null)
            mIconVicePet.ClearIcon();

        if (mRLabelVicePetName != null)
            mRLabelVicePetName.text = string.Empty;

        if (mRLabelViceNB != null)
            mRLabelViceNB.text = string.Empty;

        for (uint i=0;i < MAX_MATERIAL_NB;++i)
        {
            if (mJinjieSucai[i] !=null)
                mJinjieSucai[i].ClearIcon();
            if (mAMlNameLabel[i] != null)
                mAMlNameLabel[i].text = string.Empty;
            if (mAMNumLabel[i] != null)
                mAMNumLabel[i].text = string.Empty;
            if (mTempMaterialBtn[i] != null)
                mTempMaterialBtn[i].mWords = string.Empty;
        }

        if (mRLabelPreviewName != null)
            mRLabelPreviewName.text = string.Empty;

        if (mPreviewQualityIcon != null)
            mPreviewQualityIcon.ClearIcon();


        if (mJinjiePreViewIcon != null)
            mJinjiePreViewIcon.ClearIcon();
        
        mSpecialsItem = null;
    }

    /// <summary>
    /// Resolves the weapon and its sheet again and runs CheckMaterial, then asks VItemManager to
    /// handle the spirit-energy cost with SendAdvance as the callback.
    /// </summary>
    private void OnButtonAffirmClicked()
    {
        if(mSelectPetId == 0)
        {
            return;
        }

        MagicWeapon mw = Singleton<MagicWeaponManager>.GetInstance().GetMagicWeapnById(mSelectPetId);
        if (mw == null)
        {
            return;
        }

        MagicWeaponSheet mSheet = mw.GetSheet();
        if (mSheet == null)
        {
            return;
        }

        if(!CheckMaterial())
        {
            return;
        }

        Singleton<VItemManager>.GetInstance().WantConsume(TConsumeFunction.PetUpgrate, mSheet.GetConsumeLingQi(),SendAdvance);    
    }

    /// <summary>
    /// Reads mSelectPetId when the callback runs, so a selection change between confirming and the
    /// callback sends the newer id.
    /// </summary>
    private void SendAdvance()
    {
        if (mSelectPetId == 0)
        {
            return;
        }

        T3MsgHandle.MsgMagicWeapon.SendAdvance(mSelectPetId);
    }
    



    /// <summary>
    /// Needs an active weapon and a selected weapon whose state allows advancing, with each state
    /// shown its own message. It then checks only the special items; coins, spirit energy and
    /// regular materials are not checked here.
    /// </summary>
    private bool CheckMaterial()
    {
        if (mSelectPetId == 0)
        {
            return false;
        }

        MagicWeapon mw = Singleton<MagicWeaponManager>.GetInstance().GetMagicWeapnById(mSelectPetId);
        if (mw == null)
        {
            return false;
        }

        MagicWeaponSheet mSheet = mw.GetSheet();
        if (mSheet == null)
        {
            return false;
        }

        MagicWeapon activeWeapon = Singleton<MagicWeaponManager>.GetInstance().GetActiveMagicWeapon();
        if(activeWeapon == null)
        {
            return false;
        }

        TMagicWeaponState state = Singleton<MagicWeaponManager>.GetInstance().GetMagicWeaponState(mSelectPetId);
        if(state == TMagicWeaponState.CanSwallow)
        {
            RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("PET_ADVANCE_NOT_LEVEL");
            return false;
        }

        if(state == TMagicWeaponState.CannotAdvance)
        {
            RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("PET_ADVANCE_CANNOT");
            return false;
        }

        bool canAdv = true;
        DfnMWConsumeItem[] consumeSpec = mSheet.GetConsumeSpecials();
        if (consumeSpec != null)
        {
            for (int i = 0; i < consumeSpec.Length; i++)
            {
                // Null entries and unknown item sheets are skipped, so they never block
                // advancement.
                if (consumeSpec[i] == null)
                {
                    continue;
                }

                ItemSheet itemSheet = Singleton<SheetManager>.GetInstance().GetItemSheet(consumeSpec[i].Sheet);
                if (itemSheet == null)
                {
                    continue;
                }

                int nbExist = Singleton<PlayerInvManager>.GetInstance().GetItemCount(itemSheet.sheetID.Name, TItemAssemble.enBagEquip);
                if (nbExist < consumeSpec[i].Number)
                {
                    canAdv = false;
                    break;
                }
            }
        }

        if(!canAdv)
        {
            RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("PET_ADVANCE_NO_SPECIAL");
            return false;
        }

        return true;
    }

    void OnButtonManualClicked()
    {
        GameUIManager.instance.ShowWindow("PPB_PetBook", true, null);
    }

    /// <summary>
    /// Takes the first "&lt;E...&gt;" tag in the description, drops its first three characters and
    /// splits the rest on commas. The first part is the event id and the rest are string
    /// parameters, so "&lt;E=7,a,b&gt;" posts event 7 with parameters a and b.
    /// </summary>
    void OnMateialClick(string desc)
    {
        if (string.IsNullOrEmpty(desc))
        {
            return;
        }

        int start = desc.IndexOf("<E");
        if (start < 0 || start >= desc.Length)
        {
            return;
        }

        int end = desc.IndexOf(">", start);
        // The gap of at least 4 leaves one character or more of content; "<E=7>" has start 0 and
        // end 4, giving the content "7".
        if (end < 0 || end >= desc.Length || end - start < 4)
        {
            return;
        }

        string content = desc.Substring(start + 3, end - start - 3);
        string[] parts = content.Split(new char[] { ',' });
        if (parts == null || parts.Length < 1)
        {
            return;
        }

        GameEventID eventId = GameEventID.GEIdCount;
        // A non-numeric or out-of-range id makes Convert.ToInt32 throw, and the click is then
        // ignored. Numbers that are not defined enum values are still cast.
        try
        {
            eventId = (GameEventID)Convert.ToInt32(parts[0]);
        }
        catch
        {
            return;
        }

        ClientEvent eve = RealSingleton<ClientEventManager>.GetInstance().AddEvent(eventId);
        if (eve != null)
        {
            eve.SetID(eventId);
            for (int i = 1; i < parts.Length; i++)
            {
                eve.AddParameter(parts[i]);
            }
        }

        // The upgrade window is closed even when AddEvent returned no event.
        GameUIManager.instance.ShowWindow("PMU_MagicUpgrade", false, null);
    }

    /// <summary>
    /// Opens the selection window with enAdvance as its only parameter; OnSelectAdvancePet handles
    /// the GESelectAdvancePet event.
    /// </summary>
    void OnAddAdvancePet()
    {
        List<string> param = new List<string>();
        param.Add(TSelectPetType.enAdvance.ToString());
        GameUIManager.instance.ShowWindow("PPS_PetSelect", true, param);
    }

    void OnSelectAdvancePet(ClientEvent eve)
    {
        // Parameter 0 is written straight into mSelectPetId before any check, so an unknown id
        // stays selected while the panel keeps its old contents.
        eve.GetParameterUInt64(ref mSelectPetId, 0);

        MagicWeapon mw = Singleton<MagicWeaponManager>.GetInstance().GetMagicWeapnById(mSelectPetId);
        if (mw == null || mw.GetSheet() == null)
        {
            return;
        }

        string strAdvanceSheet = mw.GetSheet().GetAdvanceSheet();
        MagicWeaponSheet sheetAdvance = Singleton<SheetManager>.GetInstance().GetMagicWeaponSheet(strAdvanceSheet);
        // With no advance sheet, a static-string message is shown on the bulletin board and the
        // panel is cleared.
        if (sheetAdvance == null)
        {
            Singleton<MsgPanelManager>.GetInstance().msgType = TMsgType.MsgString;
            Singleton<MsgPanelManager>.GetInstance().msgText = StringManagerParser.instance().GetStaticStringVal("AdvancePetFail");
            GameUIManager.instance.ShowWindow("PBB_BulletinBoard", true, null);
            Clear();
            return;
        }

        RefreshPanel();
    }

    /// <summary>
    /// Refreshes only when the changed weapon is the one being shown.
    /// </summary>
    void OnPetChanged(ClientEvent eve)
    {
        UInt64 petId = 0;
        eve.GetParameterUInt64(ref petId, 0);
        if (petId == mSelectPetId)
        {
            RefreshPanel();
        }
    }

    void OnSpecialsClick()
    {
        if(mSpecialsItem == null)
        {
            return;
        }

        GameUITooltip.ShowELabelTooltip(mSpecialsItem.itemDescription);
    }

    /// <summary>
    /// Opens the effect window only for the weapon this panel is showing.
    /// </summary>
    void OnPetAdvanceFX(ClientEvent eve)
    {
        UInt64 petId = 0;
        eve.GetParameterUInt64(ref petId, 0);
        if (petId != mSelectPetId)
        {
            return;
        }

        GameUIManager.instance.ShowWindow("PPE_PetEffect", true, null);
    }
}
