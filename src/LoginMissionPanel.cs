/*
 * Fills the login mission list one row per frame from the login quests, and refreshes the state of
 * every row whenever other quests change. OnShow restarts the fill coroutine and subscribes to the
 * quest-change event. OnClose unsubscribes and stops the fill. OnRemove empties and drops the
 * list, after which both the handler and the fill do nothing.
 */
using System.Collections;
using System.Collections.Generic;
using Common;
using FenteDex;
using ZentaRix;

/// <summary>
/// The daily login reward page of the award window: one row a login mission.
/// </summary>
internal class LoginMissionPanel : TempPanelBase
{
    private ExUIListViewTest mMissionList;

    void Awake()
    {
        mMissionList = ObjectCommon.GetChildExUIListViewTest(gameObject, "lv1/sv/ExUIGrid/ExUIDragPanelContents/mission");
    }

    public override void OnShow(object showParam = null)
    {
        // Stopping first keeps a second OnShow from running two fills into the same list.
        StopCoroutine("FillData");
        StartCoroutine("FillData");
        // Removing before adding keeps repeated OnShow calls from registering the handler twice.
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEOtherQuestChanged, OnQuestChanged);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEOtherQuestChanged, OnQuestChanged);
    }

    public override void OnClose()
    {
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEOtherQuestChanged, OnQuestChanged);
        StopCoroutine("FillData");
    }

    public override void OnRemove()
    {
        if (mMissionList != null)
        {
            mMissionList.Clear();
            mMissionList = null;
        }
    }

    private void OnQuestChanged(ClientEvent eve)
    {
        if (mMissionList == null)
        {
            return;
        }
        for (int i = 0; i < mMissionList.GetCount(); ++i)
        {
            UILoginMissionItem item = mMissionList.GetElmBySlot(i) as UILoginMissionItem;
            if (item != null)
            {
                item.FlushState();
            }
        }
    }

    private IEnumerator FillData()
    {
        if (mMissionList == null)
        {
            yield break;
        }
        // The list is cleared before the quest check, so a null quest list leaves it empty.
        mMissionList.Clear();
        List<PBQuest> quests = Singleton<QuestMgrEx>.GetInstance().GetOtherQuestList(enQuestType.MISSION_TYPE_LOGIN);
        if (quests == null)
        {
            yield break;
        }
        for (int i = 0; i < quests.Count; ++i)
        {
            UILoginMissionItem item = mMissionList.AddElmToList<UILoginMissionItem>();
            if (item != null)
            {
                item.DataInit(quests[i]);
            }
            // Yields after each row, so a list of ten quests takes ten frames to fill.
            yield return 0;
        }
    }
}
