/*
 * Shows the post-dungeon options window with one of two button groups: lv1 has leave, retry and
 * next dungeon, while lv2 has only leave and retry. showNextDun picks the group on each show from
 * the current dungeon sheet and the in-progress quest. Every button action calls DungeonManager
 * and then hides the window "POp_Option".
 */
using UnityEngine;
using FenteDex;

///<summary>
/// 副本选项界面
///</summary>
class DungeonOptionPanel : GameUIPanelBase
{
    private GameObject mObjLv1;
    private GameObject mObjLv2;

    /// <summary>
    /// Awake函数
    /// </summary>
    private void Awake()
    {
        // Without the window root no buttons are wired, and OnShow only toggles whichever groups
        // were found.
        GameObject stObjWin = ObjectCommon.GetChild(gameObject, "Anchor/Window");
        if (stObjWin == null)
        {
            Debug.LogError("objWin Null");
            return;
        }

        //选项1
        mObjLv1 = ObjectCommon.GetChild(stObjWin, "lv1");
        if (mObjLv1 != null)
        {
            ExUIButton btnLeave = ObjectCommon.GetChildComponent<ExUIButton>(mObjLv1, "b2");
            if (btnLeave != null)
            { 
                btnLeave.OnButtonClick = OnBtnLeaveClicked;
            }
            ExUIButton btnOnceMore = ObjectCommon.GetChildComponent<ExUIButton>(mObjLv1, "b3");
            if (btnOnceMore != null)
            {
                btnOnceMore.OnButtonClick = OnBtnOnceMoreClicked;
            }
            ExUIButton btnNextDun = ObjectCommon.GetChildComponent<ExUIButton>(mObjLv1, "b4");
            if (btnNextDun != null)
            {
                btnNextDun.OnButtonClick = OnBtnNextDungeonClicked;
            }
        }

        //选项2
        mObjLv2 = ObjectCommon.GetChild(stObjWin, "lv2");
        if (mObjLv2 != null)
        {
            ExUIButton btnLeave = ObjectCommon.GetChildComponent<ExUIButton>(mObjLv2, "b2");
            if (btnLeave != null)
            {
                btnLeave.OnButtonClick = OnBtnLeaveClicked;
            }
            // In lv2 the retry button is child b4, not b3 as in lv1.
            ExUIButton btnOnceMore = ObjectCommon.GetChildComponent<ExUIButton>(mObjLv2, "b4");
            if (btnOnceMore != null)
            {
                btnOnceMore.OnButtonClick = OnBtnOnceMoreClicked;
            }
        }
    }
    /// <summary>
    /// 移除窗口时处理
    /// </summary>
    public override void OnRemove()
    {
    }

    /// <summary>
    /// 显示窗口时处理
    /// </summary>
    /// <param name="showParam"></param>
    public override void OnShow(object showParam = null)
    {
        if (mObjLv1 != null)
        {
            // The two groups get opposite states, so exactly one is active when both exist.
            mObjLv1.SetActive(showNextDun());
        }

        if (mObjLv2 != null)
        {
            mObjLv2.SetActive(!showNextDun());
        }
    }

    /// <summary>
    /// Returns true only when the current dungeon sheet and its ID exist, the quest from
    /// GetZhuxianQust is in progress, and that quest's goal text does not contain this dungeon's
    /// ID. Any missing piece returns false, which shows lv2.
    /// </summary>
    private bool showNextDun()
    {
        var dunSheet = DungeonManager.GetInstance().GetCurrentDungeonSheet();
        if (dunSheet == null || dunSheet.sheetID == null)
        {
            return false;
        }
        uint dunSheetid = dunSheet.sheetID.ID;
        var questInfo = QuestMgrEx.GetInstance().GetZhuxianQust();
        if (questInfo == null)
        {
            return false;
        }
        if (questInfo.quest_state != (int)ZentaRix.QuestState.QusetState_InProgress)
        {
            return false;
        }
        // The match is on the ID's decimal text inside the goal string, so an ID of 12 matches
        // goal text containing "112" as well as "12".
        if (StrMgrEx.GetInstance().GetStr(questInfo.goal.dyn_str).Contains(dunSheetid.ToString()))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 关闭回调
    /// </summary>
    public override void OnClose()
    {
       
    }

    /// <summary>
    /// 离开副本选项点击事件
    /// </summary>
    void OnBtnLeaveClicked()
    {
        Singleton<DungeonManager>.GetInstance().LeaveDungeon();
        GameUIManager.instance.ShowWindow("POp_Option", false);
    }

    /// <summary>
    /// 再试一次点击事件
    /// </summary>
    void OnBtnOnceMoreClicked()
    {
        // Retry first opens a confirmation window, with OnceMore passed as the confirm callback
        // and null as the other.
        string content = T3StringManager.StringManagerParser.instance().GetStaticStringVal("OnceMorePrompt");
        Singleton<AffrimManager>.GetInstance().ShowAffrimWindow(content, OnceMore, null);
    }

    void OnceMore()
    {
        Singleton<DungeonManager>.GetInstance().OnceMore();
        GameUIManager.instance.ShowWindow("POp_Option", false);
    }

    /// <summary>
    /// 前往下一副本点击事件
    /// </summary>
    void OnBtnNextDungeonClicked()
    {
        // Asks DungeonManager for the next dungeon, then hides this window like the other actions.
        Singleton<DungeonManager>.GetInstance().NextDungeon();
        GameUIManager.instance.ShowWindow("POp_Option", false);
    }
}
