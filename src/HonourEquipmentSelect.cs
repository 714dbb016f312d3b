/*
 * Runs a selection window that lists GameItemSlot entries as EquipmentItem rows and shows a
 * selected-of-total counter. Awake wires the quit and OK buttons and subscribes to
 * GESelectHonourEquip. OnShow rebuilds the list from itemList, and OnClose and OnRemove clear that
 * list, with OnRemove also unsubscribing. Both buttons make the same ShowWindow call on
 * "PES_EquipmentSelect" with false.
 */
using System.Collections.Generic;
using UnityEngine;
using Common;
using T3Sheets;
using FenteDex;

//过期的装备选择界面
public class HonourEquipmentSelect : GameUIPanelBase
{
	// 选中的数量
    private const int SelectCount = 0;
    /// <summary>
    /// The counter's first number is taken from this constant.
    /// </summary>
    private const int SelectCount1 = 1;
	
    private UILabel mCountLabel = null;
    private ExUIListViewTest mListView = null;
    private ExUIButton mOKButton = null;
	
    //选择的物品
    private List<GameItemSlot> itemList = null;
    
    // 初始化
	void Awake()
	{
		// All widgets are looked up under "Anchor/Window", and a missing widget stays null.
		GameObject go = ObjectCommon.GetChild(gameObject, "Anchor/Window", false);
        ExUIButton button = ObjectCommon.GetChildExUIButton (go, "pack/b_quxiao");
        if (button != null)
        {
            button.OnButtonClick = OnQuitClicked;
        }
        mOKButton = ObjectCommon.GetChildExUIButton (go, "pack/b_sell");
        if (mOKButton != null)
        {
            mOKButton.OnButtonClick = OnOkClicked;
        }
        mCountLabel = ObjectCommon.GetChildUILabel (go, "$l1");
        mListView = ObjectCommon.GetChildExUIListViewTest(go, "pack/sv/ExUIGrid/ExUIDragPanelContents/lv1");
		
		// OnRemove removes this same handler.
		RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GESelectHonourEquip, OnSelectedChanged);
	}
    
    /// <summary>
    /// The list is rebuilt on every show, so rows always come from the current itemList.
    /// </summary>
    public override void OnShow (object showParam = null)
    {
		// 显示本窗口，需要进行更新选中列表
        ShowHonourEquipment();
    }
	
	/// <summary>
	/// Clears the list's contents but keeps the list object.
	/// </summary>
	public override void OnClose()
    {
        if (itemList != null)
        {
            itemList.Clear();
        }
    }
    
    public override void OnRemove ()
    {
        mCountLabel = null;
        mListView = null;
        mOKButton = null;
        if (itemList != null)
        {
            itemList.Clear();
        }
		
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GESelectHonourEquip, OnSelectedChanged);
    }
    
	//显示选中的列表
    void ShowHonourEquipment()
    {
        if (mListView == null)
        {
            return;
        }

		//清空列表
        if (mListView != null)
        {
            // Old rows are cleared even when itemList is null, so the window then shows an empty
            // list.
            mListView.Clear();
        }
		
        if (itemList == null)
        {
            return;
        }
		
		// 加到创建item
        for (int i = 0; i < itemList.Count; ++i)
        {
            if (itemList[i] != null)
            {
                // Null slots are skipped, so rows may be fewer than itemList.Count while the
                // counter still uses Count.
                EquipmentItem item = mListView.AddElmToList<EquipmentItem>();
                item.FillInfo(itemList[i]);
            }
        }
		
        // Called directly with a null event to refresh the counter after the rows are built.
        OnSelectedChanged(null);
    }
    
    private void OnQuitClicked()
    {
        GameUIManager.instance.ShowWindow("PES_EquipmentSelect", false);
    }
	
    private void OnOkClicked()
    {
        GameUIManager.instance.ShowWindow("PES_EquipmentSelect", false);
        ClientEvent eve = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEClickHonorEquipment);
        if (eve != null)
        {
        }
    }
	
    private void OnSelectedChanged(ClientEvent eve)
    {
        if (mCountLabel == null)
        {
            return;
        }
		
        int count = SelectCount;
        count = SelectCount1;
        int max = itemList != null ? itemList.Count : 0;
		
        // Example: with three slots in itemList the label reads "1/3"; with no list it reads
        // "1/0".
        mCountLabel.text = string.Format("{0}/{1}", count, max);
    }
}
