/*
 * Wires up and refreshes one row per EGroupBuildingType on the buildings page, finding each row's
 * controls by the enum name. Awake binds the buttons once and registers OnShow as the building
 * manager's change callback, so every change redraws each level and countdown.
 */
using System;
using Common;
using FenteDex;
using T3MsgHandle;
using UnityEngine;

/// <summary>
/// The group window's buildings page ("buiding"): for each building (a child named after its
/// EGroupBuildingType) its level and upgrade wait, an upgrade button and a button that buys the
/// wait off.
/// </summary>
internal class GroupBuildPanel : MonoBehaviour
{
    private GameObject mPage;

    void Awake()
    {
        mPage = ObjectCommon.GetChild(gameObject, "Anchor/Window/buiding", false);
        if (mPage == null)
            return;
        foreach (EGroupBuildingType type in Enum.GetValues(typeof(EGroupBuildingType)))
        {
            // Each iteration has its own buildType, so every upgrade button sends its own
            // building's number.
            uint buildType = (uint)type;
            ExUIButton upgrade = ObjectCommon.GetChildExUIButton(mPage, type + "/b_up");
            if (upgrade != null)
            {
                upgrade.OnButtonClick = delegate { MsgGroup.SendLevelUpBuild(buildType); };
            }
            ExUIButton killCd = ObjectCommon.GetChildExUIButton(mPage, type + "/b_cd");
            if (killCd != null)
            {
                // The cd button is bound to SendKillBuildCd directly, with no building passed.
                killCd.OnButtonClick = MsgGroup.SendKillBuildCd;
            }
        }
        // The assignment replaces any earlier callback, so only this panel is told, and OnRemove
        // sets it back to null.
        Singleton<GroupBuildingManager>.GetInstance().mOnBuildChanged = OnShow;
    }

    public void OnRemove()
    {
        Singleton<GroupBuildingManager>.GetInstance().mOnBuildChanged = null;
    }

    public void OnShow()
    {
        if (mPage == null)
            return;
        GroupBuildingManager manager = Singleton<GroupBuildingManager>.GetInstance();
        foreach (EGroupBuildingType type in Enum.GetValues(typeof(EGroupBuildingType)))
        {
            UILabel level = ObjectCommon.GetChildUILabel(mPage, type + "/l1");
            if (level != null)
            {
                level.text = manager.GetLevelByBuildingType(type).ToString();
            }
            UILabel wait = ObjectCommon.GetChildUILabel(mPage, type + "/l2");
            if (wait != null)
            {
                // CountDownManager's second, minute and hour formatter turns the cooldown into
                // text.
                wait.text = Singleton<CountDownManager>.GetInstance().GetSecondMinuteHourStr(manager.GetCoolDown(type));
            }
        }
    }
}
