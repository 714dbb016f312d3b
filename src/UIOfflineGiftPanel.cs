using UnityEngine;

/// <summary>
/// The offline experience page of the award window; the experience is taken in the offline
/// experience window (POF_OffLine), which the page opens each time its tab shows it.
/// </summary>
internal class UIOfflineGiftPanel : TempPanelBase
{
    public override void OnShow(object showParam = null)
    {
        GameUIManager.instance.ShowWindow("POF_OffLine", true);
    }

    public override void OnClose()
    {
    }

    public override void OnRemove()
    {
    }
}
