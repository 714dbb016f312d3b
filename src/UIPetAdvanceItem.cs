/*
 * Shows one item as icon, name and owned count, and opens the item's description tooltip when its
 * button is clicked. Awake binds the child widgets once. FlushItem stores the resolved sheet,
 * which OnTipsClick reads.
 */
using UnityEngine;

internal class UIPetAdvanceItem : MonoBehaviour
{
    SimpleIcon mIcon;
    ExUIRichLabel mLabelItemNum;
    ExUIRichLabel mLabelItemName;
    T3Sheets.ItemSheet mItemSheet;
    void Awake()
    {
        mIcon = ObjectCommon.AddChildSimpleIcon(gameObject, "ss2");
        mLabelItemNum = ObjectCommon.GetChildRichLabel(gameObject, "b1/rl");
        mLabelItemName = ObjectCommon.GetChildRichLabel(gameObject,"rl1");
        ExUIButton btnItem = ObjectCommon.GetChildExUIButton(gameObject, "b1");
        if (btnItem != null)
        {
            btnItem.OnButtonClick = OnTipsClick;
        }
    }

    void OnDestroy()
    {
        mIcon = null;
        mLabelItemNum = null;
        mLabelItemName = null;
    }

    void OnEnable()
    {

    }

    void OnDisable()
    {

    }

    public void FlushItem(string sheetName)
    {
        mItemSheet = FenteDex.Singleton<SheetManager>.GetInstance().GetItemSheet(sheetName);
        // An unknown name clears the stored sheet but leaves the display unchanged, so the tooltip
        // button then does nothing.
        if (mItemSheet == null)
        {
            return;
        }
        if (mIcon != null)
        {
            mIcon.SetIcon(mItemSheet.m_Atlas, mItemSheet.m_SmallIcon);
        }
        if (mLabelItemName != null)
        {
            mLabelItemName.text = mItemSheet.m_Name;
        }
        
        if (mLabelItemNum != null)
        {
            // Counts by sheet name across both bag and equipped items (enBagEquip).
            int haveNum = FenteDex.Singleton<PlayerInvManager>.GetInstance().GetItemCount(sheetName,TItemAssemble.enBagEquip);
            mLabelItemNum.text = haveNum.ToString();
        }
    }

    public void OnTipsClick()
    {
        if (mItemSheet == null)
        {
            return;
        }
        GameUITooltip.ShowELabelTooltip(mItemSheet.itemDescription);
    }
}
