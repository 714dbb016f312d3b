/*
 * A gem socket icon built on UIIconBase that keeps its state in public fields: callers set mEnable
 * and mItemSheet and then call FlushGemIcon to redraw. Awake finds the lock sprite, the unlock
 * sprite, the icon sprite, the level label and the button. OnDisable resets all of them, and a
 * click on an enabled socket that holds a gem opens the item's default tooltip.
 */
using ZentaRix;
using T3Sheets;
using UnityEngine;
using FenteDex;
using Common;

class UIOtherCharacterGemSlot : UIIconBase
{
    public UISlicedSprite mLockSprite = null;
    public UISlicedSprite mUnLockSprite = null;
    public TGemSlotType mGemSlotType;
    public byte mIndex;
    public bool mEnable = false;
    public uint mSheetID = 0;
    public ItemSheet mItemSheet = null;
    protected ExUIButton mButton = null;

    protected UILabel mLabel2;

    private void Awake()
    {
        mUnLockSprite = ObjectCommon.GetChildUISlicedSprite(gameObject, "ss5");
        mLockSprite = ObjectCommon.GetChildUISlicedSprite(gameObject, "ss4");
        // ss3 becomes the base class sprite that FlushItemIcon and ClearItem draw into.
        spirteIcon = ObjectCommon.GetChildUISlicedSprite(gameObject, "ss3");

        mLabel2 = ObjectCommon.GetChildUILabel(gameObject, "lqh");

        if (mUnLockSprite != null)
        {
            // The unlock sprite starts hidden; FlushGemIcon decides which of the two state sprites
            // is shown.
            mUnLockSprite.gameObject.SetActive(false);
        }
        mButton = ObjectCommon.GetChildExUIButton(gameObject, "b1");
        if (mButton != null)
        {
            mButton.OnButtonClick = OnGemSlotClick;
        }
    }
    /// <summary>
    /// References are dropped before the base class destroy step runs.
    /// </summary>
    protected override void OnIconDestroy()
    {
        mLockSprite = null;
        mUnLockSprite = null;
        mItemSheet = null;
        mButton = null;
        mLabel2 = null;
        base.OnIconDestroy();
    }

    /// <summary>
    /// Disabling wipes the icon, label, sprites and every state field, so a re-enabled slot shows
    /// nothing until its fields are set again and FlushGemIcon runs.
    /// </summary>
    private void OnDisable()
    {
        ClearItem();
        if (mLabel2 != null)
        {
            mLabel2.text = string.Empty;
        }
        if (mLockSprite != null)
        {
            mLockSprite.gameObject.SetActive(false);
        }
        if (mUnLockSprite != null)
        {
            mUnLockSprite.gameObject.SetActive(false);
        }
        if (mItemSheet != null)
        {
            mItemSheet = null;
        }
        mGemSlotType = TGemSlotType.GemSlotNum;
        mIndex = 12;
        mEnable = false;
        mSheetID = 0;
    }
    /// <summary>
    /// Reads only the public fields. Example: with mEnable true and no gem, the unlock sprite shows
    /// and the lock is hidden; a gem sheet with gemLevel 3 shows its icon and the label "Lv.3" and
    /// hides both sprites, whatever mEnable is.
    /// </summary>
    public void FlushGemIcon()
    {
        if (mEnable)
        {
            if (mLockSprite != null)
            {
                mLockSprite.gameObject.SetActive(false);
            }
            if (mUnLockSprite != null)
            {
                mUnLockSprite.gameObject.SetActive(true);
            }
        }
        else
        {
            if (mLockSprite != null)
            {
                mLockSprite.gameObject.SetActive(true);
            }
            if (mUnLockSprite != null)
            {
                mUnLockSprite.gameObject.SetActive(false);
            }
        }

        if (mItemSheet != null && mItemSheet.m_ItemType == TItemType.Gem)
        {
            FlushItemIcon(mItemSheet.m_Atlas, mItemSheet.m_Icon, false);
            if (mLabel2 != null)
                mLabel2.text = string.Format("Lv.{0}", mItemSheet.gemLevel);

            if (mLockSprite != null) mLockSprite.gameObject.SetActive(false);
            if (mUnLockSprite != null) mUnLockSprite.gameObject.SetActive(false);
        }
        else
        {
            ClearItem();

            if (mLabel2 != null)
            {
                mLabel2.text = string.Empty;
            }

            if (mEnable)
            {
                if (mLockSprite != null)
                {
                    mLockSprite.gameObject.SetActive(false);
                }
                if (mUnLockSprite != null)
                {
                    mUnLockSprite.gameObject.SetActive(true);
                }
            }
            else
            {
                if (mLockSprite != null)
                {
                    mLockSprite.gameObject.SetActive(true);
                }
                if (mUnLockSprite != null)
                {
                    mUnLockSprite.gameObject.SetActive(false);
                }
            }
        }
    }
    /// <summary>
    /// Turns the lock sprite on without hiding the unlock sprite or touching the icon.
    /// </summary>
    public void FlushLockIcon()
    {
        if (mLockSprite != null)
        {
            mLockSprite.gameObject.SetActive(true);
        }
    }
    void OnGemSlotClick()
    {
        // Disabled sockets ignore clicks even when mItemSheet still holds a gem.
        if (!mEnable)
        {
            return;
        }
        if (mItemSheet == null || mItemSheet.m_ItemType != TItemType.Gem)
        {
            return;
        }

        FenteDex.Singleton<UIToolTipManagerEx>.GetInstance().OpenToolTip(mItemSheet.GetDefaultToolTip(), null, null, UIToolTipManagerEx.TTipPlaceType.enNB);
    }

}
