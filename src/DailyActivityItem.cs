/*
 * Fills one row of the daily activities list, on top of EXUIListItemTest. Init looks up the row's
 * icon, name label, liveness label, completion sprite, open-level label and mask, and hooks the
 * icon button. Fill then writes one DailyActivities record into those widgets: it gates the row on
 * group membership or player level and marks it complete from the manager's status dictionary. A
 * click stores the record as the manager's detail activity and shows the PPS_PlayState window if
 * that window is not visible. Reset and Release clear the icon before the base class runs, and
 * Release also drops every widget reference.
 */
using UnityEngine;
using FenteDex;
using T3StringManager;

class DailyActivityItem : EXUIListItemTest
{
    private DailyActivities mDailyActivities;
    SimpleIcon mIcon;
    ExUIRichLabel mActivitiesName;
    UILabel mLiveness;       
    UISlicedSprite mCompleteFlag;
    ExUIRichLabel mActivitiesOpenLevel;

    /// <summary>
    /// An mOpenLevel equal to -1 marks an activity gated on having a group rather than on player
    /// level.
    /// </summary>
    int Group_flag = -1;
    GameObject textMask = null;
    /// <summary>
    /// A null obj returns before base.Init, leaving every widget unset; Fill checks each widget
    /// before touching it.
    /// </summary>
    public override void Init(GameObject obj)
    {
        if (obj == null)
        {
            return;
        }

        base.Init(obj);
        this.mObj = obj;
        mIcon = ObjectCommon.AddChildSimpleIcon(mObj, "o_ic_1/i_icon");

        mActivitiesName = ObjectCommon.GetChildRichLabel(mObj, "l1");

        mLiveness = ObjectCommon.GetChildUILabel(mObj, "o_ic_1/l1");

        // Assigning onClick replaces any earlier handler, so calling Init again does not stack
        // clicks.
        UIEventListener enType = ObjectCommon.GetChildComponent<UIEventListener>(mObj, "o_ic_1/i_ic_b1");
        if(enType != null)
        {
            enType.onClick = OnClick;
        }
        

        mCompleteFlag = ObjectCommon.GetChildUISlicedSprite(mObj, "ss1");


        mActivitiesOpenLevel = ObjectCommon.GetChildRichLabel(mObj, "l2");
        textMask = ObjectCommon.GetChild(mObj, "ss2");
    }

    /// <summary>
    /// The record is stored before the window is shown. If Fill never ran, mDailyActivities is
    /// null, and SetDetailDailyActivities then stores a new empty record instead.
    /// </summary>
    void OnClick(GameObject obj)
    {
        Singleton<DailyActivitiesManager>.GetInstance().SetDetailDailyActivities(mDailyActivities);
        if(false == GameUIManager.instance.IsPanelVisible("PPS_PlayState"))
        {
            GameUIManager.instance.ShowWindow("PPS_PlayState");
        }
        
    }

    /// <summary>
    /// A null record returns early and leaves the previous record and widgets in place. As a
    /// result, the row object is always set active below.
    /// </summary>
    public void Fill(DailyActivities dailyActivities)
    {
        if (dailyActivities == null)
        {
            return;
        }
        mDailyActivities = dailyActivities;

        if (this.mObj != null)
        {
            this.mObj.SetActive(!(dailyActivities == null));
        }

        if (dailyActivities != null)
        {
            if (this.mIcon != null)
            {
                this.mIcon.SetIcon(dailyActivities.mAtlas, dailyActivities.mIcon);
            }

            if (this.mActivitiesName != null)
            {
                this.mActivitiesName.text = dailyActivities.mActivitiesName;
            }


            // The gating text is updated only when both the label and the mask exist and a user
            // entity is available. Otherwise both keep their previous state.
            if (this.mActivitiesOpenLevel != null && textMask != null)
            {
                UserEntity user = Singleton<EntityManager>.GetInstance().GetUserEntity();
                if (user != null)
                {
                    // For a group-gated activity, the label and mask are hidden when the player
                    // has a group. Without a group, the mask and the red Group_Activity text are
                    // shown.
                    if (dailyActivities.mOpenLevel == Group_flag)
                    {
                       
                        bool hasGroup = Singleton<GroupManager>.GetInstance().hasGroup();
                        if (hasGroup)
                        {
                            this.mActivitiesOpenLevel.gameObject.SetActive(false);
                            textMask.SetActive(false);
                        }
                        else
                        {
                            textMask.SetActive(true);
                            this.mActivitiesOpenLevel.color = Color.red;
                            this.mActivitiesOpenLevel.text = StringManagerParser.instance().GetStaticStringVal("Group_Activity"); ;
                            this.mActivitiesOpenLevel.gameObject.SetActive(true);
                        }

                        
                    }
                    else
                    {
                        // Level gate. With OpenLevel 30 and player level 25, the mask shows and
                        // the red text is "30" followed by the Lvl and Open strings. At level 30
                        // or above, both are hidden.
                        if (user.GetLevelValue() >= dailyActivities.mOpenLevel)
                        {
                            this.mActivitiesOpenLevel.gameObject.SetActive(false);
                            textMask.SetActive(false);
                        }
                        else
                        {
                            textMask.SetActive(true);
                            this.mActivitiesOpenLevel.color = Color.red;
                            string strLvl = StringManagerParser.instance().GetStaticStringVal("Lvl");
                            string strOpen = StringManagerParser.instance().GetStaticStringVal("Open");
                            this.mActivitiesOpenLevel.text = string.Format("{0}{1}{2}", dailyActivities.mOpenLevel, strLvl, strOpen);
                            this.mActivitiesOpenLevel.gameObject.SetActive(true);
                        }
                       
                    }
                    
                    
                }
            }

            // The completion flag and liveness text are updated only when the liveness label
            // exists. GetActivitieStatus returns 1 only for an id whose bit was set in the last
            // status mask; unknown ids return 0 and the flag stays hidden.
            if (this.mLiveness != null)
            {
              
                // 1 is GET_FLAG.
                if (Singleton<DailyActivitiesManager>.GetInstance().GetActivitieStatus(dailyActivities.mId) == 1u)
                {
                    if (this.mCompleteFlag != null)
                    {
                        this.mCompleteFlag.gameObject.SetActive(true);
                    }
                }
                else
                {
                    if (this.mCompleteFlag != null)
                    {
                        this.mCompleteFlag.gameObject.SetActive(false);
                    }
                }

                this.mLiveness.color = Color.green;
                // A config Liveness of "10" shows as "+10".
                this.mLiveness.text = "+" + dailyActivities.mLiveness;
            }
        }
    }

    /// <summary>
    /// The icon is cleared before base.Reset so the row does not keep showing the previous
    /// activity's icon.
    /// </summary>
    public override void Reset(GameObject parent)
    {
        if (this.mIcon != null)
        {
            this.mIcon.ClearIcon();
        }
        base.Reset(parent);
    }

    /// <summary>
    /// Clears the icon, then nulls every widget and the record before base.Release; the row must be
    /// Init-ed again before reuse.
    /// </summary>
    public override void Release()
    {
        if (this.mIcon != null)
        {
            this.mIcon.ClearIcon();
        }
        this.mIcon = null;

        this.mDailyActivities = null;

        this.mObj = null;
        this.mActivitiesName = null;
        this.mActivitiesOpenLevel = null;
        this.mLiveness = null;
        this.mCompleteFlag = null;
        this.textMask = null;
        base.Release();
    }
}
