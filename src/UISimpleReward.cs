/*
 * Wraps one reward slot object with an item icon, a quality frame icon and a quantity label, and
 * opens the item's tooltip when the frame is clicked. The constructor binds the children once.
 * Flush then shows a sheet with either a number or a ready-made string, Hide blanks the icons and
 * text, and ClearItem drops the references. A null object or sheet makes the methods skip the
 * parts they cannot reach.
 */
using Common;
using FenteDex;
using T3Sheets;
using T3StringManager;
using UIItemBase;
using UnityEngine;

public class UISimpleReward
{
    private ItemSheet mSheet;
    private GameObject mObj;
    private SimpleIcon mIcon;
    private SimpleIcon mClassIcon;
    public UILabel mQuantityLabel;

    public UISimpleReward(GameObject obj)
    {
        if (obj == null)
        {
            // With a null object every field stays null, so later calls only change mSheet.
            return;
        }

        mObj = obj;
        mIcon = ObjectCommon.AddChildSimpleIcon(mObj, "i_icon");
        mQuantityLabel = ObjectCommon.GetChildUILabel(mObj, "l1");
        // The click listener and the quality icon share the child i_ic_b1, so clicking the frame
        // opens the tooltip.
        var uiEventListener = ObjectCommon.AddChildComponent<UIEventListener>(mObj, "i_ic_b1");
        mClassIcon = ObjectCommon.AddChildSimpleIcon(mObj, "i_ic_b1");
        if (uiEventListener != null)
        {
            uiEventListener.onClick = OnClick;
        }
    }

    private void OnClick(GameObject obj)
    {
        if (mSheet != null)
        {
            var content = mSheet.GetTooltip(Singleton<ItemToolTipCSS>.GetInstance().GetBagTPCSS(), true);
            Singleton<UIToolTipManagerEx>.GetInstance().OpenToolTip(content, null, null,
                                                                    UIToolTipManagerEx.TTipPlaceType.enNB);
        }
    }

    public void Flush(ItemSheet sheet, uint quantity, bool isMyriad = true)
    {
        mSheet = sheet;
        if (mObj != null)
        {
            // A null sheet hides the whole slot and leaves the icons and label as they were.
            mObj.SetActive(!(mSheet == null));
        }
        if (mSheet != null)
        {
            // Experience amounts are always shown in full, whatever the caller passed.
            if (sheet.m_ItemType == TItemType.Exp)
            {
                isMyriad = false;
            }
            if (mIcon != null)
            {
                mIcon.gameObject.SetActive(true);
                mIcon.SetIcon(sheet.m_Atlas, sheet.m_Icon);
            }
            if (mQuantityLabel != null)
            {
                mQuantityLabel.gameObject.SetActive(true);
                // With isMyriad, amounts of 10000 and above are divided by 10000 using integer
                // division and given the Myriad suffix string, so 25000 shows as 2 plus the
                // suffix, while 9999 shows as 9999. A quantity of zero hides the label.
                if (quantity >= 10000)//1W
                {
                    if (isMyriad)
                    {
                        quantity = (uint)(quantity / 10000);
                        mQuantityLabel.text = quantity + StringManagerParser.instance().GetStaticStringVal("Myriad");
                    }
                    else
                    {
                        mQuantityLabel.text = quantity.ToString();
                    }
                }
                else if (quantity <= 0)
                {
                    mQuantityLabel.gameObject.SetActive(false);
                }
                else
                {
                    mQuantityLabel.text = quantity.ToString();
                }
            }
            if (mClassIcon != null)
            {
                mClassIcon.gameObject.SetActive(true);
                mClassIcon.SetIcon("icon_ui", sheet.GetItemQualitySprite());
            }
        }
    }

    /// <summary>
    /// Shows the given text as it is, with no zero or large-number handling.
    /// </summary>
    public void Flush(ItemSheet sheet, string quantity)
    {
        mSheet = sheet;
        if (mObj != null)
        {
            mObj.SetActive(!(mSheet == null));
        }
        if (mSheet != null)
        {
            if (mIcon != null)
            {
                mIcon.gameObject.SetActive(true);
                mIcon.SetIcon(sheet.m_Atlas, sheet.m_Icon);
            }
            if (mQuantityLabel != null)
            {
                mQuantityLabel.gameObject.SetActive(true);
                mQuantityLabel.text = quantity;
            }
            if (mClassIcon != null)
            {
                mClassIcon.gameObject.SetActive(true);
                mClassIcon.SetIcon("icon_ui", sheet.GetItemQualitySprite());
            }
        }
    }

    public void Hide()
    {
        if (mIcon != null)
        {
            mIcon.gameObject.SetActive(false);
        }
        if (mClassIcon != null)
        {
            mClassIcon.gameObject.SetActive(false);
        }
        if (mQuantityLabel != null)
        {
            // Empties the label text but leaves the slot object and the label active.
            mQuantityLabel.text = string.Empty;
        }
    }

    public void ClearItem()
    {
        if (null != mIcon)
        {
            mIcon.ClearIcon();
        }

        if (null != mClassIcon)
        {
            mClassIcon.ClearIcon();
        }

        mSheet = null;
        // After this, Flush can still set the icons but no longer toggles the slot object or the
        // label.
        mObj = null;
        mQuantityLabel = null;
    }
}
