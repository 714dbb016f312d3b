/*
 * Builds one row per entry of GroupManager's approve list by cloning a hidden template into a
 * grid. Each row has agree and refuse buttons that send the applicant's id. OnShow always tears
 * down the previous rows and rebuilds from the list, and the two apply-list events call it again
 * while the panel is active. Awake subscribes to those events and OnRemove unsubscribes.
 */
using System.Collections.Generic;
using Common;
using FenteDex;
using T3MsgHandle;
using UnityEngine;

/// <summary>
/// The group window's applicants page ("exmine"): a row for each player who asked to join, with
/// agree and refuse buttons. Rows are clones of the template it0.
/// </summary>
internal class GroupMemberCheckPanel : MonoBehaviour
{
    private GameObject mTemplate;
    private ExUIGrid mGrid;
    private List<GameObject> mRows = new List<GameObject>();

    void Awake()
    {
        GameObject winObj = ObjectCommon.GetChild(gameObject, "Anchor/Window", false);
        if (winObj == null)
            return;
        mGrid = ObjectCommon.GetChildComponent<ExUIGrid>(winObj, "exmine/sv/ExUIGrid");
        mTemplate = ObjectCommon.GetChild(winObj, "exmine/sv/ExUIGrid/it0", false);
        if (mTemplate != null)
        {
            // The template stays hidden so it never shows as a row, while clones are switched on.
            mTemplate.SetActive(false);
        }
        ClientEventManager.GetInstance().AddProcessFunction(GameEventID.GEFlushApplyList, OnApplyListChanged);
        ClientEventManager.GetInstance().AddProcessFunction(GameEventID.GEApproveStatusChanged, OnApplyListChanged);
    }

    public void OnRemove()
    {
        ClientEventManager.GetInstance().RemoveProcessFunction(GameEventID.GEFlushApplyList, OnApplyListChanged);
        ClientEventManager.GetInstance().RemoveProcessFunction(GameEventID.GEApproveStatusChanged, OnApplyListChanged);
        // Only the references are dropped here, and the row objects themselves are not destroyed.
        mRows.Clear();
    }

    public void OnShow()
    {
        // Rows from the last build are destroyed first, so repeated calls never stack duplicates.
        for (int i = 0; i < mRows.Count; i++)
        {
            Destroy(mRows[i]);
        }
        mRows.Clear();
        if (mTemplate == null || mGrid == null)
            return;
        List<ApproveMemberInfo> list = Singleton<GroupManager>.GetInstance().mApproveMemberList;
        for (int i = 0; i < list.Count; i++)
        {
            // The id is copied per iteration so each row's buttons send their own applicant.
            ulong id = list[i].mId;
            GameObject row = NGUITools.AddChild(mGrid.gameObject, mTemplate);
            // Clones are named it1, it2 and so on, after the template it0.
            row.name = string.Format("it{0}", i + 1);
            row.SetActive(true);
            UILabel name = ObjectCommon.GetChildUILabel(row, "l1");
            if (name != null)
            {
                name.text = list[i].name;
            }
            ExUIButton agree = ObjectCommon.GetChildExUIButton(row, "b_agree");
            if (agree != null)
            {
                agree.OnButtonClick = delegate { MsgGroup.AgreeMemberJoin(id); };
            }
            ExUIButton refuse = ObjectCommon.GetChildExUIButton(row, "b_refuse");
            if (refuse != null)
            {
                refuse.OnButtonClick = delegate { MsgGroup.RefuseMemberJoin(id); };
            }
            mRows.Add(row);
        }
        // Asks the grid to lay the new rows out again.
        mGrid.repositionNow = true;
    }

    void OnApplyListChanged(ClientEvent eve)
    {
        // A hidden panel skips the rebuild, and the next OnShow picks up the list.
        if (gameObject.activeInHierarchy)
        {
            OnShow();
        }
    }
}
