/*
 * Lists the player's daily quests and rebuilds the whole list when the panel is shown and whenever
 * the daily-changed event fires. That handler is registered in OnShow and removed in OnClose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FenteDex;
using UnityEngine;
using T3Sheets;
using ZentaRix;
using Common;

class UIDailyPanel : TempPanelBase
{
    public ExUIListViewTest mDiliyList;
   
    public UIDailyPanel()
    {
    }

    ExUIButton mAcceptAllButton;

    void Awake()
    {
        mDiliyList = ObjectCommon.GetChildExUIListViewTest(gameObject, "lv1/sv/ExUIGrid/ExUIDragPanelContents/mission");

        mAcceptAllButton = ObjectCommon.GetChildExUIButton(gameObject, "lv3/b_all");
        if (mAcceptAllButton != null)
        {
            // The accept-all button is hidden as soon as the panel wakes, and nothing here shows
            // it again.
            mAcceptAllButton.gameObject.SetActive(false);
        }
    }

    public override void OnRemove()
    {
        if (null != mDiliyList)
        {
            mDiliyList.Clear();
        }
        mDiliyList = null;
    }

    public override void OnShow(object showParam = null)
    {
        // Stopping first keeps an earlier rebuild from adding rows into the list this one has just
        // cleared; OnDailyChanged does the same.
        StopAllCoroutines();
        StartCoroutine(FlushDaily());
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEDailyChanged, OnDailyChanged);
    }

    public override void OnClose()
    {
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEDailyChanged, OnDailyChanged);
    }

    void OnDailyChanged(ClientEvent eve)
    {
        StopAllCoroutines();
        StartCoroutine(FlushDaily());
    }

    IEnumerator FlushDaily()
    {
        if (mDiliyList == null)
            yield break;

        mDiliyList.Clear();

        List<PBQuest> list = Singleton<QuestMgrEx>.GetInstance().GetDailyList();

        if (list == null)
            yield break;
        
		// Sorted with QuestMgrEx.CompareQuest before rows are added, so rows appear in that order.
		list.Sort(QuestMgrEx.CompareQuest);
		for (int i = 0; i < list.Count; i++)
        {
            PBQuest q = list[i];
            if (q == null)
                continue;
		
			UIDailyItem item = mDiliyList.AddElmToList<UIDailyItem>();
			if (item != null)
			{
				item.DataInit(q);
			}
            // Waits one frame per entry, including skipped null entries.
            yield return 0;
        }
    }
}
