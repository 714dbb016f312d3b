/*
 * Represents one quest in a selectable tab list. DataInit stores the quest and a press callback,
 * then sets the tab title and a state icon. A tab click hands the stored quest back to that
 * callback. DataClear drops both, so later clicks do nothing.
 */
using UnityEngine;
using ZentaRix;
using FenteDex;
using T3Sheets;
using Common;

class UIShortQuest : EXUIListItemTest
{
    PBQuest mQuest;
    /// <summary>
    /// Callback type that receives the quest of the row that was clicked.
    /// </summary>
    public delegate void OnQuestPressed(PBQuest pbQuest);
    ExUITab mTab;
    OnQuestPressed mQuestPressed;

    ExUIRichLabel mRLable;

    public override void Init(GameObject obj)
    {
        base.Init(obj);
        mTab = obj.GetComponent<ExUITab>();
        if (null != mTab)
        {
            mTab.OnClickHandler = OnTabClicked;
        }

		    // Looked up under mObj after base.Init has run.
		    mRLable = ObjectCommon.GetChildComponent<ExUIRichLabel>(mObj,"rl1");
    }

    public override void Release()
    {
        mTab = null;
        base.Release();
    }

    public void DataInit(PBQuest quest, OnQuestPressed pressDelegate)
    {
        if (quest == null)
            return;

        mQuest = quest;
        mQuestPressed = pressDelegate;
        if (null != mTab && null != mTab.label)
        {
            mTab.label.text = Singleton<StrMgrEx>.GetInstance().GetStr(mQuest.quest_title);
        }


        if (null != mRLable)
        {
            // Each of the three handled states gets its own icon markup; any other state leaves
            // the label unchanged.
            switch (quest.quest_state)
            {
                case (uint)QuestState.QUEST_STATE_READY:
                    mRLable.text = "<I=1,60,56>#icon_ui_6:Quest_002_s</I>";
                    break;
                case (uint)QuestState.QUEST_STATE_RUNNING:
                    mRLable.text = "<I=1,60,56>#icon_ui_6:Quest_006_s</I>";
                    break;
                case (uint)QuestState.QUEST_STATE_COMMIT:
                    mRLable.text = "<I=1,60,56>#icon_ui_6:Quest_005_s</I>";
                    break;
            }
        }

    }

    /// <summary>
    /// Sets only the tab's pressed look; it neither fires the callback nor changes the stored
    /// quest.
    /// </summary>
    public void SetPressed(bool pressed)
    {
        if (mTab != null)
        {
            mTab.pressed = pressed;
        }
        
    }

    public override void DataClear()
    {
        mQuest = null;
        mQuestPressed = null;
        base.DataClear();
    }

    void OnTabClicked()
    {
        if (mQuestPressed != null)
        {
            mQuestPressed(mQuest);
        }
    }
}
