/*
 * Shows the items of the first present that can be taken and requests that present when the button
 * is clicked, redrawing whenever the present manager reports a change. OnShow registers Flush,
 * asks the server for the list and draws the cached list at once. OnClose and OnRemove unregister
 * Flush.
 */
using FenteDex;

/// <summary>
/// The compensation page of the award window: the items of the first present that can be taken,
/// and a button that takes it; shown and closed with its tab's page.
/// </summary>
internal class UIPresent : TempPanelBase
{
    private ExUIListViewTest mItemList;
    private ExUIButton mGetButton;
    private PresentManager.SActivePresent mPresent;

    void Awake()
    {
        mItemList = ObjectCommon.GetChildExUIListViewTest(gameObject, "sv/ExUIGrid/ExUIDragPanelContents/list_acc");
        mGetButton = ObjectCommon.GetChildExUIButton(gameObject, "b1");
        if (mGetButton != null)
        {
            mGetButton.OnButtonClick = OnGetClicked;
        }
    }

    public override void OnShow(object showParam = null)
    {
        // Unregistering first stops a repeated OnShow from registering Flush twice.
        Singleton<PresentManager>.GetInstance().UnRegisterPresentListChangedHandle(Flush);
        Singleton<PresentManager>.GetInstance().RegisterPresentListChangedHandle(Flush);
        Singleton<PresentManager>.GetInstance().WantGetPresentListFromServer();
        Flush();
    }

    public override void OnClose()
    {
        Singleton<PresentManager>.GetInstance().UnRegisterPresentListChangedHandle(Flush);
    }

    public override void OnRemove()
    {
        OnClose();
        if (mItemList != null)
        {
            mItemList.Clear();
        }
    }

    private void Flush()
    {
        // Picks the first present whose Status is 1. If there is none, mPresent is null, the
        // button is disabled and the list stays empty.
        mPresent = Singleton<PresentManager>.GetInstance().GetPresents().Find(p => p.Status == 1);
        if (mGetButton != null)
        {
            mGetButton.disable = mPresent == null;
        }
        if (mItemList == null)
        {
            return;
        }
        mItemList.Clear();
        if (mPresent == null)
        {
            return;
        }
        foreach (PresentManager.SActivePresentItem item in mPresent.ActiveItems)
        {
            // Items with no sheet are skipped rather than shown blank.
            if (item.itemSheet == null)
            {
                continue;
            }
            ShowItemInfo info = new ShowItemInfo();
            info.itemName = item.itemSheet.sheetID.GetSheetID();
            info.itemNumber = (int)item.ItemCount;
            GiftsItem row = mItemList.AddElmToList<GiftsItem>();
            if (row != null)
            {
                row.FillGiftsInfo(info);
            }
        }
    }

    private void OnGetClicked()
    {
        if (mPresent != null)
        {
            // This only sends the request for the stored present's ActiveId; nothing here changes
            // the list or the button.
            Singleton<PresentManager>.GetInstance().WantGetPresent(mPresent.ActiveId);
        }
    }
}
