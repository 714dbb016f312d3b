/*
 * Shows a guide to where one material can be found: the item's tooltip, a list of origin places,
 * and a button that opens the consignment window with the item's name. OnShow reads a string list
 * from the show args (origin places, then item sheet id), and only when it has at least two
 * entries does it store them, remove the args and redraw the tooltip and list. The close button
 * and the consignment button both close this window.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using T3Sheets;
using FenteDex;
using ProtoTable;
public class UIMaterialGuidePanel2 : GameUIPanelBase {
	private ExUIRichLabel mTipsLabel;
	private ExUIButton mJiShouBtn;
	private ExUIListViewTest mGoExploreList;
    private string OriginPlace;
    private string itemSheetId;
	/// <summary>
	/// A missing window stops setup with an error log. A missing lv1 node leaves the list and the
	/// button unset, and FlushData then returns at once.
	/// </summary>
	private void Awake()
	{
		GameObject window = ObjectCommon.GetChild(this.gameObject, "Anchor/Window");
		if(window == null)
		{
			Debug.LogError("UICompross Init Failed, NO Window!!");
			return;
		}
		ExUIButton btnClose = ObjectCommon.GetChildExUIButton(window, "b_close");
		if(btnClose!= null)
		{
			btnClose.OnButtonClick = OnClickCancelbtn;
		}
        mTipsLabel = ObjectCommon.GetChildRichLabel(window, "tips");
        if (mTipsLabel != null)
        {
            mTipsLabel.text = string.Empty;
        }

		GameObject go = ObjectCommon.GetChild(window, "lv1");
        if (go == null)
        {
            return;
        }
        mGoExploreList = ObjectCommon.GetChildExUIListViewTest(go, "sv/ExUIGrid/ExUIDragPanelContents/list");
		mJiShouBtn = ObjectCommon.GetChildExUIButton(go, "b1");
		if(mJiShouBtn != null)
		{
			mJiShouBtn.OnButtonClick = OnClickJiShouBtn;
		}
	}
	/// <summary>
	/// Passes the item name, or an empty string when no sheet is found, as the only entry of the
	/// consignment window's argument list, then closes this window.
	/// </summary>
	private void OnClickJiShouBtn()
	{ 
        string nameParam = string.Empty;
        if (itemSheetId != null)
        {
            T3Sheets.ItemSheet itemSheet = SheetManager.Instance.GetItemSheet(Convert.ToUInt32(itemSheetId));
            if (itemSheet != null)
            {
                nameParam = itemSheet.m_Name;
            }
        }

        List<string> paramList = new List<string>();
        paramList.Add(nameParam);
        GameUIManager.instance.ShowWindow("PCn_Consignment", true, paramList);
		GameUIManager.instance.ShowWindow("PMG_MaterialGuide2", false);
	}
    private void OnClickCancelbtn()
    {
        GameUIManager.instance.ShowWindow("PMG_MaterialGuide2", false);
    }
	
    public override void OnShow(object showParam = null)
    {
        // The args are removed only after the count check, so a list with fewer than two entries
        // stays registered and nothing is redrawn.
        List<string> param = GameUIManager.instance.GetShowArgs("PMG_MaterialGuide2") as List<string>;
        if (param == null || param.Count < 2)
        {
            return;
        }

        OriginPlace = param[0];
        itemSheetId = param[1];
        GameUIManager.instance.RemoveShowArgs("PMG_MaterialGuide2");

		FlushTips();
		FlushData();
    }

    /// <summary>
    /// With no label or no item id, the label keeps its previous text.
    /// </summary>
    private void FlushTips()
    {
        if (mTipsLabel == null)
        {
            return;
        }

        if (string.IsNullOrEmpty(itemSheetId))
        {
            return;
        }

        T3Sheets.ItemSheet sheet = SheetManager.Instance.GetItemSheet(Convert.ToUInt32(itemSheetId));
        if (sheet != null)
        {
            mTipsLabel.text = sheet.GetTooltip(UIItemBase.ItemToolTipCSS.Instance.GetBagTPCSS(), true);
        }
    }

    /// <summary>
    /// Clears the list first so that showing the window again does not add rows on top of old ones.
    /// Each ';'-separated piece of the origin text becomes one row, so "A;B" gives two rows, and an
    /// empty piece still gives a row.
    /// </summary>
    private void FlushData()
    {
        if (mGoExploreList == null)
        {
            return;
        }

        mGoExploreList.Clear();
        if (!string.IsNullOrEmpty(OriginPlace))
        {
            string[] splits = OriginPlace.Split(';');
            for (int i = 0; i < splits.Length; ++i )
            {
                GoExploreItem item = mGoExploreList.AddElmToList<GoExploreItem>();
                if (item != null)
                {
                    item.DataInit(splits[i]);
                }
            }
        }

    }

    public override void OnRemove()
    {
    }

    public override void OnClose()
    {

    }
}
