/*
 * Panel that, on each show, has ActivityManager fill its list view with the group-activity tab's
 * activities; the list reference is dropped on removal.
 */
using UnityEngine;
using Common;
using FenteDex;
using T3Sheets;

class GroupActivityExPanel : GameUIPanelBase
{
    private ExUIListViewTest mActivityList;

    void Awake()
    {
        mActivityList = ObjectCommon.GetChildExUIListViewTest(this.gameObject, "Anchor/Window/activity/sv/ExUIGrid/ExUIDragPanelContents/list_acc");
        
    }

    public override void OnShow(object showParam = null)
    {
        //控制活动列表
        Singleton<ActivityManager>.GetInstance().ShowActivityByShowType(EShowOnTabType.en_GroupActivity, ref mActivityList);
    }

    public override void OnRemove()
    {
        mActivityList = null;
    }

    public override void OnClose()
    {

    }
}
