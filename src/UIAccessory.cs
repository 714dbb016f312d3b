/*
 * List row for one mail attachment. FillReward resolves the attachment's sheet ID to an item sheet
 * and shows it with its quantity, and clicking the icon opens that item's tooltip. Clear empties
 * the icon; Remove also drops the widget reference.
 */
using UnityEngine;

public class UIAccessory : EXUIListItemTest
{
    // icon
    private UIGameItemEx2 mAccessory;

    private T3Sheets.ItemSheet mSheet;

    // 注册

    public UIAccessory()
    {
    }

    public override void Init(GameObject obj)
    {
        base.Init(obj);

        // The icon widget is added to the "it0" child; when it is null, FillReward stores the
        // sheet but shows nothing.
        mAccessory = ObjectCommon.AddChildComponent<UIGameItemEx2>(obj, "it0");
        if (mAccessory != null)
        {
            mAccessory.SetOnClicked(OnItemClick);
        }
    }

    public void FillReward(ZentaRix.PBAttachment attachment)
    {
        if (attachment == null)
        {
            return;
        }
        int num = attachment.quantity;
        mSheet = FenteDex.Singleton<SheetManager>.GetInstance().GetItemSheet(attachment.sheet_id);
        if (mSheet == null)
        {
            // An unknown sheet ID empties the row rather than leaving the previous attachment on
            // show.
            Clear();
            return;
        }
        if (mAccessory != null)
        {
            mAccessory.SetSheet(mSheet, num);
        }
    }

    public void Clear()
    {
        mSheet = null;

        mAccessory.Clear();
    }

    private void OnItemClick(UIGameItemEx2 obj)
    {
        if (obj == null)
        {
            return;
        }
        T3Sheets.ItemSheet sheet = obj.GetSheet();
        if (sheet != null)
        {
            string info = sheet.GetTooltip(FenteDex.Singleton<UIItemBase.ItemToolTipCSS>.GetInstance().GetBagTPCSS(), true);
            FenteDex.Singleton<UIToolTipManagerEx>.GetInstance().OpenToolTip(info);
        }
    }

    public void Remove()
    {
        mSheet = null;
        
        mAccessory.Clear();
        // Unlike Clear, this also lets go of the widget, so the row stops referencing it.
        mAccessory = null;
    }
}
