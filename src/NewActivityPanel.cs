/*
 * Drives the activity window, which has five tabs: liveness, daily, weekend, new server and
 * festival. Each tab is paired with a panel object. Awake subscribes to the festival-change event
 * and finds the tabs under Anchor/Window/lv1. It hides each panel object it finds, stores that
 * object as the tab's relateObject, and gets or adds the matching panel component. OnShow reads
 * the show arguments stored for this window, passes them to ActivityManager, presses the tab
 * chosen by the first argument and then removes the arguments. OnFestivalChange shows or hides the
 * festival tab, and OnRemove unsubscribes the handler added in Awake.
 */
using System;
using System.Collections.Generic;
using Common;
using UnityEngine;
using T3Sheets;
using FenteDex;

class NewActivityPanel : GameUIPanelBase
{
	/// <summary>
	/// Panel components, filled in Awake by getting the existing component or adding one when the
	/// object has none. They stay null when the lookups in Awake fail.
	/// </summary>
	public LivenessPanel mUILivenessPanel ;
    public UIWonderfulActivity mUIWonderfulActivity;
    public WeekendActivity mWeekendActivity;
    public UINewServerActivity mUINewServerActivity;
    public UIFestivalActivity mUIFestivalActivity;
    /// <summary>
    /// Tab controls under lv1. OnShow sets pressed on one of them to pick the opening tab.
    /// </summary>
    private ExUITab mTabLiveness;
    private ExUITab mTabDailyActivity;
    private ExUITab mTabWeekend;
    private ExUITab mTabNewServerActivity;
    private ExUITab mTabFestivalActivity;

    /// <summary>
    /// The festival subscription comes first, so it is registered even when a later lookup fails
    /// and Awake returns early. OnRemove removes it.
    /// </summary>
    void Awake()
    {
        //开启节日通知
        FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance()
            .AddProcessFunction(GameEventID.GEFestivalChange, OnFestivalChange);

        // Every later lookup hangs off this node. If it, lv0 or lv1 is missing, Awake returns and
        // all tab and panel fields stay null.
        GameObject obj = ObjectCommon.GetChild(gameObject, "Anchor/Window", false);
        if (obj == null) return;

        GameObject obj1 = ObjectCommon.GetChild(obj, "lv0", false);
        if (null == obj1) return;
        // The quit button lives under lv0 at back1/b1 and closes the window through OnQuitClicked.
        ExUIButton exBtn = ObjectCommon.GetChildExUIButton(obj1, "back1/b1");
        if (exBtn != null) exBtn.OnButtonClick = OnQuitClicked;

        GameObject obj2 = ObjectCommon.GetChild(obj, "lv1", false);
        if (null == obj2) return;

        mTabLiveness = ObjectCommon.GetChildExUITab(obj2, "t_huoyuedu");
        if (mTabLiveness != null)
        {
            // Panel objects are looked up directly under Window, not under lv1 where the tabs are,
            // and are deactivated as soon as they are found.
            GameObject tempObj = ObjectCommon.GetChild(obj, "dailyaward", false);
            if (tempObj != null)
            {
                tempObj.SetActive(false);
                mTabLiveness.relateObject = tempObj;

                // GetComponent runs first, so a component already placed on the object is reused.
                // AddComponent only runs when none is there.
                mUILivenessPanel = tempObj.GetComponent<LivenessPanel>();
                if (mUILivenessPanel == null)
                {
                    mUILivenessPanel = tempObj.AddComponent<LivenessPanel>();
                }
            }
        }

        mTabDailyActivity = ObjectCommon.GetChildExUITab(obj2, "t_jigcai");
        if (mTabDailyActivity != null)
        {
            GameObject temp = ObjectCommon.GetChild(obj, "jingcai", false);
            if (temp != null)
            {
                temp.SetActive(false);
                mTabDailyActivity.relateObject = temp;

                mUIWonderfulActivity = temp.GetComponent<UIWonderfulActivity>();
                if (mUIWonderfulActivity == null)
                {
                    mUIWonderfulActivity = temp.AddComponent<UIWonderfulActivity>();
                }
            }
        }

        mTabWeekend = ObjectCommon.GetChildExUITab(obj2, "t_zhoumo");
        // The weekend panel object is set up when the daily-activity tab was found. The weekend
        // tab's relateObject is assigned only when that tab also exists.
        if (mTabDailyActivity != null)
        {
            GameObject temp = ObjectCommon.GetChild(obj, "weekend", false);
            if (temp != null)
            {
                temp.SetActive(false);
                if (mTabWeekend != null) mTabWeekend.relateObject = temp;

                mWeekendActivity = temp.GetComponent<WeekendActivity>();
                if (mWeekendActivity == null)
                {
                    mWeekendActivity = temp.AddComponent<WeekendActivity>();
                }
            }
        }

        mTabNewServerActivity = ObjectCommon.GetChildExUITab(obj2, "t_xinfu");
        if (mTabNewServerActivity != null)
        {
            GameObject temp = ObjectCommon.GetChild(obj, "xinfu", false);
            if (temp != null)
            {
                temp.SetActive(false);
                mTabNewServerActivity.relateObject = temp;

                mUINewServerActivity = temp.GetComponent<UINewServerActivity>();
                if (mUINewServerActivity == null)
                {
                    mUINewServerActivity = temp.AddComponent<UINewServerActivity>();
                }
            }
        }

        //节日
        mTabFestivalActivity = ObjectCommon.GetChildExUITab(obj2, "t_jieri");
        if (mTabFestivalActivity != null)
        {
            GameObject temp = ObjectCommon.GetChild(obj, "jieri", false);
            if (temp != null)
            {
                temp.SetActive(false);
                mTabFestivalActivity.relateObject = temp;

                mUIFestivalActivity = temp.GetComponent<UIFestivalActivity>();
                if (mUIFestivalActivity == null)
                {
                    mUIFestivalActivity = temp.AddComponent<UIFestivalActivity>();
                }
            }
        }
    }



    /// <summary>
    /// Arguments come from GameUIManager under the activity window key; showParam is not read. A
    /// missing value, or one that is not a List&lt;string&gt;, gives null and presses the liveness
    /// tab.
    /// </summary>
    public override void OnShow(object showParam = null)
    {
        List<string> showParmsList = GameUIManager.instance.GetShowArgs(UiNameConst.PAT_Activity) as List<string>;

        // ActivityManager gets the list even when it is null, before any tab is pressed.
        ActivityManager.GetInstance().SetShowArgs(showParmsList);
        if (showParmsList == null)
        {
            if (mTabLiveness != null)
                mTabLiveness.pressed = true;
        }
        else
        {
            // An empty list presses no tab, but its arguments are still removed below.
            if (showParmsList.Count >= 1)
            {
                int ShowPanelType = 0;
                // A first argument that is not an integer string is logged and leaves
                // ShowPanelType at 0. For example, "3" opens the new-server tab, and "abc" is
                // logged and opens liveness.
                try
                {
                    ShowPanelType = Convert.ToInt32(showParmsList[0]);
                }
                catch (Exception exception)
                {
                    DebugLog.LogException(exception.Message.ToString());
                }

                // Argument codes are 0 liveness, 1 daily, 2 weekend, 3 new server and 4 festival.
                // Any other number takes the default branch, which presses the liveness tab.
                switch (ShowPanelType)
                {
                    case 1:
                        if (mTabDailyActivity != null)
                            mTabDailyActivity.pressed = true;
                        break;
                    case 3:
                        if (mTabNewServerActivity != null)
                            mTabNewServerActivity.pressed = true;
                        break;
                    case 0:
                        if (mTabLiveness != null)
                            mTabLiveness.pressed = true;
                        break;

                    case 4:
                        if (mTabFestivalActivity != null)
                            mTabFestivalActivity.pressed = true;
                        break;
                    case 2:
                        if (mTabWeekend != null)
                            mTabWeekend.pressed = true;
                        break;
                    default:
                        mTabLiveness.pressed = true;
                        break;
                }
            }
            // Only reached when a list was returned; the null path has nothing to remove.
            GameUIManager.instance.RemoveShowArgs(UiNameConst.PAT_Activity); ;
        }
    }


    public override void OnClose()
    {

    }

    /// <summary>
    /// The first UInt32 parameter decides visibility: 0 hides the festival tab's game object and
    /// any other value shows it. type keeps 0 unless the call overwrites it, so in that case the
    /// tab is hidden.
    /// </summary>
    void OnFestivalChange(ClientEvent eve)
    {
        UInt32 type = 0;//0 :停止 1：开始
        eve.GetParameterUInt32(ref type, 0);

        if (type != 0)
        {
            if(mTabFestivalActivity != null)
            {
                mTabFestivalActivity.gameObject.SetActive(true);
            }
        }
        else
        {
            if (mTabFestivalActivity != null)
            {
                mTabFestivalActivity.gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Unsubscribes the same delegate added in Awake, so the event manager no longer holds this
    /// panel's handler.
    /// </summary>
    public override void OnRemove()
    {
        FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance()
            .RemoveProcessFunction(GameEventID.GEFestivalChange, OnFestivalChange);
    }

    /// <summary>
    /// Hides the activity window by calling ShowWindow with false.
    /// </summary>
    void OnQuitClicked()
    {
        GameUIManager.instance.ShowWindow(UiNameConst.PAT_Activity, false);
    }
}
