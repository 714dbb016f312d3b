/*
 * Drives one food slot of an upgrade view. Init finds two icons, a name label, a hint label and a
 * button by child path, and stores the slot index. FillData looks up a magic weapon by id, shows
 * its icon, quality and coloured name, hides the hint, and writes the id into the shared static
 * PetUpGradePanel.mFoodIds at that index. Clear undoes this and writes zero there. Init must run
 * first, since mIndex picks the array entry.
 */
using System.Collections.Generic;
using UnityEngine;
using T3Sheets;
using FenteDex;

public class UIFoodPet
{
    public ulong mId;
    private SimpleIcon mIcon;
    private SimpleIcon mQualityIcon;
    private ExUIRichLabel mRLabelName;
    private int mIndex;
    private ExUIRichLabel mText;

    public UIFoodPet()
    { }

    public void Init(GameObject obj, int i)
    {
        this.mIcon = ObjectCommon.AddChildSimpleIcon(obj, "ss2");
        this.mQualityIcon = ObjectCommon.AddChildSimpleIcon(obj, "ss3");
        this.mRLabelName = ObjectCommon.GetChildRichLabel(obj, "rl1");
        ExUIButton button = ObjectCommon.GetChildExUIButton(obj, "b1");
        this.mText = ObjectCommon.GetChildRichLabel(obj, "b1/rl");
        if (button != null)
        {
            button.OnButtonClick = new TmUiEvent(OnButtonClicked);
        }
        this.mIndex = i;
    }

    public ulong GetId()
    {
        return this.mId;
    }

    /// <summary>
    /// If no weapon or sheet is found, mId is still set, but the display and mFoodIds stay
    /// unchanged.
    /// </summary>
    public void FillData(ulong id)
    {
        mId = id;
        MagicWeapon petDt = MagicWeaponManager.GetInstance().GetMagicWeapnById(this.mId);
        if (petDt == null)
        {
            return;
        }
        MagicWeaponSheet petSheet = petDt.GetSheet();
        if (petSheet == null)
        {
            return;
        }
        if (mIcon != null)
        {
            this.mIcon.SetIcon(petSheet.GetAtlas(), petSheet.GetSprite());
        }
        if (mQualityIcon != null)
        {
            MagicWeaponManager.GetInstance().FlushQualityIcon(petSheet, this.mQualityIcon);
        }
        if (mText != null)
        {
            mText.gameObject.SetActive(false);
        }
        if (mRLabelName != null)
        {
            mRLabelName.text = petSheet.GetNameWithColor();
        }
        PetUpGradePanel.mFoodIds[mIndex] = id;
    }

    /// <summary>
    /// An empty slot (mId zero) opens the selection window with the select type and the count of
    /// zero entries in mFoodIds; for example, two empty of three gives "2". A filled slot is
    /// cleared first, so the array that is sent already holds zero at this index.
    /// </summary>
    void OnButtonClicked()
    {
        if (mId == 0)
        {
            List<string> listParam = new List<string>();
            listParam.Add(Common.TSelectPetType.enSwollowSelect.ToString());
            int selectCount = 0;
            for (int i = 0; i < PetUpGradePanel.mFoodIds.Length; ++i)
            {
                if (PetUpGradePanel.mFoodIds[i] == 0)
                    ++selectCount;
            }
            listParam.Add(selectCount.ToString());
            GameUIManager.instance.ShowWindow("PPS_PetSelect", true, listParam, null);
        }
        else
        {
            Clear();
            T3MsgHandle.MsgMagicWeapon.SendTrySwallow(PetUpGradePanel.mSelectPetId, PetUpGradePanel.mFoodIds);
        }
    }

    public void Clear()
    {
        mId = 0;
        if (mIcon != null)
        {
            this.mIcon.ClearIcon();
        }
        if (mRLabelName != null)
        {
            this.mRLabelName.text = string.Empty;
        }
        if (mText != null)
        {
            mText.gameObject.SetActive(true);
        }
        if (mQualityIcon != null)
        {
            this.mQualityIcon.ClearIcon();
        }
        PetUpGradePanel.mFoodIds[mIndex] = 0;
    }
}
