/*
 * Fills one pet-book list cell from a magic weapon sheet: an icon, a shortened coloured name, a
 * quality badge and a marker shown when the player already holds a weapon with the same sheet ID.
 * Init binds the child widgets and the click listener once. Fill can run again and again, and it
 * remembers the last sheet so a click can open the information window for it. Release drops the
 * references and hides the marker.
 */
using System.Collections.Generic;
using FenteDex;
using UnityEngine;

internal class PetBookItem : EXUIListItemTest
{
    private const int MAX_NAME_LENGTH           = 4;
    private const string NAME_SUFFIX            = "...";
    private SimpleIcon mClassIcon;
    private PetItemIcon mPetItemIcon;
    private T3Sheets.MagicWeaponSheet mMagicWeaponSheet;
    private ExUIRichLabel mPetName;
    private UISlicedSprite eSprite;
    private UIEventListener listener = null;
    bool mDisableFang = true;

    public override void Init(GameObject obj)
    {
        base.Init(obj);          
        // Clicks on child b1 go to OnIconButtonClicked, which relies on Fill having stored a sheet
        // first.
        listener = ObjectCommon.AddChildComponent<UIEventListener>(obj, "b1");     
        if (listener != null)
        {
            listener.onClick = this.OnIconButtonClicked;
        }
        mPetItemIcon = obj.AddComponent<PetItemIcon>();
        mPetItemIcon.spirteIcon = ObjectCommon.AddChildComponent<UISlicedSprite>(obj , "icon/ss2");        
        mClassIcon = ObjectCommon.AddChildSimpleIcon(obj, "icon/ss3");
        mPetName = ObjectCommon.AddChildComponent<ExUIRichLabel>(obj, "rl1");
        eSprite = ObjectCommon.GetChildUISlicedSprite(obj, "se");      
    }

    public void Fill(T3Sheets.MagicWeaponSheet petSheet)
    {
        if (petSheet == null)
        {
            return;
        }

        if (mPetItemIcon == null || mPetItemIcon.spirteIcon == null)
        {
            return;
        }

        mPetItemIcon.FlushItemIcon(petSheet.GetAtlas(), petSheet.GetSprite(), false);

        if (mPetName != null)
        {
            string name = petSheet.GetName();
            // Names longer than four characters are cut and marked: "ABCDEF" becomes "ABCD...",
            // while a four-character name stays as it is.
            if (name.Length > MAX_NAME_LENGTH)
            {
                name = name.Substring(0, MAX_NAME_LENGTH) + NAME_SUFFIX;
            }
            // The first 14 characters of the coloured name become the label prefix, and </S>
            // closes the markup around the shortened name. GetNameWithColor must return at least
            // 14 characters, or Substring throws.
            string strColor = petSheet.GetNameWithColor().Substring(0, 14);
            mStrBuilder.Length = 0;
            mStrBuilder.AppendFormat("{0}{1}{2}", strColor, name, "</S>");
            mPetName.text = mStrBuilder.ToString();
        }
        if (mClassIcon != null)
        {
            // Each comparison uses the quality's string form. White clears the badge sprite, and
            // any quality not listed here leaves the previous badge in place.
            if (petSheet.GetQuality().ToString() == "White")
            {
                mClassIcon.SetIcon("icon_ui", string.Empty);
            }
            else if (petSheet.GetQuality().ToString() == "Green")
            {
                mClassIcon.SetIcon("icon_ui", "Quality_g_01");
            }
            else if (petSheet.GetQuality().ToString() == "Blue")
            {
                mClassIcon.SetIcon("icon_ui", "Quality_b_01");
            }
            else if (petSheet.GetQuality().ToString() == "Purple")
            {
                mClassIcon.SetIcon("icon_ui", "Quality_p_01");
            }
            else if (petSheet.GetQuality().ToString() == "Orange")
            {
                mClassIcon.SetIcon("icon_ui", "Quality_o_01");
            }

        }
        if(eSprite != null)
        {
            // The marker starts hidden and the flag starts as disabled. A linear scan over the
            // held weapons then flips both on the first sheet-ID match.
            eSprite.gameObject.SetActive(false);
            mDisableFang = true;
            List<MagicWeapon> mList = MagicWeaponManager.GetInstance().mMagicWeapons;
            if (mList == null)
            {
                // Returning here skips both SetIconDisableCol and the storing of petSheet below.
                return;
            }
            T3Sheets.MagicWeaponSheet mSheet = new T3Sheets.MagicWeaponSheet();
            for(int i =0;i< mList.Count;i++)
            {
                mSheet = mList[i].GetSheet();
                if(mSheet != null && mSheet.sheetID.GetSheetID() == petSheet.sheetID.GetSheetID())
                {
                    eSprite.gameObject.SetActive(true);
                    mDisableFang = false;
                    break;
                }
            }
        }
        mPetItemIcon.SetIconDisableCol(mDisableFang);
        mMagicWeaponSheet = petSheet;     
    }

    public override void Release()
    {
        mMagicWeaponSheet = null;
        mPetName = null;
        mPetItemIcon.spirteIcon = null;
        mPetItemIcon = null;
        mDisableFang = true;
        listener.onClick = null;
        listener = null;
        eSprite.gameObject.SetActive(false);
        eSprite = null;
        if(mClassIcon != null)
        {
            mClassIcon.ClearIcon();
        }
        base.Release();
    }

    public override void Reset(GameObject parent)
    {
        base.Reset(parent);
    }

    private void OnIconButtonClicked(GameObject obj)
    {
        PetSheetManager.GetInstance().setShowPetSheet(mMagicWeaponSheet);
        GameUIManager.instance.ShowWindow("PPI_PetInformation", true);
    }
}
