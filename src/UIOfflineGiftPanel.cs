using UnityEngine;

/// <summary>
/// The offline experience page of the award window; the experience is taken in the offline
/// experience window (POF_OffLine), which the page opens.
/// </summary>
internal class UIOfflineGiftPanel : MonoBehaviour
{
    public void OnShow()
    {
        GameUIManager.instance.ShowWindow("POF_OffLine", true);
    }
}
