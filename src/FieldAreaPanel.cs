/*
 * Fills a list view with the activities whose show type is the field-area tab and lets callers
 * find a shown item by activity id. Awake binds the list first, OnShow then asks ActivityManager
 * to populate it, and OnRemove drops the reference, after which lookups return null.
 */
using FenteDex;
using Common;
using T3MsgHandle;
using ZentaRix;
using UnityEngine;
using T3Sheets;

class FieldAreaPanel : TempPanelBase
{
    private ExUIListViewTest mActivityList;

    public FieldAreaPanel()
    {

    }

    public override void OnRemove()
    {
        OnClose();

        mActivityList = null;
    }

    public override void OnClose()
    {
    }

    public override void OnShow(object showParam = null)
    {
        // The field is passed by ref, so ActivityManager may assign a different list instance to
        // it as well as fill it.
        ActivityManager.GetInstance().ShowActivityByShowType(EShowOnTabType.en_FieldArea, ref mActivityList);
    }


    
    private void Awake()
    {
        mActivityList = ObjectCommon.GetChildExUIListViewTest(this.gameObject, "sv/ExUIGrid/ExUIDragPanelContents/list_acc");

        if (null == mActivityList)
            return;

        // This runs only when the list was found, and it hides the "it0" child under "activity".
        GameObject child = ObjectCommon.GetChild(gameObject, "sv/ExUIGrid/ExUIDragPanelContents/activity/it0", false);
        if (null != child)
            child.SetActive(false);
    }


    /// <summary>
    /// Orders sheets by ascending sort weight, so weights 3 and 5 give -1. If either sheet is null,
    /// the result is 0 (equal).
    /// </summary>
    int Compare(ActivitySheet sheetA, ActivitySheet sheetB)
    {
        if (sheetA != null && sheetB != null && sheetA.GetSortWeight() > sheetB.GetSortWeight())
            return 1;

        if (sheetA != null && sheetB != null && sheetA.GetSortWeight() < sheetB.GetSortWeight())
            return -1;

        return 0;
    }

    public GameObject getDefaultObj()
    {
        return null;
    }




    public GameObject GetActivityObj(string args)
    {


        return null;
    }

    public UIActivityItem getActivityItem(int activityId)
    {
        // An id of 0 is treated as no activity and never matches.
        if (mActivityList == null || activityId == 0)
            return null;

        UIActivityItem tmpItem;
        // Scans the slots in order and returns the first item whose activity id matches. Slots
        // with no item or no db activity are skipped.
        for (byte i = 0; i < mActivityList.GetCount(); i++)
        {
            tmpItem = (mActivityList.GetElmBySlot(i) as UIActivityItem);
            if (null == tmpItem || tmpItem.GetDbActivity() == null)
                continue;

            if (tmpItem.getActivityId() != activityId)
                continue;

            return tmpItem;
        }

        return null;
    }
}
