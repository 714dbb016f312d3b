/*
 * Shows one gem socket in the middle row of the gem panel: a lock sprite, the gem icon with its
 * quality frame, and the gem's name. Init wires the children once, FillGem redraws the socket from
 * a socket state, and a click on an enabled socket that holds a gem opens the gem's tooltip.
 */
using UnityEngine;
using T3Sheets;
using Common;
using FenteDex;
using ZentaRix;

public class OtherGemItem : MonoBehaviour
{
	private ExUIButton mButton;
    private UISlicedSprite mLockSprite;
    private UIIconBase mGemIcon;
    private TGemSlotType mGemSlotType;
    private uint mIndex;
    private bool mEnable;
    private uint mSheetID;
    private ItemSheet mItemSheet;
    private UILabel mGemName;

    public OtherGemItem()
    {

    }

    public void Init()
    {
		mButton = ObjectCommon.GetChildExUIButton(gameObject,"b1");
		if(mButton != null)
		{
			mButton.OnButtonClick = OnClick;
		}

        mLockSprite = ObjectCommon.GetChildComponent<UISlicedSprite>(gameObject, "ss_suo");
        // The icon helper is added to this same GameObject, and its item and quality sprites are
        // attached from the ss_icon and ss_class children.
        mGemIcon = gameObject.AddComponent<UIIconBase>();

        mGemIcon.spirteIcon = ObjectCommon.AddChildComponent<UISlicedSprite>(gameObject, "ss_icon");
        mGemIcon.qualityIcon = ObjectCommon.AddChildComponent<UISlicedSprite>(gameObject, "ss_class");

        mGemName = ObjectCommon.GetChildUILabel(gameObject, "$l1");
        if (mGemName != null)
        {
            mGemName.text = string.Empty;
        }
	}

    /// <summary>
    /// slotType and index are stored so that the panel's RefreshGem can find this entry again.
    /// </summary>
    public void FillGem(TGemSlotType gemSlotType, uint index, bool enable, bool unLockable, uint sheetID)
    {
        mGemSlotType = gemSlotType;
        mIndex = index;
        mEnable = enable;

        if (mGemIcon != null)
        {
            // The icon is cleared first, so every early return below leaves the socket without a
            // gem picture.
            mGemIcon.ClearItem();
        }

        if (!mEnable)
        {
            if (mLockSprite != null)
            {
                mLockSprite.gameObject.SetActive(true);
            }

            if (mGemName != null)
            {
                mGemName.text = string.Empty;
            }
            
            // mItemSheet keeps its previous value here, but OnClick checks mEnable first, so a
            // disabled socket never opens that old tooltip.
            mSheetID = 0;

            return;
        }
        else
        {
            if (mLockSprite != null)
            {
                mLockSprite.gameObject.SetActive(false);
            }
        }

        mSheetID = sheetID;
        mItemSheet = FenteDex.Singleton<SheetManager>.GetInstance().GetItemSheet(mSheetID);

        // A missing sheet or a non-gem item leaves the socket enabled but empty, with no name.
        if (mItemSheet == null || mItemSheet.m_ItemType != TItemType.Gem)
        {
            if (mGemName != null)
            {
                mGemName.text = string.Empty;
            }

            return;
        }

        if (mGemIcon == null || mGemIcon.spirteIcon == null || mGemIcon.qualityIcon == null)
        {
            return;
        }

        mGemIcon.FlushItemIcon(mItemSheet.m_Atlas, mItemSheet.m_Icon, false);
        // The quality frame is picked from the item's class and loaded from the icon_ui atlas.
        string qualityName = mGemIcon.GetQualityIconName(mItemSheet.ItemClass);
        mGemIcon.FlushQualityIcon("icon_ui", qualityName, false);

        if (mGemName != null)
        {
            mGemName.text = mItemSheet.m_Name;
        }
    }

    public TGemSlotType GetGemSlotType()
    {
        return mGemSlotType;
    }

    public uint GetGemIndex()
    {
        return mIndex;
    }

    public ItemSheet GetItemSheet()
    {
        return mItemSheet;
    }

    void OnClick()
    {
        if (!mEnable)
        {
            return;
        }
        if (mItemSheet == null || mItemSheet.m_ItemType != TItemType.Gem)
        {
            return;
        }
        // The tooltip uses the bag tooltip style from ItemToolTipCSS.
        string tooltip = mItemSheet.GetTooltip(FenteDex.Singleton<UIItemBase.ItemToolTipCSS>.GetInstance().GetBagTPCSS(), true);
        FenteDex.Singleton<UIToolTipManagerEx>.GetInstance().OpenToolTip(tooltip, null, null, UIToolTipManagerEx.TTipPlaceType.enNB);
    }

    /// <summary>
    /// Releases the click handler, the lock sprite and the icon resources, so Init must run again
    /// before the socket is reused.
    /// </summary>
    public void Clear()
    {
		if(mButton != null)
		{
			mButton.OnButtonClick = null;
			mButton = null;
		}
        mLockSprite = null;
        if (mGemIcon != null)
        {
            mGemIcon.ClearItem();
            mGemIcon.ClearResource();
        }
        mItemSheet = null;
    }
}
