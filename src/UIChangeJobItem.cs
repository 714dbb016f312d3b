/*
 * Wraps one item slot GameObject to show an item's icon, its quality icon and the held count
 * against the configured job-change requirement; clicking the icon opens the item's tooltip. A
 * null object leaves every field null, so later Flush calls show nothing.
 */
using UnityEngine;

public class UIChangeJobItem
{
    public UIChangeJobItem(GameObject obj)
    {
        if (null == obj)
        {
            return;
        }

        mObj        = obj;
        mIcon       = ObjectCommon.AddChildSimpleIcon(mObj, "ss3");
        mQuantityLabel = ObjectCommon.GetChildRichLabel(mObj, "l2");
        // The click listener is attached to the same "ss3" child that holds the item icon.
        UIEventListener listener    = ObjectCommon.AddChildComponent<UIEventListener>(mObj, "ss3");
        mClassIcon = ObjectCommon.AddChildSimpleIcon(mObj, "ss4");
        if (listener != null)
        {
            listener.onClick = OnClick;
        }
    }

    void OnClick(GameObject obj)
    {
        if (mSheet != null)
        {
            string strTip = mSheet.GetTooltip(FenteDex.Singleton<UIItemBase.ItemToolTipCSS>.GetInstance().GetBagTPCSS(), true);
            FenteDex.Singleton<UIToolTipManagerEx>.GetInstance().OpenToolTip(strTip);
        }
    }

    /// <summary>
    ///  刷新显示
    /// </summary>
    /// <param name="sheet"></param>
    /// <param name="quantity"></param>
    public void Flush(T3Sheets.ItemSheet sheet, int quantity)
    {
        mSheet = sheet;
        if (mObj != null)
        {
            // The whole slot is hidden when the sheet is null, and the icon and label are then
            // left unchanged.
            mObj.SetActive(mSheet != null);
        }
        if (mSheet != null)
        {
            if (mIcon != null)
            {
                mIcon.gameObject.SetActive(true);
                mIcon.SetIcon(sheet.m_Atlas, sheet.m_Icon);
            }
            
            if (mClassIcon != null)
            {
                mClassIcon.gameObject.SetActive(true);
                mClassIcon.SetIcon("icon_ui", sheet.GetItemQualitySprite());
            }

            if (mQuantityLabel != null)
            {
                // The label shows held over needed and turns red when short. For example, 1 held
                // with ChangeJobItemCount 2 shows "1/2" in red; 2 or more shows white.
                int needCount = xyjClient.CommonLogicCfg.ChangeJobItemCount;
                mQuantityLabel.text = quantity.ToString() + "/" + needCount.ToString();
                if (quantity < needCount)
                {
                    mQuantityLabel.color = Color.red;
                }
                else
                {
                    mQuantityLabel.color = Color.white;
                }
            }
        }
    }

    private T3Sheets.ItemSheet  mSheet;
    private GameObject mObj;
    private SimpleIcon mIcon;
    private SimpleIcon mClassIcon;
    private ExUIRichLabel mQuantityLabel;
}
