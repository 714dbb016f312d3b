/*
 * Shows the active magic weapon's details in one panel: battle score, name, level, an experience
 * bar, four skill slots, four gift skill slots, five property values and a 3D model preview drawn
 * into an avatar sprite. Awake finds the child widgets by path and wires the buttons, and OnEnable
 * fills the widgets with RefreshUI and subscribes to two client events that OnDisable removes
 * again after calling Clear. RefreshUI reads MagicWeaponManager's active weapon and its sheet, and
 * asks EntityManager for a pet entity whenever the sheet changes. When that entity finishes
 * loading, OnPetEntityLoaded moves it to the "User" layer and hands it to AvatarManager to build
 * the preview. The entity's slot is returned to EntityManager in RefreshUI, Clear and OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;
using Common;
using FenteDex;

internal class PetInfoPanel : MonoBehaviour
{
    #region Private Variables
    /// <summary>
    /// Size of mGiftSkill and the bound of the gift-skill loops in RefreshUI and OnDestroy, so it
    /// must match the four "it5".."it8" children bound in Awake.
    /// </summary>
    private const int MAX_GIFT_SKILL = 4;
    /// <summary>
    /// Reused for the experience text; RefreshUI sets Length to 0 before each use so earlier text
    /// does not build up.
    /// </summary>
    private System.Text.StringBuilderEx mStrBuilder = new System.Text.StringBuilderEx(32);
    private ExUIRichLabel mLabelBattleScore = null;
    /// <summary>
    /// Indexed by CharacteristicsType: RefreshUI casts each index 0..4 to that enum, so the slot
    /// order decides which property each label shows.
    /// </summary>
    private ExUIRichLabel[] mLabelProperties = new ExUIRichLabel[5];
    private UILabel mLabelLevel = null;
    private ExUIRichLabel mRLabelName = null;
    private ExUIProgressBar mProgressBarExp = null;
    private UISlicedSprite mAvatarSprite = null;
    /// <summary>
    /// Model entity owned by this panel; its slot must be removed from EntityManager before the
    /// reference is replaced or dropped.
    /// </summary>
    private PetEntity mPetEntity = null;
    private UIPetInfoPetSkill mMainPetSkill = null;
    private UIPetInfoPetSkill mVicePetSkill = null;
    private UIPetInfoPetSkill mThirdPetSkill = null;
    private UIPetInfoPetSkill mForthPetSKill = null;
    private UIPetInfoPetSkill[] mGiftSkill = new UIPetInfoPetSkill[MAX_GIFT_SKILL];
    private UIEventListener mSelectListener = null;
    #endregion

    #region Mono
    void Awake()
    {
        //获取属性Label
        mLabelProperties[0] = ObjectCommon.GetChildRichLabel(gameObject, "lv1/rl2");
        mLabelProperties[1] = ObjectCommon.GetChildRichLabel(gameObject, "lv1/rl3");
        mLabelProperties[2] = ObjectCommon.GetChildRichLabel(gameObject, "lv1/rl4");
        mLabelProperties[3] = ObjectCommon.GetChildRichLabel(gameObject, "lv1/rl5");
        // Slots 0-3 take rl2..rl5 and slot 4 takes rl1, so the labels do not follow path order;
        // slot 4 shows CharacteristicsType value 4.
        mLabelProperties[4] = ObjectCommon.GetChildRichLabel(gameObject, "lv1/rl1");
        mLabelBattleScore = ObjectCommon.GetChildRichLabel(gameObject, "lv1/rl6");

        mLabelLevel = ObjectCommon.GetChildUILabel(gameObject, "lv1/l3");
        mRLabelName = ObjectCommon.GetChildRichLabel(gameObject, "lv1/lr1");
        mProgressBarExp = ObjectCommon.GetChildComponent<ExUIProgressBar>(gameObject, "lv1/p1");

        //avatar
        mAvatarSprite = ObjectCommon.AddChildComponent<UISlicedSprite>(gameObject, "lv0/xianchong");
        // The same sprite is later passed to CreateUserAvatarPreview in OnPetEntityLoaded, under
        // the window name "PPe_Pet".
        FenteDex.Singleton<AvatarManager>.GetInstance().AddUserAvatarSprite(mAvatarSprite, "PPe_Pet", false);
        
        //订阅按钮点击事件
        //出战
        ExUIButton btnFight = ObjectCommon.GetChildExUIButton(gameObject, "lv1/b1");
        // Every button is optional: a missing child is skipped and the same local is reused for
        // the next lookup.
        if (btnFight != null)
        {
            btnFight.OnButtonClick = OnButtonFightClicked;
        }
        //灵悟
        btnFight = ObjectCommon.GetChildExUIButton(gameObject, "lv1/b2");
        if (btnFight != null)
        {
            btnFight.OnButtonClick = OnButtonLingWuClicked;
        }
        //修炼
        btnFight = ObjectCommon.GetChildExUIButton(gameObject, "lv1/b3");
        if (btnFight != null)
        {
            btnFight.OnButtonClick = OnButtonLearnClicked;
        }
        //更换按钮
        btnFight = ObjectCommon.GetChildExUIButton(gameObject, "lv1/b4");
        if (btnFight != null)
        {
            btnFight.OnButtonClick = OnButtonSelectClicked;
        }
        //宠物之家按钮
        btnFight = ObjectCommon.GetChildExUIButton(gameObject, "lv1/b5");
        if (btnFight != null)
        {
            btnFight.OnButtonClick = OnButtonHouseClicked;
            // Wired but hidden; if it is shown, its click raises GEOpenPetPlayPanel, which
            // PetMainPanel handles by pressing its Play tab.
            btnFight.gameObject.SetActive(false);
        }

        //获取灵宠技能
        mMainPetSkill = ObjectCommon.AddChildComponent<UIPetInfoPetSkill>(gameObject, "lv1/it1");
        mVicePetSkill = ObjectCommon.AddChildComponent<UIPetInfoPetSkill>(gameObject, "lv1/it2");
        mThirdPetSkill = ObjectCommon.AddChildComponent<UIPetInfoPetSkill>(gameObject, "lv1/it3");
        mForthPetSKill = ObjectCommon.AddChildComponent<UIPetInfoPetSkill>(gameObject, "lv1/it4");

        //AddComponent灵格技能对象
        mGiftSkill[0] = ObjectCommon.AddChildComponent<UIPetInfoPetSkill>(gameObject, "lv1/it5");
        mGiftSkill[1] = ObjectCommon.AddChildComponent<UIPetInfoPetSkill>(gameObject, "lv1/it6");
        mGiftSkill[2] = ObjectCommon.AddChildComponent<UIPetInfoPetSkill>(gameObject, "lv1/it7");
        mGiftSkill[3] = ObjectCommon.AddChildComponent<UIPetInfoPetSkill>(gameObject, "lv1/it8");

        UIEventListener listener = ObjectCommon.AddChildComponent<UIEventListener>(gameObject, "back");
        if (listener != null)
        {
            // The back area opens the same selection window as the fight button.
            listener.onClick = OnListenerBackClicked;
        }

        //订阅更换灵宠选择事件
        mSelectListener = ObjectCommon.AddChildComponent<UIEventListener>(gameObject, "lv0/ss4");
        if (mSelectListener != null)
        {
            mSelectListener.onClick = OnSelectListenerClicked;
        }
    }

    /// <summary>
    /// If the component is still enabled, Unity calls OnDisable first, and its Clear has usually
    /// released the entity already; the null check covers both cases.
    /// </summary>
    void OnDestroy()
    {
        for (int i = 0; i < mLabelProperties.Length; ++i)
        {
            mLabelProperties[i] = null;
        }

        mLabelBattleScore = null;
        mLabelLevel = null;
        mRLabelName = null;
        mProgressBarExp = null;

        if (mPetEntity != null)
        {
            FenteDex.Singleton<EntityManager>.GetInstance().RemoveObjEntity(mPetEntity.GetSlot());
            mPetEntity = null;
        }

        if (mAvatarSprite != null)
        {
            mAvatarSprite.atlas = null;
            mAvatarSprite = null;
        }

        mMainPetSkill = null;
        mVicePetSkill = null;
        mThirdPetSkill = null;
        mForthPetSKill = null;
        for (int i = 0; i < MAX_GIFT_SKILL; ++i)
        {
            mGiftSkill[i] = null;
        }
    }

    void OnEnable()
    {
        // Refresh comes before subscribing, so the panel is filled even if no event arrives while
        // it is enabled.
        RefreshUI();

        // Paired with RemoveProcessFunction in OnDisable, so the handlers are registered only
        // while enabled and stay balanced when the panel is toggled repeatedly.
        FenteDex.RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEUIActiveMagicWeaponChanged, OnActivePetChanged);
        FenteDex.RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEUIMagicWeaponChanged, OnPetChanged);
    }

    void OnDisable()
    {
        Clear();
        FenteDex.RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEUIActiveMagicWeaponChanged, OnActivePetChanged);
        FenteDex.RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEUIMagicWeaponChanged, OnPetChanged);
    }
    #endregion

    #region Callbacks
    private void OnButtonLearnClicked()
    {
        GameUIManager.instance.ShowWindow("PSL_PetSkillLearn", true);
        // Closes the "PPe_Pet" window, whose show arguments PetMainPanel reads.
        GameUIManager.instance.ShowWindow("PPe_Pet", false);
    }

    private void OnButtonFightClicked()
    {
        List<string> args = new List<string>();
        // The selection mode travels as the enum's name string inside the argument list.
        args.Add(TSelectPetType.enActive.ToString());
        GameUIManager.instance.ShowWindow("PPS_PetSelect", true, args);
    }

    private void OnListenerBackClicked(GameObject obj)
    {
        OnButtonFightClicked();
    }

    private void OnSelectListenerClicked(GameObject obj)
    {
        List<string> args = new List<string>();
        args.Add(TSelectPetType.enActive.ToString());
        GameUIManager.instance.ShowWindow("PPS_PetSelect", true, args);
    }

    private void OnButtonLingWuClicked()
    {
        GameUIManager.instance.ShowWindow("PSK_PetSkillKnow", true);
        GameUIManager.instance.ShowWindow("PPe_Pet", false);
    }

    private void OnButtonSelectClicked()
    {
        List<string> args = new List<string>();
        args.Add(TSelectPetType.enActive.ToString());
        GameUIManager.instance.ShowWindow("PPS_PetSelect", true, args);
    }

    private void OnButtonHouseClicked()
    {
        FenteDex.RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEOpenPetPlayPanel);
    }

    private void OnActivePetChanged(ClientEvent eve)
    {
        RefreshUI();
    }

    private void OnPetChanged(ClientEvent eve)
    {
        ulong petId = 0;
        // Parameter 0 carries the changed weapon's id.
        eve.GetParameterUInt64(ref petId, 0);
        // Only a change to the active weapon redraws; for example, an event for id 7 while id 7 is
        // active refreshes, and an event for id 8 is ignored.
        if (petId == FenteDex.Singleton<MagicWeaponManager>.GetInstance().GetActiveMagicWeaponId())
        {
            RefreshUI();
        }
    }
    #endregion

    /// <summary>
    /// Either fills every widget from the active weapon or, if there is no weapon or no sheet,
    /// calls Clear, which also releases the model.
    /// </summary>
    private void RefreshUI()
    {
        //获取主宠的实体信息
        MagicWeapon tMagicWeapon = FenteDex.Singleton<MagicWeaponManager>.GetInstance().GetActiveMagicWeapon();
        if (tMagicWeapon == null)
        {
            Clear();
            return;
        }

        //灵兽信息表
        T3Sheets.MagicWeaponSheet tSheet = tMagicWeapon.GetSheet();
        if (tSheet == null)
        {
            Clear();
            return;
        }

        //设置上面的属性
        if (mLabelBattleScore != null)
        {
            mLabelBattleScore.text = tMagicWeapon.GetScore().ToString();
        }
        if (mRLabelName != null)
        {
            mRLabelName.text = tSheet.GetNameWithColorAndPotential();
        }
        if (mLabelLevel != null)
        {
            mLabelLevel.text = string.Format("{0}/{1}", tMagicWeapon.GetLevel().ToString(), tSheet.GetMaxLevel().ToString());
        }
        if (mProgressBarExp != null)
        {
            long maxExp = tMagicWeapon.GetMaxExp();
            long exp = tMagicWeapon.GetExp();
            // Guards against dividing by zero; for example exp 30 and maxExp 120 give 0.25 and the
            // text "30/120", while maxExp 0 gives 0.
            mProgressBarExp.sliderValue = ((maxExp == 0) ? 0 : ((float)exp / (float)maxExp));
            if (mProgressBarExp.centerLabel != null)
            {
                mStrBuilder.Length = 0;
                mStrBuilder.AppendFormat("{0}/{1}", exp.ToString(), maxExp.ToString());
                mProgressBarExp.centerLabel.text = mStrBuilder.ToString();
            }
        }

        //显示技能
        if (mMainPetSkill != null)
        {
            mMainPetSkill.SetPhrase(tMagicWeapon.GetMainSkillId());
        }
        if (mVicePetSkill != null)
        {
            mVicePetSkill.SetPhrase(tMagicWeapon.GetViceSkill());
        }
        if (mThirdPetSkill != null)
        {
            mThirdPetSkill.SetPhrase(tMagicWeapon.GetThirdSkill());
        }
        if (mForthPetSKill != null)
        {
            mForthPetSKill.SetPhrase(tMagicWeapon.GetForthSkill());
        }

        for (int i = 0; i < MAX_GIFT_SKILL; ++i)
        {
            if (mGiftSkill[i] != null)
            {
                // Gift slot i takes GetGiftSkill(i) for i = 0..3.
                mGiftSkill[i].SetPhrase(tMagicWeapon.GetGiftSkill(i));
            }
        }

        //显示固有属性信息
        for (uint i = 0; i < (uint)mLabelProperties.Length; ++i)
        {
            if (mLabelProperties[i] != null)
            {
                // The array index doubles as the CharacteristicsType value.
                mLabelProperties[i].text = tMagicWeapon.GetProperyValue((CharacteristicsType)i).ToString();
            }
        }

        //创建模型
        if (mPetEntity != null)
        {
            // Reference comparison of sheets; with the same sheet the loaded model is kept, and a
            // different weapon type triggers a remove-then-add.
            if (mPetEntity.GetEntitySheet() != tSheet)
            {
                FenteDex.Singleton<EntityManager>.GetInstance().RemoveObjEntity(mPetEntity.GetSlot());
                // Cast with as, so a non-pet result leaves mPetEntity null and the next RefreshUI
                // tries to create it again.
                mPetEntity = FenteDex.Singleton<EntityManager>.GetInstance().AddObjEntity(tSheet.sheetID.ID) as PetEntity;
                if (mPetEntity != null)
                {
                    // Loading finishes later; OnPetEntityLoaded completes the preview setup.
                    mPetEntity.LoadCompleteEvent = OnPetEntityLoaded;
                }
            }
        }
        else
        {
            mPetEntity = FenteDex.Singleton<EntityManager>.GetInstance().AddObjEntity(tSheet.sheetID.ID) as PetEntity;
            if (mPetEntity != null)
            {
                mPetEntity.LoadCompleteEvent = OnPetEntityLoaded;
            }
        }
    }

    /// <summary>
    /// Resets the texts and the experience bar, returns the model slot to EntityManager and clears
    /// every skill widget; RefreshUI calls it on a missing weapon or sheet, and OnDisable calls it
    /// too.
    /// </summary>
    private void Clear()
    {
        if (mRLabelName != null)
        {
            mRLabelName.text = string.Empty;
        }
        if (mLabelLevel != null)
        {
            mLabelLevel.text = string.Empty;
        }
        if (mProgressBarExp != null)
        {
            mProgressBarExp.sliderValue = 0.0f;
            if (mProgressBarExp.centerLabel != null)
            {
                mProgressBarExp.centerLabel.text = string.Empty;
            }
        }

        for (uint i = 0; i < (uint)mLabelProperties.Length; ++i)
        {
            if (mLabelProperties[i] != null)
            {
                mLabelProperties[i].text = string.Empty;
            }
        }

        if (mPetEntity != null)
        {
            FenteDex.Singleton<EntityManager>.GetInstance().RemoveObjEntity(mPetEntity.GetSlot());
            mPetEntity = null;
        }

        if (mMainPetSkill != null)
        {
            mMainPetSkill.Clear();
        }

        if (mVicePetSkill != null)
        {
            mVicePetSkill.Clear();
        }

        if (mThirdPetSkill != null)
        {
            mThirdPetSkill.Clear();
        }

        if (mForthPetSKill != null)
        {
            mForthPetSKill.Clear();
        }

        for (int i = 0; i < mGiftSkill.Length; ++i)
        {
            if (mGiftSkill[i] != null)
            {
                mGiftSkill[i].Clear();
            }
        }

        if (mLabelBattleScore != null)
        {
            mLabelBattleScore.text = string.Empty;
        }
    }


    /// <summary>
    /// Runs once per entity: the callback is unhooked first, then the method returns early if the
    /// instance or its object is not ready yet.
    /// </summary>
    private void OnPetEntityLoaded()
    {
        if (mPetEntity == null)
        {
            return;
        }
        mPetEntity.LoadCompleteEvent = null;
        if (mPetEntity.GetInstance() == null)
        {
            return;
        }
        if (mPetEntity.GetInstance().InstanceObject == null)
        {
            return;
        }
        // Uses the same "User" layer that is passed to InitAvatar below, so the model and the
        // preview agree.
        mPetEntity.GetInstance().InstanceObject.layer = LayerMask.NameToLayer("User");
        mPetEntity.IsUpdate = false;
        // Scale is reset to 1 before the preview is built from the instance.
        mPetEntity.GetInstance().scale = 1.0f;
        FenteDex.Singleton<AvatarManager>.GetInstance().InitAvatar(mPetEntity.GetInstance().InstanceObject, LayerMask.NameToLayer("User"), false);
        FenteDex.Singleton<AvatarManager>.GetInstance().CreateUserAvatarPreview(mAvatarSprite);
    }



}
