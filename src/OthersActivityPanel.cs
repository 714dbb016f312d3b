using System.Collections.Generic;
using FenteDex;
using T3Sheets;

/// <summary>
/// The favourable activities page of the pay award window; it shows the chosen activity
/// (ClientEventExManager.OthersActivityId) as the cumulative charge page does, and with none chosen
/// (the favourable tab itself) the mall's time-limited shop: its goods and a button that opens it.
/// </summary>
internal class OthersActivityPanel : ChargeSumPanel
{
    public new void ShowInfo()
    {
        if (Singleton<ClientEventExManager>.GetInstance().OthersActivityId != 0 || mActivityList == null)
        {
            base.ShowInfo();
            return;
        }
        mActivityList.Clear();
        if (mActivityTime != null)
        {
            mActivityTime.text = string.Empty;
        }
        CSuperShop shop = Singleton<SuperTradeManager>.GetInstance().GetShop(xyjClient.Setting.TimeShopTab);
        if (shop == null)
        {
            return;
        }
        List<ItemSheet> sheets = new List<ItemSheet>();
        foreach (CSuperGoods goods in shop._SuperGoodList)
        {
            sheets.Add(Singleton<SheetManager>.GetInstance().GetItemSheet(goods._GoodsSheet));
        }
        PayAwardItem item = mActivityList.AddElmToList<PayAwardItem>();
        if (item != null)
        {
            item.SetItemSheet(sheets, Common.TActivityTypeEx.enClientTimeLimitedShop);
        }
    }
}
