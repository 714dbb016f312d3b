/*
 * Runs a Unity panel that upgrades one magic weapon (pet) by feeding it up to six other pets
 * placed in food slots. OnEnable picks the active weapon, RefreshUI shows its current stats, and
 * event handlers are registered only while the panel is enabled. Each time slots are filled, by a
 * selection event or the one-key button, SendTrySwallow is sent, and OnSwallowPreview later writes
 * the predicted level, properties, exp and fee from MagicWeaponManager's preview fields.
 * Confirming may first open a warning dialog, then OnRealSwallow sends the swallow, moves the
 * preview text into the current labels, plays effects and empties the slots. The static
 * mSelectPetId and mFoodIds are shared state that other classes can read.
 */
using System;
using System.Collections.Generic;

using Common;
using UnityEngine;

using T3Sheets;
using FenteDex;
using T3MsgHandle;

class PetUpGradePanel : MonoBehaviour
{
    /// <summary>
    /// Id of the weapon being upgraded; 0 means none, and RefreshUI then blanks the panel. It is
    /// overwritten on every OnEnable and by OnChangeUpGradePet.
    /// </summary>
    public static ulong mSelectPetId = 0;

    /// <summary>
    /// One builder reused for every child path and the fee text; each use first sets Length to 0 so
    /// earlier text does not leak into the next string.
    /// </summary>
    StringBuilderEx mStrBuilder = new StringBuilderEx(32);
    ExUIRichLabel mRLabelFee = null;
    ExUIRichLabel mRLabelPetLevel = null;
    ExUIProgressBar mProgressBarExp = null;

    ParticleSystem mParticleLight = null;
    /// <summary>
    /// One dissolve effect per food slot, indexed the same way as mFoodPet and mFoodIds.
    /// </summary>
    ParticleSystem[] mFoodEffect = new ParticleSystem[6];

    UILabel mLabelLevel = null;
    UILabel mLabelLevelPreview = null;
    /// <summary>
    /// Five property rows; row i is cast to CharacteristicsType in RefreshUI and maps to child
    /// "shuxing{i+2}", because "shuxing1" holds the level row.
    /// </summary>
    UILabel[] mLabelProperty = new UILabel[5];
    UILabel[] mLabelPropertyPreview = new UILabel[5];

    SimpleIcon mPetIcon = null;
    SimpleIcon mQualityIcon = null;
    UIFoodPet[] mFoodPet = new UIFoodPet[6];
    /// <summary>
    /// Ids of the six food slots, with 0 meaning empty. Loops look for empty slots here, and the
    /// whole array, zeros included, is sent by SendTrySwallow and SendSwallow.
    /// </summary>
    public static ulong[] mFoodIds = new ulong[6];

    // Use this for initialization
    void Awake()
    {
        // Every widget is found by child path; a missing child leaves its field null, which is why
        // later code tests each field before use.
        mRLabelFee = ObjectCommon.GetChildRichLabel(gameObject, "rl2");
        mRLabelPetLevel = ObjectCommon.GetChildRichLabel(gameObject, "xiangqing/l2");
        mPetIcon = ObjectCommon.AddChildSimpleIcon(gameObject, "xiangqing/it1/ss1");
        mQualityIcon = ObjectCommon.AddChildSimpleIcon(gameObject, "xiangqing/it1/ss3");

        mProgressBarExp = ObjectCommon.GetChildComponent<ExUIProgressBar>(gameObject, "xiangqing/p1");


        mLabelLevel = ObjectCommon.GetChildUILabel(gameObject, "xiangqing/shuxing1/l1");
        mLabelLevelPreview = ObjectCommon.GetChildUILabel(gameObject, "xiangqing/shuxing1/l2");

        mParticleLight = ObjectCommon.GetChildComponent<ParticleSystem>(gameObject, "xiangqing/effect/u_petlv");
        // OnRealSwallow and OnLightFadeOut start and stop this level-up light explicitly.
        if (mParticleLight != null)
            mParticleLight.playOnAwake = true;

        for (int i = 0; i < 5; i++)
        {
            mStrBuilder.Length = 0;
            // For i = 0 this builds "xiangqing/shuxing2/l1"; the l2 sibling below holds the
            // preview value for the same row.
            mStrBuilder.AppendFormat("xiangqing/shuxing{0}/l1", (i + 2).ToString());
            mLabelProperty[i] = ObjectCommon.GetChildUILabel(gameObject, mStrBuilder.ToString());

            mStrBuilder.Length = 0;
            mStrBuilder.AppendFormat("xiangqing/shuxing{0}/l2", (i + 2).ToString());
            mLabelPropertyPreview[i] = ObjectCommon.GetChildUILabel(gameObject, mStrBuilder.ToString());
        }

        ExUIButton btnAffirm = ObjectCommon.GetChildExUIButton(gameObject, "b2");
        if (btnAffirm != null)
            btnAffirm.OnButtonClick = OnButtonAffirmClicked;

        ExUIButton btnOneKey = ObjectCommon.GetChildExUIButton(gameObject, "b3");
        if (btnOneKey != null)
            btnOneKey.OnButtonClick = OnButtonOneKeyClicked;

        for (int i = 0; i < 6; i++)
        {
            mStrBuilder.Length = 0;
            // For i = 0 this builds "sucai/it1", and the slot is told its own index through Init.
            mStrBuilder.AppendFormat("sucai/it{0}", (i + 1).ToString());
            mFoodPet[i] = new UIFoodPet();
            mFoodPet[i].Init(ObjectCommon.GetChild(gameObject, mStrBuilder.ToString()), i);

            mStrBuilder.Length = 0;
            mStrBuilder.AppendFormat("sucai/effect{0}/u_petlv_dis", (i + 1).ToString());
            mFoodEffect[i] = ObjectCommon.GetChildComponent<ParticleSystem>(gameObject, mStrBuilder.ToString());
            if (mFoodEffect[i] != null)
                mFoodEffect[i].playOnAwake = true;
        }

        // The pet icon doubles as a button that opens the pet selection window.
        ExUIButton petBtn = ObjectCommon.GetChildExUIButton(gameObject, "xiangqing/it1/b1");

        if (petBtn != null)
            petBtn.OnButtonClick = OnButtonChangeClicked;
    }

    void OnDestroy()
    {

    }

    /// <summary>
    /// The panel is refreshed before the handlers are added, and OnDisable removes exactly the same
    /// four handlers, so events arrive only while the panel is enabled.
    /// </summary>
    void OnEnable()
    {
        // Each enabling resets the target to the active weapon, which drops any pet picked during
        // an earlier visit.
        mSelectPetId = MagicWeaponManager.GetInstance().GetActiveMagicWeaponId();
        // Refresh
        RefreshUI();

        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GEMWSwallowSelected, OnSwallowSelected);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GEMWSwallowPreview, OnSwallowPreview);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GELightFadeOut, OnLightFadeOut);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GESelectUGPet, OnChangeUpGradePet);
    }

    void OnDisable()
    {
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.GEMWSwallowSelected, OnSwallowSelected);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.GEMWSwallowPreview, OnSwallowPreview);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.GELightFadeOut, OnLightFadeOut);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.GESelectUGPet, OnChangeUpGradePet);
    }

    /// <summary>
    /// Shows the stored stats of mSelectPetId with every preview field blank, and then empties the
    /// food slots. A zero id, an unknown weapon or a missing sheet all fall back to Clear.
    /// </summary>
    void RefreshUI()
    {
        if (mSelectPetId == 0)
        {
            Clear();
            return;
        }

        MagicWeapon mw = MagicWeaponManager.GetInstance().GetMagicWeapnById(mSelectPetId);
        if (mw == null)
        {
            Clear();
            return;
        }

        MagicWeaponSheet sheet = mw.GetSheet();
        if (sheet == null)
        {
            Clear();
            return;
        }

        // Set Pet Icon
        if (mPetIcon != null)
            mPetIcon.SetIcon(sheet.GetAtlas(), sheet.GetSprite());

        // Set PetQuality Icon
        if (mQualityIcon != null)
            MagicWeaponManager.GetInstance().FlushQualityIcon(sheet, mQualityIcon);

        // Set Property
        if (mLabelProperty != null && mLabelPropertyPreview != null)
        {
            for (int index = 0; index < 5; index++)
            {
                if (mLabelProperty[index] != null)
                    mLabelProperty[index].text = mw.GetProperyValue((CharacteristicsType)index).ToString();

                if (mLabelPropertyPreview[index] != null)
                    mLabelPropertyPreview[index].text = string.Empty;
            }
        }

        // Set Fee Richlabel
        if (mRLabelFee != null)
            mRLabelFee.text = string.Empty;

        // Set Level Number
        if (mLabelLevel != null)
            mLabelLevel.text = mw.GetLevel().ToString();

        if (mLabelLevelPreview != null)
            mLabelLevelPreview.text = string.Empty;

        // Set Pet Level
        if (mRLabelPetLevel != null)
            mRLabelPetLevel.text = string.Format("Lv.{0}/{1}", mw.GetLevel().ToString(), sheet.GetMaxLevel().ToString());

        // Set Progress Bar
        if (mProgressBarExp != null)
        {
            // The bar fills in proportion to exp; for example, 30 exp of 120 gives 0.25 and the
            // label reads "30/120".
            mProgressBarExp.sliderValue = (float)mw.GetExp() / (float)mw.GetMaxExp();
            if (mProgressBarExp.centerLabel != null)
                mProgressBarExp.centerLabel.text = string.Format("{0}/{1}", mw.GetExp().ToString(), mw.GetMaxExp().ToString());
        }

        // Clear Food Slot and Info
        ClearFoodPetInfo();
    }

    /// <summary>
    /// Blanks every widget, resets the bar to 0 and empties the food slots, leaving the panel as if
    /// no pet were selected.
    /// </summary>
    void Clear()
    {
        // Set Pet Icon
        if (mPetIcon != null)
            mPetIcon.ClearIcon();

        // Set PetQuality Icon
        if (mQualityIcon != null)
            mQualityIcon.ClearIcon();

        // Set Property
        for (int index = 0; index < 5; index++)
        {
            if (mLabelProperty[index] != null)
                mLabelProperty[index].text = string.Empty;

            if (mLabelPropertyPreview[index] != null)
                mLabelPropertyPreview[index].text = string.Empty;
        }

        // Set Fee Richlabel
        if (mRLabelFee != null)
            mRLabelFee.text = string.Empty;

        // Set Level Number
        if (mLabelLevel != null)
            mLabelLevel.text = string.Empty;

        if (mLabelLevelPreview != null)
            mLabelLevelPreview.text = string.Empty;

        // Set Pet Level
        if (mRLabelPetLevel != null)
            mRLabelPetLevel.text = string.Empty;

        // Set Progress Bar
        if (mProgressBarExp != null)
            mProgressBarExp.sliderValue = 0;

        if (mProgressBarExp != null && mProgressBarExp.centerLabel != null)
            mProgressBarExp.centerLabel.text = string.Empty;

        // Clear Food Slot and Info
        ClearFoodPetInfo();
    }

    /// <summary>
    /// Looks for the first food at or above Setting.HighLevel in level, or at or above
    /// Setting.ValuableItem in quality. If one is found, it opens the PAF_Affirm window with the
    /// swallow warning and returns, so OnRealSwallow runs only through AffrimManager's OnAffirmed
    /// callback. Otherwise it swallows at once.
    /// </summary>
    void OnButtonAffirmClicked()
    {
        if (mFoodIds == null || mFoodIds.Length == 0)
            return;

        for (int i = 0; i < mFoodIds.Length; i++)
        {
            ulong id = mFoodIds[i];
            if (id == 0)
                continue;

            MagicWeapon mw = MagicWeaponManager.GetInstance().GetMagicWeapnById(id);
            if (mw == null)
                continue;

            if (mw.GetLevel() >= xyjClient.Setting.HighLevel || (int)mw.GetQuality() >= xyjClient.Setting.ValuableItem)
            {
                AffrimManager.GetInstance().OnAffirmed = OnRealSwallow;
                AffrimManager.GetInstance().WarningWords = T3StringManager.StringManagerParser.instance().GetStaticStringVal("warning_pet_swallow");
                GameUIManager.instance.ShowWindow("PAF_Affirm", true, null);
                return;
            }
        }

        OnRealSwallow();
    }

    /// <summary>
    /// Checks money first and then food, and only then sends the request. It does not wait for a
    /// reply: it promotes the preview text to the current labels straight away.
    /// </summary>
    void OnRealSwallow()
    {
        if (!IsMoneyEnough())
            return;

        if (!IsHasFood())
        {
            RSingleton<Common.MessageCodeMgr>.GetInstance().ShowMessage("Add_Pet_Mention");
            return;
        }

        // The pet-house pet id is copied into ThePetIdToFresh before the swallow request goes out.
        PetHouseManager.Instance.ThePetIdToFresh = PetHouseManager.Instance.PetId;

        if (mSelectPetId == 0)
            return;

        // All six slots are sent, so empty slots travel as 0.
        MsgMagicWeapon.SendSwallow(mSelectPetId, mFoodIds);

        if (mSelectPetId == 0)
            return;

        MagicWeapon mw = MagicWeaponManager.GetInstance().GetMagicWeapnById(mSelectPetId);
        if (mw == null)
            return;

        MagicWeaponSheet sheet = mw.GetSheet();
        if (sheet == null)
            return;

        // Set Pet Level
        if (mRLabelPetLevel != null)
            mRLabelPetLevel.text = string.Format("Lv.{0}/{1}", 
                MagicWeaponManager.GetInstance().mLevelPreview.ToString(), sheet.GetMaxLevel().ToString());

        // Set Property
        if (mLabelProperty != null && mLabelPropertyPreview != null)
        {
            for (byte index = 0; index < 5; index++)
            {
                if (mLabelProperty[index] == null || mLabelPropertyPreview[index] == null)
                    continue;

                // Preview text becomes current text; if no preview ever arrived, the preview
                // labels are empty, so the current labels end up empty too.
                mLabelProperty[index].text = mLabelPropertyPreview[index].text;
                mLabelPropertyPreview[index].text = string.Empty;
            }
        }

        // Set Fee Richlabel
        if (mRLabelFee != null)
            mRLabelFee.text = string.Empty;

        // Set Level Number
        if (mLabelLevel != null && mLabelLevelPreview != null)
        {
            mLabelLevel.text = mLabelLevelPreview.text;
            mLabelLevelPreview.text = string.Empty;
        }

        // A level-up is inferred from the max exp changing. For example, a current max of 120 with
        // a preview of 200 sets it true, while a preview max of 0 leaves it false.
        bool isLevelUp = false;
        long nextMaxExp = MagicWeaponManager.GetInstance().mPreViewMaxExp;
        if (mw.GetMaxExp() != nextMaxExp && nextMaxExp != 0)
            isLevelUp = true;

        // If Playing The Level Up Effect
        if (isLevelUp && mParticleLight != null)
            mParticleLight.Play();

        // With isLevelUp set, each occupied slot plays its dissolve effect before it is cleared.
        ClearFoodPetInfo(isLevelUp);
    }

    /// <summary>
    /// The shared mLastSpeedTime and mMinDeltaTime throttle this button. For example, with a
    /// minimum of 1 second, a click 0.4 seconds after the last accepted one only shows the
    /// too-frequent message.
    /// </summary>
    void OnButtonOneKeyClicked()
    {
        if (Time.realtimeSinceStartup - MagicWeaponManager.GetInstance().mLastSpeedTime < MagicWeaponManager.GetInstance().mMinDeltaTime)
        {
            // The operation is too frequent
            RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("CLIENT_REQUIRE_TOO_FREQUENCLY");
            return;
        }

        // The timestamp is stored before the later checks, so a click rejected below still
        // restarts the throttle interval.
        MagicWeaponManager.GetInstance().mLastSpeedTime = Time.realtimeSinceStartup;

        List<MagicWeapon> mwList = MagicWeaponManager.Instance.GetAutoSelectMagicWeaponList();
        if (mwList == null)
            return;

        // Checks run in this order: no free slot, no candidates, every candidate already placed,
        // then the target needs advancing. Only the first failing check shows its message.
        if (GetEmptyHoles() == 0)
        {
            RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("PET_ADD_FULL");
            return;
        }

        if (mwList.Count == 0)
        {
            RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("GMPETSELECTFAIL");
            return;
        }

        if (IsAllAdd())
        {
            RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("PET_All_ADD");
            return;
        }


        if (IsNeedAdvance())
        {
            RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("Pet_Need_Advance");
            return;
        }

        // Each candidate that is not already in a slot takes the first slot whose id in mFoodIds
        // is 0, and the break keeps it to one slot. Once no slot has a 0 id, the remaining
        // candidates are skipped.
        for (int i = 0; i < mwList.Count; i++)
        {
            if (mwList[i] == null || mwList[i].GetId() == 0 || !IsNotFilled(mwList[i].GetId()))
                continue;

            for (int j = 0; j < 6; j++)
            {
                if (mFoodIds[j] != 0)
                    continue;

                if (mFoodPet[j] != null)
                {
                    mFoodPet[j].FillData(mwList[i].GetId());
                    break;
                }
            }
        }

        if (mwList.Count > 0)
            MsgMagicWeapon.SendTrySwallow(mSelectPetId, mFoodIds);
    }

    void OnButtonChangeClicked()
    {
        // The selection window receives the enUpgrade type name as its only argument.
        List<string> lPetType = new List<string>();
        lPetType.Add(Common.TSelectPetType.enUpgrade.ToString());
        GameUIManager.instance.ShowWindow("PPS_PetSelect", true, lPetType);
    }

    /// <summary>
    /// Compares unbound money against mPreViewMoneyNeed, the cost from the last preview, and shows
    /// GEM_MONEYNOTENOUGH when it falls short.
    /// </summary>
    bool IsMoneyEnough()
    {
        bool isMoneyEnough = MoneyManger.GetInstance().CanAfford(T3MoneyType.UNBOUND_MONEY, MagicWeaponManager.GetInstance().mPreViewMoneyNeed);
        if (!isMoneyEnough)
        {
            // Money not enough
            RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("GEM_MONEYNOTENOUGH");
            return false;
        }
        return true;
    }

    /// <summary>
    /// Judges occupancy from each slot object's mId rather than from mFoodIds.
    /// </summary>
    public bool IsHasFood()
    {
        if (mFoodPet == null || mFoodPet.Length == 0)
            return false;
        for (uint i = 0; i < mFoodPet.Length; i++)
        {
            if (mFoodPet[i] != null && mFoodPet[i].mId != 0)
                return true;
        }
        return false;
    }

    /* return the number of empty holes */
    public int GetEmptyHoles()
    {
        // Counts zero entries; for example, ids {5,0,0,9,0,0} give 4.
        int emptyNumber = 0;
        for (int index = 0; index < mFoodIds.Length; index++)
        {
            if (mFoodIds[index] == 0)
                emptyNumber++;
        }
        return emptyNumber;
    }

    /* return whether every auto-selectable pet is already in the food slots */
    public bool IsAllAdd()
    {
        // A null list gives false, but an empty list gives true because no candidate is found
        // missing.
        List<MagicWeapon> list = MagicWeaponManager.Instance.GetAutoSelectMagicWeaponList();
        if (list == null)
            return false;

        for (int i = 0; i < list.Count; i++)
        {
            // if the pet can be force swallowed and not in the food list
            if (list[i] != null && list[i].GetId() != 0 && IsNotFilled(list[i].GetId()))
                return false;
        }

        return true;
    }

    /// <summary>
    /// Returns false when the id sits in an occupied slot, or when mFoodPet is null. An id of 0
    /// always returns true, because empty slots are skipped.
    /// </summary>
    public bool IsNotFilled(ulong petId)
    {
        if (mFoodPet == null)
            return false;

        for (int i = 0; i < mFoodPet.Length; i++)
        {
            if (mFoodPet[i] != null && mFoodPet[i].mId != 0 && mFoodPet[i].mId == petId)
                return false;
        }
        return true;
    }

    bool IsNeedAdvance()
    {
        ulong mw_Id = 0;
        // Inside a PetHouse dungeon the pet-house pet is checked instead of mSelectPetId.
        if (DungeonManager.GetInstance().GetDunType() == TDungeonType.PetHouse)
            mw_Id = PetHouseManager.Instance.PetId;
        else
            mw_Id = mSelectPetId;

        // A zero id is treated as needing advancement, which blocks the one-key fill.
        if (mw_Id == 0)
            return true;

        TMagicWeaponState state = MagicWeaponManager.GetInstance().GetMagicWeaponState(mw_Id);
        if (state == TMagicWeaponState.CanAdvance)
            return true;
        return false;
    }

    void OnSwallowSelected(ClientEvent eve)
    {
        if (mFoodPet == null)
            return;

        List<ulong> lSelectedId = MagicWeaponManager.GetInstance().mSelectMWIdList;
        if (lSelectedId == null)
            return;

        // Selected ids go into empty slots in list order; any ids beyond the free slots are
        // dropped without a message.
        foreach (ulong id in lSelectedId)
        {
            for (int index = 0; index < mFoodIds.Length; index++)
            {
                if (mFoodIds[index] != 0)
                    continue;

                // Fill the food slot, update UI
                mFoodPet[index].FillData(id);
                break;
            }
        }

        // The try-swallow request is sent even when nothing was placed.
        MsgMagicWeapon.SendTrySwallow(mSelectPetId, mFoodIds);
    }

    /// <summary>
    /// Writes the preview values kept in MagicWeaponManager into the preview labels, the bar, the
    /// level text and the fee text. The weapon and sheet lookups serve only the level comparison
    /// and the max level.
    /// </summary>
    void OnSwallowPreview(ClientEvent eve)
    {
        // Set Level Number
        if (mLabelLevelPreview == null || mLabelPropertyPreview == null)
            return;

        if (mSelectPetId == 0)
            return;

        MagicWeapon mw = MagicWeaponManager.GetInstance().GetMagicWeapnById(mSelectPetId);
        if (mw == null)
            return;

        MagicWeaponSheet sheet = mw.GetSheet();
        if (sheet == null)
            return;

        // Set Level
        mLabelLevelPreview.text = MagicWeaponManager.GetInstance().mLevelPreview.ToString();

        // Set Property
        for (byte index = 0; index < 5; index++)
        {
            // mPropertyPrevie is read with the same indexes 0 to 4 as the labels; individual
            // preview labels are not null-checked here.
            mLabelPropertyPreview[index].text = MagicWeaponManager.GetInstance().mPropertyPrevie[index].ToString();
        }

        // Set Progress Bar
        if (mProgressBarExp != null && mProgressBarExp.centerLabel != null)
        {
            mProgressBarExp.centerLabel.text = string.Format("{0}/{1}",
                MagicWeaponManager.GetInstance().mPreViewExp, MagicWeaponManager.GetInstance().mPreViewMaxExp);
            // The bar shows the previewed exp; for example, mPreViewExp 50 with mPreViewMaxExp 200
            // gives 0.25.
            mProgressBarExp.sliderValue = (float)MagicWeaponManager.GetInstance().mPreViewExp / (float)MagicWeaponManager.GetInstance().mPreViewMaxExp;
        }

        // Set Pet Level
        if (mRLabelPetLevel != null)
        {
            // The level is drawn green only when it would rise; for example, current level 10 and
            // preview 12 give a green "Lv.12/max".
            if (MagicWeaponManager.GetInstance().mLevelPreview > mw.GetLevel())
                mRLabelPetLevel.text = string.Format("<S=TextGreen>Lv.{0}/{1}</S>",
                    MagicWeaponManager.GetInstance().mLevelPreview.ToString(), sheet.GetMaxLevel().ToString());
            else
                mRLabelPetLevel.text = string.Format("Lv.{0}/{1}",
                    MagicWeaponManager.GetInstance().mLevelPreview.ToString(), sheet.GetMaxLevel().ToString());
        }

        // Set Richlabel
        bool isMoneyEnough = MoneyManger.GetInstance().CanAfford(T3MoneyType.UNBOUND_MONEY, MagicWeaponManager.GetInstance().mPreViewMoneyNeed);
        if (mRLabelFee != null)
        {
            mStrBuilder.Length = 0;
            // The fee is the amount followed by the coin icon markup, and DrawStrWithEnable then
            // styles the string by whether the player can afford it.
            mStrBuilder.AppendFormat("{0}{1}", MagicWeaponManager.GetInstance().mPreViewMoneyNeed.ToString(),
                "<I=1,30,30>#item_1:tongqian</I>");
            string expr = mStrBuilder.ToString();
            ClientCommon.DrawStrWithEnable(ref expr, isMoneyEnough);
            mRLabelFee.text = expr;
        }
    }

    /// <summary>
    /// Performs the same updates as OnSwallowPreview line for line, so any change to one needs the
    /// same change in the other.
    /// </summary>
    void GetPetDetails(ClientEvent eve)
    {
        // Set Level Number
        if (mLabelLevelPreview == null || mLabelPropertyPreview == null)
            return;

        if (mSelectPetId == 0)
            return;

        MagicWeapon mw = MagicWeaponManager.GetInstance().GetMagicWeapnById(mSelectPetId);
        if (mw == null)
            return;

        MagicWeaponSheet sheet = mw.GetSheet();
        if (sheet == null)
            return;

        // Set Level
        mLabelLevelPreview.text = MagicWeaponManager.GetInstance().mLevelPreview.ToString();

        // Set Property
        for (byte index = 0; index < 5; index++)
        {
            mLabelPropertyPreview[index].text = MagicWeaponManager.GetInstance().mPropertyPrevie[index].ToString();
        }

        // Set Progress Bar
        if (mProgressBarExp != null && mProgressBarExp.centerLabel != null)
        {
            mProgressBarExp.centerLabel.text = string.Format("{0}/{1}",
                MagicWeaponManager.GetInstance().mPreViewExp, MagicWeaponManager.GetInstance().mPreViewMaxExp);
            mProgressBarExp.sliderValue = (float)MagicWeaponManager.GetInstance().mPreViewExp / (float)MagicWeaponManager.GetInstance().mPreViewMaxExp;
        }

        // Set Pet Level
        if (mRLabelPetLevel != null)
        {
            if (MagicWeaponManager.GetInstance().mLevelPreview > mw.GetLevel())
                mRLabelPetLevel.text = string.Format("<S=TextGreen>Lv.{0}/{1}</S>",
                    MagicWeaponManager.GetInstance().mLevelPreview.ToString(), sheet.GetMaxLevel().ToString());
            else
                mRLabelPetLevel.text = string.Format("Lv.{0}/{1}",
                    MagicWeaponManager.GetInstance().mLevelPreview.ToString(), sheet.GetMaxLevel().ToString());
        }

        // Set Richlabel
        bool isMoneyEnough = MoneyManger.GetInstance().CanAfford(T3MoneyType.UNBOUND_MONEY, MagicWeaponManager.GetInstance().mPreViewMoneyNeed);
        if (mRLabelFee != null)
        {
            mStrBuilder.Length = 0;
            mStrBuilder.AppendFormat("{0}{1}", MagicWeaponManager.GetInstance().mPreViewMoneyNeed.ToString(),
                "<I=1,30,30>#item_1:tongqian</I>");
            string expr = mStrBuilder.ToString();
            ClientCommon.DrawStrWithEnable(ref expr, isMoneyEnough);
            mRLabelFee.text = expr;
        }
    }

    /// <summary>
    /// Stops the level-up light that OnRealSwallow started.
    /// </summary>
    void OnLightFadeOut(ClientEvent eve)
    {
        // Stop the light effect
        if (mParticleLight != null)
            mParticleLight.Stop();
    }

    void OnChangeUpGradePet(ClientEvent eve)
    {
        // Parameter 0 of the event is written straight into mSelectPetId. The select panel's
        // chosen foods are then emptied, and RefreshUI clears this panel's own slots.
        eve.GetParameterUInt64(ref mSelectPetId, 0);
        if (MagicWeaponSelectPanel.mSelectedFoods != null)
            MagicWeaponSelectPanel.mSelectedFoods.Clear();
        RefreshUI();
    }

    /// <summary>
    /// Resets each slot object and sets its id in mFoodIds to 0, even when that slot object is
    /// null. The slot's mId is read before Clear so that only occupied slots play their effect.
    /// </summary>
    void ClearFoodPetInfo(bool playEffect = false)
    {
        if (mFoodPet == null || mFoodIds == null)
            return;

        for (uint index = 0; index < mFoodPet.Length; index++)
        {
            if (mFoodPet[index] != null)
            {
                if (playEffect && mFoodPet[index].mId != 0)
                    mFoodEffect[index].Play();

                mFoodPet[index].Clear();
            }
            mFoodIds[index] = 0;
        }
    }

    /// <summary>
    /// Linear search of the shared slot ids; asking for 0 returns true whenever any slot is empty.
    /// </summary>
    public static bool ContainsFood(ulong id)
    {
        if (mFoodIds == null)
            return false;

        for (int i = 0; i < mFoodIds.Length; i++)
        {
            if (mFoodIds[i] == id)
                return true;
        }
        return false;
    }
}
