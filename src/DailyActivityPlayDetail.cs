/*
 * Shows the detail of the daily activity currently selected in DailyActivitiesManager and, when
 * Join is pressed, sends the player to it. OnShow copies the activity's name, description, opening
 * text and join time into labels and keeps the activity for OnJoinClick. Joining checks group
 * membership where the open level is -1, closes the activity and play-state windows, and checks
 * the player's level. It then enters a fixed dungeon, opens the target panel, or raises a UI-open
 * event with the ':'-separated parts.
 */
using UnityEngine;
using FenteDex;
using Common;
using T3MsgHandle;
using T3Sheets;
using T3StringManager;

public class DailyActivityPlayDetail : GameUIPanelBase
{
    private ExUIButton buttonQuit = null;
    private ExUIButton joinButton = null;
    private ExUIRichLabel playDetail = null;
    private ExUIRichLabel openStr = null;
    private ExUIRichLabel joinTime = null;
    /// <summary>
    /// Cached by OnShowDetail, and OnJoinClick acts on this cached value rather than a fresh
    /// lookup.
    /// </summary>
    DailyActivities dailyActivities = null;
    private UILabel activityName = null;
    private StringBuilderEx str = new StringBuilderEx(32);

    private void Awake()
    {
        GameObject windowObj = ObjectCommon.GetChild(gameObject, "Anchor/Window");
        buttonQuit = ObjectCommon.GetChildExUIButton(windowObj, "bquit");
        joinButton = ObjectCommon.GetChildExUIButton(windowObj, "b1");

        playDetail = ObjectCommon.GetChildRichLabel(windowObj, "rl1");
        openStr = ObjectCommon.GetChildRichLabel(windowObj, "rl2");
        joinTime = ObjectCommon.GetChildRichLabel(windowObj, "rl3");
        activityName = ObjectCommon.GetChildUILabel(windowObj, "$l0");

        if (null != buttonQuit)
        {
            buttonQuit.OnButtonClick = new TmUiEvent(OnButtonQuitClicked);
        }
        if (null != joinButton)
        {
            joinButton.OnButtonClick = new TmUiEvent(OnJoinClick);
        }
    }

    public override void OnShow(object showParam = null)
    {
        OnShowDetail();
    }

    public override void OnRemove()
    {
        buttonQuit = null;
        joinButton = null;
        activityName = null;
        playDetail = null;
        openStr = null;
        joinTime = null;
        dailyActivities = null;
        str.Length = 0;
    }

    public override void OnClose()
    {

    }

    private void OnShowDetail()
    {
        // When no activity is selected the field becomes null and the labels keep their previous
        // text.
        dailyActivities = Singleton<DailyActivitiesManager>.GetInstance().GetDetailDailyActivities();
        if (null == dailyActivities)
            return;
        if (null != activityName)
        {
            activityName.text = dailyActivities.mActivitiesName;
        }
        if (null != playDetail)
        {
            playDetail.text = dailyActivities.mPlayDetail;
        }
        if (null != openStr)
        {
            openStr.text = dailyActivities.mOpenStr;
        }
        if (null != joinTime)
        {
            joinTime.text = dailyActivities.mJoinTime;
        }

    }

    private void OnJoinClick()
    {
        if (null == dailyActivities)
            return;

        UserEntity entity = Singleton<EntityManager>.GetInstance().GetUserEntity();
        if (null == entity)
            return;

      
        if (null == dailyActivities || null == dailyActivities.mJumpPanel)
        {
            return;
        }
        // An open level of -1 requires group membership here, and without one the NO_GROUP message
        // is shown.
        if (dailyActivities.mOpenLevel == -1 && !Singleton<GroupManager>.GetInstance().hasGroup())
        {
            RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("NO_GROUP");
            return;
        }
        // The blessing panel also needs the sacrifice altar above level zero, and otherwise
        // returns silently with both windows still open.
        if (dailyActivities.mJumpPanel == "PGB_GroupBlessing" &&
            dailyActivities.mOpenLevel == -1 &&
            Singleton<GroupManager>.GetInstance().hasGroup() &&
            !Singleton<GroupBuildingManager>.GetInstance().IsBuildLevelHigherThanZero(EGroupBuildingType.SacriAltar))
        {
            return;
        }
        // Both windows close before the level check, so a player below the required level is left
        // with only the LOW_LEVEL message.
        GameUIManager.instance.ShowWindow("PDA_DailyActivity", false);
        GameUIManager.instance.ShowWindow("PPS_PlayState", false);
        if (entity.GetLevelValue() < dailyActivities.mOpenLevel)
        {
            str.Length = 0;
            str.AppendFormat(StringManagerParser.instance().GetStaticStringVal("LOW_LEVEL"), dailyActivities.mOpenLevel);
            RSingleton<MessageCodeMgr>.GetInstance().ShowClauseText(str.ToString());
            return;
        }

        if (dailyActivities.mJumpPanel == "PXN_XianyunNotice")
        {
            // This jump panel does not open a window; it enters the dungeon from this named sheet,
            // passing 0 for the two other arguments.
            DungeonSheet xiannvSheet = Singleton<SheetManager>.GetInstance().GetSheetByName("m007_1_cj.dungeon") as DungeonSheet;
            if (null == xiannvSheet)
            {
                return;
            }
            MsgDungeon.SendEnterDungeon(xiannvSheet.sheetID.ID, 0, 0);
            return;
        }

        // If the target is already visible nothing further happens. The visibility test uses the
        // whole string, colons included.
        if (false == GameUIManager.instance.IsPanelVisible(dailyActivities.mJumpPanel))
        {
            // A single name opens that window directly. A value such as "A:B" instead queues a
            // GEUIOPEN event with the parameters "A" and "B" in order.
            string[] list = dailyActivities.mJumpPanel.Split(':');
            int len = list.Length;
            if (1 == len)
            {
                GameUIManager.instance.ShowWindow(dailyActivities.mJumpPanel, true);
            }
            else
            {
                ClientEvent eve = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEUIOPEN);
                if (eve != null)
                {
                    for (int i = 0; i < len; i++)
                    {
                        eve.AddParameter(list[i]);
                    }
                }

            }


        }
    }

    /// <summary>
    /// Closes only the play-state window, not the activity window.
    /// </summary>
    private void OnButtonQuitClicked()
    {
        GameUIManager.instance.ShowWindow("PPS_PlayState", false);
    }

}
