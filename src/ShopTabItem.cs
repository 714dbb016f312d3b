/*
 * Shows one tab of the shop's tab list. Init finds the tab component and rich label on the given
 * object and routes tab clicks to OnTabClick. Fill stores the index, looks up that shop's text
 * info and shows the localized tab text. A click raises a shop-type-changed client event that
 * carries the stored index.
 */
using UnityEngine;

internal class ShopTabItem : EXUIListItemTest
{
    public ExUITab mTab;

    private ExUIRichLabel mRLabelName;

    public string key = string.Empty;
    /// <summary>
    /// Stays -1 until Fill runs, so a click before Fill sends -1 as the event parameter.
    /// </summary>
    private int mIndex = -1;
    public override void Init(GameObject obj)
    {
        base.Init(obj);
        mObj = obj;

        mTab = obj.GetComponent<ExUITab>();

        if (mTab != null)
        {
            mTab.OnTabClick = OnTabClick;
        }

        mRLabelName = ObjectCommon.GetChildRichLabel(obj, "ExUIRichLabel");
        
        if (mRLabelName != null)
        {
            mRLabelName.text = string.Empty;
        }
        
    }

    public void Fill(int index)
    {
		mIndex = index;
		if (mRLabelName != null)
        {
            ShopTextInfo shopTextInfo = FenteDex.Singleton<SuperTradeManager>.GetInstance().GetShopTextInfo(mIndex);
            if (shopTextInfo != null)
            {
                // key keeps the raw text key, while the label shows the localized string for it.
                key = shopTextInfo.TabText;
                mRLabelName.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal(shopTextInfo.TabText);
            }
		}
    }

    public override void Reset(GameObject parent)
    {
        base.Reset(parent);
    }

    public override void Release()
    {
        mTab = null;
        mRLabelName = null;

        base.Release();
    }

    private void OnTabClick(GameObject go)
    {
        ClientEvent mClientEvent = FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().AddEvent(Common.GameEventID.GEShopTypeChanged);
        if (mClientEvent != null)
        {
            mClientEvent.AddParameter(mIndex);//当前选择的页面id
        }
    }
}
